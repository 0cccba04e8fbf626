/*
 * Shows the cards won from a roulette result, animates them, then clears them and builds on the
 * current land. SetCardFrame is the entry point. It takes the cards added by SetCardData from the
 * pool and lays them out on three clone holders. It also records buffs and landmark state and
 * picks the next stage. Chance cards flip through SetFlipChanceCardStart and SetFlipChanceCardEnd,
 * and cards with a multiplier above one fan out copies through CardCloneCopy and CloneMake. Every
 * path reaches CardDisappearEnd; outside the in-game tutorial it leads to CardEnd, which pays
 * money, returns cards to the pool and calls MakeBuilding, while init clears the lists and resets
 * the holders between results.
 */
using UnityEngine;
using System.Collections.Generic;

public class MBSimpleResultCard
{
    /// <summary>
    /// One entry per card placed by SetCardFrame, in card order, so entry i also belongs to holder
    /// i; only init clears it.
    /// </summary>
    public List<MBResultSlotData> m_slotCardData;
		/// <summary>
		/// Cards to show, appended by SetCardData and read in this order by SetCardFrame.
		/// </summary>
		public List<MBInfoCard> m_listCardInfo;
		public GameObject m_objBg;


    /// <summary>
    /// Three holders from SetParentObj: SetCardFrame puts card i under holder i and offsets it on
    /// x, CloneMake fans copies inside it, and CardEnd scales every holder to zero.
    /// </summary>
    public GameObject[] m_cloneParentArr;

    /// <summary>
    /// Money from the result, which SetMoneyEffectBalloon multiplies by 10000 before paying.
    /// </summary>
    public int m_nTotalMoney;
    /// <summary>
    /// True when a chance card was shown; CardDisappearEnd then plays the extra chance-card sound.
    /// </summary>
    public bool m_bSelectBonus;
    /// <summary>
    /// Set when any shown card matches a land buff id; it lengthens the waits in CardCloneCopy and
    /// SetFlipChanceCardEnd so BuffEffect has time to run.
    /// </summary>
    public bool m_cardBuff;
    /// <summary>
    /// Recomputed by SetCardFrame; when true, MakeBuilding shows landmark text and uses
    /// m_nMaxLandGrade to pick the narration.
    /// </summary>
    public bool m_bLandMark;

    public int m_nMaxLandGrade;


    /// <summary>
    /// Needs MBGamePlayManager's game scene to exist, since SetParentObj parents the holders to its
    /// game card object.
    /// </summary>
    public MBSimpleResultCard()
    {
        m_listCardInfo = new List<MBInfoCard>();
        m_slotCardData = new List<MBResultSlotData>();
        SetParentObj();
    }

    public void init()
    {
        m_listCardInfo.Clear();
        m_slotCardData.Clear();

        m_bSelectBonus = false;
        m_cardBuff = false;

        // Only the first holder is checked for null. If it is gone, the whole set is recreated;
        // otherwise each holder's position and scale are restored, undoing the x offset from
        // SetCardFrame and the zero scale from CardEnd.
        if (m_cloneParentArr != null && m_cloneParentArr.Length > 0 && m_cloneParentArr[0] != null)
        {
            for (int i = 0; i < m_cloneParentArr.Length; i++)
            {
                m_cloneParentArr[i].transform.localPosition = Vector3.zero;
                m_cloneParentArr[i].transform.localScale = Vector3.one;
            }
        }
        else
        {
            SetParentObj();
        }
    }

	/// <summary>
	/// Creates three new holders under the scene's game card object on layer 10 and replaces the
	/// array with them. Three is the most cards SetCardFrame can place.
	/// </summary>
	public void SetParentObj()
	{
		m_cloneParentArr = new GameObject[3];
		for (int i = 0; i < 3; ++i)
		{
			m_cloneParentArr[i] = new GameObject();
			m_cloneParentArr[i].name = string.Format("cloneParent {0}", i);
			m_cloneParentArr[i].transform.parent = MBGamePlayManager.Instance().m_SceneGame.m_objGameCard.transform;
			m_cloneParentArr[i].transform.localPosition = Vector3.zero;
			m_cloneParentArr[i].transform.localScale = Vector3.one;

			MBUtil.SetLayerIncludeChild(m_cloneParentArr[i], 10);
		}
	}
    /// <summary>
    /// Appends without clearing, so cards from an earlier result stay unless init ran first.
    /// </summary>
    public void SetCardData(List<MBInfoCard> l_cardInfo)
    {
        for (int i = 0; i < l_cardInfo.Count; ++i)
        {
            m_listCardInfo.Add(l_cardInfo[i]);
        }
    }

