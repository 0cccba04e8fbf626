/*
 * Card viewer screen with two modes chosen by the static s_isBuildingView flag. Normally it steps
 * through MBCard.s_listCard by list index; in building view it steps through
 * MBCard.s_dicDescription by key, wrapping each description in a new MBCard with id 0. Each setter
 * updates the shared m_CardInfo and redraws the info labels and both card frames only when the
 * position changed, then stores the position in m_nCurrentIdx. OnGUI draws step buttons whose
 * tap-or-hold handling calls SetCardIdxFromCurrent, plus a search button that parses an input
 * field.
 */
using System;
using UnityEngine;

public class Scene014CardView : MBSceneUIState
{
    /// <summary>
    /// Static, so one mode setting is shared by every instance.
    /// </summary>
    public static bool s_isBuildingView = false;
    public MBCardFrame m_objCardLarge;
    public MBCardFrame m_objCardSmall;
    public GameObject[] m_arrInfo;
    public MBInfoCard m_CardInfo;

    /// <summary>
    /// A list index in normal mode and a description key in building view; −1 means nothing has
    /// been shown yet.
    /// </summary>
    public int m_nCurrentIdx = 0;
    public GameObject m_objFindId = null;
    
    // UI테스트를 위한 컴포넌트
    float m_fDelayTime = -0.5f;
    /// <summary>
    /// Last held step button: 0 is Prev 1, 1 Next 1, 2 Prev 10, 3 Next 10, and −1 none.
    /// </summary>
    int m_TouchedIdx = -1;

    /// <summary>
    /// Hold time accumulated while a step button is down, starting from m_fDelayTime (−0.5);
    /// m_fButtonDownPrev records the hold time at the last repeat step.
    /// </summary>
    float m_fButtonDown = 0.0f;
    float m_fButtonDownPrev = 0.0f;

    void Awake()
    {
    }

	// Use this for initialization
	protected override void Start()
    {
        base.Start();

        // When the list is empty m_CardInfo starts with id 0, the same id that description mode
        // uses. The setters below write into it, so it must not be null.
        if (MBCard.s_listCard.Count > 0)
            m_CardInfo = new MBInfoCard(MBCard.s_listCard[0].m_nId);
        else
            m_CardInfo = new MBInfoCard(0);
        
        // Only x follows the main root scale; y and z stay at 1.
        gameObject.transform.localScale = new Vector3(MBGlobal.Instance().v_MainRootScale.x, 1f, 1f);

        // −1 makes the first SetCardIdx(0) see a change and draw the first entry.
        m_nCurrentIdx = -1;
        m_fDelayTime = -0.5f;
        m_fButtonDown = m_fButtonDownPrev = m_fDelayTime;
        m_TouchedIdx = -1;
        SetCardIdx(0);
    }
	
	// Update is called once per frame
	protected override void Update ()
    {
        base.Update();
    }

    /// <summary>
    /// Selects by id. In building view the id is a description key, and the card shown is a new
    /// MBCard with id 0 carrying that description. Returns false when the source is empty or the id
    /// is unknown.
    /// </summary>
    public bool SetCardId(int nId)
    {
        if(s_isBuildingView)
        {
            if (MBCard.s_dicDescription == null || MBCard.s_dicDescription.Count <= 0)
                return false;

            if (MBCard.s_dicDescription.ContainsKey(nId) == false)
                return false;

            MBCard.CardDesciption descript = MBCard.s_dicDescription[nId];
            if (descript == null)
                return false;

            m_CardInfo.m_nId = 0;
            m_CardInfo.m_objCard = new MBCard();
            m_CardInfo.m_objCard.m_descriptionID = nId;
            m_CardInfo.m_objCard.m_description = descript;

            if (m_nCurrentIdx != nId)
            {
                SetCardInfoUi(m_CardInfo.m_objCard);
                m_objCardLarge.SetCard(m_CardInfo);
                m_objCardSmall.SetCard(m_CardInfo);
            }

            m_nCurrentIdx = nId;
            return true;
        }

        if (MBCard.s_listCard == null || MBCard.s_listCard.Count <= 0)
            return false;

        // GetCardById confirms the card exists, and the loop then finds its list position for
        // m_nCurrentIdx; true is returned once the lookup succeeds.
        MBCard card = MBCard.GetCardById(nId);
        if (card == null)
            return false;

        for (int i = 0; i < MBCard.s_listCard.Count; ++i)
            if (MBCard.s_listCard[i].m_nId == nId)
            {
                m_CardInfo.m_nId = card.m_nId;
                m_CardInfo.m_objCard = card;

                if (m_nCurrentIdx != i)
                {
                    SetCardInfoUi(card);
                    m_objCardLarge.SetCard(m_CardInfo);
                    m_objCardSmall.SetCard(m_CardInfo);
                }

                m_nCurrentIdx = i;
                break;
            }

        return true;
    }

