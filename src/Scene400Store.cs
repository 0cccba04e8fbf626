/*
 * Store hub scene: each button handler adds the matching store sub-scene through MBSceneManager,
 * stacking it onto the current scene, while Start and Update only defer to the base scene state
 * without adding behaviour of their own.
 */
using UnityEngine;

public class Scene400Store : MBSceneUIState {

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    public void onClickedButtonStoreCharacter()
    {
        MBSceneManager.Instance().AddScene(MB_SCENE._401_STORE_CHARACTER);
    }

    public void onClickedButtonStoreBuilding()
    {
        MBSceneManager.Instance().AddScene(MB_SCENE._402_STORE_BUILDING);
    }

    public void onClickedButtonStoreGold()
    {
        MBSceneManager.Instance().AddScene(MB_SCENE._404_STORE_GOLD);
    }

    public void onClickedButtonStoreDiamond()
    {
        MBSceneManager.Instance().AddScene(MB_SCENE._405_STORE_GEM);
    }

    public void onClickedButtonStoreEnergy()
    {
        MBSceneManager.Instance().AddScene(MB_SCENE._403_STORE_ENERGY);
    }
}
