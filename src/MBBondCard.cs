/*
 * Plays the card animation shown when a land changes owner. SetInit must run first: it caches the
 * card's named children, collects the building sprite slots and registers this component with
 * MBGamePlayManager. SetBondCard fills the labels, copies the land's visible building sprites into
 * the slots and starts a fade in which the sprites switch to the new owner's variant. ShowBondCard
 * flies the card from the old owner's cash UI to the centre. After a delay, CardMoveEnd flies it
 * to the new owner's cash UI while shrinking it, and CardDisappearEnd hides it, clears both owners
 * and releases the game state.
 */
using System.Collections.Generic;
using UnityEngine;

public class MBBondCard : MonoBehaviour
{
    /// <summary>
    /// Multiplies cash UI positions before they are used as card positions; for example (100, -50,
    /// z) becomes (140, -70, z).
    /// </summary>
    private const float COPY_BUILDING_IMG_SCALE = 1.4f;

    GameObject m_objBondCard;
    GameObject m_objBuildings;

    MB_CHESSMAN m_eOldOwner;
    MB_CHESSMAN m_eNewOwner;

    UISprite m_sprTile;

    GameObject m_objCash;
    GameObject m_objVictory;
    GameObject objName;
    GameObject objUnderName;
    GameObject objPrice;
    GameObject objRentPrice;

    /// <summary>
    /// True from ShowBondCard until CardDisappearEnd, so a second ShowBondCard during the animation
    /// does nothing.
    /// </summary>
    bool m_bIsEnable;

    /// <summary>
    /// Filled outside this class; entries 2 and 3 are repositioned and flipped by direction, so the
    /// list needs at least four items.
    /// </summary>
    public List<UISprite> m_listBondBg;
    /// <summary>
    /// Building image slots on the card, in child order of _buildParent; their count caps how many
    /// buildings the card can show.
    /// </summary>
    private List<UISprite> m_listBuilding = new List<UISprite>();

    public void SetInit()
    {
        m_bIsEnable = false;

        m_eOldOwner = MB_CHESSMAN.NULL;
        m_eNewOwner = MB_CHESSMAN.NULL;

        m_objBondCard = gameObject.transform.GetChild(0).gameObject;
        m_objBondCard.SetActive(false);

        objName = m_objBondCard.transform.Find("Name").gameObject;
        objUnderName = m_objBondCard.transform.Find("Name2").gameObject;
        objPrice = m_objBondCard.transform.Find("Price").gameObject;
        objRentPrice = m_objBondCard.transform.Find("rentPrice").gameObject;
        m_objCash = m_objBondCard.transform.Find("cash").gameObject;
        // 경쟁전이면 머니 UI 포인트로 변경
        if (MBGlobal.Instance().IsCompetition)
        {
            // In competition mode the cash icon's sprite name has "_money" replaced by "_cpoint".
            m_objCash.GetComponent<UISprite>().spriteName = m_objCash.GetComponent<UISprite>().spriteName.Replace("_money", "_cpoint");
        }
        m_objVictory = m_objBondCard.transform.Find("Pop_Bg_2").gameObject;

        m_sprTile = m_objBondCard.transform.Find("tile").GetComponent<UISprite>();

        m_objBuildings = m_objBondCard.transform.Find("_buildParent").gameObject;
        m_objBuildings.SetActive(true);

        m_listBuilding.Clear();

        // Only children that carry a UISprite become slots, and each starts hidden.
        for (int i = 0; i < m_objBuildings.transform.childCount; i++)
        {
            UISprite objBuilding = m_objBuildings.transform.GetChild(i).GetComponent<UISprite>();
            if (objBuilding != null)
            {
                m_listBuilding.Add(objBuilding);

                objBuilding.gameObject.SetActive(false);
            }
        }

        MBGamePlayManager.Instance().m_objBondCardUi = this;

    }

    void Awake()
    {

    }

