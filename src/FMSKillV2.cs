/*
 * A Unity component that draws one skill icon in one of four visual states, plus a "none" panel
 * for an empty slot, and sends a skill-select message over TCP when the local player taps it.
 * SetIcon fills in the image, background colour, state, target land and remaining turns from the
 * skill data and a chess piece's colour, and then shows the matching panel. ChangeIcon later
 * switches the panel using the stored names. Init, which ChangeIcon calls first, hides every panel
 * and re-arms the tap.
 */
using UnityEngine;

public class FMSKillV2 : MonoBehaviour
{
	/// <summary>
	/// SetIcon casts m_itemState straight to this enum, so item state 0 means Use, 1 Complete, 2
	/// NotUse and 3 Using.
	/// </summary>
	public enum FM_IconState
	{
		None = -1,
		Use,
		Complete,
		NotUse,
		Using
	}

	public GameObject m_objNoneSkill;

	public GameObject m_objCompleteSkill;

	public GameObject m_objNotUseSkill;

	public GameObject m_objUsingSkill;

	public GameObject m_objUseSkill;

	public UISprite m_sprCompleteIcon;

	public UISprite m_sprNotUseIcon;

	public UISprite m_sprUsingIcon;

	public UISprite m_sprUseIcon;

	public UISprite m_sprCompleteBg;

	public UISprite m_sprNotUseBg;

	public UISprite m_sprUsingBg;

	public UISprite m_sprUseBg;

	public UISprite m_sprNone;

	public string m_strBgColor;

	public string m_strImgName;

	public string m_strRemainTurn;

	public UILabel m_remainTurn;

	private MBLandManager.NationLandSkillData m_skillData;

	/// <summary>
	/// Keeps its previous value when SetIcon gets no skill data.
	/// </summary>
	private FMSKillV2.FM_IconState eState = FMSKillV2.FM_IconState.None;

	/// <summary>
	/// Stays -1 until SetIcon runs with a non-null image name, and OnClickedIcon ignores taps while
	/// it is -1.
	/// </summary>
	private int nClickLandId = -1;

	/// <summary>
	/// Once set, it is cleared only by Init, directly or through ChangeIcon, so each icon sends at
	/// most one selection per reset.
	/// </summary>
	private bool bClicked;

	public Animation m_aniUsing;

	public Animation m_aniUseIcon;

	/// <summary>
	/// A tap counts only when it is the local user's turn and that piece is not on auto play.
	/// </summary>
	public void OnClickedIcon()
	{
		MBChessMan currentChessMan = MBGamePlayManager.Instance().GetCurrentChessMan();
		MBChessMan localUser = MBChessManManager.Instance().GetLocalUser();
		if (currentChessMan.e_Order != localUser.e_Order)
		{
			return;
		}
		if (currentChessMan.IsAutoPlay)
		{
			return;
		}
		if (this.nClickLandId == -1)
		{
			return;
		}
		if (!this.bClicked)
		{
			// The press animation plays only on a panel that is active at the time of the tap.
			MBSoundManager.Instance().PlayOneEffect("touch", false, null, 1f);
			if (this.m_objUsingSkill != null && this.m_objUsingSkill.activeInHierarchy && this.m_aniUsing != null)
			{
				this.m_aniUsing.Play("Button");
			}
			if (this.m_objUseSkill != null && this.m_objUseSkill.activeInHierarchy && this.m_aniUseIcon != null)
			{
				this.m_aniUseIcon.Play("Button");
			}
			// The send waits 0.35 s so the press animation can play first. bClicked is set at the
			// tap, so a second tap in that time sends nothing.
			this.bClicked = true;
			MBGlobal.Instance().DelayFunc(0.35f, delegate
			{
				// The delegate reads m_skillData and nClickLandId when it fires, so a SetIcon call
				// within the delay changes what is sent.
				MBNetworkTCP.Send_RoomEcho_SKillSelectV2(currentChessMan.e_Order, 1, this.m_skillData.m_eOrder, this.nClickLandId);
			});
		}
	}

	/// <summary>
	/// Hides every state panel, so after it runs no panel is visible until ChangeIcon or SetIcon
	/// turns one on.
	/// </summary>
	public void Init()
	{
		this.bClicked = false;
		if (this.m_objCompleteSkill != null)
		{
			this.m_objCompleteSkill.SetActive(false);
		}
		if (this.m_objNotUseSkill != null)
		{
			this.m_objNotUseSkill.SetActive(false);
		}
		if (this.m_objNoneSkill != null)
		{
			this.m_objNoneSkill.SetActive(false);
		}
		if (this.m_objUsingSkill != null)
		{
			this.m_objUsingSkill.SetActive(false);
		}
		if (this.m_objUseSkill != null)
		{
			this.m_objUseSkill.SetActive(false);
		}
	}