    /// <summary>
    /// Matches on StrName with exact string equality and ignores building view; the first list
    /// entry with that name wins.
    /// </summary>
    public bool SetCardName(string strName)
    {
        if (MBCard.s_listCard == null || MBCard.s_listCard.Count <= 0)
            return false;

        MBCard card = MBCard.GetCardByName(strName);
        if (card == null)
            return false;

        for(int i = 0; i < MBCard.s_listCard.Count; ++i)
            if (MBCard.s_listCard[i].StrName.Equals(strName))
            {
                m_CardInfo.m_nId = card.m_nId;
                m_CardInfo.m_objCard = card;

                if (m_nCurrentIdx != i)
                {
                    SetCardInfoUi(card);
                    m_objCardLarge.SetCard(m_CardInfo);
                    m_objCardSmall.SetCard(m_CardInfo);
                }

                m_nCurrentIdx = i;
                break;
            }

        return true;
    }

    /// <summary>
    /// Steps relative to the current position and clamps into range; e.g. at 95 of 100 cards +10
    /// goes to 99, and at 3, −10 goes to 0. In building view the clamp uses the dictionary's count,
    /// treating keys as 0 through Count−1.
    /// </summary>
    public void SetCardIdxFromCurrent(int nAmount)
    {
        if(s_isBuildingView)
        {
            if (MBCard.s_dicDescription == null || MBCard.s_dicDescription.Count <= 0)
                return;

            int nIdx = m_nCurrentIdx + nAmount;
            nIdx = Math.Min(MBCard.s_dicDescription.Count - 1, Math.Max(0, nIdx));

            SetCardIdx(nIdx);
        }
        else
        {
            if (MBCard.s_listCard == null || MBCard.s_listCard.Count <= 0)
                return;

            int nIdx = m_nCurrentIdx + nAmount;
            nIdx = Math.Min(MBCard.s_listCard.Count - 1, Math.Max(0, nIdx));

            SetCardIdx(nIdx);
        }
    }

    public void SetCardIdx(int nIdx)
    {
        if(s_isBuildingView)
        {
            if (MBCard.s_dicDescription == null || MBCard.s_dicDescription.Count <= 0)
                return;

            // A missing key still shows a blank card with that description id and a null
            // description, so stepping can pass over gaps in the keys.
            if(nIdx < 0 || MBCard.s_dicDescription.ContainsKey(nIdx) == false)
            {
                m_CardInfo.m_nId = 0;
                m_CardInfo.m_objCard = new MBCard();
                m_CardInfo.m_objCard.m_descriptionID = nIdx;
                m_CardInfo.m_objCard.m_description = null;

                if (m_nCurrentIdx != nIdx)
                {
                    SetCardInfoUi(m_CardInfo.m_objCard);
                    m_objCardLarge.SetCard(m_CardInfo);
                    m_objCardSmall.SetCard(m_CardInfo);
                }

                m_nCurrentIdx = nIdx;
                return;
            }

            MBCard.CardDesciption descript = MBCard.s_dicDescription[nIdx];
            if (descript == null)
                return;

            m_CardInfo.m_nId = 0;
            m_CardInfo.m_objCard = new MBCard();
            m_CardInfo.m_objCard.m_descriptionID = nIdx;
            m_CardInfo.m_objCard.m_description = descript;

            if (m_nCurrentIdx != nIdx)
            {
                SetCardInfoUi(m_CardInfo.m_objCard);
                m_objCardLarge.SetCard(m_CardInfo);
                m_objCardSmall.SetCard(m_CardInfo);
            }

            m_nCurrentIdx = nIdx;
        }
        else
        {
            if (MBCard.s_listCard == null || MBCard.s_listCard.Count <= 0)
                return;

            // Out-of-range indexes leave the current card unchanged.
            if (nIdx < 0 || nIdx >= MBCard.s_listCard.Count)
                return;

            MBCard card = MBCard.s_listCard[nIdx];
            if (card == null)
                return;

            m_CardInfo.m_nId = card.m_nId;
            m_CardInfo.m_objCard = card;

            if (m_nCurrentIdx != nIdx)
            {
                SetCardInfoUi(card);
                m_objCardLarge.SetCard(m_CardInfo);
                m_objCardSmall.SetCard(m_CardInfo);
            }

            m_nCurrentIdx = nIdx;
        }
    }

