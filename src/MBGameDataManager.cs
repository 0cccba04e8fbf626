using UnityEngine;

[System.Serializable]
public class MBGameDataManager
{
	private static MBGameDataManager _instance = null;
	/// <summary>
	/// Static fields belong to the class, so instance serialization skips them.
	/// </summary>
	public static int n_Dice_1;
	public static int n_Dice_2;
	public static int n_DistLandId;


	public MBGameDataManager ()
	{

	}

	/// <summary>
	/// Creates the shared instance on first call, then returns that same object.
	/// </summary>
	public static MBGameDataManager Instance ()
	{
		if (_instance == null) {
			_instance = new MBGameDataManager ();
		}
		return _instance;
	}

	public static int n_CardIdx;
	public static int n_GoldKeyIdx;
}