	/// <summary>
	/// Uses the image and background names stored by the last SetIcon. None, or any value without a
	/// case, leaves every panel hidden.
	/// </summary>
	public void ChangeIcon(FMSKillV2.FM_IconState _eState)
	{
		this.Init();
		switch (_eState)
		{
		case FMSKillV2.FM_IconState.Use:
			if (this.m_objUseSkill != null)
			{
				this.m_objUseSkill.SetActive(true);
			}
			if (this.m_sprUseIcon != null)
			{
				this.m_sprUseIcon.spriteName = this.m_strImgName;
			}
			if (this.m_sprUseBg != null)
			{
				this.m_sprUseBg.spriteName = this.m_strBgColor;
			}
			break;
		case FMSKillV2.FM_IconState.Complete:
			if (this.m_objCompleteSkill != null)
			{
				this.m_objCompleteSkill.SetActive(true);
			}
			if (this.m_sprCompleteIcon != null)
			{
				this.m_sprCompleteIcon.spriteName = this.m_strImgName;
			}
			if (this.m_sprCompleteBg != null)
			{
				this.m_sprCompleteBg.spriteName = this.m_strBgColor;
			}
			break;
		case FMSKillV2.FM_IconState.NotUse:
			if (this.m_objNotUseSkill != null)
			{
				this.m_objNotUseSkill.SetActive(true);
			}
			if (this.m_sprNotUseIcon != null)
			{
				this.m_sprNotUseIcon.spriteName = this.m_strImgName;
			}
			if (this.m_sprNotUseBg != null)
			{
				this.m_sprNotUseBg.spriteName = this.m_strBgColor;
			}
			break;
		case FMSKillV2.FM_IconState.Using:
			if (this.m_objUsingSkill != null)
			{
				this.m_objUsingSkill.SetActive(true);
			}
			if (this.m_sprUsingIcon != null)
			{
				this.m_sprUsingIcon.spriteName = this.m_strImgName;
			}
			if (this.m_sprUsingBg != null)
			{
				this.m_sprUsingBg.spriteName = this.m_strBgColor;
			}
			if (this.m_remainTurn != null)
			{
				this.m_remainTurn.text = this.m_strRemainTurn;
			}
			break;
		}
	}

	/// <summary>
	/// Unlike ChangeIcon, this does not call Init, so it only turns the chosen panel on.
	/// </summary>
	public void SetIcon(string strImgName = null, MBLand _land = null, MBLandManager.NationLandSkillData _skillData = null, MB_CHESSMAN _targetOrder = MB_CHESSMAN.NULL, FMSKillV2.FM_IconState _iconState = FMSKillV2.FM_IconState.None)
	{
		string text = string.Empty;
		MBChessMan chessManByOrder = MBChessManManager.Instance().GetChessManByOrder(_targetOrder);
		string text2 = string.Empty;
		// Single play picks the colour from the user index and other play types use the team
		// colour. The result forms the background name "btn_01_" plus that colour.
		if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.SINGLE)
		{
			text2 = MBUtil.GetUserColorName(chessManByOrder.nUserInfoIndex);
		}
		else
		{
			text2 = MBUtil.GetUserTeamColorName(chessManByOrder.e_Team);
		}
		text = string.Format("btn_01_{0}", text2);
		this.m_strBgColor = text;
		// Stored so that ChangeIcon can redraw the icon later without these arguments.
		this.m_strImgName = strImgName;
		if (strImgName != null)
		{
			this.m_skillData = _skillData;
			this.nClickLandId = _land.n_Id;
			if (_skillData != null)
			{
				// An explicit _iconState overrides the state from the skill data.
				this.eState = (FMSKillV2.FM_IconState)_skillData.m_itemState;
				if (_iconState != FMSKillV2.FM_IconState.None)
				{
					this.eState = _iconState;
				}
				// For example, with 2 turns left and no override the label reads "2". With 0
				// turns, or with _iconState set to Using, it reads "3".
				if (_skillData.m_nRemainTurn > 0)
				{
					this.m_strRemainTurn = _skillData.m_nRemainTurn.ToString();
				}
				else
				{
					this.m_strRemainTurn = "3";
				}
				if (_iconState == FMSKillV2.FM_IconState.Using)
				{
					this.m_strRemainTurn = "3";
				}
			}
			// Uses the local strings rather than the stored fields, but both hold the same values
			// at this point.
			switch (this.eState)
			{
			case FMSKillV2.FM_IconState.Use:
				if (this.m_objUseSkill != null)
				{
					this.m_objUseSkill.SetActive(true);
				}
				if (this.m_sprUseIcon != null)
				{
					this.m_sprUseIcon.spriteName = strImgName;
				}
				if (this.m_sprUseBg != null)
				{
					this.m_sprUseBg.spriteName = text;
				}
				break;
			case FMSKillV2.FM_IconState.Complete:
				if (this.m_objCompleteSkill != null)
				{
					this.m_objCompleteSkill.SetActive(true);
				}
				if (this.m_sprCompleteIcon != null)
				{
					this.m_sprCompleteIcon.spriteName = strImgName;
				}
				if (this.m_sprCompleteBg != null)
				{
					this.m_sprCompleteBg.spriteName = text;
				}
				break;
			case FMSKillV2.FM_IconState.NotUse:
				if (this.m_objNotUseSkill != null)
				{
					this.m_objNotUseSkill.SetActive(true);
				}
				if (this.m_sprNotUseIcon != null)
				{
					this.m_sprNotUseIcon.spriteName = strImgName;
				}
				if (this.m_sprNotUseBg != null)
				{
					this.m_sprNotUseBg.spriteName = text;
				}
				break;
			case FMSKillV2.FM_IconState.Using:
				if (this.m_objUsingSkill != null)
				{
					this.m_objUsingSkill.SetActive(true);
				}
				if (this.m_sprUsingIcon != null)
				{
					this.m_sprUsingIcon.spriteName = strImgName;
				}
				if (this.m_sprUsingBg != null)
				{
					this.m_sprUsingBg.spriteName = text;
				}
				if (this.m_remainTurn != null)
				{
					this.m_remainTurn.text = this.m_strRemainTurn;
				}
				break;
			}
		}
		else
		{
			// A null image name marks an empty slot: only the none panel is shown, with a
			// "btn_none_" sprite in the piece's colour, and the land id is left unchanged.
			string spriteName = string.Format("btn_none_{0}", text2);
			if (this.m_objNoneSkill != null)
			{
				this.m_objNoneSkill.SetActive(true);
			}
			if (this.m_sprNone != null)
			{
				this.m_sprNone.spriteName = spriteName;
			}
		}
	}
}