    /// <summary>
    /// bObject starts true and both branches keep it true, so every card is counted. SetCardFrame
    /// depends on that count matching the card list when it indexes its offset array.
    /// </summary>
    public bool ViewObjCard(MBInfoCard _infoCard)
    {
        bool bObject = true;
        if (_infoCard.m_blnChanceCard == 0 || _infoCard.m_blnChanceCard == 1)
        {
            bObject = true;
        }
        return bObject;
    }


    /// <summary>
    /// Fans out copies of each multiplied card. The angles come only from the first slot's count
    /// but apply to every slot: the original's pivot turns to fAngle_first and copy i turns to
    /// fAngle_first - fAngle*(i+1). For a count of 3 the original sits at 4 degrees with copies at
    /// 0 and -4; for 2 it sits at 3 with one copy at -3.
    /// </summary>
    void CloneMake(int[] multyCountArr, MB_GAME_ACTION startType = MB_GAME_ACTION.NONE)
    {
        int nMaxDepth = 60;
        float fAngle_first = 0;
        float fAngle = 0;
        int moreCount = 0;

        switch (multyCountArr[0])
        {
            case 2:
                fAngle_first = 3;
                fAngle = 6;
                break;
            case 3:
                fAngle_first = 4;
                fAngle = 4;
                break;
            case 4:
                fAngle_first = 4;
                fAngle = 4;
                break;
            case 5:
                fAngle_first = 4;
                fAngle = 2;
                break;

            case 6:
                fAngle = 2;
                // For 6, moreCount is 3 and fAngle_first is 6, giving the original 6 and copies 4,
                // 2, 0, -2, -4. Integer division makes 9 start at 8.
                moreCount = multyCountArr[0] / 2;
                fAngle_first = moreCount * fAngle;
                break;

            case 9:
                fAngle = 2;
                moreCount = multyCountArr[0] / 2;
                fAngle_first = moreCount * fAngle;
                break;

            case 10:
                fAngle = 2;
                moreCount = multyCountArr[0] / 2;
                fAngle_first = moreCount * fAngle;
                break;

            case 15:
                fAngle = 2;
                moreCount = multyCountArr[0] / 2;
                fAngle_first = moreCount * fAngle;
                break;

            case 25:
                fAngle = 2;
                moreCount = multyCountArr[0] / 2;
                fAngle_first = moreCount * fAngle;
                break;

            default:
                fAngle_first = 4;
                fAngle = 4;
                break;
        }



        // Slot j uses holder j and the DefaultObj that SetCardFrame made in it, so there must be a
        // holder for every slot. Only count - 1 copies are made, because the existing card is the
        // last one.
        for (int j = 0; j < multyCountArr.Length; ++j)
        {
            GameObject objDefault = m_cloneParentArr[j].transform.Find("DefaultObj").gameObject;
            GameObject[] goArr1 = new GameObject[multyCountArr[j]];

            for (int i = 0; i < multyCountArr[j] - 1; ++i)
            {
                // Instantiate copies DefaultObj together with the card under it, so the copy's
                // first child is a card with its own InfoFrame.
                goArr1[i] = GameObject.Instantiate(objDefault);
                goArr1[i].transform.parent = m_cloneParentArr[j].transform;
                goArr1[i].name = string.Format("cloneCard{0}", i);


                // Copies get depths 59, 58 and so on below the original's 60, so the original
                // draws on top and each later copy sits further back.
                goArr1[i].transform.GetChild(0).Find("InfoFrame").GetComponent<UIPanel>().depth = nMaxDepth - i - 1;
                goArr1[i].transform.localPosition = objDefault.transform.localPosition;
                goArr1[i].transform.localScale = objDefault.transform.localScale;

                goArr1[i].SetActive(true);

                iTween.RotateTo(goArr1[i], iTween.Hash("rotation", new Vector3(0, 0, fAngle_first - fAngle * i - fAngle), "islocal", true, "easetype", iTween.EaseType.easeInCubic, "time", 0.1f));
            }
        }

        for (int i = 0; i < m_slotCardData.Count; ++i)
        {
            // The card's parent is its DefaultObj, whose pivot lies 700 units below the card, so
            // rotating it swings the card along an arc instead of spinning it in place.
            GameObject clone = m_slotCardData[i].m_objCard.transform.parent.gameObject;
            m_slotCardData[i].m_objInfoFrame.GetComponent<UIPanel>().depth = nMaxDepth;

            iTween.RotateTo(clone, iTween.Hash("rotation", new Vector3(0, 0, fAngle_first), "islocal", true, "easetype", iTween.EaseType.easeInCubic, "time", 0.1f));
        }

        // Waits out the 0.1 s rotation before the disappear stage starts.
        MBGlobal.Instance().DelayFunc(0.1f, () => { CardDisappearEnd(startType); });
    }

