/*
 * Popup where a player chooses a land for a nation skill. SetData stores the chessman and the
 * skill index, fills the title and labels for skills 50014 and 50029, and opens the Normal panel.
 * SetPopupState swaps between the Normal and Select panels. In Normal it runs CheckRedEnable on
 * every land; in Select it shows the land's name and the text for that skill. Confirm and Cancel
 * send the land choice with flag 1 or 0, but only while the game state is not NULL.
 */
using UnityEngine;

public class FMPopupNationSelect : MBInGamePopupUi
{
    public enum FM_NationSelectState
    {
        Normal,
        Select,
    }

    [Header("NationSelect")]
	public UILabel		labelTitle;

	public UILabel		labelNationName;

	public UIButton 	m_buttonConfirm;
	public UIButton 	m_buttonCancel;

	private MBChessMan 	m_chessman;
	private int 		nLandId;

    private FM_NationSelectState ePopupState;

    public GameObject m_objNormal;
    public GameObject m_objSelect;

    public UILabel m_labelNormalMoveType;
    public UILabel m_labelSelectMoveType;

    public GameObject   m_objNormalCancelBtn;

    private int m_skillIdx;

    public void SetLandId(int nId)
	{
		nLandId = nId;
	}

    public void SetData(MBChessMan chessman, int nSkillIdx)
	{
		m_chessman = chessman;
        m_skillIdx = nSkillIdx;
        var curNationSkillData = MBDesignData.GetNationSkillData(nSkillIdx);

        if (labelTitle != null && curNationSkillData != null)
        {
            labelTitle.text = curNationSkillData.name;
        }

        if (m_labelNormalMoveType != null && curNationSkillData != null)
        {
            // Only skills 50014 and 50029 change this label; any other skill keeps the label's
            // existing text.
            if (nSkillIdx == 50014)
            {
                m_labelNormalMoveType.text = MBText.ingame_popup_select_blackout_select;
            }

            if (nSkillIdx == 50029)
            {
                m_labelNormalMoveType.text = MBText.popup_start_info_text_2;
            }
        }

        // Skill 50029 hides the cancel button in the Normal panel, so that panel can only be left
        // by choosing a land.
        if (nSkillIdx == 50029 && m_objNormalCancelBtn != null)
        {
            m_objNormalCancelBtn.SetActive(false);
        }

        SetPopupState(FM_NationSelectState.Normal);
    }

    private void SetSelectText(int nLandId)
    {
        var curLand = MBLandManager.Instance().GetLandById(nLandId);
        if (labelNationName != null && curLand != null)
        {
            labelNationName.text = curLand.obj_LandData.str_BoardName;
        }
    }

    public void SetPopupState(FM_NationSelectState _ePopupState, int nlandId = 0)
    {
        m_objNormal.SetActive(false);
        m_objSelect.SetActive(false);

        // Every call overwrites the chosen land, so returning to Normal resets it to 0 and
        // replaces any value set by SetLandId.
        nLandId = nlandId;

        if (_ePopupState == FM_NationSelectState.Normal)
        {
            var listLand = MBLandManager.Instance().GetLandList();

            for (int i = 0; i < listLand.Count; i++)
            {
                listLand[i].CheckRedEnable(false, true, false);
            }
            
            m_objNormal.SetActive(true);
        }
        else
        {
            m_objSelect.SetActive(true);

            SetSelectText(nlandId);

            // Skipped while m_skillIdx is still 0, the value it holds before SetData runs.
            if (m_labelSelectMoveType != null &&
                m_skillIdx != 0)
            {
                if (m_skillIdx == 50014)
                {
                    m_labelSelectMoveType.text = MBText.ingame_popup_select_blackout_select_go;
                }

                if (m_skillIdx == 50029)
                {
                    m_labelSelectMoveType.text = MBText.popup_MakeBuildingText;
                }
            }
        }
    }

    public void OnclickedSelectCancel()
    {
        SetPopupState(FM_NationSelectState.Normal);
    }

	public void SetBtnEnable(bool bActive)
	{
		if( m_buttonConfirm != null )
		{
			m_buttonConfirm.enabled = bActive;
		}

		if( m_buttonCancel != null )
		{
			m_buttonCancel.enabled = bActive;
		}
	}

	public void OnclickedConfirm()
	{
		// The state is switched to NULL before sending, so a second click on Confirm or Cancel
		// sends nothing until the state changes again.
		if( MBGamePlayManager.Instance().e_GameState != MB_GAME_STATE.NULL)
		{
			MBGamePlayManager.Instance().ChangeGameState( MB_GAME_STATE.NULL, MB_GAME_ACTION.NONE );
			MBNetworkTCP.Send_RoomEcho_LandItemSelect( m_chessman.e_Order, 1, nLandId, m_skillIdx );
		}
	}

	public void OnclickedCancel()
	{
		if( MBGamePlayManager.Instance().e_GameState != MB_GAME_STATE.NULL)
		{
			MBGamePlayManager.Instance().ChangeGameState( MB_GAME_STATE.NULL, MB_GAME_ACTION.NONE );
			MBNetworkTCP.Send_RoomEcho_LandItemSelect( m_chessman.e_Order, 0, nLandId, m_skillIdx );
		}
	}
}
