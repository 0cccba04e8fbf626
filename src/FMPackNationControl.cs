/*
 * For each nation among the opened pack cards, places a small animated building on that nation's
 * tile of a board-shaped map. InitNation returns the previous buildings to a pool and greys every
 * tile. SetBuilding then keeps one card per nation, takes a building from the pool and passes it
 * to SetMiniBuiding. SetMiniBuiding chooses the sprite, flip, offset, depth and name label from
 * the card and from the nation's board index. The pool is created on the first SetBuilding call,
 * and every building held for release comes from that pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class FMPackNationControl : MonoBehaviour
{
    public Transform BuildingParent;
    public GameObject MiniBuildingObj;
    public List<UIAtlas> BuildingAtlasList;
    public List<FMPackNationInfo> NationList = new List<FMPackNationInfo>();
    /// <summary>
    /// Created lazily from MiniBuildingObj on the first SetBuilding call.
    /// </summary>
    private MBGameObjectPool m_buildingPool;
    /// <summary>
    /// Buildings placed by the last SetBuilding call, which InitNation hands back to the pool.
    /// </summary>
    private List<GameObject> m_releaseBuildingList = new List<GameObject>();

    public void InitNation()
    {
        for (int i = 0; i < m_releaseBuildingList.Count; ++i)
        {
            m_releaseBuildingList[i].SetActive(false);
            m_buildingPool.Store(m_releaseBuildingList[i], true);
        }
        m_releaseBuildingList.Clear();

        for(int i = 0; i < NationList.Count; ++i)
        {
            if(NationList[i].Name != null)
            {
                NationList[i].Name.enabled = false;
            }
            // A grey tint marks a tile with no building; SetMiniBuiding turns a placed nation's
            // tile white.
            NationList[i].Tile.color = MBUtil.ColorBy256(100, 100, 100, 255);
        }
    }

    public void SetBuilding(Dictionary<int, MBInfoCard> _cardDic)
    {
        MBSoundManager.Instance().PlayOneShotDelay("result_07", 0.4f);
        if (m_buildingPool == null)
        {
            m_buildingPool = new MBGameObjectPool(MiniBuildingObj);
        }

        // One card per nation: when several cards share a nation code, the one met last in the
        // dictionary's order is kept.
        Dictionary<MB_NATION, MBInfoCard> nationCardDic = new Dictionary<MB_NATION, MBInfoCard>();
        foreach (KeyValuePair<int, MBInfoCard> kvp in _cardDic)
        {
            if (nationCardDic.ContainsKey(kvp.Value.nationCode))
            {
                nationCardDic[kvp.Value.nationCode] = kvp.Value;
            }
            else
            {
                nationCardDic.Add(kvp.Value.nationCode, kvp.Value);
            }
        }

        foreach (KeyValuePair<MB_NATION, MBInfoCard> kvp in nationCardDic)
        {
            GameObject objMiniBuilding = m_buildingPool.Get(BuildingParent, 10, true);
            objMiniBuilding.SetActive(true);
            // Position and scale are reset from the template each time, so a pooled object's
            // earlier placement and the 1.2 scale applied in SetMiniBuiding do not build up.
            objMiniBuilding.transform.localPosition = MiniBuildingObj.transform.localPosition;
            objMiniBuilding.transform.localScale = MiniBuildingObj.transform.localScale;
            m_releaseBuildingList.Add(objMiniBuilding);
            // Always the non-fast animation here.
            SetMiniBuiding(kvp.Value, objMiniBuilding, false);
        }
    }

    private void SetMiniBuiding(MBInfoCard infoCard, GameObject buildAnimObj, bool isFast)
    {
        Animator animator = buildAnimObj.GetComponent<Animator>();
        Transform trsBuilding = buildAnimObj.transform.Find("Building/Sprite_Building");
        UISprite buildSpt = trsBuilding.GetComponent<UISprite>();
        UISprite buildSptUnder = trsBuilding.GetChild(0).GetComponent<UISprite>();

        int boardIdx = 0;
        string buildName = string.Empty;
        Vector3 posWorldUI = Vector3.zero;
        Vector3 posWorldUI_dim = Vector3.zero;
        // The nation must appear in the land data, because landData is dereferenced right after
        // the search.
        List<MBLandData> landDataList = MBLandManager.Instance().GetLandDataList();
        MBLandData landData = null;
        for (int i = 0; i < landDataList.Count; ++i)
        {
            if (landDataList[i].m_objNation.m_eNation == infoCard.nationCode)
            {
                landData = landDataList[i];
                Debug.LogWarning(string.Format("### nationCode:{0}", infoCard.nationCode));
                break;
            }
        }
        boardIdx = landData.n_ID;
        // Negative ids become 0, which later hides the building.
        if (boardIdx < 0)
        {
            boardIdx = 0;
        }

        if (infoCard != null)
        {
            if (infoCard.GetCard() != null)
            {
                Debug.LogWarning(string.Format("### Name:{0}", infoCard.GetCard().StrName));
                Debug.LogWarning(string.Format("### ID:{0}", infoCard.GetCard().m_nId));
                Debug.LogWarning(string.Format("### Type:{0}", infoCard.GetCard().m_nBuildingType));
            }
            else
            {
                Debug.LogError(string.Format("### MBCard is NULL."));
            }
        }
        else
        {
            Debug.LogError(string.Format("### MBInfoCard is NULL."));
        }
        int eBuildingType = MBBuilding.GetBuildingType(infoCard.GetCard().m_nBuildingType);
        // Type and footprint both come from the card's building type; the footprint selects the
        // offset below.
        MB_BUILDING_STANDARD st = MBBuilding.GetBuildingSize(infoCard.GetCard().m_nBuildingType);

        // Grade maps to a sprite variant number. LV_5 and LV_6 share 5, and any other grade uses
        // 4.
        int nType = 4;
        switch (infoCard.grade)
        {
            case MB_CARD_GRADE.LV_1: nType = 4; break;
            case MB_CARD_GRADE.LV_2: nType = 3; break;
            case MB_CARD_GRADE.LV_3: nType = 1; break;
            case MB_CARD_GRADE.LV_4: nType = 2; break;
            case MB_CARD_GRADE.LV_5: nType = 5; break;
            case MB_CARD_GRADE.LV_6: nType = 5; break;
            default: nType = 4; break;
        }

        // For example, building type 3 at grade LV_3 gives card_buiding_line_3_1, while a
        // colorNotUse card gives card_buiding_line_3 with no variant.
        if(infoCard.GetCard().m_imgType == FM_IMG_TYPE.colorNotUse)
        {
            buildName = string.Format("card_buiding_line_{0}", eBuildingType);
        }
        else
        {
            buildName = string.Format("card_buiding_line_{0}_{1}", eBuildingType, nType);
        }

        // The board index gives the side of the board. Each footprint on the right or left side
        // has its own pixel offset, and any other direction uses no offset.
        MB_LAND_DIRECTION eLineDirection = MBLand.GetLandDirection(boardIdx);
        switch (eLineDirection)
        {
            case MB_LAND_DIRECTION.LINE_RIGHT:

                switch (st)
                {
                    case MB_BUILDING_STANDARD.ST_2X2:
                    case MB_BUILDING_STANDARD.ST_3X3:
                        posWorldUI = new Vector3(43, 19, 0);
                        break;
                    case MB_BUILDING_STANDARD.ST_3X6:
                        posWorldUI = new Vector3(24, 3, 0);
                        break;
                    case MB_BUILDING_STANDARD.ST_6X3:
                        posWorldUI = new Vector3(41, 9, 0);
                        break;
                    case MB_BUILDING_STANDARD.ST_6X6:
                        posWorldUI = new Vector3(33, -1, 0);
                        break;
                    default:
                        posWorldUI = new Vector3(20, -10, 0);
                        break;
                }
                break;

            case MB_LAND_DIRECTION.LINE_LEFT:

                switch (st)
                {
                    case MB_BUILDING_STANDARD.ST_2X2:
                    case MB_BUILDING_STANDARD.ST_3X3:
                        posWorldUI = new Vector3(-37, 18, 0);
                        break;
                    case MB_BUILDING_STANDARD.ST_3X6:
                        posWorldUI = new Vector3(-22, -10, 0);
                        break;
                    case MB_BUILDING_STANDARD.ST_6X3:
                        posWorldUI = new Vector3(-45, -3, 0);
                        break;
                    case MB_BUILDING_STANDARD.ST_6X6:
                        posWorldUI = new Vector3(-29, -8, 0);
                        break;
                    default:
                        posWorldUI = new Vector3(-20, -15, 0);
                        break;
                }
                break;

            default:
                posWorldUI = Vector3.zero;
                break;

        }

        UIAtlas atlas = null;
        // The first atlas in the list that holds the sprite is used. If none has it, atlas stays
        // null and the sprites keep whatever they showed before.
        for (int i = 0; i < BuildingAtlasList.Count; ++i)
        {
            if (BuildingAtlasList[i].GetSprite(buildName) != null)
            {
                atlas = BuildingAtlasList[i];
                break;
            }
        }

        // Board index 0, including clamped negatives, hides the building entirely.
        if (boardIdx != 0)
        {
            if (atlas != null && string.IsNullOrEmpty(buildName) == false)
            {
                buildSpt.atlas = atlas;
                buildSpt.spriteName = buildName;
                buildSptUnder.atlas = atlas;
                buildSptUnder.spriteName = buildName;

                MBWidgetUtil.SetDimensionSizeSnap(buildSpt.gameObject);
                MBWidgetUtil.SetDimensionSizeSnap(buildSptUnder.gameObject);

                // Indices 1 to 7 and 17 to 23 are drawn unflipped, and 9 to 15 and 25 to 31 are
                // mirrored. Indices 8, 16, 24 and anything above 31 leave the flip unchanged, so a
                // reused pooled sprite keeps its last flip.
                if (boardIdx >= 1 && boardIdx <= 7)
                {
                    buildSpt.flip = UIBasicSprite.Flip.Nothing;
                    buildSptUnder.flip = UIBasicSprite.Flip.Nothing;
                }
                else if (boardIdx >= 9 && boardIdx <= 15)
                {
                    buildSpt.flip = UIBasicSprite.Flip.Horizontally;
                    buildSptUnder.flip = UIBasicSprite.Flip.Horizontally;
                }
                else if (boardIdx >= 17 && boardIdx <= 23)
                {
                    buildSpt.flip = UIBasicSprite.Flip.Nothing;
                    buildSptUnder.flip = UIBasicSprite.Flip.Nothing;
                }
                else if (boardIdx >= 25 && boardIdx <= 31)
                {
                    buildSpt.flip = UIBasicSprite.Flip.Horizontally;
                    buildSptUnder.flip = UIBasicSprite.Flip.Horizontally;
                }
            }

            // NationList is indexed by board index, so it needs an entry for every index in use.
            Transform trsNation = NationList[boardIdx].Tile.transform;
            // Snaps to the tile's parent in world space first, then shifts by the direction offset
            // in local space.
            buildAnimObj.transform.position = trsNation.parent.position;
            Vector3 scaleBuildAnimObj = buildAnimObj.transform.localPosition;
            buildAnimObj.transform.localPosition = (scaleBuildAnimObj + posWorldUI);
            // colorNotUse buildings keep the template scale; other buildings are enlarged 1.2
            // times, so a scale of 1 becomes 1.2.
            if (infoCard != null && infoCard.GetCard() != null && infoCard.GetCard().m_imgType == FM_IMG_TYPE.colorNotUse)
            {
                buildAnimObj.transform.localScale = new Vector3(buildAnimObj.transform.localScale.x, buildAnimObj.transform.localScale.y, 1f);
            }
            else
            {
                buildAnimObj.transform.localScale = new Vector3(buildAnimObj.transform.localScale.x * 1.2f, buildAnimObj.transform.localScale.y * 1.2f, 1f);                
            }
            buildAnimObj.SetActive(true);

            int nTileDepth = trsNation.GetComponent<UISprite>().depth;
            // Ten above the tile's depth so the building draws over it.
            buildSpt.depth = nTileDepth + 10;
            buildSptUnder.depth = nTileDepth + 10;
            MBWidgetUtil.SetColor(trsNation.gameObject, Color.white);
            UISprite nameObj = NationList[boardIdx].Name;
            if (nameObj != null)
            {
                // The name sprite comes from the land's name index; for example, index 12 gives
                // a12.
                nameObj.spriteName = string.Format("a{0}", landData.n_nameIndex);
                nameObj.enabled = true;
                // Starting label position for each side; the delayed call below moves it to the
                // matching final position.
                if (boardIdx >= 1 && boardIdx <= 7)
                {
                    nameObj.transform.localPosition = new Vector3(-11, 11);
                }
                else if (boardIdx >= 9 && boardIdx <= 15)
                {
                    nameObj.transform.localPosition = new Vector3(8, 10);
                }
                else if (boardIdx >= 17 && boardIdx <= 23)
                {
                    nameObj.transform.localPosition = new Vector3(-11, 11);
                }
                else if (boardIdx >= 25 && boardIdx <= 31)
                {
                    nameObj.transform.localPosition = new Vector3(8, 10);
                }
            }
            animator.Play(isFast ? "Popup_OpenPackBuilding3_BD01_fast" : "Popup_OpenPackBuilding3_Building", 0, 0);
            if (nameObj != null)
            {
                // Timing is read from the BD01 clip (the fast one when isFast), which is not the
                // clip played when isFast is false. The label moves at 70% of that length, for
                // example 0.7 s for a 1 s clip.
                float fDelay = MBUtil.GetPlayTimeInAnimator(animator, isFast ? "Popup_OpenPackBuilding3_BD01_fast" : "Popup_OpenPackBuilding3_BD01", 0);
                // The callback captures boardIdx and nameObj, so it moves this call's label even
                // if another building is placed before it runs.
                MBGlobal.Instance().DelayFunc(fDelay * 0.7f, () => 
                {
                    if (boardIdx >= 1 && boardIdx <= 7)
                    {
                        nameObj.transform.localPosition = new Vector3(-35, 0);
                    }
                    else if (boardIdx >= 9 && boardIdx <= 15)
                    {
                        nameObj.transform.localPosition = new Vector3(40, -5);
                    }
                    else if (boardIdx >= 17 && boardIdx <= 23)
                    {
                        nameObj.transform.localPosition = new Vector3(-35, 0);
                    }
                    else if (boardIdx >= 25 && boardIdx <= 31)
                    {
                        nameObj.transform.localPosition = new Vector3(40, -5);
                    }
                });
            }
        }
        else
        {
            // Reached only for board index 0.
            buildAnimObj.SetActive(false);
        }
    }
}
