/*
 * Grade-to-title table in the static list, rebuilt from "user_title" by LoadData. GetTitle scans
 * the list and returns the first matching title, or an empty string.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;

public class MBUserTitle {

	public int grade;
	public string title;

	public static List<MBUserTitle> list = new List<MBUserTitle>();

	public MBUserTitle(JSONNode json)
	{
		Set(json);
	}

	public void Set(JSONNode json)
	{
		grade = json["grade"].AsInt;
		title = (string)json["title"];
	}

	public static void LoadData(JSONNode json)
	{
		JSONArray arrtitle = json["user_title"].AsArray;

		// Loading replaces the previous entries. Duplicate grades are all kept, and GetTitle
		// returns the first.
		if (list != null) {
			list.Clear ();
		}

		for (int i = 0; i < arrtitle.Count; i++) {
			list.Add(new MBUserTitle(arrtitle [i]));
		} 

	}

	public static string GetTitle(int grade)
	{
		foreach (MBUserTitle title in list) {
			if (title.grade == grade) {
				return title.title;					
			}
		}
		return string.Empty;
	}
}
