/*
 * Handles the hand cards and the slot roulettes for the game play manager. It picks the selected
 * hand card, animates the other cards away and marks the best card, and fills slot items with
 * building cards or gold and multiplier frames. It also creates the slot prefabs, applies burst
 * land values and shows landmark previews. The methods share m_listHandDeckCard,
 * m_listHandDeckInfo and m_SelectRouletteCard. SetSelectCard must set m_SelectRouletteCard before
 * SelectCard, OldSelectCard or SetMoveNoSelectCard1 read it, and each of these stops early when it
 * is still null.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class MBGamePlayManager
{
    public double m_dCurrentRentCost { get; set; }

    public bool rouletteSkip
    {
        get { return bRouletteSkip; }
        set { bRouletteSkip = value; }
    }

    public bool bPopUpMyBuilding
    {
        get { return m_bPopUpMyBuilding;}
        set { m_bPopUpMyBuilding = value;}
    }

    /// <summary>
    /// When true, SetSelectCard skips sending the select-card room echo to the network, outside the
    /// tutorial.
    /// </summary>
    public bool bExpEffectSkip
    {
        get { return m_bExpEffectSkip; }
        set { m_bExpEffectSkip = value; }
    }

    public bool bCompleteRoulette{
        get { return m_bCompleteRoulette;}
        set { 
            m_bCompleteRoulette = value;
        }
    }

    /// <summary>
    /// Writes one debug line per info card with its name, chance flag, grade and level; a null list
    /// logs nothing.
    /// </summary>
    public void GetToLogHandDeckInfo()
    {
        if (m_listHandDeckInfo == null)
            return;

        foreach (MBInfoCard card in m_listHandDeckInfo)
        {
            MBDebug.log(MBDebug.TEXT_COLOR.WHITE,
                "Name : " + card.GetCard().StrName + " IsChance : " + card.m_blnChanceCard +
                " Grade : " + card.grade + " LV : " + card.m_nLevel);
        }
    }

    public MBDeckRouletteCard GetFriendDeckCard()
    {
        // List.Find returns the first card whose info has m_blnFriendCard set, or null when the
        // hand holds no friend card.
        MBDeckRouletteCard card = m_listHandDeckCard.Find(
            (MBDeckRouletteCard obj) =>
            {
                //친구 찬스카드 존재하는경우에만 리턴을 시켜준다. 
                //친구 이벤트 발생시에는 핸드오버에 있는 카드들로 친구이벤트를 진행하기때문에..
                bool bret = true;
                return obj.InfoCard.m_blnFriendCard == bret;
            }
        );

        return card;
    }

    /// <summary>
    /// Passes no slot object, so this path only works outside the test scene, where the slot comes
    /// from the game scene.
    /// </summary>
    public void InitCardObject()
    {
        CreateSlotItem();
    }

    /// <summary>
    /// Fills the three lines of the main simple roulette, and outside the test scene the three
    /// lines of the mini roulette, with slot card prefabs.
    /// </summary>
    public void CreateSlotItem(GameObject objSlot = null)
    {
        MBSimpleRoulette simpleRoulette;
        // In the test scene the slot comes from objSlot, so callers there must pass a non-null
        // object or GetComponent throws.
        if(MBGlobal.Instance().m_MainFrame.bTestScene)
        {
            simpleRoulette = objSlot.GetComponent<MBSimpleRoulette>();
        }
        else
        {
            simpleRoulette = Instance().m_SceneGame.m_objSimpleSlot.GetComponent<MBSimpleRoulette>();
        }
        if (null == simpleRoulette)
        {
            Debug.LogError("null == simpleRoulette");
            return;
        }

        // Each roulette line gets 15 items, so a full setup creates 45 main slots plus 45 mini
        // slots.
        int count = 15;

        // 낙찰 건물 카드.
        _CreateSlotItem(MBResConst.BUNDLE_INGAME_PATH + "SimpleCard_slot", simpleRoulette.goLine1, count);
        _CreateSlotItem(MBResConst.BUNDLE_INGAME_PATH + "SimpleCard_slot", simpleRoulette.goLine2, count);
        _CreateSlotItem(MBResConst.BUNDLE_INGAME_PATH + "SimpleCard_slot", simpleRoulette.goLine3, count);

        // The test scene has only the main roulette, so creation stops before the mini slot is
        // looked up.
        if(MBGlobal.Instance().m_MainFrame.bTestScene) {
            return;
        }
        MBSimpleRoulette simpleRoulette_mini = Instance().m_SceneGame.m_objSimpleSlotMini.GetComponent<MBSimpleRoulette>();
        if (null == simpleRoulette_mini)
        {
            Debug.LogError("null == simpleRoulette_mini");
            return;
        }

        //통행료 정보 카드.
        _CreateSlotItem(MBResConst.BUNDLE_INGAME_PATH + "SimpleCard_slot_mini", simpleRoulette_mini.goLine1, count);
        _CreateSlotItem(MBResConst.BUNDLE_INGAME_PATH + "SimpleCard_slot_mini", simpleRoulette_mini.goLine2, count);
        _CreateSlotItem(MBResConst.BUNDLE_INGAME_PATH + "SimpleCard_slot_mini", simpleRoulette_mini.goLine3, count);
    }

    /// <summary>
    /// Loads nCount copies of the prefab with goParent passed as the parent; the returned objects
    /// are not kept, because the parent holds them.
    /// </summary>
    void _CreateSlotItem(string strPrefabPath, GameObject goParent, int nCount)
    {
        for (int i = 0; i < nCount; ++i)
        {
            GameObject goSimpleCard_slot = MBUtil.LoadPrefabOrigTransform(strPrefabPath, goParent, false);
            // A failed load is logged and the loop goes on, so a line can end up with fewer than
            // nCount items.
            if (null == goSimpleCard_slot)
            {
                Debug.LogError("null == goSimpleCard_slot, strPrefabPath: " + strPrefabPath);
                continue;
            }
        }
    }



    /// <summary>
    /// Fixes m_SelectRouletteCard, from the given card or at random when none is given, then
    /// reports the choice to the tutorial or to the room.
    /// </summary>
    public void SetSelectCard(MBDeckRouletteCard cardInfo)
    {
        // Selection is turned off on every hand card and the card clock is hidden first, so no
        // second pick can follow this one.
        foreach (MBDeckRouletteCard hand_card in m_listHandDeckCard)
        {
            hand_card.IsSelectEnable = false;
        }

        m_objCardClockUI.SetActive(false);


        if (MBTutorialManager.Instance().IsIngameTutorial)
        {
            // Finds the hand card that is not a chance card and whose nation matches the current
            // land; ties keep the first such card.
            int nTouchIndex = -1;
            for (int i = 0; i < m_listHandDeckInfo.Count; ++i)
            {
                if (m_listHandDeckInfo[i].GetCard().m_objNation.m_eNation
                    == GetCurrentChessMan().GetCurrentLand().obj_LandData.m_objNation.m_eNation
                    && m_listHandDeckInfo[i].m_blnChanceCard == 0)
                {
                    if (m_tutoInfo.nTutorialIndex == 15)
                    {
                        // At tutorial step 15 the lowest grade wins; at other steps the highest
                        // wins. For grades 3, 1 and 5 that is index 1 at step 15 and index 2
                        // otherwise.
                        if (nTouchIndex == -1 || m_listHandDeckInfo[nTouchIndex].grade > m_listHandDeckInfo[i].grade)
                        {
                            nTouchIndex = i;
                        }
                    }
                    else
                    {
                        if (nTouchIndex == -1 || m_listHandDeckInfo[nTouchIndex].grade < m_listHandDeckInfo[i].grade)
                        {
                            nTouchIndex = i;
                        }
                    }
                }
            }

            if(nTouchIndex != -1)
            {
                List<MBInfoCard> lstItem = m_listHandDeckInfo.FindAll(MBUtil.IsBonusANDSuperCard);
                int nBonus_And_SuperCount = lstItem.Count;

                MBInfoCard ic = cardInfo.InfoCard;
            }
            // In the tutorial the passed card is used as given, even when the search found
            // nothing.
            m_SelectRouletteCard = cardInfo;
        }
        else if (cardInfo == null)
        {
            // With no card given, Random.Range(0, count) picks an index from 0 to count - 1, so
            // the hand must hold at least one card.
            int arr_max = m_listHandDeckCard.Count;
            int arr_rand = Random.Range(0, arr_max);

            m_SelectRouletteCard = m_listHandDeckCard[arr_rand];
        }
        else
        {
            m_SelectRouletteCard = cardInfo;
        }

        MBDebug.log(MBDebug.TEXT_COLOR.YELLOW, "++++++ SetSelectCard +++++++ Select Card : " + m_SelectRouletteCard);

        // The tutorial advances its own step instead of sending the network echo.
        if (MBTutorialManager.Instance().IsIngameTutorial)
        {
            MBGamePlayManager.Instance().UpdateTutorialAction();
        }
        else if (!MBGamePlayManager.Instance().bExpEffectSkip)
        {
            MBNetworkTCP.Send_RoomEcho_SelectCard(m_SelectRouletteCard.InfoCard.m_currentCardID);
        }
    }
    /// <summary>
    /// Flips each card that was not selected, fans it out by angle, then pulls it toward the center
    /// and hides it. Finally it gives the grade effect to the best card in the hand.
    /// </summary>
    void SetMoveNoSelectCard1()
    {
        int max = m_listHandDeckCard.Count;
        float oneCardWidth = MBGlobal.Instance().v_MainRootScale.x * CARD_GAP;

        // Positions are angles that start at (max - 2) / 2 card widths and drop one width per card
        // that was not selected. With 5 cards and width w they are 1.5w, 0.5w, -0.5w, -1.5w.
        float nowPos = ((float)max - 2f) * 0.5f * oneCardWidth;
        Vector3 t_v;
        Quaternion quat;

        int cnt_normal_card = 0;

        // Target angles for the overflow case, when the hand exceeds ROULETTE_MAX_CARD_CNT; they
        // also start at the fan's left edge and step down by one width.
        float selectCardPos = ((float)max - 2f) * 0.5f * oneCardWidth;
        for (int i = 0; i < max; i++)
        {
            // The selected card takes no fan slot and gets render queue 3418, so it draws above
            // the cards that were not selected.
            if (m_listHandDeckCard[i] == m_SelectRouletteCard)
            {
                m_listHandDeckCard[i].FrontPanel.startingRenderQueue = 3418;
                continue;
            }

            // Each card that was not selected gets its own 30-step render queue band from 3118
            // upward, so later cards draw over earlier ones.
            m_listHandDeckCard[i].FrontPanel.startingRenderQueue = 3118 + i * 30;
            float dist = MBConst.CARD_DISTANCE - 400;

            // 카드<->공 궤도 연결하기 위해 계속 갱신.
            quat = Quaternion.AngleAxis(nowPos, Vector3.forward);
            // The angle sets the x of the rotated offset, but y is forced back to the full
            // distance, so all cards sit at one height.
            Vector3 prevCardPos = quat * Vector3.up * dist;
            prevCardPos.y = dist;

            iTween.ValueTo(m_listHandDeckCard[i].gameObject, iTween.Hash(
                "from", 180.0f,
                "to", 0f,
                "delay", 0.1f,
                "easetype", iTween.EaseType.easeInOutSine,    //linear로 해도 느림
                "time", SELECT_CARD_SHOW_MOVE,
                "onupdate", "UpdateCardFlipRotate"
            ));

            // When the hand holds more cards than the roulette shows, cards slide to new angles
            // after both show moves and 0.3 s more.
            if (max > MBConst.ROULETTE_MAX_CARD_CNT)
            {
                // The last card keeps its current local x instead of the fan x. Its m_fPosRotate
                // is only set after its slide tween is built.
                if (i == max - 1)
                {
                    prevCardPos = new Vector3(m_listHandDeckCard[i].gameObject.transform.localPosition.x, prevCardPos.y, prevCardPos.z);
                }

                // 마지막 3개 정돈 중앙으로 끌어들인다.
                if (i != max - 1)
                {
                    m_listHandDeckCard[i].m_fPosRotate = nowPos;
                }

                iTween.ValueTo(m_listHandDeckCard[i].gameObject, iTween.Hash(
                    "from", m_listHandDeckCard[i].PosRotate,
                    "to", selectCardPos,
                    "easetype", iTween.EaseType.easeOutCirc,
                    "delay", SELECT_CARD_SHOW_MOVE + SELECT_CARD_SHOW_MOVE + 0.3f,
                    "time", 0.4f,
                    "onupdate", "UpdatePosXRotate"
                ));

                if (i == max - 1)
                {
                    m_listHandDeckCard[i].m_fPosRotate = nowPos;
                }

                // Only cards that were not selected use up a target angle.
                selectCardPos = selectCardPos - oneCardWidth;
            }
            else
            {
                m_listHandDeckCard[i].m_fPosRotate = nowPos;
            }

            //일반 카드는 다 숨긴다.
            iTween.ValueTo(m_listHandDeckCard[i].gameObject, iTween.Hash(
                "from", m_listHandDeckCard[i].gameObject.transform.localPosition,
                "to", prevCardPos,
                "easetype", iTween.EaseType.easeInOutSine,
                "time", SELECT_CARD_SHOW_MOVE,
                "onupdate", "UpdateRotateToDist"
            ));

            iTween.RotateTo(m_listHandDeckCard[i].gameObject, iTween.Hash(
                "z", 180.0f,
                "easetype", iTween.EaseType.easeInOutSine,
                "time", SELECT_CARD_SHOW_MOVE
                )
            );
            // 카드<->공 궤도 연결하기 위해 계속 갱신.
            quat = Quaternion.AngleAxis(m_listHandDeckCard[i].PosRotate, Vector3.forward);
            // Cutting a quarter off the distance pulls the card inward; a distance of 600 becomes
            // 450 for the hide move.
            dist = dist - dist / 4f;
            t_v = quat * Vector3.up * dist;

            //튜토리얼에서는 이동되면 안됨. 계속 있어야 lose gold가 표시되니까.
            if (!MBTutorialManager.Instance().IsIngameTutorial) {
                iTween.MoveTo(
                    m_listHandDeckCard[i].gameObject,
                    iTween.Hash(
                        "position",
                        t_v,
                        "delay",
                        HIDE_DELAY,
                        "easetype",
                        iTween.EaseType.linear,
                        "time",
                        SELECT_CARD_FLIP,
                        "islocal",
                        true
                    )
                );

                m_listHandDeckCard[i].Invoke("HideCard", SELECT_CARD_FLIP + HIDE_DELAY);
            }
            
            // Steps the fan to the next card's angle; the count of cards that were not selected
            // grows alongside.
            nowPos = nowPos - oneCardWidth;
            cnt_normal_card++;
        }

        if (m_SelectRouletteCard == null)
            return;

        // 가장 좋은 카드 찾아서 효과 주자
        MBInfoCard ic = m_SelectRouletteCard.InfoCard;
        // Starts from the selected card's grade and scans every hand card. A higher grade wins,
        // and at equal grade a higher base price wins.
        int nIdx = -1;
        for (int i = 0; i < max; i++)
        {
            MBInfoCard iIc = m_listHandDeckCard[i].InfoCard;
            // Comparisons are strict, so a card equal in grade and price never replaces the
            // current best. nIdx stays -1 when the selected card is the best.
            if (iIc.grade > ic.grade)
            {
                ic = iIc;
                nIdx = i;
            }
            else if (iIc.grade == ic.grade
                && iIc.m_basePrice > ic.m_basePrice)
            {
                ic = iIc;
                nIdx = i;
            }
        }

        // The grade effect fires 0.2 s after the show move, only when another card beat the
        // selected one.
        if (nIdx != -1)
        {
            m_listHandDeckCard[nIdx].Invoke("ShowGradeEffect", SELECT_CARD_SHOW_MOVE + 0.2f);
        }
    }

    /// <summary>
    /// Runs the result for the selected card, but only after the current card roulette has finished
    /// showing its cards.
    /// </summary>
    public void SelectCard(MB_GAME_ACTION startType = MB_GAME_ACTION.NONE)
    {
        if (m_currentCardRoulette == null || !m_currentCardRoulette.IsCardShowProcessEnd())
            return;

        MBDebug.log(MBDebug.TEXT_COLOR.YELLOW, "++++++ SelectCard +++++++ Select Card : " + m_SelectRouletteCard);

        // Shortens the show-move time to 0.2 s for the animations that follow, including later
        // calls of SetMoveNoSelectCard1.
        SELECT_CARD_SHOW_MOVE = 0.2f;
        if (m_SelectRouletteCard == null)
            return;
        // The game action type is passed on to the card, which moves into its result state.
        m_SelectRouletteCard.SetGameStateCardResult(startType);


        //선택 카드 반짝임 처리.
        if ((int)m_SelectRouletteCard.InfoCard.grade >= 9)
        {
            // Cards with grade value 9 or higher also get the card UI flash 0.05 s later.
            m_objCardUi.Invoke("ShowFlash", 0.05f);
        }


        

        // Bonus and super cards add the chance-card voice; the swish sound plays for every
        // selected card.
        if (MBUtil.IsBonusANDSuperCard(m_SelectRouletteCard.InfoCard))
        {
            MBSoundManager.Instance().PlayVoiceCommon("getchancecard");
        }

        //획득/미획득 공통 효과음.
        MBSoundManager.Instance().PlayOneShotDelay("swish_card", SELECT_CARD_SHOW_DELAY);    //511269336_chance_card_flipping.mp3
    }

    /// <summary>
    /// Animated selection: the other cards are hidden first, then the selected card flips, scales
    /// to one, rotates to -180 and moves to the world origin while keeping its own z.
    /// </summary>
    void OldSelectCard()
    {
        SetMoveNoSelectCard1();

        if (m_SelectRouletteCard == null)
            return;

        // x and y of the target stay zero; only the card's current world z is copied, so its depth
        // is kept.
        Vector3 t_pos = Vector3.zero;
        t_pos.z = m_SelectRouletteCard.transform.position.z;

        iTween.ValueTo(m_SelectRouletteCard.gameObject, iTween.Hash(
            "from", 180.0f,
            "to", 0f,
            "easetype", iTween.EaseType.easeInOutSine,
            "time", SELECT_CARD_SHOW_MOVE,
            "onupdate", "UpdateCardFlipRotate"
        ));

        iTween.ScaleTo(m_SelectRouletteCard.gameObject, iTween.Hash(
            "scale", Vector3.one,
            "easetype", iTween.EaseType.easeOutSine,
            "time", SELECT_CARD_SHOW_MOVE
        ));

        iTween.ValueTo(m_SelectRouletteCard.gameObject, iTween.Hash(
            "from", m_SelectRouletteCard.CardRotate,
            "to", -180f,
            "easetype", iTween.EaseType.easeOutSine,
            "time", SELECT_CARD_SHOW_MOVE,
            "onupdate", "UpdateCardRotate"
        ));

        iTween.MoveTo(m_SelectRouletteCard.gameObject, iTween.Hash(
            "position", t_pos,
            "islocal", false,
            "easetype", iTween.EaseType.easeOutSine,
            "time", SELECT_CARD_SHOW_MOVE
        ));

        // The result state is set after one show move, so it starts once the flip, scale and move
        // are done.
        m_SelectRouletteCard.Invoke("SetGameStateCardResult", SELECT_CARD_SHOW_MOVE);

        //선택 카드 반짝임 처리.
        if ((int)m_SelectRouletteCard.InfoCard.grade >= 9)
        {
            m_objCardUi.Invoke("ShowFlash", 0.05f);
        }
        

        if (MBUtil.IsBonusANDSuperCard(m_SelectRouletteCard.InfoCard))
        {
            MBSoundManager.Instance().PlayVoiceCommon("getchancecard");
        }
 
        //획득/미획득 공통 효과음.
        MBSoundManager.Instance().PlayOneShotDelay("swish_card", SELECT_CARD_SHOW_DELAY);    //511269336_chance_card_flipping.mp3
    }

    /// <summary>
    /// Adds n_SrcDepth to the UIWidget depth of obj_Src and of every descendant by recursion.
    /// Objects without a widget are passed through, and a negative value lowers the depths.
    /// </summary>
    public void SetDepth(GameObject obj_Src, int n_SrcDepth)
    {
        if (obj_Src == null)
            return;

        UIWidget widget = obj_Src.GetComponent<UIWidget>();
        if (widget != null)
        {
            // The value is added, not set, so calling twice with 10 shifts the depth by 20.
            widget.depth += n_SrcDepth;
        }

        for (int i = 0; i < obj_Src.transform.childCount; i++)
        {
            SetDepth(obj_Src.transform.GetChild(i).gameObject, n_SrcDepth);
        }
    }

    /// <summary>
    /// Comparison for List.Sort that orders cards by grade from high to low, because b is compared
    /// against a.
    /// </summary>
    public int GradeSort(MBInfoCard a, MBInfoCard b)
    {
        return b.grade.CompareTo(a.grade);
    }

    /// <summary>
    /// Linear scan over MBCard.s_listCard; the first card with a matching m_nId wins.
    /// </summary>
    public MBCard GetCardInfoByIdx(int _idx)
    {
        MBCard card = null;
        // If no id matches, null is returned and the lookup is logged.
        for (int i = 0; i < MBCard.s_listCard.Count; i++)
        {
            if (MBCard.s_listCard[i].m_nId == _idx)
            {
                card = MBCard.s_listCard[i];
                break;
            }
        }
        if (card == null)
        {
            MBLogFileManager.Instance().SetAddFileList("GetCardInfoByIdx", string.Format("CardInfoIdx : {0}", _idx));
        }
        return card;
    }

    /// <summary>
    /// Wraps a card definition in a fresh info card with its default price and multiplier 1.
    /// _mbCard must not be null.
    /// </summary>
    public MBInfoCard GetInfoCard(MBCard _mbCard, int nGrade = 0)
    {
        MBInfoCard mbInfoCard = new MBInfoCard(_mbCard.m_nId);
        mbInfoCard.m_basePrice = _mbCard.m_dDefaultPrice;
        // Without a grade the chance flag stays 2 and grade keeps the constructor default.
        mbInfoCard.m_blnChanceCard = 2;
        mbInfoCard.m_nMultyCount = 1;
        mbInfoCard.m_nRouletteStartBtnType = 0;
        mbInfoCard.m_objCard = _mbCard;
        if (nGrade != 0)
        {
            // nGrade is 1-based: nGrade 3 becomes enum value 2, and the card is marked as a normal
            // card (flag 0).
            mbInfoCard.grade = (MB_CARD_GRADE)(nGrade - 1);
            mbInfoCard.m_blnChanceCard = 0;
        }

        return mbInfoCard;
    }

    /// <summary>
    /// Hides the image, frame, back, grade background and grade text of a card frame. The frame
    /// must contain children with these names, or Find gives null and GetComponent throws.
    /// </summary>
    public void EmptyCardSet(GameObject _cardFrame, MB_SlotType eType)
    {
        UITexture lblImage = _cardFrame.transform.Find("Img").GetComponent<UITexture>();
        UISprite sprFrame = _cardFrame.transform.Find("Frame").GetComponent<UISprite>();
        UITexture texBack = _cardFrame.transform.Find("Back").GetComponent<UITexture>();
        UISprite sprGradeBg = _cardFrame.transform.Find("GradeBg").GetComponent<UISprite>();
        UILabel lbGradeText = _cardFrame.transform.Find("GradeText").GetComponent<UILabel>();

        lblImage.gameObject.SetActive(false);
        sprFrame.gameObject.SetActive(false);
        texBack.gameObject.SetActive(false);
        sprGradeBg.gameObject.SetActive(false);
        lbGradeText.gameObject.SetActive(false);

        // Only NORMAL slots look up and hide a BuildName child.
        if ((int)eType == (int)MB_SlotType.NORMAL)
        {
            UILabel lbBuildName = _cardFrame.transform.Find("BuildName").GetComponent<UILabel>();
            lbBuildName.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fills one simple-slot card from a card definition: image, frame sprite, gold back for bonus
    /// and super cards, grade, and in NORMAL slots the name and buff icon.
    /// </summary>
    public void SetSimpleRouletteCard(GameObject _objLine, MBCard _cardInfo, MB_SlotType eType, bool bBuff)
    {
        MBCard curCard = _cardInfo;
        MBChessMan curChessMan = GetCurrentChessMan();
        int grade = 0;
        // The image number comes from the current chess man, looked up again by order. It picks
        // the player sprite sheet and the image variant.
        int num = MBUtil.GetBuildingImageNumFromChessman(MBChessManManager.Instance().GetChessManByOrder(curChessMan.e_Order));
        if (curCard == null)
        {
            Debug.LogError("curCard Null error");
        }

        string strSpriteDB = string.Empty;
        // Card type 0 uses the shared building sheet; other types use the player sheet formatted
        // with that number.
        if (curCard.GetCardType() == 0)
        {
            strSpriteDB = MBResConst.sprites_building;
        }
        else
        {
            strSpriteDB = string.Format(MBResConst.sprites_player, num);
        }

        string strImgType = string.Empty;
        if(curCard != null) {
            strImgType = curCard.GetCardImgType(num);
        }
        // Grade labels and sprites are 1-based: m_eGrade value 2 gives grade 3, "card_frame_3",
        // "card_grade_3" and the label "3".
        grade = (int)curCard.m_eGrade;
        grade++;

        if (_objLine != null)
            _objLine.SetActive(true);

        // The line's rotation is reset to identity so the card shows upright whatever the roulette
        // spin left behind.
        _objLine.transform.rotation = Quaternion.Euler(0f, 0f, 0f);

        // The MBSimpleCard sits on the line's parent here, while SetSimpleRouletteByType reads it
        // from the object itself.
        MBSimpleCard sc = _objLine.transform.parent.GetComponent<MBSimpleCard>();

        if(curCard.m_nId == 81006) {
            Debug.Log1("curCard.m_imgType : " + curCard.m_imgType);
        }

        if (null == sc)
        {
            Debug.LogError("null == simpleCard, card id: " + _cardInfo.m_nId + ", slot type: " + eType);
            return;
        }

        sc.objDot.SetActive(true);

        UITexture texCard_Image = sc.texCard_Image;
        MBUtil.LoadCardImgTextureBundleOrPath(texCard_Image, strImgType, strSpriteDB);

        texCard_Image.gameObject.SetActive(true);

        //바닥일때 카드 프레임 설정
        bool blnLandTile = false;
        // A default building counts as a land tile: NORMAL slots give it frame 0, and its grade
        // background and text are hidden at the end.
        if (MBUtil.IsDefaultBuilding(_cardInfo))
        {
            blnLandTile = true;
        }

        UISprite sprCard_Frame = sc.sprCard_Frame;
        if (sprCard_Frame != null)
        {
            string strCardFrameType;
            // Mini slots always use the graded mini box sprite, tile or not.
            if (eType == MB_SlotType.NORMAL)
            {
                if (blnLandTile)
                {
                    strCardFrameType = string.Format("card_frame_{0}", 0);
                }
                else
                {
                    strCardFrameType = string.Format("card_frame_{0}", grade);
                }
            }
            else
            {
                if (blnLandTile)
                {
                    strCardFrameType = string.Format("build_{0}_box_minislot", grade);
                }
                else
                {
                    strCardFrameType = string.Format("build_{0}_box_minislot", grade);
                }
            }
            sprCard_Frame.spriteName = strCardFrameType;
            sprCard_Frame.gameObject.SetActive(true);
        }

        UITexture texCard_Back = sc.texCard_Back;
        if (texCard_Back != null)
        {
            // Bonus and super cards show the gold back, sized 270x300 in NORMAL slots and 103x103
            // in mini slots and centered on the card; other types hide it.
            if (curCard.CardType == MB_CARD_TYPE.BONUS || curCard.CardType == MB_CARD_TYPE.SUPER)
            {
                if (eType == MB_SlotType.NORMAL)
                {
                    texCard_Back.width = 270;
                    texCard_Back.height = 300;
                }
                else
                {
                    texCard_Back.width = 103;
                    texCard_Back.height = 103;
                }
                texCard_Back.transform.localPosition = new Vector3(0, 0, 0);

                string fullPath;
                if (eType == MB_SlotType.NORMAL)
                {
                    fullPath = "card/gold";
                }
                else
                {

                    fullPath = "card/gold_mini";
                }

                string texName = "gold";
                // The back texture is always loaded as "gold" from the card sprite sheet, in both
                // slot types.
                MBUtil.LoadCardImgTextureBundleOrPath(texCard_Back, texName, MBResConst.sprites_card);
                texCard_Back.gameObject.SetActive(true);
            }
            else
            {
                texCard_Back.gameObject.SetActive(false);
            }
        }

        UISprite sprCard_GradeBg = sc.sprCard_GradeBg;
        if (sprCard_GradeBg != null)
        {
            string strCardGrade = string.Format("card_grade_{0}", grade);
            sprCard_GradeBg.gameObject.SetActive(true);
            sprCard_GradeBg.spriteName = strCardGrade;
        }

        UILabel lbCard_GradeText = sc.lbCard_GradeText;
        if (lbCard_GradeText != null)
        {
            lbCard_GradeText.gameObject.SetActive(true);
            lbCard_GradeText.GetComponent<UILabel>().text = grade.ToString();
        }

        if (eType == MB_SlotType.NORMAL)
        {
            //BuildName
            UILabel lbCard_BuildName = sc.lbCard_BuildName;
            if (lbCard_BuildName != null)
            {
                lbCard_BuildName.gameObject.SetActive(true);
                lbCard_BuildName.GetComponent<UILabel>().text = _cardInfo.StrName;
            }

            //Buff Icon
            UISprite sprCard_Buff = sc.sprCard_BuffIcon;
            if (sprCard_Buff != null)
            {
                if (bBuff)
                {
                    sprCard_Buff.gameObject.SetActive(true);
                }
                else
                {
                    sprCard_Buff.gameObject.SetActive(false);
                }
            }
        }

        // The special look is cleared first, so a reused slot keeps none from a previous card;
        // only colorNotUse images turn it on, at the card's grade.
        sc.SetSpecialCard(false, MB_CARD_GRADE.LV_1);
        if (curCard.m_imgType == FM_IMG_TYPE.colorNotUse)
        {
            sc.SetSpecialCard(true, curCard.m_eGrade);
        }

        // Land tiles hide the grade items, which were just shown above.
        if (blnLandTile)
        {
            sprCard_GradeBg.gameObject.SetActive(false);
            lbCard_GradeText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fills a simple-slot item with a gold amount or a multiplier frame from roulette data; types
    /// other than Gold and Multy leave only the dot showing.
    /// </summary>
    public void SetSimpleRouletteByType(GameObject _objLine, MBSimpleRouletteData _rouletteData, MB_SlotType e_type)
    {
        if (_rouletteData == null)
        {
            Debug.LogError("Data Null");
            return;
        }

        // Here the MBSimpleCard must be on _objLine itself.
        MBSimpleCard sc = _objLine.GetComponent<MBSimpleCard>();
        if (null == sc)
        {
            Debug.LogError("null == simpleCard, card id: " + _rouletteData.m_cardInfo.m_nId + ", slot type: " + e_type);
            return;
        }

        // The stored int card type picks which frame is shown, and obj_frame stays null for other
        // types.
        MB_CARD_TYPE ctype = (MB_CARD_TYPE)_rouletteData.m_nCardType;
        GameObject obj_frame = null;
        UILabel lbCount = null;
        UILabel lbType = null;

        sc.objDot.SetActive(true);
        switch (ctype)
        {
            // NORMAL slots pick a frame by size, so the bands follow m_nValue: 10 gives _10, 25
            // gives _30, 50 gives _50 and 51 gives _100. Mini slots just write the amount and the
            // short unit.
            case MB_CARD_TYPE.Gold:
                obj_frame = sc.goGoldFrame;

                if (e_type == MB_SlotType.NORMAL)
                {
                    for (int i = 0; i < obj_frame.transform.childCount; i++)
                    {
                        obj_frame.transform.GetChild(i).gameObject.SetActive(false);
                    }

                    //금액은 10,000 단위이지만 과거 데이터를 고려해 1,000 단위로 판별
                    if (_rouletteData.m_nValue <= 10)     //10,000 미만
                    {
                        // All children were hidden just above, so only this size frame and the
                        // money labels end up visible.
                        sc.goGoldFrame_10.SetActive(true);
                    }
                    else if (_rouletteData.m_nValue <= 30)    //30,000 미만
                    {
                        sc.goGoldFrame_30.SetActive(true);
                    }
                    else if (_rouletteData.m_nValue <= 50)    //50,000 미만
                    {
                        sc.goGoldFrame_50.SetActive(true);
                    }
                    else
                    {
                        sc.goGoldFrame_100.SetActive(true);
                    }

                    sc.goGoldFrame_Money.SetActive(true);
                    sc.goGoldFrame_Money_Str.SetActive(true);
                    sc.goGoldFrame_Money.GetComponent<UILabel>().text = string.Format("{0}", _rouletteData.m_nValue);
                }
                else
                {
                    lbCount = sc.lbGoldFrame_Cost;
                    lbCount.text = _rouletteData.m_nValue.ToString();

                    lbType = sc.lbGoldFrame_Amount;
                    lbType.text = MBText.carddeck_money_unit_short;
                }
                break;

            // Children are hidden first, so a value other than 2, 3 or 5 shows the frame with no
            // multiplier mark.
            case MB_CARD_TYPE.Multy:
                obj_frame = sc.goMultyFrame;

                for (int i = 0; i < obj_frame.transform.childCount; i++)
                {
                    obj_frame.transform.GetChild(i).gameObject.SetActive(false);
                }

                switch (_rouletteData.m_nValue)
                {
                    case 2:
                        sc.goMultyFrame_X2.SetActive(true);
                        break;
                    case 3:
                        sc.goMultyFrame_X3.SetActive(true);
                        break;
                    case 5:
                        sc.goMultyFrame_X5.SetActive(true);
                        break;
                }

                break;
        }

        // The chosen frame object itself is enabled last, after its children are set.
        if (obj_frame != null)
        {
            obj_frame.SetActive(true);
        }
    }

    /// <summary>
    /// Coroutine that writes burst results onto each listed land, waits two seconds, refreshes the
    /// boost display, then returns the camera and finishes the current action.
    /// </summary>
    System.Collections.IEnumerator BusterLandEffect(float fDelay = 0f, MB_GAME_ACTION stopType = MB_GAME_ACTION.NONE, bool bConLand = false)
    {
        // idx, transValue, passValue and multyPrice are parallel lists read at the same index, so
        // they must hold at least as many entries as idx.
        for (int i = 0; i < m_burstData.idx.Count; ++i)
        {
            // A land id that cannot be found is logged to the error file and skipped, and the
            // other lands still update.
            int n_Id = m_burstData.idx[i];
            MBLand land = MBLandManager.Instance().GetLandById(n_Id);
            if (land == null)
            {
                string strErrMsg = "BusterLandEffect() LandId : " + n_Id;
                MBLogFileManager.Instance().SetAddFileList("Error Log", strErrMsg);
                continue;
            }

            land.SetLandTransferPrice(m_burstData.transValue[i]);
            land.SetPassageMoney(m_burstData.passValue[i]);

            // multyPrice is a percent: 250 becomes a multiplier of 2.5.
            double dRate = m_burstData.multyPrice[i];
            dRate = dRate / 100;

            land.SetTotalMultiplePrice(dRate);
        }

        // After two seconds the action is closed: bActioning is cleared and ActionFinished gets
        // stopType.
        yield return new WaitForSeconds(2f);
        BusterLandUpdate();

        SetCombackCamera();
        bActioning = false;
        m_CurAction.ActionFinished(stopType);
    }


    private void PlaySkillVoice(MBChessMan curChessMan, GAME_SKILL_BUILDING_CARD eSkillType, bool bActive)
    {
        switch (eSkillType)
        {
            case GAME_SKILL_BUILDING_CARD.BDSKILL_NEXT_DOUBLE_DICE:
                break;
            case GAME_SKILL_BUILDING_CARD.BDSKILL_CARNIVAL_MULTIPLE_ADD:
                break;
            case GAME_SKILL_BUILDING_CARD.BDSKILL_LANDMARK_MULTIPLE_ADD:
                break;
            case GAME_SKILL_BUILDING_CARD.BDSKILL_BUILD_MONEY_BACK:
                break;
            case GAME_SKILL_BUILDING_CARD.BDSKILL_SHIELD:
                break;
            case GAME_SKILL_BUILDING_CARD.BDSKILL_WALL:
                break;
            case GAME_SKILL_BUILDING_CARD.BDSKILL_TRAP:
                break;
            case GAME_SKILL_BUILDING_CARD.BDSKILL_MOVE:
                break;
            case GAME_SKILL_BUILDING_CARD.BDSKILL_BUILDINGWOOD:
                break;
            case GAME_SKILL_BUILDING_CARD.BDSKILL_FREE_DICE:
                break;
            case GAME_SKILL_BUILDING_CARD.BDSKILL_TEAM_PLUS_ROLL_DICE:
                break;
        }
    }

    /// <summary>
    /// Shows the landmark preview on empty regular or festival lands up to 12 lands ahead of the
    /// chess man, wrapping past the last land id; a travel shows it on the whole board.
    /// </summary>
    private void PreviewLandmark(MBChessMan chessMan, bool isTravel = false)
    {
        //마지막 땅 id
        int nLastId = MBLandManager.Instance().GetLastId();

        //현재 위치 + 12칸 
        int n_LandjoinId = chessMan.GetCurrentLand().n_Id + 12;

        // Example with last id 32 and the piece on 28, so the window ends at 40. Land 30 is shown
        // because 30 <= 40. Land 5 wraps: 40 - 32 = 8 > 5, so it is shown. Land 10 is skipped.
        for (int i = 0; i < MBLandManager.Instance().l_Land.Count; i++)
        {
            int n_CmpId = MBLandManager.Instance().l_Land[i].n_Id;
            //여행일 경우에는 범위 계산을 하지 않고 전 필드 미리보기를 보여줌
            if (!isTravel)
            {
                // Lands at or behind the current id are only inside the window through
                // wrap-around; a negative wrap count means the window does not wrap.
                if (chessMan.GetCurrentLand().n_Id >= n_CmpId)
                {
                    int n_FrontId = n_LandjoinId - nLastId;
                    if (n_FrontId < 0 || n_FrontId <= n_CmpId)
                        continue;
                } else
                {
                    if (n_LandjoinId < n_CmpId)
                        continue;
                }
            }

            // Edge lands never get a preview, even on a travel.
            if (MBLandManager.Instance().IsEdgeLand(n_CmpId)) 
                continue;

            //일반이나 축제가 아니면 무시
            if (MBLandManager.Instance().l_Land[i].e_LandEventType == MB_LAND_EVENT_TYPE.NULL ||
                MBLandManager.Instance().l_Land[i].e_LandEventType == MB_LAND_EVENT_TYPE.FESTIVAL)
            {
                //건물이 하나라도 있으면 제외
                int n = MBLandManager.Instance().l_Land[i].l_Building.Count;
                // A land with any building on it is skipped; only empty NULL or FESTIVAL lands
                // show the preview.
                if (n != 0)
                    continue;

                //미리보기를 보여줌
                MBLandManager.Instance().l_Land[i].ShowPreviewLandmark(chessMan, true);
            }
        }
    }
}
