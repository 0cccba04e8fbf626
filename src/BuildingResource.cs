/*
 * Keeps a building's placement (root position and scale, sprite position and scale, depth, atlas
 * and sprite name) whether or not its visual object exists. LoadRoot takes a pooled object,
 * parents it under the land's board overlay and applies the stored values; UnloadRoot copies the
 * live values back into the fields and returns the object to the pool. The setters write to the
 * live object while one is loaded and to the fields otherwise, so values survive an unload and
 * reload. AnimCreateBuilding starts the creation animation, and AnimEnd switches it off and resets
 * the sprite transform.
 */
using System;
using UnityEngine;

public class BuildingResource {

    private int buildingDepth;
    private UIAtlas basicAtlas;

    private Vector3 rootPos = Vector3.zero;
    private Vector3 rootScale = Vector3.one;

    private Vector3 buildingPos = Vector3.zero;
    private Vector3 buildingScale = Vector3.one;

    private string basicSpriteName = string.Empty;

    public GameObject objRoot;
    public UISprite objBuilding;
    public Animator animBuilding;


    /// <summary>
    /// Takes a pooled object for this building and applies the stored transform, atlas, sprite and
    /// depth; the stored values start as zero position, unit scale and an empty sprite name.
    /// </summary>
    public void LoadRoot(MBLand land, bool recycle = true) {

        // 타일, 부모 오브젝트, 레이어
        Transform parent = land.ObjBoardOver.transform;
        int layer = land.ObjBoardOver.layer;

        MBGameObjectPool pool = MBLandManager.Instance().GetBuildingPool();
        objRoot = pool.Get(parent, layer, recycle);

        // The pooled prefab must be root, then child 0 (holding the Animator), then its child 0
        // (holding the UISprite); MBBondCard reads buildings through the same path.
        Transform animParent = objRoot.transform.GetChild(0);
        objBuilding = animParent.GetChild(0).GetComponent<UISprite>();
        animParent.localPosition = new Vector3(0, -13, 0);

        animBuilding = animParent.GetComponent<Animator>();
        // The Animator stays off until AnimCreateBuilding turns it on.
        animBuilding.enabled = false;

        // The "Card_Building" prefix is what MBBondCard searches for among the board overlay's
        // children.
        objRoot.name = string.Format("Card_Building_{0}", land.l_Building.Count);

        objRoot.transform.parent = parent;
        objRoot.layer = layer;
        objRoot.transform.localPosition = rootPos;
        objRoot.transform.localScale = rootScale;

        objBuilding.transform.localPosition = buildingPos;
        objBuilding.transform.localScale = buildingScale;

        // On a first load basicSpriteName is empty, so SetAtlas only assigns the atlas and leaves
        // the sprite name, flip and size untouched.
        SetAtlas(land, basicSpriteName);
        objBuilding.gameObject.SetActive(true);
        objBuilding.color = Color.white;

        MBWidgetUtil.SetDepth(objBuilding.gameObject, buildingDepth);
    }

    public void UnloadRoot() {
        if (objRoot != null) {
            // Snapshots the live values so the next LoadRoot restores the building exactly as it
            // was.
            rootPos = objRoot.transform.localPosition;
            rootScale = objRoot.transform.localScale;

            buildingPos = objBuilding.transform.localPosition;
            buildingScale = objBuilding.transform.localScale;

            buildingDepth = MBWidgetUtil.GetDepth(objBuilding.gameObject);

            objBuilding.color = Color.white;

            animBuilding.enabled = false;

            // The object goes back to the pool only when a pool exists, but the references are
            // cleared either way.
            if (MBLandManager.Instance().IsBuildingPool()) {
                MBGameObjectPool pool = MBLandManager.Instance().GetBuildingPool();
                pool.Store(objRoot, true);
            }

            objRoot = null;
            objBuilding = null;
            animBuilding = null;
        }
    }

    public void AnimCreateBuilding() {
        if (animBuilding != null) {
            animBuilding.enabled = true;
            animBuilding.SetTrigger("building_create");
        }
    }

