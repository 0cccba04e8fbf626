using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Local copy of the remote config flags; a flag set here is kept in PlayerPrefs so it holds over
/// the next runs.
/// </summary>
public class StaticData
{
	static Dictionary<string, bool> s_dicRemoteConfigBool = new Dictionary<string, bool>();

	public static void SetRemoteConfigBool(string key, bool value)
	{
		s_dicRemoteConfigBool[key] = value;
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}
}