    /// <summary>
    /// Collects each slot's multiplier and starts CloneMake after 0.2 s. With a buff it waits 1.6 s
    /// instead, which is longer than BuffEffect's 1.5 s run when both start together.
    /// </summary>
    public void CardCloneCopy(MB_GAME_ACTION startType = MB_GAME_ACTION.NONE)
    {
        int[] nMultyCount = new int[m_slotCardData.Count];
        for (int i = 0; i < m_slotCardData.Count; ++i)
        {
            nMultyCount[i] = m_slotCardData[i].m_cardInfo.m_nMultyCount;
        }

        float fDelayTime = 0.2f;
        if (m_cardBuff == true)
            fDelayTime = 1.6f;

        MBGlobal.Instance().DelayFunc(fDelayTime, () => { CloneMake(nMultyCount, startType); });

    }

    /// <summary>
    /// The first argument is the wait before clean-up, and the second is the delay before the
    /// holders shrink. From CardDisappearEnd these are 1.11 and 1.0: the holders scale to zero
    /// between 1.0 s and 1.1 s, and at 1.11 s the sound plays, money is paid, the cards are cleared
    /// and the building is made.
    /// </summary>
    public void CardEnd(float _fCardDisappearTime = 1.5f, float _fCardDisappearAniTime = 1.0f, MB_GAME_ACTION startType = MB_GAME_ACTION.NONE)
    {
        Debug.Log1("CardEnd");
		float fCardDisappearTime = _fCardDisappearTime;
        float fCardPowerUpdateTime = _fCardDisappearAniTime;
        for (int i = 0; i < m_cloneParentArr.Length; ++i)
        {
            iTween.ScaleTo(m_cloneParentArr[i], iTween.Hash("scale", Vector3.zero, "easetype", iTween.EaseType.easeOutSine, "time", 0.1f, "delay", fCardPowerUpdateTime));
        }
        MBGlobal.Instance().DelayFunc(fCardDisappearTime, () =>
        {
            MBSoundManager.Instance().PlayOneShot("getout_card");

            // Payment must come before MakeBuilding, because the SLOT_MONEY_BALLOON state it sets
            // stops MakeBuilding from calling ActionFinish.
            SetMoneyEffectBalloon();

            CardDestory();

            MakeBuilding(startType);
        });
    }

