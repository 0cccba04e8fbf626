/*
 * Fills the in-game bank popup from game state. Awake sets the fixed captions and starts both buff
 * panels off. SetInfo fills the level prices, the current bank level, the step count from the
 * local player to the bank and the buff panels, and can be called again to refresh. Both methods
 * branch on the IsCompetition flag: competition mode swaps the info text, changes the layout and
 * hides the multiplier and level groups, while normal mode passes the bank land to SetMultiple for
 * the combo and Olympic display.
 */
using UnityEngine;

public class FMPopupBank : MBInGamePopupUi
{
    [Header("은행프리팹")]
    public UILabel m_TitleText;
    public UILabel m_ComboNameOnText;
    public UILabel m_level1Text;
    public UILabel m_level2Text;
    public UILabel m_level3Text;
    public UILabel m_ComboOffText;
    public UILabel m_ConNameOnText;
    public UILabel m_ConOffText;
    public UILabel m_BounsText;
    public UILabel m_BankInfoText;
    public UILabel m_CompetitionText;
    public UILabel m_ComboContentsOnText;
    public UILabel m_ConContentsOnText;
    public GameObject m_objComboOn;
    public GameObject m_objConOn;
    public GameObject m_objComboOff;
    public GameObject m_objConOff;
    public UILabel m_moveNameText;
    public UILabel m_moveCntText;
    public UILabel m_MoveMe;

    public GameObject m_objMultyOn;     //콤보도움(내땅+올림픽)
    public GameObject m_objMultyOff;

    public GameObject m_objParentLevel; // 은행레벨제어용

    public UISprite m_spriteBg;
    public GameObject m_objParentCompetition;   //경쟁모드 '은행' 기획서에도 없는 그림자 제어용

    void Awake()
    {
        m_TitleText.text            = MBText.ingame_popup_bank_title;
        m_ComboNameOnText.text      = MBText.ingame_landinfo_buff_combo;
        m_ComboOffText.text         = MBText.ingame_landinfo_buff_combo;
        m_ConNameOnText.text        = MBText.ingame_landinfo_buff_olympic;
        m_ConOffText.text           = MBText.ingame_landinfo_buff_olympic;
        // In competition mode the content1 text is set here without arguments; SetInfo later
        // replaces it with the text formatted with GetMultyBank.
        if(MBGlobal.Instance().IsCompetition)   //경쟁모드 분기 추가
        {
            m_BankInfoText.gameObject.SetActive(false);
            if(null != m_CompetitionText)
            {
                m_CompetitionText.text = MBText.ingame_popup_bank_content1;
                m_CompetitionText.gameObject.SetActive(true);
            }
        }
        else
        {
            m_BankInfoText.text = MBText.ingame_popup_bank_content;
        }


        // Both buff panels start off so nothing shows as active until SetMultiple decides; in
        // competition mode SetMultiple is skipped.
        m_objComboOn.SetActive(false);
        m_objConOn.SetActive(false);
        m_objComboOff.SetActive(true);
        m_objConOff.SetActive(true);
    }

