/*
 * Fills the land-purchase popup for one land: flag and name, the character's toll bonus, the
 * normal or discounted price, up to three of the player's building cards for that nation, its
 * nation skills and the multiplier badges. Awake looks up child widgets by path and creates the
 * three card frames once, and SetInfo reuses them on every call. SetInfo runs the skill setup
 * (outside competition mode), the price and card display, and then SetMultiple for the badges.
 * Much of the data comes from the shared singletons MBUserInfo, MBGamePlayManager, MBGlobal and
 * MBTutorialManager.
 */
using UnityEngine;

using System.Collections.Generic;

public class PopupBuyLand : MBInGamePopupUi
{
    /// <summary>
    /// Exactly three card slots; Awake recreates the array and fills each slot, and SetInfo never
    /// shows more than three cards.
    /// </summary>
    private MBRouletteFrame[] m_cardsForBuyLand = new MBRouletteFrame[3]; 
    private UISprite        m_spriteNationalFlag;
    private GameObject      m_labelNationalName;
    public GameObject     m_Point;

    private UILabel         m_pointText;
    private UILabel         m_infoText;
    private UIGrid          m_cardGrid;
    private GameObject      m_bgGrid;
    private GameObject      m_none;
    private GameObject      m_goldCardGroup;

    public GameObject     m_buyBTNormal; 
    public UILabel        m_buyCostNormal;
    public GameObject     m_buyBTDiscount;
    public UILabel          m_buyCostOriginal;
    public GameObject       m_buyCostDiscount;
    public UILabel          m_discountRate;


    [Header("[배수세팅]")]
    public GameObject m_missionObj = null;
    public UILabel m_missionLabel = null;

    public GameObject m_comboObj = null;
    public UILabel m_comboTextLabel = null;
    public UILabel m_comboLabel = null;    

    public GameObject m_festivalObj = null;
    public UILabel m_festivalLabel = null;

    public GameObject m_visitCntObj = null;
    public UILabel m_visitCntLabel = null;

    public GameObject m_olympicObj = null;
    public UILabel m_olympicLabel = null;

    public GameObject m_burstObj = null;
    public UILabel m_burstLabel = null;

    /// <summary>
    /// Found only in speed or competition mode; otherwise both stay null, and SetMultiple checks
    /// for null before using them.
    /// </summary>
    private GameObject m_SPMissonObj = null;
    private UILabel m_SPMissonLabel = null;

    public bool bLinkBuyLand = false;

    //스킬 관련
    [Header("[스킬 관련]")]
    public List<GameObject> m_listSkillParent = null;
    public List<GameObject> m_listSkillBalloon = null;
    public List<GameObject> m_listSkillBalloonTitle = null;
    public List<GameObject> m_listSkillBalloonInfo = null;
    public List<FMNationIconSkill> m_listObjIcon = null;
    public List<GameObject> m_listObjIconNone = null;