    public void SetBondCard(MB_CHESSMAN e_NewOwner, MBLand landInfo, double _dPrice = 0)
    {
        // Does nothing until SetInit has cached the card object.
        if (m_objBondCard == null)
            return;

        m_objBondCard.SetActive(true);

        m_eNewOwner = e_NewOwner;
        // The land's current owner is taken as the old owner; ShowBondCard later refuses to run if
        // it is NULL.
        m_eOldOwner = landInfo.e_Owner;

        MBChessMan chessMan = MBChessManManager.Instance().GetChessManByOrder(e_NewOwner);
        if (chessMan != null)
        {
            MBSoundManager.Instance().PlayCharacterVoice(chessMan.CharacterData.m_nId, "takeover");
        }

        if (objName != null)
        {
            MBNGUIUtil.SetLabelText(objName, landInfo.obj_LandData.str_Name);
        }

        if (objPrice != null)
        {
            MBNGUIUtil.SetLabelText(objPrice, MBUtil.GetMoneyStringTwoLayer(landInfo.d_PriceCurrent));
        }

        if (objRentPrice != null)
        {
            // A _dPrice of 0 means the land's own transfer price is shown instead.
            if (_dPrice == 0)
            {
                MBNGUIUtil.SetLabelText(objRentPrice, MBUtil.GetMoneyStringTwoLayer(landInfo.GetLandTransferPrice()));
            }
            else
            {
                MBNGUIUtil.SetLabelText(objRentPrice, MBUtil.GetMoneyStringTwoLayer(_dPrice));
            }
        }



        // The second name label is used when IsUseLandMaxIndex() is 25 or more.
        SetBildingInfo(landInfo.ObjBoardOver, landInfo.emLandDirection, (landInfo.IsUseLandMaxIndex() >= 25 ? true : false), ((landInfo.m_objCombo != null && landInfo.m_objCombo.activeSelf) || (landInfo.m_objThreeCombo != null && landInfo.m_objThreeCombo.activeSelf)));
    }


    /// <summary>
    /// Walks the object and all descendants depth-first and destroys any iTween component on each
    /// one immediately.
    /// </summary>
    void DeleteiTweens(Transform obj)
    {
        iTween objTween = obj.GetComponent<iTween>();
        if (objTween != null)
        {
            DestroyImmediate(objTween);
        }
        if (obj.childCount > 0)
        {
            for (int i = 0; i < obj.childCount; i++)
            {
                DeleteiTweens(obj.GetChild(i));
            }
        }

    }

