/*
 * Shows the player's mailbox as a popup with three tabs (normal mail, social mail, messages) and
 * lets the player claim rewards one at a time or all at once. Opening the popup runs SetMailInfo,
 * which fetches counts and mail and lets StartRefreshMailList pick a tab. SetTitleBtn then stores
 * the tab in m_mailType and calls RefreshMailList, which prunes expired mail and resizes the
 * recycled grid; the grid calls UpdateElement to bind each row. m_mailType decides which list
 * every step reads. MBUserInfo.mailType holds the tab to reopen across a server reload and is
 * reset to None once used. A claim either shows a failure popup and reloads through
 * SetMailInfo(true), or rebuilds the list and shows a pack, card, skill or notice popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class PopUpMailBox : MBPopupLayer
{
	[Header("PopUpMailBox")]
	public UILabel m_guideText;

	public UILabel m_labelNorCnt;

	public UILabel m_labelSocialCnt;

	public UILabel m_labelMessageCnt;

	public UILabel m_guideTextMsg;

	public UILabel RecieveAllBtnTitle;

	public UILabel MessageRefreshBtnTitle;

	public UIButton m_btnRecieveAll;

	public UIButton MessageRefreshButton;

	public MBGridOptimized m_grid;

	public UIScrollView m_scrollView;

	public GameObject m_objNormalCntParent;

	public GameObject m_objSocialCntParent;

	public GameObject m_objMessageCntParent;

	public GameObject m_objNoMessage;

	public GameObject m_objInfo;

	public List<UILabel> TabTogTitleList = new List<UILabel>();

	public List<UIToggle> TabButtonList = new List<UIToggle>();

	/// <summary>
	/// Rows shown for the Normal and Social tabs. After RefreshMailList this field points at the
	/// MBUserInfo list itself, so clearing it also empties that shared list.
	/// </summary>
	public List<MBMailInfo> m_targetMail;

	/// <summary>
	/// Stays false until the first successful message fetch; until then OnclickMessage fetches
	/// instead of switching tabs.
	/// </summary>
	private bool m_isSettingMessage;

	private UIButton m_btnOpenMsg;

	/// <summary>
	/// Last one-button popup pushed here. CloseStart closes it in place of the mailbox, and
	/// SetTitleBtn shows no 90-mail warning while it is set.
	/// </summary>
	private MBPopupLayer systemPopup;

	private MBReceiveAllResultPopup allResultPopup;

	/// <summary>
	/// Set when a Last_Game_Result mail is opened, so the back key confirms that popup before
	/// closing anything else.
	/// </summary>
	private FMResultPopup m_gameResultPopup;

	/// <summary>
	/// These three flags are only ever set to true here, so each 90-item warning appears at most
	/// once while this component lives.
	/// </summary>
	private bool m_is90OverNormalPopUp;

	private bool m_is90OverSocialPopUp;

	private bool m_is90OverMsgPopUp;

	/// <summary>
	/// Time of the last manual message refresh; Update re-enables the refresh button from this
	/// value.
	/// </summary>
	private DateTime m_sendMsgTime = default(DateTime);

	/// <summary>
	/// Current tab; it selects which list RefreshMailList, UpdateElement and the claim paths read.
	/// </summary>
	private FM_MailType m_mailType;

	public FM_MailType MailType
	{
		get
		{
			return m_mailType;
		}
	}

	private void Awake()
	{
		m_objInfo.SetActive(false);
		// The grid calls UpdateElement for every slot it binds, so this must be wired before any
		// row is inserted.
		m_grid.OnElementUpdate = UpdateElement;
		if (m_targetMail == null)
		{
			m_targetMail = new List<MBMailInfo>();
		}
		else
		{
			m_targetMail.Clear();
		}
		m_guideTextMsg.gameObject.SetActive(false);
	}

	protected override void Start()
	{
		base.Start();
		// Badge starts from the cached unread count until the server count arrives.
		SetAlertMsgCnt(MBUserInfo.Instance.iMessageCnt);
	}

	/// <summary>
	/// Fetches messages. On success it refreshes the badge, marks messages as loaded and switches
	/// to the MESSAGE tab. On failure nothing changes and m_isSettingMessage stays false, so the
	/// next tab click tries again.
	/// </summary>
	public void RefreshMessageList()
	{
		NetResponse response = new NetResponse();
		response.onDone = delegate(NetResponse result)
		{
			if (result.isSuccess())
			{
				SetAlertMsgCnt(MBUserInfo.Instance.iMessageCnt);
				m_isSettingMessage = true;
				SetTitleBtn(FM_MailType.MESSAGE);
			}
		};
		StartCoroutine(MBNetworkHTTP.Instance().RequestFuncMessage(response));
	}

	/// <summary>
	/// Close handling has a fixed priority. An open landmark pack popup or a game result popup
	/// takes the close and returns first. Only then does leaving the message tab mark messages
	/// read, the badge total update and the saved tab reset. A system or receive-all popup is
	/// closed in place of the mailbox, and base.CloseStart runs only when neither exists.
	/// </summary>
	public override void CloseStart()
	{
		string key = string.Format("{0}Popup_OpenPack", MBResConst.UI_POPUP_PATH);
		if (MBUIStateManager.Instance.GetLoadedPopup(key) is FMOpenLandMarkPackPopup)
		{
			(MBUIStateManager.Instance.GetLoadedPopup(key) as FMOpenLandMarkPackPopup).OnClickedBackKey();
			return;
		}
		if (m_gameResultPopup != null)
		{
			m_gameResultPopup.OnClickConfirm();
			return;
		}
		if (m_mailType == FM_MailType.MESSAGE)
		{
			MBUserInfo.Instance.iMessageCnt = 0;
		}
		UpdateMessageBadge();
		MBUserInfo.Instance.mailType = FM_MailType.None;
		if (systemPopup != null)
		{
			systemPopup.CloseStart();
		}
		else if (allResultPopup != null)
		{
			allResultPopup.CloseStart();
		}
		else
		{
			base.CloseStart();
		}
	}

	/// <summary>
	/// Runs on every show. The count badges stay hidden until RefreshMailList turns them on again,
	/// and the reload starts without rebuilding the list a second time.
	/// </summary>
	public void OnEnable()
	{
		if (m_targetMail == null)
		{
			m_targetMail = new List<MBMailInfo>();
		}
		else
		{
			m_targetMail.Clear();
		}
		m_objNormalCntParent.gameObject.SetActive(false);
		m_objSocialCntParent.gameObject.SetActive(false);
		StartCoroutine(SetMailInfo(false, null));
		MBTopInfomation.Instance.TopMenuControl(false, false, -2);
	}

	public void OnDisable()
	{
		// The main menu scene or the top bar may be absent, so each is checked before use.
		Scene010MainMenu scene010MainMenu = MBUtil.GetScene010MainMenu();
		if (scene010MainMenu != null)
		{
			scene010MainMenu.DestroyScreenShot();
			scene010MainMenu.EnableLobby();
		}
		if (null != MBTopInfomation.Instance)
		{
			MBTopInfomation.Instance.TopMenuControl(false, false, 0);
		}
	}

	protected override void Update()
	{
		base.Update();
		// The button comes back on the first frame more than 60 seconds after OnClickedRefresh.
		// For example, a refresh at 12:00:00 re-enables it just after 12:01:00.
		if (m_mailType == FM_MailType.MESSAGE && !MessageRefreshButton.isEnabled && (DateTime.Now - m_sendMsgTime).TotalSeconds > 60.0)
		{
			MessageRefreshButton.isEnabled = true;
			MessageRefreshBtnTitle.effectColor = MBUtil.ColorBy256(34f, 81f, 132f, byte.MaxValue);
		}
	}

	public void SetData(Action callback = null)
	{
		// A null callback clears any earlier close callback.
		CloseCallback = callback;
	}

	public void OnValueChange(bool _bValue, int _nButtonIndex)
	{
		// The selected tab label turns yellow and the others white. _nButtonIndex must be within
		// TabTogTitleList.
		TabTogTitleList[_nButtonIndex].color = ((!_bValue) ? Color.white : MBUtil.ColorBy256(255f, 226f, 32f, byte.MaxValue));
	}

	public void OnClickNormal()
	{
		// Leaving the message tab counts all messages as read. Picking the current tab again does
		// not rebuild the list.
		if (m_mailType == FM_MailType.MESSAGE)
		{
			MBUserInfo.Instance.iMessageCnt = 0;
			SetAlertMsgCnt(MBUserInfo.Instance.iMessageCnt);
		}
		if (m_mailType != FM_MailType.Normal)
		{
			SetTitleBtn(FM_MailType.Normal);
		}
	}

	public void OnclickSocial()
	{
		if (m_mailType == FM_MailType.MESSAGE)
		{
			MBUserInfo.Instance.iMessageCnt = 0;
			SetAlertMsgCnt(MBUserInfo.Instance.iMessageCnt);
		}
		if (m_mailType != FM_MailType.Social)
		{
			SetTitleBtn(FM_MailType.Social);
		}
	}

	public void OnclickMessage()
	{
		// The first click only starts a fetch, and RefreshMessageList's success callback switches
		// tabs. Later clicks switch directly.
		if (!m_isSettingMessage)
		{
			RefreshMessageList();
			return;
		}
		SetAlertMsgCnt(MBUserInfo.Instance.iMessageCnt);
		if (m_mailType != FM_MailType.MESSAGE)
		{
			SetTitleBtn(FM_MailType.MESSAGE);
		}
	}

	public void OnClickedRefresh()
	{
		// Timestamp and greyed, disabled button together limit manual refreshes; Update restores
		// both.
		m_sendMsgTime = DateTime.Now;
		MessageRefreshButton.isEnabled = false;
		MessageRefreshBtnTitle.effectColor = MBUtil.ColorBy256(85f, 85f, 85f, byte.MaxValue);
		RefreshMessageList();
	}

	/// <summary>
	/// Binds one grid slot. In MESSAGE mode it indexes messageList with no bounds check. For mail
	/// tabs, an index past m_targetMail is ignored.
	/// </summary>
	public void UpdateElement(int index, int type, GameObject obj)
	{
		ElementMail component = obj.GetComponent<ElementMail>();
		if (m_mailType == FM_MailType.MESSAGE)
		{
			MessageInfo message = MBUserInfo.Instance.messageList[index];
			// Removes the message by matching m_idx rather than by slot, because the list may have
			// changed since the row was bound. It then zeroes the unread count and rebuilds the
			// grid.
			Action<MessageInfo> callback = delegate
			{
				MessageInfo item = MBUserInfo.Instance.messageList.Find((MessageInfo msg) => msg.m_idx.Equals(message.m_idx));
				MBUserInfo.Instance.messageList.Remove(item);
				MBUserInfo.Instance.iMessageCnt = 0;
				SetAlertMsgCnt(MBUserInfo.Instance.iMessageCnt);
				RefreshMailList();
			};
			component.SetMessageData(message, callback, MBUserInfo.Instance.messageList.Count, index);
			return;
		}
		if (m_targetMail.Count <= index)
		{
			return;
		}
		MBMailInfo mail = m_targetMail[index];
		Action<MBMailInfo> callback2 = delegate(MBMailInfo mailinfo)
		{
			// Game result mail is not claimed. It opens the post result popup, choosing the
			// friendly variant when IsFriend is set, under the main menu root and keeps it so the
			// back key can confirm it.
			if (mailinfo.mail_type == MAIL_TYPE.Last_Game_Result)
			{
				Scene010MainMenu sceneState = MBSceneManager.Instance().GetSceneState(MB_SCENE._010_MAIN_MENU) as Scene010MainMenu;
				FMResultPopup fMResultPopup = null;
				fMResultPopup = ((!mailinfo.LastGameReault.IsFriend) ? MBUtil.LoadPrefabOrigTransform(string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_Result_post"), sceneState.m_objRoot).GetComponent<FMResultPopup>() : MBUtil.LoadPrefabOrigTransform(string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_Result_post_friendly"), sceneState.m_objRoot).GetComponent<FMResultPopup>());
				fMResultPopup.Init();
				fMResultPopup.SetData(mail);
				m_gameResultPopup = fMResultPopup;
			}
			else
			{
				RequestMailReward(mailinfo);
			}
		};
		component.SetData(mail, callback2, m_targetMail.Count, index);
	}

	/// <summary>
	/// Switches tabs, updates the list and may warn when a tab holds 90 or more items. The toggle
	/// index is the enum value minus one, so TabButtonList must follow FM_MailType order. The
	/// warning checks run after RefreshMailList, so m_targetMail already points at the new tab's
	/// list.
	/// </summary>
	private void SetTitleBtn(FM_MailType _mailType)
	{
		m_mailType = _mailType;
		TabButtonList[(int)(_mailType - 1)].value = true;
		RefreshMailList();
		if (m_mailType == FM_MailType.MESSAGE)
		{
			if (MBUserInfo.Instance.messageList.Count >= 90 && !m_is90OverMsgPopUp && systemPopup == null)
			{
				systemPopup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.note_count_90, 2, 34);
				m_is90OverMsgPopUp = true;
			}
		}
		else if (m_mailType == FM_MailType.Normal && m_targetMail.Count >= 90 && !m_is90OverNormalPopUp)
		{
			// If another popup is showing, the Normal flag stays false and the warning is tried
			// again on a later switch.
			if (systemPopup == null)
			{
				systemPopup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.mail_count_90, 2, 34);
				m_is90OverNormalPopUp = true;
			}
		}
		else if (m_mailType == FM_MailType.Social && m_targetMail.Count >= 90 && !m_is90OverSocialPopUp && systemPopup == null)
		{
			systemPopup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.mail_count_90, 2, 34);
			m_is90OverSocialPopUp = true;
		}
	}

	private void SetAlertMsgCnt(int msgCnt)
	{
		// The label always updates; the badge shows only for counts above zero.
		m_labelMessageCnt.text = msgCnt.ToString();
		m_objMessageCntParent.SetActive(msgCnt > 0);
	}

	public void RequestMailReward(MBMailInfo mail)
	{
		// Runs on the main frame object rather than this popup, so the claim continues after this
		// GameObject is deactivated further down (Unity stops coroutines on an inactive object).
		MBGlobal.Instance().m_MainFrame.StartCoroutine(PlayRequestMailReward(mail));
	}

	private IEnumerator PlayRequestMailReward(MBMailInfo mail)
	{
		// Claims one mail. A failed inventory check stops the claim before any request is sent.
		if (!MBUtil.CheckInven(mail.reward.itemType, (int)mail.reward.amount))
		{
			yield break;
		}
		int intItemType = (int)mail.reward.itemType;
		// Item types 14000–14999 add skills. With 48 owned, amount 3 and deck size 50, 48+3 > 50,
		// so the inventory-full popup shows and nothing is requested.
		if (intItemType >= 14000 && intItemType <= 14999 && MBUserInfo.Instance.GetNationSkillServerData().Count + mail.reward.amount > MBUserInfo.Instance.m_nationskill_deck_size)
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.menu_skill_tap_skill_inven_full, true);
			yield break;
		}
		// The request fills these containers with the cards, characters or skills granted.
		Container<List<MBInfoCard>> bdCards = new Container<List<MBInfoCard>>();
		Container<List<MBInfoCharacterData>> chaCards = new Container<List<MBInfoCharacterData>>();
		Container<List<FMNationSkillServerData>> skills = new Container<List<FMNationSkillServerData>>();
		MBNetworkHTTP.MailResponse response = new MBNetworkHTTP.MailResponse();
		yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncMailReward(mail, bdCards, chaCards, skills, false, response, m_mailType));
		if (!response.isSuccess())
		{
			yield break;
		}
		// Keeps the current tab so StartRefreshMailList reopens it after a reload.
		MBUserInfo.Instance.mailType = m_mailType;
		if (response.m_max_gamemoney_mail)
		{
			systemPopup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.mail_reward_Fail_title, MBText.popup_get_money_fail);
			RefreshMailList();
			yield break;
		}
		// Failures not caused by a withdrawn sender count as expired. With 3 failures and 1
		// withdrawn sender this gives 2; both are above zero, so the combined message shows the
		// full count of 3.
		int timeOverMailCnt = Mathf.Max(0, response.m_iFailCount - response.m_not_user_mail_cnt);
		if (response.m_not_user_mail_cnt > 0 && timeOverMailCnt > 0)
		{
			systemPopup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.mail_reward_Fail_title, string.Format(MBText.mail_reward_Fail_withdraw_time, response.m_iFailCount));
			yield return StartCoroutine(SetMailInfo(true));
		}
		else if (response.m_not_user_mail_cnt > 0)
		{
			systemPopup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.mail_reward_Fail_title, string.Format(MBText.mail_reward_Fail_withdraw, response.m_not_user_mail_cnt));
			yield return StartCoroutine(SetMailInfo(true));
		}
		else if (timeOverMailCnt > 0)
		{
			systemPopup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.mail_reward_Fail_title, string.Format(MBText.mail_reward_Fail, timeOverMailCnt));
			yield return StartCoroutine(SetMailInfo(true));
		}
		else
		{
			// The list is rebuilt before any reward popup, so the claimed mail is already gone
			// underneath it.
			RefreshMailList();
			FMItemTypeInfo typeInfo = null;
			if (MBGlobal.Instance().mDicItemTypeInfo.ContainsKey((int)mail.reward.itemType))
			{
				typeInfo = MBGlobal.Instance().mDicItemTypeInfo[(int)mail.reward.itemType];
			}
			eREWARDGROUP rewardGroup = GetRewardGroup(mail.reward.itemType);
			// Landmark packs are checked first by leading digit of the item type. Unlisted types
			// keep the BUILDING default, and one action log is sent per card.
			if (rewardGroup == eREWARDGROUP.kLANDMARK && bdCards.contents != null && bdCards.contents.Count > 0)
			{
				PACK_TYPE pACK_TYPE = PACK_TYPE.BUILDING;
				switch (mail.reward.itemType)
				{
				case MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK:
				case MB_SHOP_TYPE_ITEM.FREE_BUILDING_CARD_PACK:
					pACK_TYPE = PACK_TYPE.BUILDING;
					break;
				case MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK_PREMIUM:
				case MB_SHOP_TYPE_ITEM.FREE_BUILDING_PRIMIUM_CARD_PACK:
					pACK_TYPE = PACK_TYPE.BUILDING_PREMIUM;
					break;
				case MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK_LEGEND:
					pACK_TYPE = PACK_TYPE.BUILDING_LEGEND;
					break;
				case MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP1_CARD_PACK:
					pACK_TYPE = PACK_TYPE.BUILDING_NATION_GROUP_1;
					break;
				case MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP2_CARD_PACK:
					pACK_TYPE = PACK_TYPE.BUILDING_NATION_GROUP_2;
					break;
				case MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP3_CARD_PACK:
					pACK_TYPE = PACK_TYPE.BUILDING_NATION_GROUP_3;
					break;
				case MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP4_CARD_PACK:
					pACK_TYPE = PACK_TYPE.BUILDING_NATION_GROUP_4;
					break;
				}
				// The mailbox is hidden while the pack opening popup takes the screen.
				base.gameObject.SetActive(false);
				if (bdCards.contents != null)
				{
					for (int j = 0; j < bdCards.contents.Count; j++)
					{
						LogDataForKakao logDataForKakao = new LogDataForKakao();
						logDataForKakao.label = $"{pACK_TYPE.ToString()}({mail.reward.RewardName()})";
						logDataForKakao.valueStr = bdCards.contents[j].m_objCard.StrName;
						logDataForKakao.memo = bdCards.contents[j].nationCode.ToString();
						logDataForKakao.actionAttr1 = bdCards.contents[j].GradeInt.ToString();
						logDataForKakao.actionAttr2 = bdCards.contents[j].m_nLevel.ToString();
						if (response.IsStarPoint)
						{
							logDataForKakao.actionAttr3 = $"{MBGlobal.m_starPointInfo.m_update_total_point} > {MBGlobal.m_starPointInfo.m_total}";
						}
						LogForKakao.SendActionLog(LogForKakao.eActionLog.landmark_get, logDataForKakao);
					}
				}
				FMOpenLandMarkPackPopup fMOpenLandMarkPackPopup = MBUIStateManager.Instance.PushOpenLandMarkPackPopup(pACK_TYPE, bdCards.contents, MBUtil.GetScene010UIRoot());
			}
			else if (rewardGroup == eREWARDGROUP.kFRIEND && chaCards.contents != null && chaCards.contents.Count > 0)
			{
				PACK_TYPE pType = PACK_TYPE.CHARACTER;
				switch (mail.reward.itemType)
				{
				case MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK:
				case MB_SHOP_TYPE_ITEM.FREE_CHARACTER_CARD_PACK:
					pType = PACK_TYPE.CHARACTER;
					break;
				case MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_PREMIUM:
				case MB_SHOP_TYPE_ITEM.FREE_CHARACTER_PRIMIUM_CARD_PACK:
					pType = PACK_TYPE.CHARACTER_PREMIUM;
					break;
				case MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_LEGEND:
					pType = PACK_TYPE.CHARACTER_LEGEND;
					break;
				default:
					// Other character item types count as a package only when their type info uses
					// icon ID 9.
					if (typeInfo != null && typeInfo.nIconID == 9)
					{
						pType = PACK_TYPE.CHARACTER_PACKAGE;
					}
					break;
				}
				// A single card with a material type above zero shows as premium whatever the item
				// type was.
				if (chaCards.contents.Count == 1 && chaCards.contents[0].MaterialType > 0)
				{
					pType = PACK_TYPE.CHARACTER_PREMIUM;
				}
				base.gameObject.SetActive(false);
				if (chaCards.contents != null)
				{
					for (int k = 0; k < chaCards.contents.Count; k++)
					{
						LogDataForKakao logDataForKakao2 = new LogDataForKakao();
						logDataForKakao2.label = $"{mail.reward.itemType.ToString()}({mail.reward.RewardName()})";
						logDataForKakao2.valueStr = chaCards.contents[k].GetCharacterData().m_strName;
						logDataForKakao2.memo = chaCards.contents[k].GetCharacterData().gradeInt.ToString();
						if (response.IsStarPoint)
						{
							logDataForKakao2.actionAttr3 = $"{MBGlobal.m_starPointInfo.m_update_total_point} > {MBGlobal.m_starPointInfo.m_total}";
						}
						LogForKakao.SendActionLog(LogForKakao.eActionLog.character_get, logDataForKakao2);
					}
				}
				MBOpenPackCharacterPopup mBOpenPackCharacterPopup = MBUIStateManager.Instance.PushOpenPackCharPopupV2(MBUtil.GetScene010UIRoot(), pType, MBOpenPackCharacterPopup.CharacterPopupType.CharacterPackDetail, chaCards.contents);
				// Closing the result popup brings this mailbox back over the next frames and turns
				// off touch under popups, which stays on while the result popup is open.
				mBOpenPackCharacterPopup.CloseCallback = delegate
				{
					MBGlobal.Instance().m_MainFrame.StartCoroutine(ActiveWaitForEndOfFrame());
					MBGlobal.Instance().m_MainFrame.EnableTouchUnderPopup(false);
				};
				MBGlobal.Instance().m_MainFrame.EnableTouchUnderPopup(true);
			}
			else if (mail.reward.itemType == MB_SHOP_TYPE_ITEM.BUILDING_CARD || mail.reward.itemType == MB_SHOP_TYPE_ITEM.M_BUILDING_CARD_PACK_1)
			{
				// Only the first building card returned is shown.
				if (bdCards.contents != null && bdCards.contents.Count > 0)
				{
					OnRewardComplete_Building(bdCards.contents[0]);
				}
			}
			else if (intItemType >= 14000 && intItemType <= 14999 && skills.contents != null && skills.contents.Count > 0)
			{
				if (skills.contents != null)
				{
					for (int l = 0; l < skills.contents.Count; l++)
					{
						LogDataForKakao logDataForKakao3 = new LogDataForKakao();
						logDataForKakao3.label = $"{intItemType}({mail.reward.RewardName()})";
						logDataForKakao3.valueStr = skills.contents[l].id.ToString();
						logDataForKakao3.memo = skills.contents[l].grade.ToString();
						if (response.IsStarPoint)
						{
							logDataForKakao3.actionAttr3 = $"{MBGlobal.m_starPointInfo.m_update_total_point} > {MBGlobal.m_starPointInfo.m_total}";
						}
						LogForKakao.SendActionLog(LogForKakao.eActionLog.skill_get, logDataForKakao3);
					}
				}
				FMItemTypeInfo fMItemTypeInfo = MBGlobal.Instance().mDicItemTypeInfo[intItemType];
				string iconSpriteName = string.Empty;
				if (fMItemTypeInfo != null)
				{
					iconSpriteName = FMPackageIconData.GetEffectSpriteNameById(fMItemTypeInfo.nIconID);
				}
				FMShopSkillResultPopup fMShopSkillResultPopup = MBUIStateManager.Instance.PushShopSkillResultPopup(skills.contents, iconSpriteName);
				fMShopSkillResultPopup.CloseCallback = delegate
				{
					MBGlobal.Instance().m_MainFrame.StartCoroutine(ActiveWaitForEndOfFrame());
					MBGlobal.Instance().m_MainFrame.EnableTouchUnderPopup(false);
				};
				MBGlobal.Instance().m_MainFrame.EnableTouchUnderPopup(true);
			}
			else
			{
				// Game result mail gets no notice popup. Friend point rewards pass the sender's
				// UID, and event money is also added to the local total.
				if (mail.mail_type == MAIL_TYPE.Last_Game_Result)
				{
					yield break;
				}
				string strFriendUid = string.Empty;
				if (mail.reward.itemType == MB_SHOP_TYPE_ITEM.FRIENDPOINT)
				{
					strFriendUid = mail.senderUID;
				}
				MBUIStateManager.Instance.PushRewardNoticePopup(mail.reward, strFriendUid, MBUtil.GetScene010UIRoot());
				if (mail.reward.itemType == MB_SHOP_TYPE_ITEM.EVENT_MONEY)
				{
					MBUserInfo.Instance.nEventMoney += (int)mail.reward.amount;
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds the grid for the current tab from MBUserInfo lists.
	/// </summary>
	public void RefreshMailList()
	{
		long nowTime = MBUtil.UnixTimeNow();
		List<MBMailInfo> normalList = MBUserInfo.Instance.nowMailList;
		List<MBMailInfo> socialList = MBUserInfo.Instance.socialList;
		// RemoveAll also writes remain_time on every mail it keeps. With now = 990, a mail
		// expiring at 1000 keeps remain_time 10, while one expiring at 990 gets 0 and is removed.
		normalList.RemoveAll(delegate(MBMailInfo mail)
		{
			mail.remain_time = mail.expire_time - nowTime;
			return mail.remain_time <= 0;
		});
		socialList.RemoveAll(delegate(MBMailInfo mail)
		{
			mail.remain_time = mail.expire_time - nowTime;
			return mail.remain_time <= 0;
		});
		int num = 0;
		int num2 = 0;
		if (m_mailType == FM_MailType.Normal)
		{
			m_targetMail = normalList;
			num = m_targetMail.Count;
			for (int i = 0; i < normalList.Count; i++)
			{
				if (normalList[i].mail_type == MAIL_TYPE.Last_Game_Result)
				{
					num2++;
				}
			}
		}
		else if (m_mailType == FM_MailType.Social)
		{
			m_targetMail = socialList;
			num = m_targetMail.Count;
		}
		else if (m_mailType == FM_MailType.MESSAGE)
		{
			num = MBUserInfo.Instance.messageList.Count;
		}
		// A changed row count resets element positions before rebinding.
		if (m_grid.Elements.Count > 0 && m_grid.Elements.Count != num)
		{
			m_grid.resetPosAll();
		}
		// An empty grid simply gets num new rows.
		if (m_grid.Elements.Count == 0)
		{
			for (int j = 0; j < num; j++)
			{
				m_grid.InsertObject(j, 0, true);
			}
		}
		else
		{
			// Existing slots are rebound and missing ones inserted. Grid 2 with num 4 rebinds 0–1
			// and inserts 2–3. Grid 5 with num 3 rebinds 0–4, then the loop below removes 4 and 3
			// from the end.
			for (int max = Mathf.Max(num, m_grid.Elements.Count), k = 0; k < max; k++)
			{
				if (k < m_grid.Elements.Count)
				{
					m_grid.SetObject(k, 0);
				}
				else
				{
					m_grid.InsertObject(k, 0, true);
				}
			}
			for (int num3 = m_grid.Elements.Count - 1; num3 >= num; num3--)
			{
				m_grid.RemoveObject(num3);
			}
		}
		// Positions are reset again after bottom text changes, and the scroll view goes back to
		// the top with any press released.
		m_grid.resetPosAll();
		m_grid.RefreshScrollElement();

        SetBottomTextAndBT();
        m_grid.resetPosAll();
        m_grid.m_scrollView.Press(false);
        m_scrollView.ResetPosition();
        // Tab counts come from the pruned lists and are written back to MBUserInfo so the badge
        // total matches what is shown.
        m_labelNorCnt.text = normalList.Count.ToString();
		m_labelSocialCnt.text = socialList.Count.ToString();
		m_objNormalCntParent.gameObject.SetActive(normalList.Count > 0);
		m_objSocialCntParent.gameObject.SetActive(socialList.Count > 0);
		MBUserInfo.Instance.iNorMailCnt = normalList.Count;
		MBUserInfo.Instance.iSocialCnt = socialList.Count;
		UpdateMessageBadge();
	}

	/// <summary>
	/// Sets the empty view, the guide text and the Receive All button for the current tab.
	/// </summary>
	private void SetBottomTextAndBT()
	{
		if (m_mailType == FM_MailType.MESSAGE)
		{
			int count = MBUserInfo.Instance.messageList.Count;
			if (count > 0)
			{
				_ShowNoMessage(false);
			}
			else
			{
				_ShowNoMessage(true);
			}
			m_guideTextMsg.text = string.Format(MBText.mail_note_description, count);
		}
		else
		{
			if (m_targetMail.Count > 0)
			{
				_ShowNoMessage(false);
				bool flag = false;
				// Receive All is enabled if at least one mail's reward type allows bulk claiming;
				// the search stops at the first match.
				for (int i = 0; i < m_targetMail.Count; i++)
				{
					MB_SHOP_TYPE_ITEM itemType = m_targetMail[i].reward.itemType;
					flag = MBRewardInfo.CanRecieveAll(itemType);
					if (flag)
					{
						break;
					}
				}
				m_btnRecieveAll.isEnabled = flag;
				RecieveAllBtnTitle.effectColor = ((!flag) ? MBUtil.ColorBy256(85f, 85f, 85f, byte.MaxValue) : MBUtil.ColorBy256(34f, 81f, 132f, byte.MaxValue));
			}
			else
			{
				_ShowNoMessage(true);
				// With no mail the button is only touched if still enabled, leaving it grey.
				if (m_btnRecieveAll.isEnabled)
				{
					m_btnRecieveAll.isEnabled = false;
					RecieveAllBtnTitle.effectColor = MBUtil.ColorBy256(85f, 85f, 85f, byte.MaxValue);
				}
			}
			m_guideText.text = string.Format(MBText.mail_description, m_targetMail.Count);
		}
	}

	/// <summary>
	/// Showing the empty view runs a named coroutine, so hiding can cancel it by name. Content
	/// arriving within the 0.05 second delay therefore never has the empty view flash on.
	/// </summary>
	private void _ShowNoMessage(bool bShow)
	{
		if (bShow)
		{
			StartCoroutine("co_ShowNoMessage");
			return;
		}
		StopCoroutine("co_ShowNoMessage");
		m_objNoMessage.SetActive(false);
		if (m_mailType == FM_MailType.MESSAGE)
		{
			m_objInfo.SetActive(false);
			m_guideTextMsg.gameObject.SetActive(true);
		}
		else
		{
			m_objInfo.SetActive(true);
			m_guideTextMsg.gameObject.SetActive(false);
		}
	}

	private IEnumerator co_ShowNoMessage()
	{
		yield return new WaitForSeconds(0.05f);
		m_objNoMessage.SetActive(true);
		m_objInfo.SetActive(false);
		m_guideTextMsg.gameObject.SetActive(false);
	}

	/// <summary>
	/// Order matters: mail counts, then the mail list and tab choice, then an optional extra
	/// rebuild, then complet. The count callback updates the badge without checking success.
	/// </summary>
	private IEnumerator SetMailInfo(bool bRefreshList = false, Action complet = null)
	{
		NetResponse response = new NetResponse();
		response.onDone = delegate
		{
			SetAlertMsgCnt(MBUserInfo.Instance.iMessageCnt);
		};
		yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncTotalMailCount(response));
		yield return StartCoroutine(StartRefreshMailList());
		if (bRefreshList)
		{
			RefreshMailList();
		}
		if (complet != null)
		{
			complet();
		}
	}

	/// <summary>
	/// Fetches mail in the settings language and picks a tab. A saved MBUserInfo.mailType wins.
	/// Otherwise it uses Normal, unless there is no normal mail: then Social if social mail exists,
	/// or Messages when there is no social mail and unread messages exist. The Messages case
	/// returns before SetTitleBtn. The saved type is cleared after use.
	/// </summary>
	public IEnumerator StartRefreshMailList()
	{
		NetResponse result = new NetResponse();
		yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncMail(MBGlobal.Instance().SettingData.m_eLanguage, result));
		if (result.isSuccess())
		{
			Debug.Log1("MBUserInfo.Instance.mailType : " + MBUserInfo.Instance.mailType);
			FM_MailType _mailType = FM_MailType.Normal;
			if (MBUserInfo.Instance.mailType == FM_MailType.None)
			{
				if (MBUserInfo.Instance.iNorMailCnt == 0)
				{
					if (MBUserInfo.Instance.iSocialCnt > 0)
					{
						_mailType = FM_MailType.Social;
					}
					else if (MBUserInfo.Instance.socialList.Count == 0 && MBUserInfo.Instance.iMessageCnt > 0)
					{
						OnclickMessage();
						yield break;
					}
				}
			}
			else
			{
				_mailType = MBUserInfo.Instance.mailType;
			}
			SetTitleBtn(_mailType);
			MBUserInfo.Instance.mailType = FM_MailType.None;
		}
	}

	public void RecieveAll()
	{
		// Disabling first blocks a second tap. SetBottomTextAndBT decides the button state again
		// when the list is rebuilt.
		m_btnRecieveAll.isEnabled = false;
		RecieveAllBtnTitle.effectColor = MBUtil.ColorBy256(85f, 85f, 85f, byte.MaxValue);
		StartCoroutine(PlayRecieveAll(this));
	}

	public IEnumerator PlayRecieveAll(MonoBehaviour behaviour)
	{
		MBNetworkHTTP.MailResponse response = new MBNetworkHTTP.MailResponse();
		yield return StartCoroutine(MBEventQueue.PlayRecieveAllMail(this, response, m_targetMail, m_mailType));
		// Building parts mails are dropped and replaced by one combined entry. Two parts tagged 2
		// and 3 give amount 5, and the tags are zeroed so they are not counted again.
		for (int j = response.m_listMailInfo.Count - 1; j >= 0; j--)
		{
			if (response.m_listMailInfo[j].IsBuildingPartsItem())
			{
				response.m_listMailInfo.RemoveAt(j);
			}
		}
		MBMailInfo buildingPartsMailInfo = new MBMailInfo();
		buildingPartsMailInfo.reward = new MBRewardInfo();
		buildingPartsMailInfo.reward.itemType = MB_SHOP_TYPE_ITEM.BUILDING_PARTS;
		buildingPartsMailInfo.reward.rewardResult = true;
		foreach (MBInfoCard listBuildingParts in MBUserInfo.Instance.listBuildingParts)
		{
			if (listBuildingParts.tagEventQueueNewParts > 0)
			{
				buildingPartsMailInfo.reward.amount += listBuildingParts.tagEventQueueNewParts;
				listBuildingParts.tagEventQueueNewParts = 0;
			}
		}
		response.m_listMailInfo.Add(buildingPartsMailInfo);
		// The card animation finishes before the result popup appears.
		yield return StartCoroutine(MBEventQueue.PlayCardEventAnimation(this));
		yield return StartCoroutine(PlayReceiveAllResult(response));
	}

	/// <summary>
	/// Rebuilds the list, then shows successful rewards and waits for that popup to close before
	/// failures are reported.
	/// </summary>
	private IEnumerator PlayReceiveAllResult(MBNetworkHTTP.MailResponse result)
	{
		if (result == null)
		{
			yield break;
		}
		RefreshMailList();
		List<MBRewardInfo> list = new List<MBRewardInfo>();
		for (int i = 0; i < result.m_listMailInfo.Count; i++)
		{
			if (result.m_listMailInfo[i] != null && result.m_listMailInfo[i].RewardResult)
			{
				list.Add(result.m_listMailInfo[i].reward);
			}
		}
		if (MBReceiveAllResultPopup.HasRewardItem(list))
		{
			allResultPopup = MBUIStateManager.Instance.PushReceiveAllResultPopup(list, MBText.button_mail_box_Getall);
			yield return StartCoroutine(WaitForClose(allResultPopup));
		}
		if (result.m_iFailCount <= 0)
		{
			yield break;
		}
		int defaultFailCount = 0;
		int energyFailCount = 0;
		for (int j = 0; j < result.m_listMailInfo.Count; j++)
		{
			// m_listRewarded is read by index against m_listMailInfo; entries past its end are
			// skipped. Failed energy mail that is not expired is counted apart and raises no
			// popup.
			if (j < result.m_listRewarded.Count && !result.m_listRewarded[j])
			{
				if (result.m_listMailInfo[j].reward.itemType == MB_SHOP_TYPE_ITEM.ENERGY && !result.m_listMailInfo[j].IsExpired)
				{
					energyFailCount++;
				}
				else
				{
					defaultFailCount++;
				}
			}
		}
		// Only other failures show a popup, a money-cap message when flagged, and reload the mail.
		if (defaultFailCount > 0)
		{
			if (result.m_max_gamemoney_mail)
			{
				systemPopup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.mail_reward_Fail_title, MBText.popup_get_money_fail);
			}
			else
			{
				systemPopup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, string.Format(MBText.mail_reward_Fail, defaultFailCount));
			}
			yield return StartCoroutine(SetMailInfo(true));
		}
	}

	/// <summary>
	/// Keeps the current tab, reloads mail, then requests user info once the reload is done.
	/// </summary>
	public void RefreshMaxTicketError()
	{
		MBUserInfo.Instance.mailType = m_mailType;
		StartCoroutine(SetMailInfo(true, delegate
		{
			StartCoroutine(MBNetworkHTTP.Instance().RequestFuncUserInfo());
		}));
	}

	/// <summary>
	/// A null card shows nothing; otherwise the card popup appears with no action button and a new
	/// tag.
	/// </summary>
	private void OnRewardComplete_Building(MBInfoCard buildingInfo)
	{
		if (buildingInfo != null)
		{
			MBCardInfoPopupAdded mBCardInfoPopupAdded = MBUIStateManager.Instance.PushCardInfoPopupAdded(buildingInfo);
			mBCardInfoPopupAdded.SelectBtn(MBCardInfoPopupAdded.TYPE_BUTTON.none);
			mBCardInfoPopupAdded.SetLevelUpTag(false, true);
			mBCardInfoPopupAdded.SetNewTag(true);
		}
	}

	private IEnumerator PlayBuildingByPartsReward(MBInfoCard buildingParts)
	{
		if (MBUserInfo.Instance.isNeedToRefreshBuildingParts)
		{
			NetResponse result = new NetResponse();
			yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncMail(MBGlobal.Instance().SettingData.m_eLanguage, result));
			foreach (MBMailInfo item in m_targetMail)
			{
				if (item.reward.itemType == MB_SHOP_TYPE_ITEM.BUILDING_CARD_BY_PARTS)
				{
					yield return StartCoroutine(PlayRequestMailReward(item));
					break;
				}
			}
		}
	}

	/// <summary>
	/// Reactivates the mailbox one frame later, then turns the scroll view off and back on over the
	/// next two frames so its enable logic runs again.
	/// </summary>
	private IEnumerator ActiveWaitForEndOfFrame()
	{
		yield return new WaitForEndOfFrame();
		gameObject.SetActive(true);
		yield return new WaitForEndOfFrame();
		m_scrollView.gameObject.SetActive(false);
		yield return new WaitForEndOfFrame();
		m_scrollView.gameObject.SetActive(true);
	}

	/// <summary>
	/// Groups an item type by its leading decimal digit after two forced character types. For 7105,
	/// num2 grows 10→100→1000→10000, then 7105/1000 = 7 gives kLANDMARK. A leading 6 gives kFRIEND,
	/// and 0 gives kNONE.
	/// </summary>
	public static eREWARDGROUP GetRewardGroup(MB_SHOP_TYPE_ITEM type)
	{
		int num = (int)type;
		if (type == MB_SHOP_TYPE_ITEM.CHARACTER || type == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_LEGEND)
		{
			return eREWARDGROUP.kFRIEND;
		}
		int num2 = 10;
		int num3 = 0;
		while (num >= num2)
		{
			num2 *= 10;
		}
		num3 = num / (num2 / 10);
		if (num3 == 6)
		{
			return eREWARDGROUP.kFRIEND;
		}
		if (num3 == 7)
		{
			return eREWARDGROUP.kLANDMARK;
		}
		return eREWARDGROUP.kNONE;
	}

	private void UpdateMessageBadge()
	{
		// Badge total is normal + social + unread messages, written in two steps to the same
		// counter.
		MBUserInfo.Instance.iMailCount.Val = MBUserInfo.Instance.iSocialCnt + MBUserInfo.Instance.iNorMailCnt;
		MBUserInfo.Instance.iMailCount.Val += MBUserInfo.Instance.iMessageCnt;
	}
}