    /// <summary>
    /// Raises each card's InfoFrame sorting order and loads its effect, then hands over to CardEnd.
    /// In the in-game tutorial it advances the tutorial instead, leaving the cards on screen.
    /// </summary>
    public void CardDisappearEnd(MB_GAME_ACTION startType = MB_GAME_ACTION.NONE)
    {
        for (int i = 0; i < m_slotCardData.Count; ++i)
        {
            if (ViewObjCard(m_slotCardData[i].m_cardInfo))
            {
                var panel = m_slotCardData[i].m_objInfoFrame.GetComponent<UIPanel>();
                panel.sortingOrder = 1;
                // Effects load only when the main frame exists and the Android performance level
                // is not VERY_LOW or LOW; the sorting order is raised in every case.
                if (MBGlobal.Instance().m_MainFrame != null)
                {
                    if (MBGlobal.Instance().m_MainFrame.m_androidPerformanceLevel == AND_PERFORMANCE_LEVEL.VERY_LOW ||
                        MBGlobal.Instance().m_MainFrame.m_androidPerformanceLevel == AND_PERFORMANCE_LEVEL.LOW)
                    {
                        continue;
                    }
                    MBUtil.LoadCardEffect(m_slotCardData[i].m_cardInfo, m_slotCardData[i].m_objCard, MBGamePlayManager.Instance().IsMyTurn());
                }
            }
        }


        float fCardDisappearTime = 1.2f;
        float fCardDisappearAniTime = 0;

        if (m_slotCardData.Count == 1)
        {
            fCardDisappearTime = 1.0f;
        }
        else if (m_slotCardData.Count == 2)
        {
            fCardDisappearTime = 1.1f;
        }

        fCardDisappearTime = 1.0f;

        // 1.0 + 0.11 gives 1.11, so clean-up begins just after the 0.1 s shrink that starts at 1.0
        // s has ended.
        fCardDisappearAniTime = fCardDisappearTime + 0.11f;

        if (m_bSelectBonus == true)
        {
            MBSoundManager.Instance().PlayOneShot("get_chancecard4");
        }

        if (!MBTutorialManager.Instance().IsIngameTutorial)
            CardEnd(fCardDisappearAniTime, fCardDisappearTime, startType);
        else
            MBGamePlayManager.Instance().SetNextTutorialIndex();
    }

    /// <summary>
    /// Sets the acting chess man's GOOD animation, shows landmark text, and for some missions
    /// changes the land's owner. After 0.3 s it builds on the land and ends the action.
    /// </summary>
    public void MakeBuilding(MB_GAME_ACTION startType = MB_GAME_ACTION.NONE)
    {
        MBChessMan chessman = null;
        // An m_nSlotOrder of -1 selects the current chess man; any other value is cast to an
        // MB_CHESSMAN order.
        if (MBGamePlayManager.Instance().m_nSlotOrder == -1)
        {
            chessman = MBGamePlayManager.Instance().GetCurrentChessMan();
        }
        else
        {
            chessman = MBChessManManager.Instance().GetChessManByOrder((MB_CHESSMAN)MBGamePlayManager.Instance().m_nSlotOrder);
        }

        MBLand cardLand = MBLandManager.Instance().GetCurrentLand(true);

        chessman.SetAniState(MB_CHESSMAN_ANI_STATE.GOOD);

        float fDelayTime = 1.5f;
        if (m_bLandMark)
        {
            // Runs through the delay helper with zero wait. The text prefab goes under the chess
            // man overlay object, 297 units above the land, and a grade of 5 or more picks the
            // other narration.
            MBGlobal.Instance().DelayFunc(0.0f, () =>
            {
                Vector3 landPos = cardLand.transform.localPosition;
                string landObjName = string.Format("{0}Text_Landmark_1", MBResConst.IN_GAME_PREFAB_PATH);
                var landmarkImageObj = MBUtil.LoadPrefabOrigTransform(landObjName, MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver);
                landmarkImageObj.transform.localPosition = new Vector3(landPos.x, landPos.y + 297, landPos.z);

                fDelayTime += 0.8f;
                if (m_nMaxLandGrade >= 5)
                    MBSoundManager.Instance().PlayOneVoice("nar_landmark_make6");
                else
                    MBSoundManager.Instance().PlayOneVoice("nar_landmark_make");
            });
        }

        if (MBGamePlayManager.Instance().m_MissionClass != null)
        {
            int nMissionType = MBGamePlayManager.Instance().m_MissionClass.m_nCurType;
            // For mission types 4, 7, 8 and 9 with reward type 2, the land is given to the current
            // chess man before the building is placed.
            if (nMissionType == 4 || nMissionType == 7 || nMissionType == 8 || nMissionType == 9)
            {
                if (MBGamePlayManager.Instance().m_MissionClass.m_nRewardType == 2)
                    cardLand.ChangeOwner(MBGamePlayManager.Instance().GetCurrentChessMan().e_Order, false);
            }
        }


        MBGlobal.Instance().DelayFunc(0.3f, () =>
        {
            cardLand.SimpleRouletteBuilding(MBGamePlayManager.Instance().GetCurrentChessMan().e_Order);

            if (!MBTutorialManager.Instance().IsIngameTutorial)
            {
                // ActionFinish is skipped once SetMoneyEffectBalloon has set SLOT_MONEY_BALLOON,
                // which happens when CardEnd paid money.
                if (MBGamePlayManager.Instance().m_CurAction != null && MBGamePlayManager.Instance().GetActionState() != MB_ACTION_STATE.SLOT_MONEY_BALLOON)
                    MBGamePlayManager.Instance().ActionFinish(startType);
            }

            // In the tutorial, the next tutorial step follows 3 s later instead.
            if (MBTutorialManager.Instance().IsIngameTutorial == true)
            {
                MBGlobal.Instance().DelayFunc(3.0f, () => { MBGamePlayManager.Instance().SetNextTutorialIndex(); });
            }
        });
    }

