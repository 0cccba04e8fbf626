using System;

/// <summary>
/// One shared instance per type, created on first access. The type may keep its constructor
/// private, so the instance is made through reflection.
/// </summary>
public class Singleton<T> where T : class
{
	private static T _instance = null;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = (T)Activator.CreateInstance(typeof(T), true);
			}

			return _instance;
		}
	}
}