    void SetBildingInfo(GameObject _objBuilding, MB_LAND_DIRECTION direction, bool isUnderName = false, bool isCombo = false)
    {
        if (_objBuilding == null)
            return;


        // The flag is true for LINE_LEFT, the same direction for which BuildingResource mirrors
        // its sprite, so card buildings mirror the same way.
        bool bIsRightDirection = (direction == MB_LAND_DIRECTION.LINE_LEFT);
        GameObject objBuilding = null;
        UISprite objSpr = null;

        // 인수 카드에 표시되는 건물 숨기기 Init
        for (int i = 0; i < m_listBuilding.Count; i++)
        {
            m_listBuilding[i].gameObject.SetActive(false);
        }


        int buildingCount = 0;
        // Only active children whose names contain "Card_Building" are copied, and the scan stops
        // once every slot is used. With three slots and four visible buildings, the fourth is left
        // out.
        for (int i = 0; i < _objBuilding.transform.childCount; i++)
        {
            if (m_listBuilding.Count <= buildingCount)
                break;

            if (_objBuilding.transform.GetChild(i).gameObject == null)
                continue;

            if (_objBuilding.transform.GetChild(i).name.Contains("Card_Building"))
            {
                objBuilding = _objBuilding.transform.GetChild(i).gameObject;
                if (!objBuilding.activeSelf)
                {
                    Debug.Log("인수증서 건물 표현: 눈 꺼져있음");
                    continue;
                }

                // Same root, child 0, child 0 path that BuildingResource.LoadRoot uses to find the
                // building sprite.
                objSpr = objBuilding.transform.GetChild(0).GetChild(0).GetComponent<UISprite>();

                m_listBuilding[buildingCount].gameObject.SetActive(true);

                m_listBuilding[buildingCount].atlas = objSpr.atlas;
                m_listBuilding[buildingCount].spriteName = objSpr.spriteName;
                MBWidgetUtil.SetDimensionSizeSnap(m_listBuilding[buildingCount].gameObject);
                m_listBuilding[buildingCount].flip = bIsRightDirection ? UIBasicSprite.Flip.Horizontally : UIBasicSprite.Flip.Nothing;
                // Adding 2000 keeps the buildings in their board order relative to each other
                // while raising them as a group.
                m_listBuilding[buildingCount].depth = objSpr.depth + 2000;
                // Each slot takes the building root's x and y on the board, with z fixed at 0.
                m_listBuilding[buildingCount].transform.localPosition = new Vector3(objBuilding.transform.localPosition.x, objBuilding.transform.localPosition.y, 0);

                buildingCount++;
            }
        }

        if (m_objBuildings != null)
        {
            // The building group is re-parented and reset on every call, scaled by 1.5 and moved
            // 100 units down.
            m_objBuildings.transform.parent = m_objBondCard.transform;
            m_objBuildings.transform.localRotation = Quaternion.identity;
            m_objBuildings.transform.localPosition = new Vector3(0, -100, 0);
            m_objBuildings.transform.localScale = Vector3.one * 1.5f;

            // Both tweens drive UpdateBuildingColor. Alpha falls from 1 to 0.5 between 0.35 s and
            // 0.65 s, at which point CompleteBuildingColor swaps the sprites. It then rises back
            // to 1 between 0.7 s and 1.0 s.
            iTween.ValueTo(this.gameObject, iTween.Hash(
                "from", 1.0f,
                "to", 0.5f,
                "oncompletetarget", this.gameObject,
                "onupdate", "UpdateBuildingColor",
                "delay", 0.35f,
                "time", 0.3f,
                "oncomplete", "CompleteBuildingColor"
                )
            );

            iTween.ValueTo(this.gameObject, iTween.Hash(
                "from", 0.5f,
                "to", 1.0f,
                "oncompletetarget", this.gameObject,
                "onupdate", "UpdateBuildingColor",
                "delay", 0.7f,
                "time", 0.3f
                )
            );



            // The right background and left shade swap sides and flips with direction, mirroring
            // the card layout.
            if (bIsRightDirection)
            {
                //--오른쪽 배경
                m_listBondBg[2].flip = UIBasicSprite.Flip.Nothing;
                m_listBondBg[2].transform.localPosition = new Vector3(-127, 138f);

                //--왼쪽 음영
                m_listBondBg[3].flip = UIBasicSprite.Flip.Horizontally;
                m_listBondBg[3].transform.localPosition = new Vector3(143f, -2f);
            }
            else
            {
                //--오른쪽 배경
                m_listBondBg[2].flip = UIBasicSprite.Flip.Horizontally;
                m_listBondBg[2].transform.localPosition = new Vector3(127f, 138f);

                //--왼쪽 음영
                m_listBondBg[3].flip = UIBasicSprite.Flip.Nothing;
                m_listBondBg[3].transform.localPosition = new Vector3(-143f, -2f);
            }

            m_sprTile.flip = bIsRightDirection ? UIBasicSprite.Flip.Nothing : UIBasicSprite.Flip.Horizontally;

            Vector3 objVictoryPos = m_objVictory.transform.localPosition;
            m_objVictory.transform.localPosition = new Vector3(bIsRightDirection ? 140 : -140, objVictoryPos.y, objVictoryPos.z);


            // Only the chosen name label is placed and rotated; the two SetActive calls below then
            // show just that label.
            if (!isUnderName)
            {
                Vector3 objPos = objName.transform.localPosition;
                objName.transform.localPosition = new Vector3(bIsRightDirection ? 22f : -22f, objPos.y, objPos.z);
                objName.transform.localRotation = bIsRightDirection ? Quaternion.Euler(56.9f, -4.45f, 43.25f) : Quaternion.Euler(56.9f, 4.45f, -43.25f);
            }
            else
            {
                Vector3 objPos = objUnderName.transform.localPosition;
                objUnderName.transform.localPosition = new Vector3(bIsRightDirection ? 74f : -74f, objPos.y, objPos.z);
                objUnderName.transform.localRotation = (bIsRightDirection ? Quaternion.Euler(56.9f, -4.45f, 43.25f) : Quaternion.Euler(56.9f, 4.45f, -43.25f));
            }

            objName.SetActive(!isUnderName);
            objUnderName.SetActive(isUnderName);
        }
    }

