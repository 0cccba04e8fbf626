/*
 * Keeps one shared, initially empty list of MBUserData records, reached through Instance().
 */
using System.Collections.Generic;

public class MBUserDataManager {
    
    private static MBUserDataManager _instance = null;
    public List <MBUserData> l_UserData;

    public MBUserDataManager () {

        if (null == l_UserData) {
            l_UserData = new List<MBUserData>();
        }
    }

    public static MBUserDataManager Instance () {
        // The first call builds the instance; later calls return that same object and its list.
        if (_instance == null) {
            _instance = new MBUserDataManager ();
        }
        return _instance;
    }
}
