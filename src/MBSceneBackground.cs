/*
 * Each frame shows the assigned background object only while the scene manager reports one of the
 * listed scenes, and hides it otherwise.
 */
using UnityEngine;

public class MBSceneBackground : MonoBehaviour
{
    // inspector에서 background object 넣어주기
    public GameObject objBackground;

    /// <summary>
    /// Scenes that allow the background; their order does not matter because the lookup is a linear
    /// search.
    /// </summary>
    private MB_SCENE[] listPlayScene = new MB_SCENE[9]{MB_SCENE._100_CHARACTER_MANAGE,
                                                       MB_SCENE._200_DICE_MANAGE,
                                                       MB_SCENE._402_STORE_BUILDING,
                                                       MB_SCENE._401_STORE_CHARACTER,
                                                       MB_SCENE._404_STORE_GOLD,
                                                       MB_SCENE._405_STORE_GEM,
                                                       MB_SCENE._403_STORE_ENERGY,
                                                       MB_SCENE._540_MISSION_FRIEND,
                                                       MB_SCENE._012_WAIT_ROOM};

    void Update()
    {
        // The scene is polled every frame, so the background follows scene changes within one
        // frame.
        MB_SCENE curScene = MBSceneManager.Instance().GetCurrentScene();

        bool canPlay = CanPlayScene(curScene);

        if ( canPlay ) {
            if ( objBackground != null ) {
                // SetActive is called only when the state actually changes, not every frame.
                if ( !objBackground.activeSelf ) {
                    objBackground.SetActive(true);
                }
            }
        }
        else {
            if ( objBackground != null ) {
                if ( objBackground.activeSelf ) {
                    objBackground.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// BackGround는 이 리스트에 있는 Scene 일때만 켜준다
    /// </summary>
    bool CanPlayScene( MB_SCENE sceneId )
    {
        // A null or empty list allows every scene, so the background stays on everywhere.
        if ( listPlayScene == null )
            return true;

        if ( listPlayScene.Length == 0 )
            return true;

        for ( int i = 0 ; i < listPlayScene.Length ; ++i ) {
            if ( listPlayScene[i] == sceneId )
                return true;
        }
        return false;
    }
}