    //--------------------------------------------------------------------------------
	// Name: Scene014CardView.SetCardInfoUi()
	// Desc: 카드 상세 정보를 ui에 표시해준다. 
	//--------------------------------------------------------------------------------
    public void SetCardInfoUi(MBCard objCard)
    {
        // m_arrInfo needs at least 12 entries; slot 7 is not written by this method.
        if (objCard == null)
            return;

        if(s_isBuildingView)
        {
            // Building view: slot 0 shows the description id, slot 11 its one-based position over
            // the dictionary count, and slots 3 and 5 are blanked. Slot 2 lists every card sharing
            // this description, each with its one-based grade.
            MBNGUIUtil.SetLabelText( m_arrInfo[0], objCard.m_descriptionID.ToString() );
            MBNGUIUtil.SetLabelText( m_arrInfo[11], string.Concat("(", (objCard.m_descriptionID + 1).ToString(),
                " / "+MBCard.s_dicDescription.Count.ToString()+")") );
            MBNGUIUtil.SetLabelText(m_arrInfo[3], string.Empty);
            MBNGUIUtil.SetLabelText(m_arrInfo[5], string.Empty);
            
            {
                string sCards = string.Empty;
                foreach (MBCard c in MBCard.s_listCard)
                    if (c.m_descriptionID == objCard.m_descriptionID)
                        sCards += " " + c.m_nId + " (" + ((int)c.m_eGrade + 1) + "등급)\n";
                MBNGUIUtil.SetLabelText(m_arrInfo[2], sCards);
            }
        }
        else
        {
            // List mode: slot 0 shows the id and description id, slot 11 the one-based description
            // id over the list size, slot 2 the one-based grade, slot 3 the min–max base price and
            // slot 5 the max level.
            MBNGUIUtil.SetLabelText(m_arrInfo[0], objCard.m_nId.ToString() +" ( REF ID: "+ objCard.m_descriptionID +" )");
            MBNGUIUtil.SetLabelText(m_arrInfo[11], string.Concat("(", (objCard.m_descriptionID + 1).ToString(),
                " / " + MBCard.s_listCard.Count.ToString(), ")"));
            MBNGUIUtil.SetLabelText(m_arrInfo[2], ((int)objCard.m_eGrade + 1).ToString());
            MBNGUIUtil.SetLabelText(m_arrInfo[3], MBUtil.GetMoneyStringTwoLayer(objCard.GetLVData().m_basePriceMin, false)
                + " ~ " + MBUtil.GetMoneyStringTwoLayer(objCard.GetLVData().m_basePriceMax, false));
            MBNGUIUtil.SetLabelText(m_arrInfo[5], objCard.m_nLvMax.ToString());
        }
        MBNGUIUtil.SetLabelText(m_arrInfo[1], objCard.StrName);
        // Nation slots fall back to empty text when the card has no nation; slots 9 and 10 show
        // the enum name followed by its integer.
        MBNGUIUtil.SetLabelText(m_arrInfo[4], objCard.m_objNation == null ? string.Empty : objCard.m_objNation.m_strName);
        MBNGUIUtil.SetLabelText(m_arrInfo[9], objCard.m_objNation == null ? string.Empty : objCard.m_objNation.m_eNation.ToString() +" "+ ((int)objCard.m_objNation.m_eNation));
        MBNGUIUtil.SetLabelText(m_arrInfo[10], objCard.m_objNation == null ? string.Empty : objCard.m_objNation.m_eGroup.ToString() + " " + ((int)objCard.m_objNation.m_eGroup));
        MBNGUIUtil.SetLabelText(m_arrInfo[6], objCard.StrCardImgName);
        MBNGUIUtil.SetLabelText(m_arrInfo[8], objCard.StrInfo);

        // textName and textDesc must be assigned, since they are set in both modes.
        textName.text = objCard.StrName;
        textDesc.SetText(objCard.StrInfo);
    }

    public MBScrollText textDesc;
    public UILabel textName;

    private GameObject obj_GuiBack;
	private Rect windowRect;
	