    /// <summary>
    /// Sets alpha on every slot, hidden ones included, but only when the new owner resolves to a
    /// chess man.
    /// </summary>
    public void UpdateBuildingColor(float fValue)
    {
        MBChessMan chessMan = MBChessManManager.Instance().GetChessManByOrder(m_eNewOwner);
        if (chessMan != null)
        {
            for (int i = 0; i < m_listBuilding.Count; i++)
            {
                m_listBuilding[i].alpha = fValue;
            }

        }
    }

    /// <summary>
    /// Changes each building sprite to the new owner's variant by removing exactly one trailing
    /// character and appending buildingNum. For example, a name ending in "1" with buildingNum 3
    /// ends in "3" instead. Sprites whose fourth '_'-separated part parses as an integer and names
    /// a special card are left unchanged.
    /// </summary>
    public void CompleteBuildingColor()
    {
        MBChessMan chessMan = MBChessManManager.Instance().GetChessManByOrder(m_eNewOwner);

        int buildingNum = MBUtil.GetBuildingImageNumFromChessman(chessMan);

        if (chessMan != null)
        {
            for (int i = 0; i < m_listBuilding.Count; i++)
            {
                string sprPath = m_listBuilding[i].spriteName;
                string[] strTemp = sprPath.Split('_');

                int id = -1;
                bool bProcess = false;

                if (strTemp.Length > 3)
                {
                    bProcess = int.TryParse(strTemp[3], out id);
                }

                if (bProcess == true && strTemp.Length > 3)
                {
                    bool isSpecialCard = MBCard.IsSpecialCard(strTemp[3]);

                    if (isSpecialCard == true)
                        continue;
                }


                sprPath = sprPath.Substring(0, sprPath.Length - 1);
                sprPath = string.Format("{0}{1}", sprPath, buildingNum);

                


                m_listBuilding[i].spriteName = sprPath;
            }

        }
    }


    public void ShowBondCard()
    {
        // Returns when the card is already showing or either owner is NULL; CardDisappearEnd
        // resets both owners to NULL.
        if (m_bIsEnable == true || m_eNewOwner == MB_CHESSMAN.NULL || m_eOldOwner == MB_CHESSMAN.NULL)
            return;

        m_bIsEnable = true;

        // The card starts at the old owner's cash UI position, scaled by COPY_BUILDING_IMG_SCALE.
        m_objBondCard.transform.localPosition = MBChessManManager.Instance().GetMoneyCashUIPos(m_eOldOwner);
        m_objBondCard.transform.localPosition = new Vector3(
            m_objBondCard.transform.localPosition.x * COPY_BUILDING_IMG_SCALE,
            m_objBondCard.transform.localPosition.y * COPY_BUILDING_IMG_SCALE,
            m_objBondCard.transform.localPosition.z
        );

        // The starting tilt is -60 degrees when x > 0 or y < 0, and +60 otherwise. For example, a
        // start at (-200, 150) tilts +60.
        if (m_objBondCard.transform.localPosition.x > 0)
        {
            m_objBondCard.transform.localRotation = Quaternion.AngleAxis(-60, Vector3.forward);
        }
        else
        {
            if (m_objBondCard.transform.localPosition.y < 0)
            {
                m_objBondCard.transform.localRotation = Quaternion.AngleAxis(-60, Vector3.forward);
            }
            else
            {
                m_objBondCard.transform.localRotation = Quaternion.AngleAxis(60, Vector3.forward);
            }

        }

        // The card starts at 0.3 scale. Any running tweens on it are stopped, then move, rotate
        // and scale run together to the centre, no rotation and full size over MOVE_BOND_CARD -
        // 0.2 seconds.
        m_objBondCard.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);

        iTween.Stop(m_objBondCard);
        iTween.MoveTo(
                m_objBondCard,
                iTween.Hash(
                    "position", Vector3.zero,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeInQuart,
                    "time", MBConst.MOVE_BOND_CARD - 0.2f

                )

			);
        iTween.RotateTo(
            m_objBondCard,
            iTween.Hash(
                "rotation", Vector3.zero,
                "islocal", true,
                "easetype", iTween.EaseType.easeInQuart,
                "time", MBConst.MOVE_BOND_CARD - 0.2f

            )
        );