    public void CardDestory()
    {
        // Cards go back to the roulette pool only when the game uses it. Before each card is
        // stored, the InfoFrame's 180 degree Y turn from SetFlipChanceCardStart and the sorting
        // order from CardDisappearEnd are undone, so a reused card starts plain.
        if (m_slotCardData != null && MBGamePlayManager.Instance().IsRouletteCardPool())
        {
            for (int i = 0; i < m_slotCardData.Count; ++i)
            {
                if (null != m_slotCardData[i].m_objCard)
                {

                    m_slotCardData[i].m_objCard.SetActive(false);
                    if (null != m_slotCardData[i].m_objInfoFrame)
                    {
                        m_slotCardData[i].m_objInfoFrame.transform.localRotation = Quaternion.identity;
                        UIPanel panel = m_slotCardData[i].m_objInfoFrame.GetComponent<UIPanel>();
                        if (panel != null)
                        {
                            panel.sortingOrder = 0;
                        }
                    }
                    MBGameObjectPool pool = MBGamePlayManager.Instance().GetRouletteCardPool();
                    if (pool != null)
                    {
                        pool.Store(m_slotCardData[i].m_objCard);
                    }
                }
            }
        }

        // Every child of every holder is then destroyed, which removes each DefaultObj and the
        // copies made by CloneMake; m_slotCardData itself is left for init to clear.
        if (m_cloneParentArr != null)
        {
            for (int i = 0; i < m_cloneParentArr.Length; ++i)
            {
                if (null != m_cloneParentArr[i])
                {
                    for (int j = 0; j < m_cloneParentArr[i].transform.childCount; ++j)
                    {
                        Transform child = m_cloneParentArr[i].transform.GetChild(j);
                        if (child != null)
                        {
                            MBUtil.DestroyObject(child.gameObject);
                        }
                    }
                }
            }
        }
        if (MBGamePlayManager.Instance().m_SceneGame != null)
        {
            MBGamePlayManager.Instance().m_SceneGame.SetBlackBgView(false);
        }
    }

    /// <summary>
    /// Second half of the flip: with InfoOver hidden, chance cards turn from 90 to 180 degrees on Y
    /// in 0.2 s. Because their InfoFrame was pre-turned 180, it ends at a full turn and faces
    /// forward.
    /// </summary>
    public void SetFlipChanceCardEnd(MB_GAME_ACTION startType = MB_GAME_ACTION.NONE)
    {
        float duration = 0.2f;
        bool bCloneCopy = false;
        for (int i = 0; i < m_slotCardData.Count; ++i)
        {
            if (m_slotCardData[i].m_cardInfo.m_blnChanceCard == 1)
            {
                m_slotCardData[i].m_objCard.transform.Find("InfoOver").gameObject.SetActive(false);
                iTween.RotateTo(m_slotCardData[i].m_objCard, iTween.Hash("y", 180, "islocal", true, "easetype", iTween.EaseType.linear, "time", duration));
            }
            // Any card with a multiplier above one, chance card or not, sends the flow on to
            // CardCloneCopy.
            if (m_slotCardData[i].m_cardInfo.m_nMultyCount > 1)
                bCloneCopy = true;
        }

        // The 0.3 s wait lets the 0.2 s turn finish. Without copies, the cards then rest 0.5 s, or
        // 1 s with a buff, before CardDisappearEnd.
        MBGlobal.Instance().DelayFunc(duration + 0.1f, () =>
        {
            if (bCloneCopy)
            {
                for (int i = 0; i < m_slotCardData.Count; ++i)
                {
                    iTween.Stop(m_slotCardData[i].m_objCard);
                }

                CardCloneCopy(startType);
            }
            else
            {
                float fTimeSecond = 0.5f;
                if (m_cardBuff == true)
                    fTimeSecond = 1f;

                MBGlobal.Instance().DelayFunc(fTimeSecond, () =>
                {
                    CardDisappearEnd(startType);
                });
            }
        });

    }