	private void OnGUI ()
    {
        // Font size is 2.25% of the screen width, e.g. 28 at 1280 pixels.
        int nFontSize = (int)(Screen.width * 0.0225);

        GUIStyle style = new GUIStyle(GUI.skin.button);
        style.fontSize = nFontSize;
        style.font = MBResMng.GetDefaultFont();

        if (MBGUI.Button(new Rect(MBConst.GAME_WIDTH - 230f, MBConst.GAME_HEIGHT - 350f, 200f, 140f), "Search", style) )
        {
            // Parses the search field as an integer; non-digit text or a value outside Int32 is
            // logged rather than thrown, leaving −1.
            string s = m_objFindId.GetComponent<UIInput>().value;
            int integer = -1;
            try
            {
                integer = Convert.ToInt32(s);
            }
            catch (System.FormatException e)
            {
                MBUtil.Log("Input string is not a sequence of digits. -> " + e.Message);
            }
            catch (System.OverflowException e)
            {
                MBUtil.Log("The number cannot fit in an Int32. -> " + e.Message);
            }
        }



        // −2 means no button has been resolved yet in this call. A repaint with no button held
        // sets −1, and a held button sets its own index, which later unheld buttons do not
        // overwrite.
        int nTouch = -2;

        // 2XXX.XX.XX 버튼 수정 한번에 10장씩 넘기기 기능 추가
        // ※ 순서대로 10장씩 넘기도록 함.
        if (MBGUI.RepeatButton(new Rect(MBConst.GAME_WIDTH * 0.5f - 150f, MBConst.GAME_HEIGHT - 350f, 200f, 140f), "Prev 1", style))
        {
            m_fButtonDown += Time.deltaTime;

            nTouch = 0;
            m_TouchedIdx = 0;
        }
        else if (UnityEngine.Event.current.type == EventType.Repaint && nTouch == -2)
            nTouch = -1;

        if (MBGUI.RepeatButton(new Rect(MBConst.GAME_WIDTH * 0.5f + 100f, MBConst.GAME_HEIGHT - 350f, 200f, 140f), "Next 1", style))
        {
            m_fButtonDown += Time.deltaTime;
            nTouch = 1;
            m_TouchedIdx = 1;
        }
        else if (UnityEngine.Event.current.type == EventType.Repaint && nTouch == -2)
            nTouch = -1;

        if (MBGUI.RepeatButton(new Rect(MBConst.GAME_WIDTH * 0.5f - 150f, MBConst.GAME_HEIGHT - 200f, 200f, 140f), "Prev 10", style))
        {
            m_fButtonDown += Time.deltaTime;

            nTouch = 2;
            m_TouchedIdx = 2;
        }
        else if (UnityEngine.Event.current.type == EventType.Repaint && nTouch == -2)
            nTouch = -1;

        if (MBGUI.RepeatButton(new Rect(MBConst.GAME_WIDTH * 0.5f + 100f, MBConst.GAME_HEIGHT - 200f, 200f, 140f), "Next 10", style))
        {
            m_fButtonDown += Time.deltaTime;
            nTouch = 3;
            m_TouchedIdx = 3;
        }
        else if (UnityEngine.Event.current.type == EventType.Repaint && nTouch == -2)
            nTouch = -1;

        // Release: if a hold was recorded since the last reset, step once by the last touched
        // button, then reset both timers to −0.5. A quick tap therefore moves one step on release.
        if( nTouch == -1 )
        {
            if (m_fButtonDown != m_fDelayTime)
            {
                switch (m_TouchedIdx)
                {
                    case 0:
                        SetCardIdxFromCurrent(-1);
                        break;

                    case 1:
                        SetCardIdxFromCurrent(1);
                        break;

                    case 2:
                        SetCardIdxFromCurrent(-10);
                        break;

                    case 3:
                        SetCardIdxFromCurrent(10);
                        break;
                }
            }

            m_TouchedIdx = -1;
            m_fButtonDown = m_fButtonDownPrev = m_fDelayTime;
        }
        else if (nTouch >= 0 && m_fButtonDown > 0f && m_fButtonDown - m_fButtonDownPrev > 0.15f)
        {
            switch (nTouch)
            {
                case 0:
                    SetCardIdxFromCurrent(-1);
                    break;

                case 1:
                    SetCardIdxFromCurrent(1);
                    break;

                case 2:
                    SetCardIdxFromCurrent(-10);
                    break;

                case 3:
                    SetCardIdxFromCurrent(10);
                    break;
            }

            m_fButtonDownPrev = m_fButtonDown;
        }



    }

    /// <summary>
    /// Window callback that draws one confirm button a third of the window in each dimension,
    /// centred horizontally with its centre at three quarters of the height; e.g. a 600×300 window
    /// gets a 200×100 button at (200, 175).
    /// </summary>
    private void PopupCB_Ok(int windowID)
    {
        int nFontSize = (int)(Screen.width * 0.0225);

        GUIStyle style = new GUIStyle(UnityEngine.GUI.skin.button);
        style.fontSize = nFontSize;
        style.font = MBResMng.GetDefaultFont();
        
		float width = windowRect.width / 3f;
        float height = windowRect.height / 3f;

        // 승인
        if (UnityEngine.GUI.Button(new Rect(windowRect.width / 2f - width / 2f, windowRect.height / 4f * 3f - height / 2f, width, height), MBText.button_Confirm, style))
        {
        }
    }
}