        iTween.ScaleTo(
            m_objBondCard,
            iTween.Hash(
                "scale", Vector3.one,
                "easetype", iTween.EaseType.easeInQuart,
                "time", MBConst.MOVE_BOND_CARD - 0.2f
            )
        );

        // The second leg starts SHOW_BOND_CARD - 0.3 seconds after the first.
        Invoke("CardMoveEnd", MBConst.SHOW_BOND_CARD - 0.3f);

        MBSoundManager.Instance().PlayOneShot("paper_apearance");

    }



    void CardMoveEnd()
    {
        // The destination is the new owner's cash UI position, scaled the same way as the start
        // point.
        Vector3 vTargetPos = MBChessManManager.Instance().GetMoneyCashUIPos(m_eNewOwner);
        vTargetPos = new Vector3(
            vTargetPos.x * COPY_BUILDING_IMG_SCALE,
            vTargetPos.y * COPY_BUILDING_IMG_SCALE,
            vTargetPos.z
        );

        iTween.Stop(m_objBondCard);

        // The card tips to 70 degrees on x while shrinking to zero and moving, all over the same
        // duration as the first leg.
        iTween.RotateTo(
            m_objBondCard,
            iTween.Hash(
                "x", 70.0f,
                "islocal", true,
                "easetype", iTween.EaseType.easeInQuart,
                "time", MBConst.MOVE_BOND_CARD - 0.2f

            )
        );

        iTween.ScaleTo(
            m_objBondCard,
            iTween.Hash(
                "scale", Vector3.zero,
                "easetype", iTween.EaseType.easeInQuart,
                "time", MBConst.MOVE_BOND_CARD - 0.2f
            )
        );

        iTween.MoveTo(
            m_objBondCard,
            iTween.Hash(
                "position", vTargetPos,
                "islocal", true,
                "easetype", iTween.EaseType.easeInQuart,
                "time", MBConst.MOVE_BOND_CARD - 0.2f

            )
        );

        // 매물 사운드
        MBChessMan productChessMan = MBChessManManager.Instance().GetChessManByOrder(m_eOldOwner);
        if (productChessMan != null)
        {
            MBSoundManager.Instance().PlayCharacterVoice(productChessMan.CharacterData.m_nId, "sellmine");
        }

        // 인수 사운드
        if (m_eNewOwner == MBChessManManager.Instance().e_LocalUserOrder && m_eOldOwner != MBChessManManager.Instance().e_LocalUserOrder)
        {
            MBSoundManager.Instance().PlayOneShot("paper_takeover");
        }
        else if (m_eNewOwner != MBChessManManager.Instance().e_LocalUserOrder && m_eOldOwner == MBChessManManager.Instance().e_LocalUserOrder)
        {
            MBSoundManager.Instance().PlayOneShot("paper_sellmine");
        }
        else
        {
            MBSoundManager.Instance().PlayOneShot("paper_in");
        }

        // Fires 0.05 seconds after this leg's tweens end (MOVE_BOND_CARD - 0.15 against
        // MOVE_BOND_CARD - 0.2).
        Invoke("CardDisappearEnd", MBConst.MOVE_BOND_CARD - 0.15f);
    }

    void ClearBuildingList()
    {
        for (int i = 0; i < m_listBuilding.Count; i++)
        {
            m_listBuilding[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hides the card and clears the owners so the next SetBondCard and ShowBondCard pair can run.
    /// </summary>
    void CardDisappearEnd()
    {
        iTween.Stop(m_objBondCard);
        m_objBondCard.SetActive(false);

        m_eOldOwner = MB_CHESSMAN.NULL;
        m_eNewOwner = MB_CHESSMAN.NULL;

        ClearBuildingList();


        MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NULL, MB_GAME_ACTION.NONE);
        m_bIsEnable = false;

        // When the transfer action has flagged itself finished, the flag is cleared and the action
        // is closed, except while the action state is INGAMEMSSION.
        if (MBGamePlayManager.Instance().bTransferActionFinished == true) {
            MBGamePlayManager.Instance().bTransferActionFinished = false;

            if (MBGamePlayManager.Instance().GetActionState() != MB_ACTION_STATE.INGAMEMSSION) {
                MBGamePlayManager.Instance().ActionFinish(MB_GAME_ACTION.NONE);
            }
        }

    }

}
