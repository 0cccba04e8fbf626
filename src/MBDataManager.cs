/*
 * Lazily creates a shared data manager on the first Instance call, and its constructor also
 * requests the gameplay manager's instance.
 */
using UnityEngine;

public class MBDataManager
{
    private static MBDataManager _instance = null;
    public bool bln_MBDataValueLoaded = false;

    public MBDataManager ()
    {
        MBGamePlayManager.Instance ();
    }

    public static MBDataManager Instance ()
    {
        if (_instance == null) {
            _instance = new MBDataManager ();
        }
        return _instance;
    }
}
