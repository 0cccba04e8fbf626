/*
 * Fills an in-game popup with the details of one board land: the distance from the local player's
 * current land, the nation flag and name, the toll or buy price, the cards built on it, the land,
 * building and takeover prices, multiplier badges, and nation skill icons. SetInfo restarts the
 * coroutine coSetInfo. Outside competition mode, that coroutine first resets the skill widgets,
 * then picks the my-skill or other-skill view through CheckSkillData and SetSkillIcon, and lists
 * the passive skills on the land through SetApplySkillData. It then hides the root for a short
 * wait and fills the labels, the card grid and SetMultiple. Awake finds every widget by its
 * hierarchy path. The skill tab and icon click handlers reuse m_land and eSkillState, which
 * CheckSkillData stores.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupLandInfo : MBInGamePopupUi
{
    /// <summary>
    /// Pool of card frames for the card grid. It only grows, and each SetInfo call reuses it:
    /// frames past the land's card count stay hidden rather than destroyed.
    /// </summary>
    private List<MBRouletteFrame> m_cardsForLandInfo;

    private UILabel m_labelDistance;            //거리표시
    public UILabel m_labelMyPos;
    private UISprite m_spriteNationalFlag;      //국기
    private GameObject m_labelNationalName;     //국명
    private GameObject m_labeToll;              //통행료
    private UIGrid m_cardGrid;                  // 카드 그리드

    private UILabel m_labelLand;                // 대지가격 라벨
    private UILabel m_labelBuilding;            // 건물가격 라벨
    private UILabel m_labelLandPrice;          // 대지가격
    private UILabel m_labelBuildingPrice;      // 건물가격
    private UILabel m_takeOverCost;             // 인수비용
    private UIScrollView m_scrollView;

    [Header("[배수세팅]")]
    private GameObject m_missionObj;
    private UILabel m_missionLabel;

    private GameObject m_comboObj;
    private UILabel m_comboTextLabel;
    private UILabel m_comboLabel;

    private GameObject m_festivalObj;
    private UILabel m_festivalLabel;
    private GameObject m_visitCntObj;
    private UILabel m_visitCntLabel;

    private GameObject m_olympicObj;
    private UILabel m_olympicLabel;

    private GameObject m_burstObj;
    private UILabel m_burstLabel;

    // 스페셜
    private GameObject m_SPMissonObj;
    private UILabel m_SPMissonLabel;

    private GameObject m_arrow_right;
    private GameObject m_arrow_left;

    public GameObject m_btText;

    /// <summary>
    /// Handle of the running coSetInfo, kept so that SetInfo can stop it before it starts a new
    /// one.
    /// </summary>
    private Coroutine coSetinfoDelay;

    [Header("[스킬 관련]")]
    public List<GameObject> m_listSkillParent;
    public List<GameObject> m_listSkillBalloon;
    public List<GameObject> m_listSkillBalloonTitle;
    public List<GameObject> m_listSkillBalloonInfo;
    public List<FMNationIconSkill> m_listObjIcon;
    public List<GameObject> m_listObjIconNone;

    public GameObject m_objSkillApplyParent;

    public UIGrid m_grid;
    public UISprite m_sprApplyIconBg;
    /// <summary>
    /// Pool of small applied-skill icons under m_grid. SetApplySkillData creates it lazily and
    /// grows it as needed; it never shrinks.
    /// </summary>
    private List<FMNationApplyIcon> m_listApplyIcon;
    public GameObject m_objMySkill;
    public GameObject m_objOtherSkill;
    public GameObject m_objMineTag;
    private Transform m_objNationPassagePayUp;
    private Transform m_objAllyPassagePayUp;
    private UILabel m_labelPassagePay;
    private UILabel m_labelAllyPassagePay;

    /// <summary>
    /// Land shown by the skill section. CheckSkillData sets it, and SetSkillIcon and
    /// OnClickedSkillBtn read it later; a null land passed in leaves the previous value.
    /// </summary>
    private MBLand m_land;
    /// <summary>
    /// Current skill view. It chooses whether SetSkillIcon lists the local user's equipped skills
    /// for this nation or the skills recorded on the land itself.
    /// </summary>
    private FM_SkillState eSkillState;

    public enum FM_SkillState
    {
        MySkill, OtherSKill,
    }



    /// <summary>
    /// Returns the skill section to its default look before a land is shown. Balloons and icons are
    /// hidden, the empty-slot placeholders are shown, and the applied passive panel is hidden. Both
    /// skill tab objects are turned off, and CheckSkillData turns one back on.
    /// </summary>
    void InitSkillObj()
    {
        for (int i = 0; i < m_listSkillBalloon.Count; i++)
        {
            m_listSkillBalloon[i].gameObject.SetActive(false);
        }


        for (int i = 0; i < m_listObjIcon.Count; i++)
        {
            m_listObjIcon[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < m_listObjIconNone.Count; i++)
        {
            m_listObjIconNone[i].SetActive(true);
        }

        m_objSkillApplyParent.SetActive(false);

        // Only the first skill parent stays visible, and it is put back at a fixed local position.
        // Every other parent is hidden.
        for (int i = 0; i < m_listSkillParent.Count; i++)
        {
            if (i > 0)
            {
                m_listSkillParent[i].SetActive(false);
            }
            else
            {
                m_listSkillParent[i].SetActive(true);
                m_listSkillParent[i].transform.localPosition = new Vector3(316, 540, 0);
            }
        }
        m_objMySkill.SetActive(false);
        m_objOtherSkill.SetActive(false);

    }

    /// <summary>
    /// Hides every skill description balloon. It is used when the tab changes so that no balloon
    /// from the previous view stays open.
    /// </summary>
    public void OnclickedBalloonClose()
    {
        for (int i = 0; i < m_listSkillBalloon.Count; i++)
        {
            m_listSkillBalloon[i].SetActive(false);
        }
    }


    /// <summary>
    /// Maps the clicked object's name to a balloon slot, from skill_1 to index 0 through skill_3 to
    /// index 2. Any other name keeps index 0, and m_listSkillBalloon needs at least three entries
    /// for these indexes.
    /// </summary>
    public void OnClickedSKillImg(GameObject obj)
    {
        int nTargetNum = 0;
        switch (obj.name)
        {
            case "skill_1":
                nTargetNum = 0;
                break;
            case "skill_2":
                nTargetNum = 1;
                break;
            case "skill_3":
                nTargetNum = 2;
                break;
        }

        // The balloon toggles. A click on the one already open closes it; otherwise all balloons
        // close first and only the target opens, so at most one balloon is open at a time.
        if (m_listSkillBalloon[nTargetNum].activeInHierarchy)
        {
            m_listSkillBalloon[nTargetNum].SetActive(false);
        }
        else
        {
            for (int i = 0; i < m_listSkillBalloon.Count; i++)
            {
                m_listSkillBalloon[i].SetActive(false);
            }

            m_listSkillBalloon[nTargetNum].SetActive(true);
        }
    }


    /// <summary>
    /// Handles the skill tab buttons. Button_1 switches to the other-skill view and Button_2 to the
    /// my-skill view, and either switch closes any open balloon. The icons are then redrawn for the
    /// resulting state.
    /// </summary>
    public void OnClickedSkillBtn(FMButtonType.BtnType btnType)
    {
        bool bIsMine = false;

        // An unowned land counts as mine as well as one the local user owns. Only a land owned by
        // another player can show the other-skill view.
        if (m_land.e_Owner != MB_CHESSMAN.NULL)
        {
            if (m_land.e_Owner == MBChessManManager.Instance().e_LocalUserOrder)
            {
                bIsMine = true;
            }
            else
            {
                bIsMine = false;
            }
        }
        else
        {
            bIsMine = true;
        }


        if (btnType == FMButtonType.BtnType.Button_1)
        {
            // On the user's own or an unowned land, Button_1 returns here without redrawing, so
            // the current view stays as it is.
            if (bIsMine)
            {
                return;
            }
            else
            {
                m_objMySkill.SetActive(false);
                m_objOtherSkill.SetActive(true);
                eSkillState = FM_SkillState.OtherSKill;
                OnclickedBalloonClose();
            }
        }

        // Button_2 applies in every ownership case.
        if (btnType == FMButtonType.BtnType.Button_2)
        {
            m_objOtherSkill.SetActive(false);
            m_objMySkill.SetActive(true);
            eSkillState = FM_SkillState.MySkill;
            OnclickedBalloonClose();
        }

        // Any other button type falls through to this point and only redraws the icons with the
        // state already stored.
        SetSkillIcon(eSkillState);
    }



    /// <summary>
    /// Lists the passive skills on this land, taken from the land manager's shared list by land id.
    /// It sizes the background to the number of skills and fills pooled mini icons. With no
    /// matching entries the panel is hidden; with a null manager list nothing changes, so the panel
    /// stays as InitSkillObj left it.
    /// </summary>
    void SetApplySkillData(MBLand curLand)
    {
        if (curLand != null)
        {
            if (MBLandManager.Instance().listPassiveSkill != null)
            {
                // Collects every passive entry whose land id matches this land, in manager list
                // order. The icons below follow that order.
                List<MBLandManager.NationPassiveSKillUpdate> tempListPassiveSkillData = new List<MBLandManager.NationPassiveSKillUpdate>();
                for (int i = 0; i < MBLandManager.Instance().listPassiveSkill.Count; i++)
                {
                    MBLandManager.NationPassiveSKillUpdate passiveSKillUpdate = MBLandManager.Instance().listPassiveSkill[i];

                    if (passiveSKillUpdate.nlandid == curLand.n_Id)
                    {
                        tempListPassiveSkillData.Add(passiveSKillUpdate);
                    }
                }

                if (tempListPassiveSkillData.Count > 0)
                {
                    m_objSkillApplyParent.SetActive(true);

                    if (m_listApplyIcon == null)
                    {
                        m_listApplyIcon = new List<FMNationApplyIcon>();
                    }

                    // Creates only the missing icons. For example, 4 entries and 2 pooled icons
                    // loads 2 more prefabs under m_grid.
                    if (tempListPassiveSkillData.Count > m_listApplyIcon.Count)
                    {
                        int count  = tempListPassiveSkillData.Count - m_listApplyIcon.Count;
                       
                        for (int i = 0; i < count; i ++)
                        {
                            GameObject defaultPrefab = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "SkillIcon_mini_ingame", m_grid.gameObject);
                            m_listApplyIcon.Add(defaultPrefab.GetComponent<FMNationApplyIcon>());
                        }
                    }

                    // The background grows 86 units per skill beyond the first. One skill gives a
                    // height of 150, and three give 150 + 2 × 86 = 322.
                    m_sprApplyIconBg.height = (150 + (tempListPassiveSkillData.Count - 1) * 86);

                    // Hides every pooled icon first, so icons left over from a land with more
                    // skills do not stay visible.
                    for (int i = 0; i < m_listApplyIcon.Count; i++)
                    {
                        if (m_listApplyIcon[i] != null)
                        {
                            if (m_listApplyIcon[i].gameObject != null)
                            {
                                m_listApplyIcon[i].gameObject.SetActive(false);
                            }
                        }
                    }

                    m_grid.repositionNow = true;

                    // Shows icon i for entry i. An entry with no design data leaves its icon
                    // hidden.
                    for (int i = 0; i < tempListPassiveSkillData.Count; i++)
                    {
                        FMNationSkillDesignData skillDesignData = MBDesignData.GetNationSkillData(tempListPassiveSkillData[i].nItemId);

                        if(skillDesignData != null && m_listApplyIcon[i] != null && m_listApplyIcon[i].gameObject != null)
                        {
                            m_listApplyIcon[i].SetNationIcon(tempListPassiveSkillData[i].nGrade, tempListPassiveSkillData[i].nItemId, skillDesignData.img_num, tempListPassiveSkillData[i].nValue, tempListPassiveSkillData[i].nValue2);
                            m_listApplyIcon[i].gameObject.SetActive(true);
                        }
                    }

                }
                else
                {
                    m_objSkillApplyParent.SetActive(false);

                }
            }
        }
    }

    /// <summary>
    /// Fills the three skill icon slots and their balloon titles and descriptions. In the MySkill
    /// view it builds the list from the user's server skill data for the land's nation and places
    /// each skill by its deck order. In the other view it uses the land's own skill list by
    /// position. The parameter shadows the field of the same name. A null m_land is ignored.
    /// </summary>
    void SetSkillIcon(FM_SkillState eSkillState)
    {
        if (m_land == null)
        {
            return;
        }

        int nationcode = (int)m_land.obj_LandData.m_objNation.m_eNation;
        List<LandNationSkillData.NationData> tempListCurEquip = null;

        if (eSkillState == FM_SkillState.MySkill)
        {
            List<FMNationSkillServerData> tempListNationSkillData = MBUserInfo.Instance.m_listNationSkillSeverData;

            if (tempListCurEquip == null)
            {
                tempListCurEquip = new List<LandNationSkillData.NationData>();
            }

            // Keeps only the user's skills equipped in the deck of this land's nation. It copies
            // id, grade, level and deck order into new NationData entries.
            for (int i = 0; i < tempListNationSkillData.Count; i++)
            {
                if (tempListNationSkillData[i].deck_nation_code == (int)m_land.obj_LandData.m_objNation.m_eNation)
                {
                    LandNationSkillData.NationData tempData = new LandNationSkillData.NationData();
                    tempData.nLanditemId = tempListNationSkillData[i].id;
                    tempData.nLandItemGrade = tempListNationSkillData[i].grade;
                    tempData.nLanditemLev = tempListNationSkillData[i].level;
                    tempData.nDeckOrder = tempListNationSkillData[i].deck_order_seq;


                    // On an owned land, the active count comes from the land's skill entry with
                    // the same item id; with no match it keeps whatever a new NationData holds. On
                    // an unowned land it is set to 1.
                    if (m_land.e_Owner != MB_CHESSMAN.NULL)
                    {
                        List<LandNationSkillData.NationData> tempLandUseSkillList = m_land.GetNationSkillData();

                        for (int j = 0; j < tempLandUseSkillList.Count; j++)
                        {
                            LandNationSkillData.NationData tempPastData = tempLandUseSkillList[j];
                            if (tempData.nLanditemId == tempPastData.nLanditemId)
                            {
                                tempData.nActiveCnt = tempPastData.nActiveCnt;
                            }
                        }
                    }
                    else
                    {
                        tempData.nActiveCnt = 1;
                    }

                    tempListCurEquip.Add(tempData);
                }
            }
        }
        else
        {
            // The other view takes the land's skill list as it stands, with no filter by nation.
            tempListCurEquip = m_land.GetNationSkillData();
        }

        if (tempListCurEquip != null)
        {
            // Every icon slot is hidden and has its skill use turned off before the chosen skills
            // are drawn. Slots that no skill fills stay hidden.
            for (int i = 0; i < m_listObjIcon.Count; i++)
            {
                m_listObjIcon[i].gameObject.SetActive(false);
                m_listObjIcon[i].OffSkillUse();
            }

            if (eSkillState == FM_SkillState.MySkill)
            {
                // Slot order_seq is 1-based. Each slot record for this nation changes the
                // placeholder at order_seq - 1 to the plus sprite; for example, order_seq 2
                // changes placeholder index 1.
                for (int i = 0; i < MBUserInfo.Instance.m_listNationSkillSlotData.Count; i++)
                {
                    FMNationSkillSlotSeverData tempDeckSlotData = MBUserInfo.Instance.m_listNationSkillSlotData[i];
                    if (tempDeckSlotData.nation_code == nationcode)
                    {
                        int order_seq = tempDeckSlotData.order_seq - 1;
                        m_listObjIconNone[order_seq].GetComponent<UISprite>().spriteName = "img_skill_plus_2";
                    }
                }


                for (int j = 0; j < tempListCurEquip.Count; j++)
                {
                    // Deck order is also 1-based, so deck order 3 goes to slot 2. A deck order of
                    // 0 or below is clamped to slot 0.
                    int deckOrder = tempListCurEquip[j].nDeckOrder - 1;

                    if (deckOrder < 0)
                    {
                        deckOrder = 0;
                    }
                    FMNationSkillDesignData nationSKillDesignData = MBDesignData.GetNationSkillData(tempListCurEquip[j].nLanditemId);

                    if (nationSKillDesignData != null)
                    {
                        if (m_listSkillBalloonTitle[deckOrder] != null)
                        {
                            UILabel title = m_listSkillBalloonTitle[deckOrder].GetComponent<UILabel>();
                            title.text = nationSKillDesignData.name;
                        }

                        // The activation percent comes from design data by skill variety, grade
                        // and level. It is put into the first placeholder of the description
                        // format string.
                        int ActivePCT = MBDesignData.GetSkillActivePctData(nationSKillDesignData.skill_variety, tempListCurEquip[j].nLandItemGrade, tempListCurEquip[j].nLanditemLev);

                        if (m_listSkillBalloonInfo[deckOrder] != null)
                        {
                            UILabel info = m_listSkillBalloonInfo[deckOrder].GetComponent<UILabel>();
                            info.text = string.Format(nationSKillDesignData.description, ActivePCT.ToString());
                        }

                        if (m_listObjIcon[deckOrder] != null)
                        {
                            m_listObjIcon[deckOrder].gameObject.SetActive(true);
                            m_listObjIcon[deckOrder].SetNationIcon(tempListCurEquip[j].nLandItemGrade, tempListCurEquip[j].nLanditemLev, nationSKillDesignData.img_num, tempListCurEquip[j].nActiveCnt, tempListCurEquip[j].nLanditemId, m_land.n_Id, true, FM_SkillState.MySkill);
                        }
                    }
                }
            }
            else
            {
                // In the other view, slots follow the order of the land's list rather than a deck
                // order, so entry i uses balloon and icon i.
                for (int i = 0; i < tempListCurEquip.Count; i++)
                {
                    FMNationSkillDesignData nationSKillDesignData = MBDesignData.GetNationSkillData(tempListCurEquip[i].nLanditemId);

                    if (nationSKillDesignData != null)
                    {
                        if (m_listSkillBalloonTitle[i] != null)
                        {
                            UILabel title = m_listSkillBalloonTitle[i].GetComponent<UILabel>();
                            title.text = nationSKillDesignData.name;
                        }

                        int ActivePCT = MBDesignData.GetSkillActivePctData(nationSKillDesignData.skill_variety, tempListCurEquip[i].nLandItemGrade, tempListCurEquip[i].nLanditemLev);

                        if (m_listSkillBalloonInfo[i] != null)
                        {
                            UILabel info = m_listSkillBalloonInfo[i].GetComponent<UILabel>();
                            info.text = string.Format(nationSKillDesignData.description, ActivePCT.ToString());
                        }

                        if (m_listObjIcon[i] != null)
                        {
                            m_listObjIcon[i].SetNationIcon(tempListCurEquip[i].nLandItemGrade, tempListCurEquip[i].nLanditemLev, nationSKillDesignData.img_num, tempListCurEquip[i].nActiveCnt, tempListCurEquip[i].nLanditemId, m_land.n_Id, true, FM_SkillState.OtherSKill);
                            m_listObjIcon[i].gameObject.SetActive(true);
                        }
                    }

                }
            }
        }
    }

    /// <summary>
    /// Stores the land and chooses the skill view from ownership, then draws the icons. Own land
    /// gives MySkill with the mine tag, another player's land gives OtherSKill, and an unowned land
    /// gives MySkill without the tag.
    /// </summary>
    void CheckSkillData(MBLand curLand)
    {
        if(curLand != null)
        {
            m_objMySkill.SetActive(false);
            m_objOtherSkill.SetActive(false);

            m_land = curLand;

            eSkillState = FM_SkillState.OtherSKill;

            // The state is set to OtherSKill above as a default, and this ownership check always
            // replaces it.
            if (curLand.e_Owner != MB_CHESSMAN.NULL)
            {
                if (curLand.e_Owner == MBChessManManager.Instance().e_LocalUserOrder)
                {
                    m_objMineTag.SetActive(true);
                    eSkillState = FM_SkillState.MySkill;
                    m_objMySkill.SetActive(true);
                }
                else
                {
                    m_objOtherSkill.SetActive(true);
                    eSkillState = FM_SkillState.OtherSKill;
                    m_objMineTag.SetActive(false);
                }
            }
            else
            {
                eSkillState = FM_SkillState.MySkill;
                m_objMySkill.SetActive(true);
                m_objMineTag.SetActive(false);
            }
            SetSkillIcon(eSkillState);
        }
    }



    /// <summary>
    /// Resolves all widgets from the Root child by fixed hierarchy paths, so renaming a child in
    /// the prefab breaks these lookups. The card frame pool is created here and reused for the
    /// popup's lifetime.
    /// </summary>
    void Awake()
    {
        m_cardsForLandInfo = new List<MBRouletteFrame>();

        GameObject root = gameObject.transform.Find("Root").gameObject;

        m_labelDistance = root.transform.Find("Distance/number").GetComponent<UILabel>();
        m_spriteNationalFlag = root.transform.Find("Nation/flag").GetComponent<UISprite>();
        m_labelNationalName = root.transform.Find("Nation/name").gameObject;
        m_labeToll = root.transform.Find("Toll/price").gameObject;
        m_cardGrid = root.transform.Find("Card/ScrollView/Card_Grid").GetComponent<UIGrid>();
        m_scrollView = root.transform.Find("Card/ScrollView").GetComponent<UIScrollView>();
        m_labelLand = root.transform.Find("Detail/LandText").GetComponent<UILabel>();
        m_labelBuilding = root.transform.Find("Detail/BuildingText").GetComponent<UILabel>();
        m_labelLandPrice = root.transform.Find("Detail/LandPrice").GetComponent<UILabel>();
        m_labelBuildingPrice = root.transform.Find("Detail/BuildingPrice").GetComponent<UILabel>();
        m_takeOverCost = root.transform.Find("TakeOver/cost").GetComponent<UILabel>();
        m_arrow_right = root.transform.Find("Card/Icon_Arrow_Right").gameObject;
        m_arrow_left = root.transform.Find("Card/Icon_Arrow_Left").gameObject;
        // The mission badge is looked up only outside competition mode. In competition its fields
        // stay null, and SetMultiple skips them there.
        if (!MBGlobal.Instance().IsCompetition)
        {
            m_missionObj = root.transform.Find("Multiple_on/1_Mission").gameObject;
            m_missionLabel = root.transform.Find("Multiple_on/1_Mission/Label_Multiple").GetComponent<UILabel>();
        }
        m_festivalObj = root.transform.Find("Multiple_on/2_Festival").gameObject;
        m_festivalLabel = root.transform.Find("Multiple_on/2_Festival/Label_Multiple").GetComponent<UILabel>();
        m_olympicObj = root.transform.Find("Multiple_on/3_JumpPrices").gameObject;
        m_olympicLabel = root.transform.Find("Multiple_on/3_JumpPrices/Label_Multiple").GetComponent<UILabel>();
        m_comboObj = root.transform.Find("Multiple_on/4_Combo").gameObject;
        m_comboTextLabel = root.transform.Find("Multiple_on/4_Combo/Label_Title").GetComponent<UILabel>();
        m_comboLabel = root.transform.Find("Multiple_on/4_Combo/Label_Multiple").GetComponent<UILabel>();
        m_visitCntObj = root.transform.Find("Multiple_on/5_ReturnVisit").gameObject;
        m_visitCntLabel = root.transform.Find("Multiple_on/5_ReturnVisit/Label_Multiple").GetComponent<UILabel>();
        m_burstObj = root.transform.Find("Multiple_on/6_Economy").gameObject;
        m_burstLabel = root.transform.Find("Multiple_on/6_Economy/Label_Multiple").GetComponent<UILabel>();

        //스페셜
        if (MBGlobal.Instance().IsSpeed || MBGlobal.Instance().IsCompetition)
        {
            // The special mission badge exists only for speed or competition games. In other modes
            // these fields stay null, and SetMultiple checks them for null.
            m_SPMissonObj = root.transform.Find("Multiple_on/7_MissionS").gameObject;
            m_SPMissonLabel = root.transform.Find("Multiple_on/7_MissionS/Label_Multiple").GetComponent<UILabel>();
        }

        // The m_emptySlot array comes from its field initializer, so it already holds three
        // entries here. Card_1 to Card_3 fill indexes 0 to 2.
        for (int i = 0; i < m_emptySlot.Length; i++)
            m_emptySlot[i] = root.transform.Find(string.Format("Card/BgGrid/Card_{0}", i + 1)).gameObject;

        // Both pay-up points are optional in the hierarchy. Their labels are resolved only when
        // the parent is found, and coSetInfo checks both for null.
        m_objNationPassagePayUp = root.transform.Find("Point_1");
        m_objAllyPassagePayUp = root.transform.Find("Point_2");

        if (m_objNationPassagePayUp != null)
        {
            m_labelPassagePay = m_objNationPassagePayUp.Find("text").GetComponent<UILabel>();
        }

        if (m_objAllyPassagePayUp != null)
        {
            m_labelAllyPassagePay = m_objAllyPassagePayUp.Find("text").GetComponent<UILabel>();
        }
    }

    /// <summary>
    /// Puts the card scroll view back at its start, so the next time the popup opens no earlier
    /// drag offset remains.
    /// </summary>
    void OnDisable()
    {
        m_scrollView.ResetPosition();
        m_scrollView.SetDragAmount(0f, 0f, false);
    }

    /// <summary>
    /// Returns false when the scroll view was never found, so callers can query this before or
    /// without Awake having set it.
    /// </summary>
    public bool IsDraggingScrollView()
    {
        if (m_scrollView != null)
            return m_scrollView.isDragging;

        return false;
    }

    /// <summary>
    /// Background placeholders for the three visible card positions. They fill the row when a land
    /// has fewer than three cards.
    /// </summary>
    private GameObject[] m_emptySlot = new GameObject[3];

    /// <summary>
    /// Called when a card drag ends. Both arrows are hidden, and then the sign of the panel's x
    /// constrain offset chooses which arrows to show.
    /// </summary>
    void OnDragFinish()
    {
        m_arrow_left.SetActive(false);
        m_arrow_right.SetActive(false);

        Vector3 constraint = m_scrollView.panel.CalculateConstrainOffset(m_scrollView.bounds.min, m_scrollView.bounds.max);

        // A negative offset shows only the right arrow, zero shows both, and a positive offset
        // shows only the left arrow.
        if (constraint.x < 0)
        {
            m_arrow_right.SetActive(true);
        }
        else if (constraint.x == 0f)
        {
            m_arrow_left.SetActive(true);
            m_arrow_right.SetActive(true);
        }
        else if (constraint.x > 0f)
        {
            m_arrow_left.SetActive(true);
        }
    }

    /// <summary>
    /// Builds the whole popup for one land. The skill sections come first, skipped in competition,
    /// and then the root is hidden for a short wait. Distance, nation, toll, cards, prices,
    /// multipliers and pay-up notes are filled after that. It reads the local player's current
    /// land, so a chessman and current land must exist.
    /// </summary>
    IEnumerator coSetInfo(MBLand land)
    {
        if (!MBGlobal.Instance().IsCompetition)
        {
            InitSkillObj();
            CheckSkillData(land);
            SetApplySkillData(land);
        }

		// 강제로 render tree update 시 팝업 갯수가 늘어나는걸 방지.
        m_objRoot.SetActive(false);

        if (m_objRoot != null)
        {
            TweenScale scale = m_objRoot.GetComponent<TweenScale>();
            if(scale != null)
            {
                scale.enabled = false;
            }
            m_objRoot.transform.localScale = Vector3.one;
        }

        // The root stays hidden for 0.1 seconds with the scale tween disabled and the scale reset
        // to one, and then it is shown again.
        yield return new WaitForSeconds(0.10f);

		m_objRoot.SetActive(true);
        // The clip offset and the scroll view position are reset each time, because an earlier
        // land may have left the view dragged. Competition uses a different x position.
        m_scrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0, 0);

        if (MBGlobal.Instance().IsCompetition)
        {
            m_scrollView.transform.localPosition = new Vector3(6, 572, 0);
        }
        else
        {
            m_scrollView.transform.localPosition = new Vector3(-76, 572, 0);
        }



        // Distance is the land gap from the local player's current land to this land. A gap of 0
        // hides the number and shows the my-position label instead, and a gap of 2 shows "2".
        MBChessMan chessmanLocal = MBChessManManager.Instance().GetChessManByOrder(MBChessManManager.Instance().e_LocalUserOrder);
        MBLand currentLand = chessmanLocal.GetCurrentLand();
        int nLandGap = MBLandManager.Instance().GetLandGap(currentLand.n_Id, land.n_Id);

        m_labelDistance.text = nLandGap.ToString();

        m_labelDistance.gameObject.SetActive(nLandGap > 0);
        m_labelMyPos.gameObject.SetActive(nLandGap < 1);



        m_spriteNationalFlag.spriteName = land.obj_LandData.m_objNation.GetSpriteName();

        MBUtil.SetTextMultiLabel(m_labelNationalName, land.obj_LandData.str_Name);
        string strText = m_labelNationalName.GetComponent<UILabel>().text;

        // The flag moves left 25 units for each character of the name beyond two. A 4-character
        // name gives (4 - 2) × -25 = -50, so x = -148; a 1-character name gives x = -73.
        int nDefaultLengh = 2;
        int nInteval = strText.Length - nDefaultLengh;
        int nDistance = nInteval * -25;
        m_spriteNationalFlag.transform.localPosition = new Vector3(-98 + nDistance, 23, 0);

        // A land counts as bankrupt when its owner has gone bankrupt, or when it has no owner but
        // still holds cards. This flag is passed to every card and hides the takeover cost.
        bool IsBankrupt = ((land.e_Owner != MB_CHESSMAN.NULL &&
                            MBChessManManager.Instance().GetChessManByOrder(land.e_Owner).IsBankrupt) ||
                           (land.e_Owner == MB_CHESSMAN.NULL && land.l_CardList.Count > 0));




        // The button text depends only on whether the land has an owner.
        if (land.e_Owner == MB_CHESSMAN.NULL)
        {
            MBUtil.SetTextMultiLabel(m_btText, MBText.popup_transfer_info_text_4);
        }
        else
        {
            MBUtil.SetTextMultiLabel(m_btText, MBText.popup_land_info_text_2);
        }

        Debug.Log1("IsBankrupt : " + IsBankrupt);

        // An unowned land shows its buy price in the toll slot, and an owned land shows its
        // passage price.
        if (land.e_Owner == MB_CHESSMAN.NULL)
        {
            MBUtil.SetTextMultiLabel(m_labeToll, MBUtil.GetMoneyStringTwoLayer(land.obj_LandData.d_PriceBuy));
        }
        else
        {
            MBUtil.SetTextMultiLabel(m_labeToll, MBUtil.GetMoneyStringTwoLayer(land.GetLandUIPassagePrice()));
        }

        // Creates frames only for card indexes past the pool size, scaled to 0.36 and laid out one
        // cell width apart.
        for (int i = 0; i < land.l_CardList.Count; i++)
        {
            if (m_cardsForLandInfo.Count <= i)
            {
                GameObject card = MBUtil.LoadCardPrefab<MBRouletteFrame>(m_cardGrid.gameObject, false);
                MBRouletteFrame cardFrame = card.GetComponent<MBRouletteFrame>();

                card.transform.localScale = Vector3.one * 0.36f;
                card.transform.localPosition = new Vector3(m_cardGrid.cellWidth * i, 0, 0);

                m_cardsForLandInfo.Add(cardFrame);
            }
        }

        // Hides all pooled frames, so that frames from a land with more cards do not stay on
        // screen. Only the non-null cards below are shown again.
        for (int i = 0; i < m_cardsForLandInfo.Count; i++)
            m_cardsForLandInfo[i].gameObject.SetActive(false);

        // The building count is the sum of the multy counts of all non-null cards. It fills the
        // building label format, for example cards with counts 2 and 3 give 5.
        int nTotalbuildCount = 0;
        for (int i = 0; i < land.l_CardList.Count; i++)
        {
            MBInfoCard card = land.l_CardList[i];
            if (card != null)
            {
                int nCurrentMultyCount = card.m_nMultyCount;
                nTotalbuildCount += nCurrentMultyCount;
                m_cardsForLandInfo[i].SetCard(card, 700, false, MB_CardFrame_Type.LAND_CARD, card.m_basePrice, land.e_Owner, true, IsBankrupt);
                m_cardsForLandInfo[i].GetComponent<MBCardFrame2>().RemoveNewTag();
                // Free cards have their frame image set with grade NULL. Each frame's position is
                // set again, because the pool may hold it from another land.
                if (MBUtil.IsFreeCard(card) == true)
                    m_cardsForLandInfo[i].GetComponent<MBCardFrame2>().SetFrameImage(MB_CARD_GRADE.NULL);
                m_cardsForLandInfo[i].transform.localPosition = new Vector3(m_cardGrid.cellWidth * i, 0, 0);
                m_cardsForLandInfo[i].gameObject.SetActive(true);
            }
        }
        m_labelLand.text = MBText.carddeck_ui_tab_manage_users_sorting_btn_3; //대지 가격
        m_labelBuilding.text = string.Format(MBText.popup_land_info_text_1, nTotalbuildCount); //건물 (x5)
        m_labelLandPrice.text = MBUtil.GetMoneyStringTwoLayer(land.obj_LandData.d_PriceBuy);

        // A zero building total is shown as "-" rather than a formatted amount.
        m_labelBuildingPrice.text = land.GetBuildingTotalMoney() == 0 ? "-" : MBUtil.GetMoneyStringTwoLayer(land.GetBuildingTotalMoney());

        SetMultiple(land);

        // The takeover price starts from the land's transfer price. The first passive entry on
        // this land with item id 50027 multiplies it by that entry's nValue, and only the first
        // match is used.
        double dTransferPrice = land.GetLandTransferPrice();

        if(land != null && MBLandManager.Instance().listPassiveSkill != null)
        {
            for (int i = 0; i < MBLandManager.Instance().listPassiveSkill.Count; i++)
            {
                MBLandManager.NationPassiveSKillUpdate passiveSKillUpdate = MBLandManager.Instance().listPassiveSkill[i];

                if (passiveSKillUpdate.nlandid == land.n_Id && passiveSKillUpdate.nItemId == 50027)
                {
                    dTransferPrice *= passiveSKillUpdate.nValue;
                    break;
                }
            }
        }

        // The "-" check uses the unmodified transfer price. A zero base price or a bankrupt land
        // shows "-" even when a passive entry matched.
        m_takeOverCost.text = land.GetLandTransferPrice() == 0 || IsBankrupt ? "-" : MBUtil.GetMoneyStringTwoLayer(dTransferPrice);

        // 카드 자리 숨기기 위한 배경.
        for (int i = 0; i < m_emptySlot.Length; i++)
            m_emptySlot[i].SetActive(false);

        m_arrow_left.SetActive(false);
        // Only the right arrow can start visible, and only when there are more than three cards to
        // scroll to. OnDragFinish updates both arrows after each drag.
        m_arrow_right.SetActive(land.l_CardList.Count > 3);


        if (m_objNationPassagePayUp != null)
        {
            m_objNationPassagePayUp.gameObject.SetActive(false);
        }

        if (m_objAllyPassagePayUp != null)
        {
            m_objAllyPassagePayUp.gameObject.SetActive(false);
        }


        // Both pay-up notes are hidden first. At most one is shown, chosen by the ally nation
        // type, and only when the ally nation value is above zero.
        if (land.m_nCharAllyNationExp > 0)
        {
            if (land.m_nCharAllyNationType == (int)MB_DesignBase_Kind.CharacterKing)
            {
                if (m_objNationPassagePayUp != null && m_labelPassagePay != null)
                {
                    m_objNationPassagePayUp.gameObject.SetActive(true);
                    m_labelPassagePay.text = string.Format(MBText.char_nation_money, land.m_nCharAllyNationExp);
                }
            }
            else if(land.m_nCharAllyNationType == (int)MB_DesignBase_Kind.EnemyPaymentUp)
            {
                if (m_objAllyPassagePayUp != null && m_labelAllyPassagePay != null)
                {
                    m_objAllyPassagePayUp.gameObject.SetActive(true);
                    m_labelAllyPassagePay.text = string.Format(MBText.char_alliance_money_1, land.m_nCharAllyNationExp);
                }
            }
        }

        // With more than three cards, the grid scrolls. Collider and drag are enabled on the first
        // N grid children by child index, so the children's order must match the pool order.
        if (land.l_CardList.Count > 3)
        {
            m_scrollView.enabled = true;
            for (int i = 0; i < land.l_CardList.Count; i++)
            {
                GameObject card = m_cardGrid.transform.GetChild(i).gameObject;

                card.transform.GetComponent<BoxCollider>().enabled = true;
                card.transform.GetComponent<UIDragScrollView>().enabled = true;
            }

            m_scrollView.onDragFinished = OnDragFinish;
        }
        else
        {
            // With three cards or fewer, scrolling is off. The placeholders fill each position
            // from the card count up to index 2, 184 units apart; for example, one card shows
            // slots 1 and 2 at x = 184 and 368.
            m_scrollView.enabled = false;
            for (int i = 0; i < 3; i++)
            {
                m_emptySlot[i].SetActive(i >= land.l_CardList.Count);
                m_emptySlot[i].transform.localPosition = new Vector3(184 * i, 0);
            }
        }
    }

    /// <summary>
    /// Entry point that shows a land. It always starts a fresh coSetInfo.
    /// </summary>
    public void SetInfo(MBLand land)
    {
        // A pending coSetInfo is stopped first, so rapid calls do not interleave and only the
        // latest land is drawn.
        if (coSetinfoDelay != null) StopCoroutine(coSetinfoDelay);

        coSetinfoDelay = StartCoroutine(coSetInfo(land));
    }

    /// <summary>
    /// Updates the multiplier badges. Each standard badge is shown only when its value is above 1,
    /// and its label is written as "x" plus the value even when hidden. The special mission badge
    /// appears in speed or competition games when its buff or multiplier is above 0.
    /// </summary>
    void SetMultiple(MBLand land)
    {
        if (!MBGlobal.Instance().IsCompetition)
        {
            if (m_missionObj != null && m_missionLabel != null)
            {
                m_missionObj.SetActive(land.MissionBuff > 1);
                m_missionLabel.text = string.Format("x{0}",land.MissionBuff);

            }
        }

        // The combo badge depends on ComboCnt, while its title depends on the owner's CheckCombo
        // result. A result of 3 selects the triple title; an unowned land uses 0, which gives the
        // combo title.
        m_comboObj.SetActive(land.ComboCnt > 1);

        int nCombo = 0;

        if (land.e_Owner != MB_CHESSMAN.NULL)
        {
            MBChessMan man = MBChessManManager.Instance().GetChessManByOrder(land.e_Owner);

            nCombo = MBLandManager.Instance().CheckCombo(man, land);
        }
        
        m_comboTextLabel.text = (nCombo == 3) ?    MBText.ingame_landinfo_buff_triple : MBText.ingame_landinfo_buff_combo;
        m_comboLabel.text = string.Format("x{0}", land.ComboCnt);


        //축제배수
        m_festivalObj.SetActive(land.m_nOriginalMultipleValue > 1);
        m_festivalLabel.text = string.Format("x{0}", land.m_nOriginalMultipleValue);


        //재방문
        m_visitCntObj.SetActive(land.VisitCnt > 1);
        m_visitCntLabel.text = string.Format("x{0}", land.VisitCnt);
        { 
        //올림픽
        m_olympicObj.SetActive(land.OlympicCnt > 1);
        m_olympicLabel.text = string.Format("x{0}", land.OlympicCnt);
        }
        // The revisit label switches to its alternate color pair once a configured maximum above 0
        // is reached. For example, with a maximum of 5, a visit count of 5 or more uses the
        // alternate pair. A maximum of 0 always keeps the default pair.
        if (MBGlobal.Instance().MaxMultyRevisit > 0 && MBGlobal.Instance().MaxMultyRevisit <= land.VisitCnt)
        {
            m_visitCntLabel.color = new Color(1.0f, 0.3254902f, 0.3254902f);
            m_visitCntLabel.effectColor = new Color(0.06666667f, 0.3882353f, 0.3529412f);
        }
        else
        {
            m_visitCntLabel.color = new Color(1.0f, 0.8862745f, 0.1254902f);
            m_visitCntLabel.effectColor = new Color(0.07058824f, 0.42352942f, 0.38431373f);

        }


        if (MBGlobal.Instance().MaxMultyOlympic > 0 && MBGlobal.Instance().MaxMultyOlympic <= land.OlympicCnt)
        {
            m_olympicLabel.color = new Color(1.0f, 0.3254902f, 0.3254902f);
            m_olympicLabel.effectColor = new Color(0.06666667f, 0.3882353f, 0.3529412f);
        }
        else
        {
            m_olympicLabel.color = new Color(1.0f, 0.8862745f, 0.1254902f);
            m_olympicLabel.effectColor = new Color(0.07058824f, 0.42352942f, 0.38431373f);

        }


        //지역랜드버블
        m_burstObj.SetActive(land.BurstCnt > 1);
        m_burstLabel.text = string.Format("x{0}", land.BurstCnt);

        //스페셜
        if (MBGlobal.Instance().IsSpeed || MBGlobal.Instance().IsCompetition)
        {
            // The badge shows when either the special buff or the special multiplier is positive.
            // If both are 0 it is hidden, and its label is set to an empty string.
            if (m_SPMissonObj != null)
            {
                m_SPMissonObj.SetActive(land.SPMissionBuff > 0 || land.SPMissionMulty > 0);   
            }

            if (m_SPMissonLabel != null)
            {
                string tempText = string.Empty;

                if (land.SPMissionBuff > 0)
                {
                    m_SPMissonLabel.effectColor = new Color(1.0f, 1.0f, 1.0f);
                    m_SPMissonLabel.color = new Color(1.0f, 0.0f, 0.0f);
                    tempText = string.Format("{0}%", land.SPMissionBuff);
                    m_SPMissonLabel.fontSize = 30;
                }

                // When both values are positive, the multiplier branch runs second and overwrites
                // the buff's text, colors and font size, so the "x" form wins.
                if (land.SPMissionMulty > 0)
                {
                    m_SPMissonLabel.effectColor = new Color(0.07058824f, 0.42352942f, 0.38431373f);
                    m_SPMissonLabel.color = new Color(1.0f, 0.8862745f, 0.1254902f);
                    tempText = string.Format("x{0}", land.SPMissionMulty);
                    m_SPMissonLabel.fontSize = 35;
                }
                m_SPMissonLabel.text = tempText;
            }
        }
    }

    /// <summary>
    /// Puts the card scroll view back at its start, without the drag-amount reset that OnDisable
    /// also does.
    /// </summary>
    void Disable()
    {
        m_scrollView.ResetPosition();
    }
}