    public void AnimEnd() {
        if (animBuilding != null) {
            animBuilding.enabled = false;
            if (objBuilding != null) {
                // After the animation the sprite is fixed at z 2 with unit scale, the same value
                // GetBuildingPosition returns.
                objBuilding.transform.localPosition = new Vector3(0, 0, 2);
                objBuilding.transform.localScale = Vector3.one;
            }
        }
    }

    public void SetAtlas(MBLand land, string spriteName) {
        // The atlas is looked up again only when none is cached or the cached one lacks the
        // requested sprite; a sprite from another line's atlas therefore triggers a reload.
        bool reloadAtlas = true;
        if (basicAtlas != null)
            reloadAtlas = basicAtlas.GetSprite(spriteName) == null;
        if (reloadAtlas) {
            Scene013Game currentScene = MBSceneManager.Instance().GetCurrentSceneState() as Scene013Game;
            if (currentScene != null) {
                // Outside Scene013Game, or for a line other than the four listed, basicAtlas keeps
                // its previous value.
                switch (land.emLandLine) {
                    case MB_LAND_LINE.LINE_1:
                        basicAtlas = currentScene.m_atlasLine1;
                        break;
                    case MB_LAND_LINE.LINE_2:
                        basicAtlas = currentScene.m_atlasLine2;
                        break;
                    case MB_LAND_LINE.LINE_3:
                        basicAtlas = currentScene.m_atlasLine3;
                        break;
                    case MB_LAND_LINE.LINE_4:
                        basicAtlas = currentScene.m_atlasLine4;
                        break;
                }
            }
        }
        if (objBuilding != null && basicAtlas != null) {
            objBuilding.atlas = basicAtlas;
            // With an empty name the atlas is still assigned, but basicSpriteName, the flip and
            // the size snap stay unchanged.
            if (!string.IsNullOrEmpty(spriteName)) {
                basicSpriteName = spriteName;
                objBuilding.spriteName = basicSpriteName;

                if (land != null) {
                    switch (land.emLandDirection) {
                        // LINE_LEFT lands show the sprite mirrored and LINE_RIGHT lands show it as
                        // drawn; any other direction keeps the current flip.
                        case MB_LAND_DIRECTION.LINE_LEFT:
                            objBuilding.flip = UIBasicSprite.Flip.Horizontally;
                            break;
                        case MB_LAND_DIRECTION.LINE_RIGHT:
                            objBuilding.flip = UIBasicSprite.Flip.Nothing;
                            break;
                    }
                }
                if (objBuilding != null) {
                    MBWidgetUtil.SetDimensionSizeSnap(objBuilding.gameObject);
                }
            }
        }
    }

    public void SetBuildingPosition(Vector3 pos) {
        buildingPos = new Vector3(0.0f, 0.0f, 2.0f);
    }

    /// <summary>
    /// Moves the live root when loaded, otherwise stores the value for the next LoadRoot.
    /// </summary>
    public void SetPosition(Vector3 pos) {
        if (objRoot != null)
        {
            objRoot.transform.localPosition = pos;
        }
        else
        {
            rootPos = pos;
        }
    }

    public Vector3 GetBuildingPosition()
    {
        // 해당 ui는 AnimEnd 호출 후 z위치를 그냥 2라는 값으로 고정하기 때문에 할 필요가 없음
        return new Vector3(0.0f, 0.0f, 2.0f);
    }
    public Vector3 GetPosition() {
        if (objRoot != null)
            return objRoot.transform.localPosition;
        else
            return rootPos;
    }

    public void SetBuildingScale(Vector3 scale) {
        buildingScale = new Vector3(1.0f, 1.0f, 1.0f);
    }

    public void SetScale(Vector3 scale) {
        if (objRoot != null)
            objRoot.transform.localScale = scale;
        else
            rootScale = scale;
    }

    /// <summary>
    /// Depth follows the same rule: set on the live widget if present, otherwise kept for LoadRoot.
    /// </summary>
    public void SetBuildingDepth(int depth) {
        if (objBuilding != null)
            MBWidgetUtil.SetDepth(objBuilding.gameObject, depth);
        else
            buildingDepth = depth;
    }

}
