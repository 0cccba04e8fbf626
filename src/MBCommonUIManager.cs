/*
 * MonoBehaviour that handles two UI buttons: one opens a pack shop, and the other returns to the
 * top scene.
 */
using UnityEngine;

public class MBCommonUIManager : MonoBehaviour 
{
	[SerializeField]
	private Camera m_mainUICamera;

    public static MBCommonUIManager GetInstance()
    {
        return _loadedInstance;
    }

    public static MBCommonUIManager Instance
    {
        get
        {
            return _loadedInstance;
        }
    }

    private static MBCommonUIManager _loadedInstance = null;

    public void onClickedButton4()
    {
        // The building free pack is checked first. When neither count is positive, the click does
        // nothing.
        if (MBGlobal.Instance().nBuildingFreePack.Val > 0)
            Scene400Store1.GoBuildingPackShop(true, false, false);
        else if (MBGlobal.Instance().nCharacterFreePack.Val > 0)
            Scene400Store1.GoCharacterPackShop(true, false, false);
    }

    public void onClickedButtonGoMain()
    {
        MBSceneManager.Instance().PopSceneToTop();
    }
}