    /// <summary>
    /// First half of the flip for cards whose m_blnChanceCard is 1. The card turns edge-on to 90
    /// degrees on Y over 0.2 s, and its InfoFrame is set to 180 so it reads correctly once the card
    /// reaches 180.
    /// </summary>
    public void SetFlipChanceCardStart(MB_GAME_ACTION startType = MB_GAME_ACTION.NONE)
    {
        float duration = 0.2f;
        for (int i = 0; i < m_slotCardData.Count; ++i)
        {
            if (m_slotCardData[i].m_cardInfo.m_blnChanceCard == 1)
            {
                m_slotCardData[i].m_objInfoFrame.transform.localRotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
                iTween.RotateTo(m_slotCardData[i].m_objCard, iTween.Hash("y", 90, "islocal", true, "easetype", iTween.EaseType.linear, "time", duration));
            }
        }

        MBGlobal.Instance().DelayFunc(duration, () => { SetFlipChanceCardEnd(startType); });
    }

    /// <summary>
    /// Does nothing when m_nTotalMoney is 0 or less. Otherwise it marks the action state and pays
    /// from MB_CHESSMAN.NULL to the current chess man; a total of 5 is paid as 50000.
    /// </summary>
    public void SetMoneyEffectBalloon()
    {
        if (m_nTotalMoney > 0)
        {
            MBGamePlayManager.Instance().SetActionState(MB_ACTION_STATE.SLOT_MONEY_BALLOON);
            MBChessMan chessman = MBGamePlayManager.Instance().GetCurrentChessMan();
            double nMoney = m_nTotalMoney * 10000;
            MBGamePlayManager.Instance().m_SceneGame.m_objMoneyProcess.PayMoney(MB_CHESSMAN.NULL, chessman.e_Order, nMoney);
        }
    }

    /// <summary>
    /// Two delayed steps share buffObj through their closures. At 1 s the fade effect is loaded
    /// under the card's InfoFrame, shifted -136.58 on x, and the frame's buff mark is cleared. At
    /// 1.5 s the effect is destroyed if it was created.
    /// </summary>
    public void BuffEffect(GameObject objcard, MBRouletteFrame cardFrame)

    {
        GameObject buffObj = null;

        float buffpopupdelay = 1f;

        MBGlobal.Instance().DelayFunc(buffpopupdelay, () =>
        {
            buffObj = MBUtil.LoadPrefabInitTransform(string.Format("{0}100_Fade_FX", MBResConst.BUNDLE_INGAME_PATH), objcard.transform.Find("InfoFrame").gameObject);
            buffObj.transform.localPosition = new Vector3(-136.58f, 0, 0);

            cardFrame.GetComponent<MBCardFrame2>().SetCardBuff(false);
        });

        buffpopupdelay += .5f;

        MBGlobal.Instance().DelayFunc(buffpopupdelay, () =>
        {
            if (buffObj != null)
            {
                MBUtil.DestroyObject(buffObj);
            }
        });
    }