    /// <summary>
    /// Resets the skill area before SetSkillData: balloons and skill icons hidden, every empty-slot
    /// placeholder shown.
    /// </summary>
    private void InitSkillObj()
    {
        for(int i = 0; i < m_listSkillBalloon.Count; i++)
        {
            m_listSkillBalloon[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < m_listObjIcon.Count; i++)
        {
            m_listObjIcon[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < m_listObjIconNone.Count; i++)
        {
            m_listObjIconNone[i].gameObject.SetActive(true);
        }
        
        // Only the first skill parent is kept active, placed at the local origin; every other
        // parent is hidden.
        for(int i = 0; i < m_listSkillParent.Count; i++)
        {
            if(i > 0)
            {
                m_listSkillParent[i].SetActive(false);
            }
            else
            {
                m_listSkillParent[i].SetActive(true);
                m_listSkillParent[i].transform.localPosition = new Vector3(0, 0, 0);
            }
        }
    }

    public void OnclickedBalloonClose()
    {
        for (int i = 0; i < m_listSkillBalloon.Count; i++)
        {
            m_listSkillBalloon[i].SetActive(false);
        }
    }

    /// <summary>
    /// Maps the clicked object's name to a slot; any other name falls back to slot 0.
    /// </summary>
    public void OnClickedSKillImg(GameObject obj)
    {
        int skillIdx = 0;
        switch (obj.name)
        {
            case "skill_1":
                skillIdx = 0;
                break;
            case "skill_2":
                skillIdx = 1;
                break;
            case "skill_3":
                skillIdx = 2;
                break;
            default:
                break;
        }

        // Clicking an open balloon closes it; otherwise all balloons are closed first, so at most
        // one is open at a time.
        if(m_listSkillBalloon[skillIdx].activeInHierarchy == true)
        {
            m_listSkillBalloon[skillIdx].SetActive(false);
        }
        else
        {
            for (int i = 0; i < m_listSkillBalloon.Count; i++)
            {
                m_listSkillBalloon[i].SetActive(false);
            }

            m_listSkillBalloon[skillIdx].SetActive(true);
        }
    }  

    /// <summary>
    /// Collects the player's skills for the land's nation, marks that nation's open slots, then
    /// fills title, description and icon for each collected skill.
    /// </summary>
    private void SetSkillData(MBLand curLand)
    {
        if (curLand != null)
        {
            List<LandNationSkillData.NationData> tmpNationSkillList = null;
            List<FMNationSkillServerData> saveData = MBUserInfo.Instance.m_listNationSkillSeverData;

            if (tmpNationSkillList == null)
            {
                tmpNationSkillList = new List<LandNationSkillData.NationData>();
            }

            for (int i = 0; i < saveData.Count; i++)
            {
                // Keeps only the saved skills whose deck nation matches this land's nation.
                if (saveData[i].deck_nation_code == (int)curLand.obj_LandData.m_objNation.m_eNation)
                {
                    LandNationSkillData.NationData tmpData = new LandNationSkillData.NationData();
                    tmpData.nLanditemId = saveData[i].id;
                    tmpData.nLandItemGrade = saveData[i].grade;
                    tmpData.nLanditemLev = saveData[i].level;
                    tmpData.nDeckOrder = saveData[i].deck_order_seq;

                    tmpNationSkillList.Add(tmpData);
                }
            }

            if (tmpNationSkillList != null)
            {
                for (int i = 0; i < m_listObjIcon.Count; i++)
                {
                    m_listObjIcon[i].gameObject.SetActive(false);
                }

                int curNation = (int)curLand.obj_LandData.m_objNation.m_eNation;

                // Slot data gives a 1-based order_seq, so order_seq 2 changes the placeholder at
                // index 1 to the plus sprite.
                for (int i = 0; i < MBUserInfo.Instance.m_listNationSkillSlotData.Count; i++)
                {
                    FMNationSkillSlotSeverData tmpData = MBUserInfo.Instance.m_listNationSkillSlotData[i];
                    if (tmpData.nation_code == curNation)
                    {
                        int iconIdx = tmpData.order_seq - 1;
                        m_listObjIconNone[iconIdx].GetComponent<UISprite>().spriteName = "img_skill_plus_1";
                    }
                }

                for (int i = 0; i < tmpNationSkillList.Count; i++)
                {
                    // Deck order is 1-based; values of 0 or below are clamped to slot 0, so such
                    // skills overwrite slot 0.
                    int iconIdx = tmpNationSkillList[i].nDeckOrder - 1;
                    if(iconIdx < 0)
                    {
                        iconIdx = 0;
                    }

                    // A skill id with no design data is skipped and its slot keeps the
                    // placeholder.
                    FMNationSkillDesignData designData = MBDesignData.GetNationSkillData(tmpNationSkillList[i].nLanditemId);
                    if (designData != null)
                    {
                        if (m_listSkillBalloonTitle[iconIdx] != null)
                        {
                            UILabel text = m_listSkillBalloonTitle[iconIdx].GetComponent<UILabel>();
                            text.text = designData.name;
                        }

                        // The activation percent comes from the skill variety together with the
                        // skill's grade and level, and is substituted into the description's
                        // format string.
                        int resultPercent = MBDesignData.GetSkillActivePctData(designData.skill_variety, tmpNationSkillList[i].nLandItemGrade, tmpNationSkillList[i].nLanditemLev);

                        if (m_listSkillBalloonInfo[iconIdx] != null)
                        {
                            UILabel text = m_listSkillBalloonInfo[iconIdx].GetComponent<UILabel>();                           
                            text.text = string.Format(designData.description, (resultPercent).ToString());
                        }

                        if (m_listObjIcon[iconIdx] != null)
                        {
                       
                            m_listObjIcon[iconIdx].gameObject.SetActive(true);
                            m_listObjIcon[iconIdx].SetNationIcon(tmpNationSkillList[i].nLandItemGrade, tmpNationSkillList[i].nLanditemLev, designData.img_num, 1, 0, curLand.n_Id, false, PopupLandInfo.FM_SkillState.MySkill);
                        }
                    }
                }
            }   
        }
    }

    /// <summary>
    /// Caches child widgets by path under "Root" and creates the card frames; SetInfo relies on
    /// these references being set.
    /// </summary>
    private void Awake()
    {
        m_cardsForBuyLand = new MBRouletteFrame[3];

        GameObject objRootLandInfo = base.transform.Find("Root").gameObject;
        m_spriteNationalFlag = objRootLandInfo.transform.Find("NationImg").GetComponent<UISprite>();
        m_labelNationalName = objRootLandInfo.transform.Find("NationText").gameObject;
        m_buyCostNormal = objRootLandInfo.transform.Find("BuyBT1/Edit_2").GetComponent<UILabel>(); ;
        
        m_pointText = objRootLandInfo.transform.Find("Point_1/text").GetComponent<UILabel>();
        m_infoText = objRootLandInfo.transform.Find("CardList/Text").GetComponent<UILabel>();
        m_cardGrid = objRootLandInfo.transform.Find("CardList/CardGrid").GetComponent<UIGrid>();
        m_bgGrid = objRootLandInfo.transform.Find("CardList/BgGrid").gameObject;
        m_none = m_bgGrid.transform.Find("None").gameObject;
        m_goldCardGroup = objRootLandInfo.transform.Find("CardList/GoldCard").gameObject;

        // The special-mission badge is looked up only in speed or competition mode, the same modes
        // in which SetMultiple uses it.
        if (MBGlobal.Instance().IsSpeed || MBGlobal.Instance().IsCompetition)
        {
            m_SPMissonObj = objRootLandInfo.transform.Find("Multiple_on/7_MissionS").gameObject;
            Transform labelObj = objRootLandInfo.transform.Find("Multiple_on/7_MissionS/Label_Multiple");
            if (labelObj != null)
            {
                m_SPMissonLabel = objRootLandInfo.transform.Find("Multiple_on/7_MissionS/Label_Multiple").GetComponent<UILabel>();
            }
        }

        // Cards are placed 199 units apart (x = 0, 199, 398) at 0.4 scale inside the card grid.
        for (int i = 0; i < 3; ++i)
        {
            var objCard = MBUtil.LoadCardPrefab<MBRouletteFrame>(m_cardGrid.gameObject, false, 0, 0);
            var cardFrame = objCard.GetComponent<MBRouletteFrame>();
            objCard.transform.localPosition = new Vector3(199 * i, 0, 0);
            objCard.transform.localScale = new Vector3(0.4f, 0.4f, 1f);

            m_cardsForBuyLand[i] = cardFrame;
            cardFrame.GetComponent<MBCardFrame2>().ShineEffOrder = 3;
        }
    }

    /// <summary>
    /// Popup 정보를 세팅한다.
    /// </summary>
    public void SetInfo(MBLand objLand, double dLandPrice, double dBuyPrice, double dSalePrice, bool is_goldCardBlock, int salePercent = 0)
    {
        // Stops any scale tween on the root and sets the scale to one, so the popup is shown at
        // full size at once.
        if (m_objRoot != null)
        {
            var tween = m_objRoot.GetComponent<TweenScale>();

            if (tween != null)
            {
                tween.enabled = false;
            }

            m_objRoot.transform.localScale = Vector3.one;
        }       

        // Nation skills are set up only outside competition mode; in competition mode the skill
        // widgets are left as they were.
        if (MBGlobal.Instance().IsCompetition == false)
        {
            InitSkillObj();
            SetSkillData(objLand);
        }
        

        m_spriteNationalFlag.spriteName = objLand.obj_LandData.m_objNation.m_strSpriteName;
        MBUtil.SetTextMultiLabel(m_labelNationalName, objLand.obj_LandData.m_objNation.m_strName);
        
        // With no using character, the else branch below clears the toll bonus and shows only the
        // normal price.
        if (MBUserInfo.Instance.usingCharacter != null)
        {
            if (objLand.obj_LandData.m_objNation.m_eNation == MBUserInfo.Instance.usingCharacter.m_eNation)
            {

                int nTemp = MBUserInfo.Instance.usingCharacter.GetStat(MB_CHARACTER_STAT.INC_NATION_PASSAGE);//통행료 추가금 배당
                // The bonus is 40% of the stat, truncated: a stat of 25 shows 10, a stat of 7
                // gives 2.8 and shows 2.
                double dTemp = nTemp * 0.4;
                dTemp = System.Math.Truncate(dTemp);
                m_Point.SetActive(true);
                MBWidgetUtil.SetDimensionSize(m_pointText.gameObject, 140, 100);
                m_pointText.text = string.Format(MBText.popup_char_buff_nation_text, dTemp);//통행료 추가배당
            }
            else
            {
                // If the land's nation is not the character's own, the allied-nation bonus applies
                // when the nation code appears in the ally list.
                bool exist = false;
                if (MBUserInfo.Instance.usingCharacter.m_listAlly != null && MBUserInfo.Instance.usingCharacter.m_listAlly.Count > 0)
                {
                    for (int i = 0; i < MBUserInfo.Instance.usingCharacter.m_listAlly.Count; ++i)
                    {
                        int Ally = MBUserInfo.Instance.usingCharacter.m_listAlly[i];
                        if ((int)objLand.obj_LandData.m_objNation.m_eNation == Ally)
                        {
                            exist = true;
                            break;
                        }
                    }
                }

                if (exist == true)
                {
                    int nTemp = MBUserInfo.Instance.usingCharacter.GetStat(MB_CHARACTER_STAT.SKILL_18); //동맹 통행료 추가금 배당
                    double dTemp = nTemp * 0.4;
                    dTemp = System.Math.Truncate(dTemp);
                    m_Point.SetActive(true);
                    MBWidgetUtil.SetDimensionSize(m_pointText.gameObject, 140, 100);
                    m_pointText.text = string.Format(MBText.popup_char_buff_alliance_text, dTemp);//통행료 추가배당
                }
                else
                {
                    m_Point.SetActive(false);
                    m_pointText.text = string.Empty;
                }
            }

            // The discounted layout is used only when the saving is at least 10000; smaller
            // savings show the normal price.
            double discount = dLandPrice -  dBuyPrice;

            if ( discount  >= 10000 )
            {
                // Percent off, truncated: land price 100000 and buy price 70000 give 100 - 70 =
                // 30, shown as "30%".
                int nDiscount = (int)(100 - (float)(dBuyPrice * 100 / dLandPrice));                        
                m_discountRate.text = string.Format("{0}%", nDiscount);
                m_buyCostOriginal.text = MBUtil.GetMoneyStringTwoLayer(dLandPrice);
                MBUtil.SetTextMultiLabel(m_buyCostDiscount, MBUtil.GetMoneyStringTwoLayer(dBuyPrice));
            }
            else
            {               
                m_discountRate.text = string.Empty;               
                MBUtil.SetTextMultiLabel(m_buyCostNormal, MBUtil.GetMoneyStringTwoLayer(dBuyPrice));
            }

        }
        else
        {//AI는 버프가 없다.
            m_Point.SetActive(false);
            m_pointText.text = string.Empty;
            m_discountRate.text = string.Empty;          
            MBUtil.SetTextMultiLabel(m_buyCostNormal, MBUtil.GetMoneyStringTwoLayer(dBuyPrice));
        }

        // The discount label's text alone decides which buy button is visible, so every branch
        // above must set it.
        bool isDisCount = m_discountRate.text != string.Empty;
        m_buyBTNormal.SetActive(!isDisCount);
        m_buyBTDiscount.SetActive(isDisCount);

        // The tutorial uses its own card list; otherwise the player's cards of this nation that
        // have a deck nation above 0 are used, sorted with the building-card order.
        List<MBInfoCard> list;
        if ( MBTutorialManager.Instance().IsIngameTutorial )
            list = MBGamePlayManager.Instance().GetTutoCardList();
        else
        {
            list = new List<MBInfoCard>();
            for (int count = 0; count < MBUserInfo.Instance.listCard.Count; ++count)
            {
                if (MBUserInfo.Instance.listCard[count].nationCode == objLand.obj_LandData.m_objNation.m_eNation)
                {
                    if(MBUserInfo.Instance.listCard[count].m_deckNation > 0)
                        list.Add(MBUserInfo.Instance.listCard[count]);
                }
            }
            list.Sort(Scene021CardDeck.SortBuildingCard);
        }

        // All frames are hidden first so that frames left over from an earlier call do not stay
        // visible.
        for (int i = 0; i < 3; ++i)
        {
            if(m_cardsForBuyLand[i] == null)
                continue;

            m_cardsForBuyLand[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < list.Count; ++i)
        {
            MBInfoCard card = list[i];
            if ( card != null )
            {
                // Cards beyond the third are ignored.
                if(i > m_cardsForBuyLand.Length - 1)
                    continue;

                if(m_cardsForBuyLand[i] == null)
                    continue;

                m_cardsForBuyLand[i].gameObject.SetActive(true);

                var objCard = m_cardsForBuyLand[i].gameObject;
                var cardFrame = m_cardsForBuyLand[i];                

                cardFrame.GetComponent<MBCardFrame2>().CardAnimator = false;
                // In competition mode the shown card price is multiplied by the global competition
                // card buff count.
                if (MBGlobal.Instance().IsCompetition)
                {
                    cardFrame.SetCard(card, 431, false, MB_CardFrame_Type.NULL, card.GetPriceValue(card.GetCard()) * MBGlobal.Instance().CompetitionCardBuffCnt, MB_CHESSMAN.NULL, false, false);
                }
                else                
                {
                    cardFrame.SetCard(card, 431, false, MB_CardFrame_Type.NULL, card.GetPriceValue(card.GetCard()), MB_CHESSMAN.NULL, false, false);
                }

                cardFrame.GetComponent<MBCardFrame2>().RemoveNewTag();

                // The buff effect plays on a card whose id appears in the land's buff-card list.
                if (objLand.m_listCardBuffId.Count > 0)
                {
                    for (int j = 0; j < objLand.m_listCardBuffId.Count; ++j)
                    {
                        if (objLand.m_listCardBuffId[j] == card.m_nId)
                        {
                            m_cardsForBuyLand[i].BuffEffect();
                        }
                    }
                }

                // Free cards have their frame image set with the NULL grade.
                if (MBUtil.IsFreeCard(card))
                    cardFrame.GetComponent<MBCardFrame2>().SetFrameImage(MB_CARD_GRADE.NULL);

                // 랜드 구매창에서는 크기를 많이 줄입니다.
                objCard.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
            }
            
        }

        // When the gold-card block is set, the gold group replaces the normal card grid.
        m_cardGrid.gameObject.SetActive(is_goldCardBlock == false);
        m_goldCardGroup.SetActive(is_goldCardBlock);

        m_bgGrid.SetActive(true);

        m_infoText.gameObject.SetActive(false);
        // The "none" placeholder appears only when there are no cards and no gold-card block, and
        // never during the in-game tutorial.
        bool is_visible_none = list.Count < 1 && is_goldCardBlock == false;
        if(MBTutorialManager.Instance().IsIngameTutorial)
            is_visible_none = false;
        m_none.SetActive(is_visible_none);

        if (is_visible_none)
        {
            // Replays the placeholder animation from its start each time it is shown.
            Animator animator = m_none.GetComponent< Animator>();
            if(animator != null)
                animator.Play("Landmark_basic", 0, 0f);
        }        

        // Runs last, after the cards, to set the multiplier badges for the same land.
        SetMultiple(objLand);
    }


    /// <summary>
    /// 미션,콤보에서만 사용
    /// </summary>
    private void SetMultiple(MBLand land)
    {
        // The mission badge is hidden in the tutorial or when there is no mission class, and shown
        // only when the mission value is above 1.
        if (MBTutorialManager.Instance().IsIngameTutorial)
        {
            m_missionObj.SetActive(false);
        }
        else if(MBGamePlayManager.Instance().m_MissionClass != null)
        {
            int value = MBGamePlayManager.Instance().m_MissionClass.GetMissionValue(land);

            m_missionObj.SetActive(value > 1);
            m_missionLabel.text = string.Format("x{0}", value);
        }
        else
        {
            m_missionObj.SetActive(false);
        }

        // A combo count above 1 shows the badge; a count of 3 uses the triple text.
        int comboCount = MBLandManager.Instance().CheckCombo(MBGamePlayManager.Instance().GetCurrentChessMan(), land);

        m_comboObj.SetActive(comboCount > 1);
        m_comboTextLabel.text = comboCount == 3 ? MBText.ingame_landinfo_buff_triple : MBText.ingame_landinfo_buff_combo;

        // A triple combo is displayed as x4, and a count of 2 as x2.
        if (comboCount == 3)
            comboCount = 4;
        m_comboLabel.text = string.Format("x{0}", comboCount);

        // The festival badge always reads x2 and is shown only for festival lands.
        m_festivalObj.SetActive(land.e_LandEventType == MB_LAND_EVENT_TYPE.FESTIVAL);
        m_festivalLabel.text = string.Format("x{0}", 2);

        // The visit-count and olympic badges are always hidden here, though the visit label text
        // is still updated.
        m_visitCntObj.SetActive(false);
        m_visitCntLabel.text = string.Format("x{0}", land.VisitCnt);

        m_olympicObj.SetActive(false);

        Debug.Log1("land.BurstCnt : " + land.BurstCnt);

        // Outside competition the burst badge is shown for turns up to 5 whatever the count; in
        // competition it is shown only when the count is above 1.
        if (MBGlobal.Instance().IsCompetition == false)
        {
            if (MBGamePlayManager.Instance().GetCurTurn() <= 5)
            {
                m_burstObj.SetActive(true);
                m_burstLabel.text = string.Format("x{0}", land.BurstCnt);
            }
            else
            {
                m_burstObj.SetActive(false);
            }
        }
        else
        {
            if (land.BurstCnt > 1)
            {
                m_burstObj.SetActive(true);
                m_burstLabel.text = string.Format("x{0}", land.BurstCnt);
            }
            else
            {
                m_burstObj.SetActive(false);
            }

        }

        // The tutorial hides the burst badge whatever was decided above.
        if(MBTutorialManager.Instance().IsIngameTutorial)
        {
            m_burstObj.SetActive(false);
        }


        // The badge shows when either the percent buff or the multiplier is positive.
        if (MBGlobal.Instance().IsSpeed || MBGlobal.Instance().IsCompetition)
        {
            if (m_SPMissonObj != null)
                m_SPMissonObj.SetActive((land.SPMissionBuff > 0) || (land.SPMissionMulty > 0));

            if (m_SPMissonLabel != null)
            {
                string strMissionTxt = string.Empty;
                if(land.SPMissionBuff > 0)
                {
                    m_SPMissonLabel.effectColor = new Color(1, 1, 1);
                    m_SPMissonLabel.color = new Color(1, 0, 0);
                    strMissionTxt = string.Format("{0}%", land.SPMissionBuff);
                    m_SPMissonLabel.fontSize = 30;
                }

                // Applied after the buff styling, so when both are positive the multiplier's text,
                // colors and 35 font size win.
                if (land.SPMissionMulty > 0)
                {
                    m_SPMissonLabel.effectColor = new Color(18f / 255f, 108f / 255f, 98f / 255f);
                    m_SPMissonLabel.color = new Color(1, 226f / 255f, 32f / 255f);
                    strMissionTxt = string.Format("x{0}", land.SPMissionMulty);
                    m_SPMissonLabel.fontSize = 35;
                }

                m_SPMissonLabel.text = strMissionTxt;
            }
            
        }
    }
}