    /// <summary>
    /// Reads the bank land, bank level and local player from the managers on every call, so GetBank
    /// and the local player's current land must already exist.
    /// </summary>
    public void SetInfo()
    {
        if(MBGlobal.Instance().IsCompetition)
        {
            m_BankInfoText.gameObject.SetActive(false);

            if(null != m_CompetitionText)
            {
                m_CompetitionText.gameObject.SetActive(true);
                m_CompetitionText.text = string.Format(MBText.ingame_popup_bank_content1, MBEventLand.Instance().GetMultyBank());
            }
            if(null != m_objParentCompetition)
            {
                // Competition layout only: the group moves to y 64 and the background grows to 768
                // high, while the normal branch leaves both as they are.
                m_objParentCompetition.transform.localPosition = new Vector3(0f, 64f, 0f);
            }
            if(null != m_spriteBg)
            {
                m_spriteBg.height = 768;
            }
        }
        else
        {
            m_BankInfoText.text = MBText.ingame_popup_bank_content;
        }


        // The bank land's passage price feeds the bonus text, and its id is the target of the step
        // count below.
        MBLand curLand = MBLandManager.Instance().GetBank();

        if(!MBGlobal.Instance().IsCompetition)
        {
            m_BounsText.text = string.Format(MBText.ingame_popup_bank_subject, MBUtil.GetMoneyStringTwoLayer(curLand.GetLandPassagePrice(), false));
        }
        else
        {
            m_BounsText.text = MBText.ingame_popup_bank_subject1;
        }

        m_level1Text.text = string.Format(MBText.ingame_popup_bank_level1, MBUtil.GetMoneyStringTwoLayer(MBEventLand.Instance().GetPrice(eMAP_TYPE.TYPE_BANK_1LV), false));
        m_level2Text.text = string.Format(MBText.ingame_popup_bank_level2, MBUtil.GetMoneyStringTwoLayer(MBEventLand.Instance().GetPrice(eMAP_TYPE.TYPE_BANK_2LV), false));
        m_level3Text.text = string.Format(MBText.ingame_popup_bank_level3, MBUtil.GetMoneyStringTwoLayer(MBEventLand.Instance().GetPrice(eMAP_TYPE.TYPE_BANK_3LV), false));

        // Every level line is first reset to On, then only the line for the current level gets
        // Off.
        Color On = new Color(0.25882354f, 0.42745098f, 0.5803922f, 1f);
        Color Off = new Color(0.83137256f, 0.4117647f, 0.13333334f, 1f);

        int nCurLevel = MBEventLand.Instance().GetBankLevel();
        m_level1Text.color = On;
        m_level2Text.color = On;
        m_level3Text.color = On;

        // The level is clamped so any higher value marks the third line: for example, level 5
        // becomes 3 and only m_level3Text turns Off. A level of 0 or less skips the switch and
        // leaves all three lines On.
        if(nCurLevel > 3)
        {
            nCurLevel = 3;
        }
        if(nCurLevel > 0)
        {
            switch(nCurLevel)
            {
                case 1:
                    m_level1Text.color = Off;
                    break;
                case 2:
                    m_level2Text.color = Off;
                    break;
                case 3:
                    m_level3Text.color = Off;
                    break;
            }
        }



        MBChessMan curPlayer = MBChessManManager.Instance().GetChessManByOrder(MBChessManManager.Instance().e_LocalUserOrder);
        MBLand nowLand = curPlayer.GetCurrentLand();
        // The gap is measured from the local player's land to the bank. A gap of 0 means the
        // player stands on the bank, so the count is emptied and the my-position label replaces
        // the count caption.
        int nCntMove = MBLandManager.Instance().GetLandGap(nowLand.n_Id, curLand.n_Id);

        if (nCntMove == 0)
        {
            m_moveCntText.text = string.Empty;
            m_moveNameText.gameObject.SetActive(false);
            m_MoveMe.gameObject.SetActive(true);
            m_MoveMe.text = MBText.popup_land_my_position;
        }
        else
        {
            m_MoveMe.gameObject.SetActive(false);
            m_moveNameText.text = MBText.popup_land_count;
            m_moveNameText.gameObject.SetActive(true);
            m_moveCntText.text = nCntMove.ToString();
        }

        // Each competition object is null-checked, so a layout without it still works.
        if(!MBGlobal.Instance().IsCompetition)     //경기전 분기 추가
        {
            SetMultiple(curLand);
        }
        else
        {
            if(null != m_objMultyOn)
            {
                m_objMultyOn.SetActive(false);
            }
            if(null != m_objMultyOff)
            {
                m_objMultyOff.SetActive(false);
            }
            if(null != m_objParentLevel)
            {
                m_objParentLevel.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The combo panel turns on when ComboCnt is above 1. Its caption is the triple name only when
    /// the land has an owner and CheckCombo returns 3, and its multiplier reads x2 for ComboCnt 2
    /// and x4 for any higher count; for example, ComboCnt 3 gives x4.
    /// </summary>
    void SetMultiple(MBLand curLand)
    {

        if (curLand.ComboCnt > 1)
        {
            m_objComboOn.SetActive(true);
            m_objComboOff.SetActive(false);

            int nComboCnt = 0;

            if (curLand.e_Owner != MB_CHESSMAN.NULL)
            {
                MBChessMan curPlayer = MBChessManManager.Instance().GetChessManByOrder(curLand.e_Owner);
                nComboCnt = MBLandManager.Instance().CheckCombo(curPlayer, curLand);
            }

            m_ComboNameOnText.text = nComboCnt == 3 ? MBText.ingame_landinfo_buff_triple : MBText.ingame_landinfo_buff_combo;
            m_ComboContentsOnText.text = string.Format("x{0}", (curLand.ComboCnt == 2) ? 2 : 4);
        }
        else
        {
            m_objComboOn.SetActive(false);
            m_objComboOff.SetActive(true);
        }

        MB_CHESSMAN checkEvnetUser = MBLandManager.Instance().GetLandOwner();
        MB_CHESSMAN owner = curLand.m_eOwner;

        bool bEventBuff = false;
        // The Olympic panel can only turn on when MBUtil.IsSameTeam pairs GetLandOwner's player
        // with this land's m_eOwner; otherwise it stays off whatever the count.
        if (MBUtil.IsSameTeam(checkEvnetUser, owner))
        {
            bEventBuff = true;
        }

        if (bEventBuff)
        {
            // The count comes from GetBank(), the same land SetInfo passes in. Only a count above
            // 1 shows the panel, for example 3 gives x3.
            int OlympicCnt = MBLandManager.Instance().GetBank().OlympicCnt;

            if (OlympicCnt > 1)
            {
                m_objConOn.SetActive(true);
                m_objConOff.SetActive(false);

                m_ConContentsOnText.text = string.Format("x{0}", OlympicCnt);
            }
            else
            {
                m_objConOn.SetActive(false);
                m_objConOff.SetActive(true);
            }
        }
        else
        {
            m_objConOn.SetActive(false);
            m_objConOff.SetActive(true);
        }
    }
}