    /// <summary>
    /// Entry point for one result. It expects cards from SetCardData and, because it indexes the
    /// three holders by card position, at most three cards.
    /// </summary>
    public void SetCardFrame(int nTotalMoney, MB_GAME_ACTION startType = MB_GAME_ACTION.NONE)
    {
        m_nTotalMoney = nTotalMoney;
        int nObjectCardCount = 0;
        for (int i = 0; i < m_listCardInfo.Count; ++i)
        {
            if (ViewObjCard(m_listCardInfo[i]))
            {
                nObjectCardCount++;
            }

            // On the player's own turn, every card id is also added to the in-game buff list.
            if (MBGamePlayManager.Instance().IsMyTurn())
                MBUserInfo.Instance.m_BuffList_INGAME.Add(m_listCardInfo[i].m_nId);
        }

        // Entries are x offsets for holder i. One card sits at 0 with scale 0.9. Two cards sit at
        // ±200, or ±250 when the first is multiplied, with scale 0.75. Three sit at -360, 0 and
        // 360 with scale 0.7; any other count keeps scale 1.0 and zero offsets.
        float[] angleArr = new float[nObjectCardCount];
        float fCardSize = 1.0f;

        switch (nObjectCardCount)
        {
            case 1:
                angleArr[0] = 0;
                fCardSize = 0.9f;
                break;
            case 2:
                if (m_listCardInfo[0].m_nMultyCount > 1)
                {
                    angleArr[0] = -250;
                    angleArr[1] = 250;
                }
                else
                {
                    angleArr[0] = -200;
                    angleArr[1] = 200;
                }
                fCardSize = 0.75f;
                break;
            case 3:
                angleArr[0] = -360;
                angleArr[1] = 0;
                angleArr[2] = 360;
                fCardSize = 0.7f;
                break;
        }


        bool bChanceCard = false;
        int clone_index = 0;
        bool bChanceCloneCopy = false;

        // Landmark state is recomputed from scratch for each result.
        m_bLandMark = false;
        m_nMaxLandGrade = 0;
        MBLand cardland = MBLandManager.Instance().GetCurrentLand(false);
        for (int i = 0; i < m_listCardInfo.Count; ++i)
        {
            // DefaultObj sits 700 units below its holder and the card 700 units above DefaultObj.
            // The card therefore appears at the holder's origin, while DefaultObj serves as the
            // pivot for CloneMake's fan.
            GameObject defaultObj = new GameObject("DefaultObj");
            defaultObj.transform.parent = m_cloneParentArr[clone_index].transform;
            defaultObj.transform.localScale = Vector3.one;
            defaultObj.transform.localPosition = new Vector3(0, -700, 0);
            m_cloneParentArr[clone_index].transform.localPosition = new Vector3(angleArr[clone_index], 0, 0);

            MBUtil.SetLayerIncludeChild(defaultObj, 10);

            MBGameObjectPool pool = MBGamePlayManager.Instance().GetRouletteCardPool();
            // The pool may hand back a card used before; CardDestory reset its rotation and
            // sorting order when it was stored.
            GameObject objCard = pool.Get(defaultObj.transform);
            objCard.SetActive(true);
            MBRouletteFrame rouletteFrame = MBUtil.GetComponent<MBRouletteFrame>(objCard);
            rouletteFrame.SetCard(m_listCardInfo[i], 20);
            rouletteFrame.GetComponent<MBCardFrame2>().SetMultyTag(m_listCardInfo[i].m_nMultyCount);

            if (MBUtil.IsDefaultBuilding(m_listCardInfo[i].m_objCard))
            {
                rouletteFrame.GetComponent<MBCardFrame2>().SetFrameImage(MB_CARD_GRADE.NULL);
            }

            // Check for card buff.
            if (MBUtil.RoomSerVersion >= 181228)
            {
                // From that server version on, the own turn is matched against m_listCardBuffId
                // and other turns against m_listOtherCardBuffId; below it, only the own turn is
                // matched. Each matching entry, duplicates included, starts its own BuffEffect.
                if (MBGamePlayManager.Instance().IsMyTurn())
                {
                    if (cardland.m_listCardBuffId.Count > 0)
                    {
                        for (int j = 0; j < cardland.m_listCardBuffId.Count; j++)
                        {
                            if (cardland.m_listCardBuffId[j] == m_listCardInfo[i].m_nId)
                            {
                                m_cardBuff = true;

                                rouletteFrame.GetComponent<MBCardFrame2>().SetCardBuff(true);
                                BuffEffect(objCard, rouletteFrame);
                            }
                        }
                    }
                }
                else
                {
                    if (cardland.m_listOtherCardBuffId.Count > 0)
                    {
                        for (int j = 0; j < cardland.m_listOtherCardBuffId.Count; j++)
                        {
                            Debug.Log1("cardLand.m_listOtherCardBuffId[k] : " + cardland.m_listOtherCardBuffId[j]);
                            if (cardland.m_listOtherCardBuffId[j] == m_listCardInfo[i].m_nId)
                            {
                                m_cardBuff = true;

                                rouletteFrame.GetComponent<MBCardFrame2>().SetCardBuff(true);
                                BuffEffect(objCard, rouletteFrame);
                            }
                        }
                    }
                }
            }
            else
            {
                if (cardland.m_listCardBuffId.Count > 0 && MBGamePlayManager.Instance().IsMyTurn())
                {
                    for (int j = 0; j < cardland.m_listCardBuffId.Count; j++)
                    {
                        if (cardland.m_listCardBuffId[j] == m_listCardInfo[i].m_nId)
                        {
                            m_cardBuff = true;

                            rouletteFrame.GetComponent<MBCardFrame2>().SetCardBuff(true);
                            BuffEffect(objCard, rouletteFrame);
                        }
                    }
                }
            }

            // The card is reparented under DefaultObj after the buff checks, and this scale is
            // what fits the cards to their count.
            objCard.transform.parent = defaultObj.transform;
            objCard.transform.localPosition = new Vector3(0, 700, 0);
            objCard.transform.localScale = Vector3.one * fCardSize;

            // A card counts toward the landmark if it is a basic landmark card or its
            // m_blnChanceCard is 0 or 1. The highest grade among these cards drives MakeBuilding's
            // narration.
            if (MBUtil.IsBasicLandMarkCard(m_listCardInfo[i]) || m_listCardInfo[i].m_blnChanceCard == 1 || m_listCardInfo[i].m_blnChanceCard == 0)
            {
                m_bLandMark = true;

                if (m_nMaxLandGrade < (int)m_listCardInfo[i].grade)
                    m_nMaxLandGrade = (int)m_listCardInfo[i].grade;
            }

            if (m_listCardInfo[i].m_blnChanceCard == 1)
            {
                // Chance cards show their back first until SetFlipChanceCardStart turns them over.
                rouletteFrame.SetBackImg(true, true);
                bChanceCard = true;
            }

            if (m_listCardInfo[i].m_nMultyCount > 1)
            {
                bChanceCloneCopy = true;
            }

            rouletteFrame.GetComponent<MBCardFrame2>().SetRouletteCardSet(m_listCardInfo[i]);
            rouletteFrame.GetComponent<MBCardFrame2>().RemoveLevel();
            objCard.name = string.Format("resultCard{0}", i);

            // Records the card, its info and its InfoFrame so the later stages can animate the
            // card and return it to the pool.
            MBResultSlotData cardData = new MBResultSlotData();
            cardData.m_objCard = objCard;
            cardData.m_cardInfo = m_listCardInfo[i];
            cardData.m_objInfoFrame = objCard.transform.Find("InfoFrame").gameObject;
            m_slotCardData.Add(cardData);

            ++clone_index;
        }

        // Runs once all cards have been matched: BuffInit on the own turn and, from that version
        // on, InitOtherBuffCard every time.
        if (MBUtil.RoomSerVersion >= 181228)
        {
            if (MBGamePlayManager.Instance().IsMyTurn())
            {
                cardland.BuffInit();
            }
            cardland.InitOtherBuffCard();
        }
        else
        {
            if (MBGamePlayManager.Instance().IsMyTurn())
            {
                cardland.BuffInit();
            }
        }

        MBSoundManager.Instance().PlayOneShot("put_card");
        // Chance cards take priority. A result with both a chance card and a multiplier flips
        // first, and SetFlipChanceCardEnd then starts the cloning.
        m_bSelectBonus = bChanceCard;
        if (bChanceCard)
        {
            SetFlipChanceCardStart(startType);
        }
        else if (bChanceCloneCopy == true)
        {
            CardCloneCopy(startType);
        }
        else
        {
            MBGlobal.Instance().DelayFunc(0.5f, () => { CardDisappearEnd(startType); });
        }

    }
}
