/// <summary>
/// Values a test sets for the server requests the client fills in on its own, such as the build
/// type sent with the King Kong gold key choice (0 unless a test changes it).
/// </summary>
public class MBTestServerDataManager
{
	static MBTestServerDataManager _instance = null;

	public static MBTestServerDataManager Instance()
	{
		if (_instance == null)
		{
			_instance = new MBTestServerDataManager();
		}

		return _instance;
	}

	public int testBuildType = 0;
}
