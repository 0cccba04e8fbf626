/*
 * Shows the popup for taking over another player's land and fills it from the chess men, the land
 * and shared singletons (MBUserInfo, MBLandManager, MBGlobal, MBGamePlayManager). Awake finds the
 * private widgets under "Root" and builds three reusable card frames. Each later SetInfo call
 * resets the root scale and, outside competition mode, fills the skill slots and the applied
 * passive skills. It then sets the flag and name, the nation and ally buff texts, and the normal
 * or discounted cost. Finally it shows up to three matching cards and ends with SetMultiple, which
 * toggles the multiplier badges.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupTakeOverLand : MBInGamePopupUi
{
	/// <summary>
	/// Public widgets are wired in the inspector. This one is shown only when the player's
	/// character nation, or one of its allies, matches the land's nation.
	/// </summary>
	public GameObject m_Point;

	/// <summary>
	/// Private widgets are looked up by path in Awake, so those paths must match the prefab
	/// hierarchy under "Root".
	/// </summary>
	private UISprite m_spriteNationalFlag;

	private UILabel m_labelNationalName;

	private UILabel m_point2Text;

	/// <summary>
	/// Shown when the land owner's character nation, or one of that character's allies, matches the
	/// land's nation.
	/// </summary>
	private GameObject m_pointOther;

	private UILabel m_point3Text;

	/// <summary>
	/// Hidden in Awake and shown by SetInfo only when the take-over discount rate is above zero.
	/// </summary>
	private GameObject m_discountObj;

	/// <summary>
	/// Although public, Awake reassigns this from "BG_Arrow/TEXT2", so any inspector value is
	/// replaced.
	/// </summary>
	public UILabel m_discountRate;

	private UILabel m_infoText;

	private UIGrid m_cardGrid;

	private GameObject m_bgGrid;

	private GameObject m_none;

	public GameObject m_takeOverBTNormal;

	public UILabel m_costNormal;

	public GameObject m_takeOverBTDiscount;

	public UILabel m_costOriginal;

	public UILabel m_costDiscount;

	/// <summary>
	/// Badges toggled by SetMultiple. Each m_off* object marks a multiplier the land carries that
	/// the current check no longer grants.
	/// </summary>
	[Header("[배수세팅]")]
	public GameObject m_missionObj;

	public UILabel m_missionLabel;

	public GameObject m_comboObj;

	public UILabel m_comboTextLabel;

	public UILabel m_comboLabel;

	public GameObject m_festivalObj;

	public UILabel m_festivalLabel;

	public GameObject m_visitCntObj;

	public UILabel m_visitCntLabel;

	public GameObject m_olympicObj;

	public UILabel m_olympicLabel;

	public GameObject m_burstObj;

	public UILabel m_burstLabel;

	public GameObject m_offCombo;

	public GameObject m_offOlympic;

	public GameObject m_offMission;

	/// <summary>
	/// Assigned only in speed or competition mode and stays null otherwise, which SetMultiple
	/// checks before use.
	/// </summary>
	private GameObject m_SPMissonObj;

	private UILabel m_SPMissonLabel;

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
	/// Created lazily and only ever grows. Icons beyond the current land's skill count are hidden
	/// rather than destroyed.
	/// </summary>
	private List<FMNationApplyIcon> m_listApplyIcon;

	/// <summary>
	/// Created once in Awake. SetInfo shows at most this many cards.
	/// </summary>
	private MBRouletteFrame[] m_cardsForTakeOver = new MBRouletteFrame[3];

	private void InitSkillObj()
	{
		for (int i = 0; i < m_listSkillParent.Count; i++)
		{
			if (i > 0)
			{
				m_listSkillParent[i].gameObject.SetActive(false);
				continue;
			}
			m_listSkillParent[i].gameObject.SetActive(true);
			m_listSkillParent[i].transform.localPosition = new Vector3(0f, 0f, 0f);
		}
		for (int j = 0; j < m_listSkillBalloon.Count; j++)
		{
			m_listSkillBalloon[j].gameObject.SetActive(false);
		}
		for (int k = 0; k < m_listObjIcon.Count; k++)
		{
			m_listObjIcon[k].gameObject.SetActive(false);
		}
		for (int l = 0; l < m_listObjIconNone.Count; l++)
		{
			m_listObjIconNone[l].SetActive(true);
		}
		m_objSkillApplyParent.SetActive(false);
	}

	public void OnclickedBalloonClose()
	{
		for (int i = 0; i < m_listSkillBalloon.Count; i++)
		{
			m_listSkillBalloon[i].SetActive(false);
		}
	}

	public void OnClickedSKillImg(GameObject obj)
	{
		int index = 0;
		switch (obj.name)
		{
		case "skill_1":
			index = 0;
			break;
		case "skill_2":
			index = 1;
			break;
		case "skill_3":
			index = 2;
			break;
		}
		if (m_listSkillBalloon[index].activeInHierarchy)
		{
			m_listSkillBalloon[index].SetActive(false);
			return;
		}
		for (int i = 0; i < m_listSkillBalloon.Count; i++)
		{
			m_listSkillBalloon[i].SetActive(false);
		}
		m_listSkillBalloon[index].SetActive(true);
	}

	private void SetApplySkillData(MBLand curLand)
	{
		if (curLand == null || MBLandManager.Instance().listPassiveSkill == null)
		{
			return;
		}
		List<MBLandManager.NationPassiveSKillUpdate> list = new List<MBLandManager.NationPassiveSKillUpdate>();
		// Keeps only the passive skills whose nlandid equals this land's id.
		for (int i = 0; i < MBLandManager.Instance().listPassiveSkill.Count; i++)
		{
			MBLandManager.NationPassiveSKillUpdate nationPassiveSKillUpdate = MBLandManager.Instance().listPassiveSkill[i];
			if (nationPassiveSKillUpdate.nlandid == curLand.n_Id)
			{
				list.Add(nationPassiveSKillUpdate);
			}
		}
		if (list.Count <= 0)
		{
			m_objSkillApplyParent.SetActive(false);
			return;
		}
		m_objSkillApplyParent.SetActive(true);
		if (m_listApplyIcon == null)
		{
			m_listApplyIcon = new List<FMNationApplyIcon>();
		}
		// Loads only the icons still missing. For example, 2 cached and 5 needed loads 3 more
		// under m_grid.
		if (list.Count > m_listApplyIcon.Count)
		{
			int missingCount = list.Count - m_listApplyIcon.Count;
			for (int j = 0; j < missingCount; j++)
			{
				GameObject iconObject = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "SkillIcon_mini_ingame", m_grid.gameObject);
				m_listApplyIcon.Add(iconObject.GetComponent<FMNationApplyIcon>());
			}
		}
		// The background grows 86 per extra skill on a base of 180. For 3 skills it is 180 + 2 *
		// 86 = 352.
		m_sprApplyIconBg.height = 180 + (list.Count - 1) * 86;
		// Hides every cached icon first, so icons left over from a land with more skills stay
		// hidden.
		for (int k = 0; k < m_listApplyIcon.Count; k++)
		{
			if (m_listApplyIcon[k] != null && m_listApplyIcon[k].gameObject != null)
			{
				m_listApplyIcon[k].gameObject.SetActive(false);
			}
		}
		m_grid.repositionNow = true;
		for (int l = 0; l < list.Count; l++)
		{
			FMNationSkillDesignData nationSkillData = MBDesignData.GetNationSkillData(list[l].nItemId);
			// A skill without design data is skipped, and its icon stays hidden.
			if (nationSkillData != null && m_listApplyIcon[l] != null && m_listApplyIcon[l].gameObject != null)
			{
				m_listApplyIcon[l].SetNationIcon(list[l].nGrade, list[l].nItemId, nationSkillData.img_num, list[l].nValue, list[l].nValue2);
				m_listApplyIcon[l].gameObject.SetActive(true);
			}
		}
	}

	private void SetSkillData(MBLand curLand)
	{
		if (!(curLand != null))
		{
			return;
		}
		List<LandNationSkillData.NationData> list = null;
		List<FMNationSkillServerData> listNationSkillSeverData = MBUserInfo.Instance.m_listNationSkillSeverData;
		if (list == null)
		{
			list = new List<LandNationSkillData.NationData>();
		}
		for (int i = 0; i < listNationSkillSeverData.Count; i++)
		{
			if (listNationSkillSeverData[i].deck_nation_code == (int)curLand.obj_LandData.m_objNation.m_eNation)
			{
				LandNationSkillData.NationData nationData = new LandNationSkillData.NationData();
				nationData.nLanditemId = listNationSkillSeverData[i].id;
				nationData.nLandItemGrade = listNationSkillSeverData[i].grade;
				nationData.nLanditemLev = listNationSkillSeverData[i].level;
				nationData.nDeckOrder = listNationSkillSeverData[i].deck_order_seq;
				List<LandNationSkillData.NationData> nationSkillData = curLand.GetNationSkillData();
				for (int j = 0; j < nationSkillData.Count; j++)
				{
					LandNationSkillData.NationData landNationData = nationSkillData[j];
					if (nationData.nLanditemId == landNationData.nLanditemId)
					{
						nationData.nActiveCnt = landNationData.nActiveCnt;
					}
				}
				list.Add(nationData);
			}
		}
		if (list == null)
		{
			return;
		}
		// Hides every icon and clears its use state, so only slots filled below become visible
		// again.
		for (int k = 0; k < m_listObjIcon.Count; k++)
		{
			m_listObjIcon[k].gameObject.SetActive(false);
			m_listObjIcon[k].OffSkillUse();
		}
		int code = (int)curLand.obj_LandData.m_objNation.m_eNation;
		for (int l = 0; l < MBUserInfo.Instance.m_listNationSkillSlotData.Count; l++)
		{
			FMNationSkillSlotSeverData slotData = MBUserInfo.Instance.m_listNationSkillSlotData[l];
			if (slotData.nation_code == code)
			{
				// order_seq is 1-based, so order 1 marks placeholder 0 with the plus sprite for
				// slots the player has for this nation.
				int index = slotData.order_seq - 1;
				m_listObjIconNone[index].GetComponent<UISprite>().spriteName = "img_skill_plus_2";
			}
		}
		for (int m = 0; m < list.Count; m++)
		{
			// Deck order is 1-based. Values below 1 are clamped to slot 0.
			int slotIndex = list[m].nDeckOrder - 1;
			if (slotIndex < 0)
			{
				slotIndex = 0;
			}
			FMNationSkillDesignData skillDesign = MBDesignData.GetNationSkillData(list[m].nLanditemId);
			if (skillDesign == null)
			{
				continue;
			}
			if (m_listSkillBalloonTitle[slotIndex] != null)
			{
				UILabel titleLabel = m_listSkillBalloonTitle[slotIndex].GetComponent<UILabel>();
				titleLabel.text = skillDesign.name;
			}
			// The active percentage is filled into the skill's description as format argument {0}.
			int skillActivePctData = MBDesignData.GetSkillActivePctData(skillDesign.skill_variety, list[m].nLandItemGrade, list[m].nLanditemLev);
			if (m_listSkillBalloonInfo[slotIndex] != null)
			{
				UILabel infoLabel = m_listSkillBalloonInfo[slotIndex].GetComponent<UILabel>();
				infoLabel.text = string.Format(skillDesign.description, skillActivePctData.ToString());
			}
			if (m_listObjIcon[slotIndex] != null)
			{
				m_listObjIcon[slotIndex].gameObject.SetActive(true);
				m_listObjIcon[slotIndex].SetNationIcon(list[m].nLandItemGrade, list[m].nLanditemLev, skillDesign.img_num, list[m].nActiveCnt, list[m].nLanditemId, curLand.n_Id, bLandinfoPopup: false, PopupLandInfo.FM_SkillState.MySkill);
			}
		}
	}

	private void Awake()
	{
		GameObject root = base.gameObject.transform.Find("Root").gameObject;
		m_spriteNationalFlag = root.transform.Find("NationImg").GetComponent<UISprite>();
		m_labelNationalName = root.transform.Find("NationText").GetComponent<UILabel>();
		m_point2Text = root.transform.Find("CardList/CardTitle/Point_2/text").GetComponent<UILabel>();
		m_pointOther = root.transform.Find("Point_1").gameObject;
		m_point3Text = root.transform.Find("Point_1/Point_2").GetComponent<UILabel>();
		m_discountObj = root.transform.Find("BG_Arrow").gameObject;
		m_discountRate = root.transform.Find("BG_Arrow/TEXT2").GetComponent<UILabel>();
		m_discountObj.SetActive(false);
		m_discountRate.text = string.Empty;
		m_infoText = root.transform.Find("CardList/Text").GetComponent<UILabel>();
		m_cardGrid = root.transform.Find("CardList/CardGrid").GetComponent<UIGrid>();
		m_bgGrid = root.transform.Find("CardList/BgGrid").gameObject;
		m_none = m_bgGrid.transform.Find("None").gameObject;
		UILabel warningLabel = root.transform.Find("CardList/Point_1/Point_2").GetComponent<UILabel>();
		warningLabel.text = MBText.popup_insu_warning_text;
		if (MBGlobal.Instance().IsSpeed || MBGlobal.Instance().IsCompetition)
		{
			m_SPMissonObj = root.transform.Find("Multiple_on/7_MissionS").gameObject;
			Transform labelTransform = root.transform.Find("Multiple_on/7_MissionS/Label_Multiple");
			if (labelTransform != null)
			{
				m_SPMissonLabel = root.transform.Find("Multiple_on/7_MissionS/Label_Multiple").GetComponent<UILabel>();
			}
		}
		// Creates the three card frames at scale 0.4, spaced by the grid's cell width. With a cell
		// width of 100 they sit at x = 0, 100 and 200.
		for (int i = 0; i < 3; i++)
		{
			GameObject cardObject = MBUtil.LoadCardPrefab<MBRouletteFrame>(m_cardGrid.gameObject);
			MBRouletteFrame frame = cardObject.GetComponent<MBRouletteFrame>();
			cardObject.transform.localPosition = new Vector3(m_cardGrid.cellWidth * (float)i, 0f, 0f);
			cardObject.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
			m_cardsForTakeOver[i] = frame;
			frame.GetComponent<MBCardFrame2>().ShineEffOrder = 2;
		}
	}

	public void SetInfo(MBChessMan objChessMan, MBLand objLand)
	{
		if (m_objRoot != null)
		{
			TweenScale tweenScale = m_objRoot.GetComponent<TweenScale>();
			if (tweenScale != null)
			{
				tweenScale.enabled = false;
			}
			m_objRoot.transform.localScale = Vector3.one;
		}
		if (!MBGlobal.Instance().IsCompetition)
		{
			InitSkillObj();
			SetSkillData(objLand);
			SetApplySkillData(objLand);
		}
		m_spriteNationalFlag.spriteName = objLand.obj_LandData.m_objNation.m_strSpriteName;
		m_labelNationalName.text = objLand.obj_LandData.m_objNation.m_strName;
		// The shown cost is the transfer money minus the sale money. For example, 1000 - 200 =
		// 800, and with a discount the original 1000 is shown beside it.
		double takeOverCost = objChessMan.dOtherLandTransferMoney - objChessMan.dOtherLandTransferSaleMoney;
		m_pointOther.SetActive(false);
		// Buff texts, cost labels and owner warnings are only set when the player has a character
		// in use.
		if (MBUserInfo.Instance.usingCharacter != null)
		{
			MB_NATION eNation = objLand.obj_LandData.m_objNation.m_eNation;
			MB_NATION eNation2 = MBUserInfo.Instance.usingCharacter.m_eNation;
			bool active = false;
			if (eNation == eNation2)
			{
				active = true;
				MBWidgetUtil.SetDimensionSize(m_point2Text.gameObject, 140, 100);
				m_point2Text.text = string.Format(MBText.popup_char_buff_nation_text, objChessMan.m_IncreaseRateOfToll);
			}
			else
			{
				bool isAlly = false;
				if (MBUserInfo.Instance.usingCharacter.m_listAlly != null && MBUserInfo.Instance.usingCharacter.m_listAlly.Count > 0)
				{
					for (int i = 0; i < MBUserInfo.Instance.usingCharacter.m_listAlly.Count; i++)
					{
						int allyNation = MBUserInfo.Instance.usingCharacter.m_listAlly[i];
						if ((int)eNation == allyNation)
						{
							isAlly = true;
							break;
						}
					}
				}
				if (isAlly)
				{
					active = true;
					MBWidgetUtil.SetDimensionSize(m_point2Text.gameObject, 140, 100);
					// The ally buff reads SKILL_18 from objChessMan's character, scales it by 0.4
					// and truncates. A stat of 37 gives 14.8, shown as 14.
					int stat = objChessMan.obj_UserInfo.m_usingCharacter.GetStat(MB_CHARACTER_STAT.SKILL_18);
					double allyBuff = (double)stat * 0.4;
					allyBuff = Math.Truncate(allyBuff);
					m_point2Text.text = string.Format(MBText.popup_char_buff_alliance_text, allyBuff);
				}
				else
				{
					active = false;
					m_point2Text.text = string.Empty;
				}
			}
			m_Point.SetActive(active);
			// A rate above zero selects the discount button and labels; otherwise the normal
			// button with a single cost is used.
			int takeOverDiscountRate = objChessMan.m_takeOverDiscountRate;
			if (takeOverDiscountRate > 0)
			{
				m_discountObj.SetActive(true);
				m_discountRate.text = $"{takeOverDiscountRate}%";
				MBUtil.SetTextMultiLabel(m_costDiscount, MBUtil.GetMoneyStringTwoLayer(takeOverCost));
				MBUtil.SetTextMultiLabel(m_costOriginal, MBUtil.GetMoneyStringTwoLayer(objChessMan.dOtherLandTransferMoney));
			}
			else
			{
				m_discountObj.SetActive(false);
				MBUtil.SetTextMultiLabel(m_costNormal, MBUtil.GetMoneyStringTwoLayer(takeOverCost));
			}
			m_takeOverBTNormal.SetActive(takeOverDiscountRate <= 0);
			m_takeOverBTDiscount.SetActive(takeOverDiscountRate > 0);
			// The owner is found by the land's e_Owner. Its nation buff uses INC_NATION_PASSAGE,
			// and its ally buff uses SKILL_18, both scaled by 0.4 and truncated; a stat of 25
			// gives 10.
			MBChessMan chessManByOrder = MBChessManManager.Instance().GetChessManByOrder(objLand.e_Owner);
			MB_NATION nNation = (MB_NATION)chessManByOrder.m_nNation;
			if (eNation == nNation)
			{
				m_pointOther.SetActive(true);
				int stat2 = chessManByOrder.obj_UserInfo.m_usingCharacter.GetStat(MB_CHARACTER_STAT.INC_NATION_PASSAGE);
				double ownerNationBuff = (double)stat2 * 0.4;
				ownerNationBuff = Math.Truncate(ownerNationBuff);
				m_point3Text.text = string.Format(MBText.popup_buy_warnig_char_buff_nation_text, ownerNationBuff);
			}
			else
			{
				bool isOwnerAlly = false;
				if (chessManByOrder.obj_UserInfo != null && chessManByOrder.obj_UserInfo.m_usingCharacter != null && chessManByOrder.obj_UserInfo.m_usingCharacter.m_listAlly != null && chessManByOrder.obj_UserInfo.m_usingCharacter.m_listAlly.Count > 0)
				{
					for (int i = 0; i < chessManByOrder.obj_UserInfo.m_usingCharacter.m_listAlly.Count; i++)
					{
						int ownerAlly = chessManByOrder.obj_UserInfo.m_usingCharacter.m_listAlly[i];
						if ((int)eNation == ownerAlly)
						{
							isOwnerAlly = true;
							break;
						}
					}
				}
				if (isOwnerAlly)
				{
					m_pointOther.SetActive(true);
					int stat3 = chessManByOrder.obj_UserInfo.m_usingCharacter.GetStat(MB_CHARACTER_STAT.SKILL_18);
					double ownerAllyBuff = (double)stat3 * 0.4;
					ownerAllyBuff = Math.Truncate(ownerAllyBuff);
					m_point3Text.text = string.Format(MBText.popup_buy_warnig_char_buff_alliance_text, ownerAllyBuff);
				}
			}
		}
		// Collects the player's cards of the land's nation that have m_deckNation above zero.
		// Cards are deduplicated by m_nId, keeping the first, and then sorted with the deck's
		// building-card order.
		List<MBInfoCard> list = new List<MBInfoCard>();
		for (int j = 0; j < MBUserInfo.Instance.listCard.Count; j++)
		{
			if (MBUserInfo.Instance.listCard[j].nationCode != objLand.obj_LandData.m_objNation.m_eNation || MBUserInfo.Instance.listCard[j].m_deckNation <= 0)
			{
				continue;
			}
			bool isDuplicate = false;
			for (int k = 0; k < list.Count; k++)
			{
				if (list[k].m_nId == MBUserInfo.Instance.listCard[j].m_nId)
				{
					isDuplicate = true;
				}
			}
			if (!isDuplicate)
			{
				list.Add(MBUserInfo.Instance.listCard[j]);
			}
		}
		list.Sort(Scene021CardDeck.SortBuildingCard);
		// Hides every frame first, so frames beyond the new card count stay hidden.
		for (int l = 0; l < m_cardsForTakeOver.Length; l++)
		{
			m_cardsForTakeOver[l].gameObject.SetActive(false);
		}
		for (int m = 0; m < list.Count; m++)
		{
			MBInfoCard card = list[m];
			if (card == null)
			{
				continue;
			}
			MBInGameOtherUserCardInfo userCardInfo = null;
			for (int n = 0; n < MBUserInfo.Instance.listInGameUserCard.Count; n++)
			{
				if (MBUserInfo.Instance.listInGameUserCard[n].nOrder == (int)MBGamePlayManager.Instance().GetCurrentChessMan().e_Order)
				{
					userCardInfo = MBUserInfo.Instance.listInGameUserCard[n];
				}
			}
			// Only the first three cards in sorted order get a frame; the rest are not shown.
			if (m < m_cardsForTakeOver.Length)
			{
				GameObject cardObject = m_cardsForTakeOver[m].gameObject;
				MBRouletteFrame cardFrame = m_cardsForTakeOver[m];
				m_cardsForTakeOver[m].gameObject.SetActive(true);
				cardFrame.GetComponent<MBCardFrame2>().CardAnimator = false;
				// In competition mode the shown price is multiplied by CompetitionCardBuffCnt.
				if (MBGlobal.Instance().IsCompetition)
				{
					cardFrame.SetCard(card, 441, showExp: false, MB_CardFrame_Type.NULL, card.GetPriceValue(card.GetCard()) * MBGlobal.Instance().CompetitionCardBuffCnt);
				}
				else
				{
					cardFrame.SetCard(card, 441, showExp: false, MB_CardFrame_Type.NULL, card.GetPriceValue(card.GetCard()));
				}
				cardFrame.GetComponent<MBCardFrame2>().RemoveNewTag();
				// Plays the buff effect when the card's id appears in the land's buff list.
				if (objLand.m_listCardBuffId.Count > 0)
				{
					for (int buffIndex = 0; buffIndex < objLand.m_listCardBuffId.Count; buffIndex++)
					{
						if (objLand.m_listCardBuffId[buffIndex] == card.m_nId)
						{
							m_cardsForTakeOver[m].BuffEffect();
							break;
						}
					}
				}
				// Free cards get the frame image of grade NULL.
				if (MBUtil.IsFreeCard(card))
				{
					cardFrame.GetComponent<MBCardFrame2>().SetFrameImage(MB_CARD_GRADE.NULL);
				}
				cardObject.transform.localPosition = new Vector3(m_cardGrid.cellWidth * (float)m, 0f, 0f);
				cardObject.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
			}
		}
		// childCount includes inactive children, so the three frames from Awake keep this branch
		// from running once they exist. When no card matched, the "None" placeholder shows, and
		// its animation restarts from the beginning.
		if (m_cardGrid.transform.childCount == 0)
		{
			m_cardGrid.gameObject.SetActive(false);
			m_bgGrid.SetActive(false);
			m_infoText.gameObject.SetActive(true);
		}
		else
		{
			m_cardGrid.gameObject.SetActive(true);
			m_bgGrid.SetActive(true);
			m_infoText.gameObject.SetActive(false);
			bool isEmpty = list.Count < 1;
			m_none.SetActive(isEmpty);
			if (isEmpty)
			{
				Animator animator = m_none.GetComponent<Animator>();
				if (animator != null)
				{
					animator.Play("Landmark_basic", 0, 0f);
				}
			}
		}
		SetMultiple(objLand);
	}

	private void SetMultiple(MBLand land)
	{
		if (!MBGlobal.Instance().IsCompetition)
		{
			if (MBGamePlayManager.Instance().m_MissionClass != null)
			{
				int missionValue = MBGamePlayManager.Instance().m_MissionClass.GetMissionValue(land);
				if (missionValue > 1 || land.MissionBuff > 1)
				{
					if (missionValue > 1)
					{
						m_offMission.SetActive(false);
						m_missionObj.SetActive(true);
						m_missionLabel.text = $"x{missionValue}";
					}
					else
					{
						m_missionObj.SetActive(true);
						m_offMission.SetActive(true);
						m_missionLabel.text = $"x{land.MissionBuff}";
					}
				}
				else
				{
					m_missionObj.SetActive(false);
					m_offMission.SetActive(false);
				}
			}
			else
			{
				m_missionObj.SetActive(false);
				m_offMission.SetActive(false);
			}
		}
		// Compares the current combo check with the land's stored ComboCnt. For example, ComboCnt
		// 2 and combo 1 counts as lost, so the overlay shows, and since the combo is above zero
		// the badge still reads "x1". A combo of 3 uses the triple text.
		int combo = MBLandManager.Instance().CheckCombo(MBGamePlayManager.Instance().GetCurrentChessMan(), land);
		bool comboLost = land.ComboCnt > 1 && combo < 2;
		bool comboGained = land.ComboCnt < 2 && combo > 1;
		m_offCombo.SetActive(comboLost && !comboGained);
		m_comboObj.SetActive(combo > 0);
		if (comboGained || combo > 1)
		{
			m_comboTextLabel.text = ((combo == 3) ? MBText.ingame_landinfo_buff_triple : MBText.ingame_landinfo_buff_combo);
			m_comboLabel.text = $"x{combo}";
		}
		else
		{
			m_comboTextLabel.text = ((combo == 3) ? MBText.ingame_landinfo_buff_triple : MBText.ingame_landinfo_buff_combo);
			m_comboLabel.text = $"x{combo}";
		}
		m_festivalObj.SetActive(land.e_LandEventType == MB_LAND_EVENT_TYPE.FESTIVAL);
		// The festival badge always reads x2 when shown.
		m_festivalLabel.text = $"x{2}";
		m_visitCntObj.SetActive(land.VisitCnt > 1);
		m_visitCntLabel.text = $"x{land.VisitCnt}";
		bool olympicOwner = MBLandManager.Instance().GetOlympicOwner();
		bool olympicLost = land.OlympicCnt > 1 && !olympicOwner;
		m_offOlympic.SetActive(olympicLost);
		// The revisit label turns red once VisitCnt reaches a positive MaxMultyRevisit, and is
		// yellow otherwise. For example, a maximum of 5 with 5 visits shows red.
		if (MBGlobal.Instance().MaxMultyRevisit > 0 && MBGlobal.Instance().MaxMultyRevisit <= land.VisitCnt)
		{
			m_visitCntLabel.color = new Color(1f, 83f / 255f, 83f / 255f);
			m_visitCntLabel.effectColor = new Color(17f / 255f, 99f / 255f, 90f / 255f);
		}
		else
		{
			m_visitCntLabel.color = new Color(1f, 226f / 255f, 32f / 255f);
			m_visitCntLabel.effectColor = new Color(18f / 255f, 108f / 255f, 98f / 255f);
		}
		// The olympic badge is always hidden here; only its off overlay can appear.
		m_olympicObj.SetActive(false);
		m_burstObj.SetActive(land.BurstCnt > 1);
		m_burstLabel.text = $"x{land.BurstCnt}";
		// The speed-mission badge shows when either value is above zero. Because the multiplier is
		// applied second, it wins: a buff of 20 and a multiplier of 2 shows "x2" at size 35.
		if (MBGlobal.Instance().IsSpeed || MBGlobal.Instance().IsCompetition)
		{
			if (m_SPMissonObj != null)
			{
				m_SPMissonObj.SetActive(land.SPMissionBuff > 0 || land.SPMissionMulty > 0);
			}
			if (m_SPMissonLabel != null)
			{
				string text = string.Empty;
				if (land.SPMissionBuff > 0)
				{
					m_SPMissonLabel.effectColor = new Color(1f, 1f, 1f);
					m_SPMissonLabel.color = new Color(1f, 0f, 0f);
					text = $"{land.SPMissionBuff}%";
					m_SPMissonLabel.fontSize = 30;
				}
				if (land.SPMissionMulty > 0)
				{
					m_SPMissonLabel.effectColor = new Color(18f / 255f, 108f / 255f, 98f / 255f);
					m_SPMissonLabel.color = new Color(1f, 226f / 255f, 32f / 255f);
					text = $"x{land.SPMissionMulty}";
					m_SPMissonLabel.fontSize = 35;
				}
				m_SPMissonLabel.text = text;
			}
		}
	}
}
