/*
 * Runs the competition lobby screen. OnEnable lays out the widgets for the screen's aspect ratio.
 * SetData then fills the open-time list, win-streak text, start buttons and trophy shop from the
 * shared design data in MBDesignData.m_CompetitionDesign and from the global shop lists. Two
 * coroutine timers keep the screen current: when a countdown reaches zero they fetch new data and
 * call SetData again. Start, screen resume, a TCP error and shop purchases also lead back into
 * SetData. OnClickedGameStart starts matchmaking: SetRoomServerInfo runs ReceiveServerInfo, which
 * polls the room server over HTTP, shows the match popup and then opens the TCP connection. The
 * start-item choice and its price are kept in FMStartItemManager.
 */
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unity lifecycle callbacks (OnEnable, Start, OnDisable, OnApplicationPause, OnGUI) drive layout,
/// loading, cleanup and the debug panel. The class overrides OnClickedBackKey so the back key
/// closes overlays before it leaves the scene.
/// </summary>
public class Scene030Competition : MBSceneUIState
{
	/// <summary>
	/// When true, ReceiveServerInfo does not open the match popup and SetEstimatedTime ignores
	/// updates. SetReconnect sets it and OnClickedGameStart clears it.
	/// </summary>
	public bool IsReConnect
	{
		get
		{
			return this.m_bReconnect;
		}
		set
		{
			this.m_bReconnect = value;
		}
	}

	/// <summary>
	/// Reads bConnect, which SetTcpConnectView(true) sets and SetTcpConnectView(false) clears.
	/// While it holds, OnClickedBackKey will not leave the scene.
	/// </summary>
	public bool IsConnecting
	{
		get
		{
			return this.bConnect;
		}
	}

	/// <summary>
	/// Binds the global start items to the slot widgets by position and restores the saved choice.
	/// A slot with no matching global entry keeps its old content. The saved id is restored only
	/// when a slot has that id and CheckBuyItem passes. In that case the item's price goes into the
	/// manager under its currency. Otherwise the selection becomes 0, but the saved value itself is
	/// not overwritten here.
	/// </summary>
	private void SetStartItem()
	{
		for (int i = 0; i < this.m_listStartItem.Count; i++)
		{
			if (i < MBGlobal.Instance().m_listStartItem.Count)
			{
				MBShopItem item = MBGlobal.Instance().m_listStartItem[i];
				this.m_listStartItem[i].Init();
				this.m_listStartItem[i].SetItem(item);
				this.m_listStartItem[i].SetPrice();
			}
		}
		// Saved start-item id. 0 means nothing was chosen, and then the loop below is skipped and
		// the label keeps the default text.
		int num = FMStartItemManager.Instance().LoadStartItemCom();
		string text = MBText.waiting_room_randombuff_choice;
		FMStartItemManager.Instance().ClearConRuby();
		if (num != 0)
		{
			for (int j = 0; j < this.m_listStartItem.Count; j++)
			{
				if (num == this.m_listStartItem[j].GetItemId())
				{
					if (this.m_listStartItem[j].CheckBuyItem())
					{
						text = this.m_listStartItem[j].GetItemInfo();
						// The price is read as a double and truncated to int. Only GOLD and
						// DIAMOND prices are stored. For any other price type neither field is
						// set, but RefreshConRuby still runs.
						MB_SHOP_TYPE_PRICE priceType = this.m_listStartItem[j].GetPriceType();
						double price = (double)this.m_listStartItem[j].GetPrice();
						if (priceType == MB_SHOP_TYPE_PRICE.GOLD)
						{
							FMStartItemManager.Instance().m_nItemPriceCon = (int)price;
						}
						else if (priceType == MB_SHOP_TYPE_PRICE.DIAMOND)
						{
							FMStartItemManager.Instance().m_nItemPriceRuby = (int)price;
						}
						FMStartItemManager.Instance().RefreshConRuby();
						FMStartItemManager.Instance().m_nSelectItemCom = num;
					}
					else
					{
						FMStartItemManager.Instance().m_nSelectItemCom = 0;
					}
					// Stops at the first slot with the saved id, so if two slots share an id, only
					// the earlier one counts.
					break;
				}
			}
		}
		this.m_labelReadyItemInfo.text = text;
	}

	protected override void Start()
	{
		MBTopInfomation.Instance.MoveContentsScene(true);
		// Draws the screen at once from the design data already held, so it is filled before any
		// network reply. RefreshCompetition below draws it again afterwards.
		this.SetData(true);
		// The design is fetched again on each entry and the screen redrawn, so the tickets and the
		// record are those after the last match.
		base.StartCoroutine(this.RefreshCompetition());
		// The music is restarted only when another track is playing, so coming back to this screen
		// does not restart the menu music.
		if (MBSoundManager.Instance().CurPlayBGMSoundName != "BGM_main_menu")
		{
			MBSoundManager.Instance().PlayBGMInitailSound("BGM_main_menu", 0.4f);
		}
		// Checking m_GuidePopup keeps a second guide from stacking. OnClickedGuide uses the same
		// field.
		if (FMCompetitionGuide.IsPossibleOpen() && this.m_GuidePopup == null)
		{
			this.m_GuidePopup = MBUIStateManager.Instance.PushPopupCompetitionGuide(true);
		}
		// After 0.3 seconds, if the trophy scroll view has a SpringPanel, that panel is pointed at
		// x = 50 and enabled, so the list springs to that offset. Without a SpringPanel nothing
		// happens.
		MBGlobal.Instance().DelayFunc(0.3f, delegate()
		{
			if (this.m_gridTrophyItem.ScrollView.GetComponent<SpringPanel>() != null)
			{
				this.m_gridTrophyItem.ScrollView.GetComponent<SpringPanel>().target = new Vector3(50f, 0f, 0f);
				this.m_gridTrophyItem.ScrollView.GetComponent<SpringPanel>().enabled = true;
			}
		});
		// Runs after SetData, so the ready-item label is set last and shows the restored start
		// item.
		this.SetStartItem();
	}

	/// <summary>
	/// Clears the start-item price whenever the scene is disabled. The top bar is moved back only
	/// when the exit came through the back key, since m_bUseBackKey is set only there. The main
	/// menu's ranking object and lobby are turned on again if that scene can be found.
	/// </summary>
	private void OnDisable()
	{
		Debug.Log1("exit WaitRooom");
		FMStartItemManager.Instance().ClearConRuby();
		if (this.m_bUseBackKey)
		{
			MBTopInfomation.Instance.MoveContentsScene(false);
		}
		Scene010MainMenu scene010MainMenu = MBUtil.GetScene010MainMenu();
		if (scene010MainMenu != null)
		{
			scene010MainMenu.RankingObj.SetActive(true);
			scene010MainMenu.EnableLobby();
		}
	}

	/// <summary>
	/// Works as a toggle over the start-item slots. Example: tapping an unchecked item hides every
	/// check, checks that one, stores its price and id, and saves it. Tapping the checked item
	/// again hides every check, sets the selection to 0 and saves 0. An id of 0 only resets the
	/// label and saves nothing.
	/// </summary>
	public void OnclickedStartItem(int _itemId)
	{
		string text = MBText.waiting_room_randombuff_choice;
		if (_itemId != 0)
		{
			bool flag = false;
			int num = 0;
			for (int i = 0; i < this.m_listStartItem.Count; i++)
			{
				int itemId = this.m_listStartItem[i].GetItemId();
				if (itemId == _itemId)
				{
					// Read before the next loop hides all checks, so it holds the item's state
					// from before this tap.
					flag = this.m_listStartItem[i].GetCheckItem();
					num = i;
					break;
				}
			}
			for (int j = 0; j < this.m_listStartItem.Count; j++)
			{
				this.m_listStartItem[j].SetCheckVisible(false);
			}
			// Clears the stored price before any new one is set, both on select and on deselect.
			FMStartItemManager.Instance().ClearConRuby();
			if (!flag)
			{
				if (this.m_listStartItem.Count > num && this.m_listStartItem[num] != null)
				{
					this.m_listStartItem[num].SetCheckVisible(true);
					text = this.m_listStartItem[num].GetItemInfo();
					MB_SHOP_TYPE_PRICE priceType = this.m_listStartItem[num].GetPriceType();
					double price = (double)this.m_listStartItem[num].GetPrice();
					if (priceType == MB_SHOP_TYPE_PRICE.GOLD)
					{
						FMStartItemManager.Instance().m_nItemPriceCon = (int)price;
					}
					else if (priceType == MB_SHOP_TYPE_PRICE.DIAMOND)
					{
						FMStartItemManager.Instance().m_nItemPriceRuby = (int)price;
					}
					FMStartItemManager.Instance().m_nSelectItemCom = this.m_listStartItem[num].GetItemId();
					FMStartItemManager.Instance().RefreshConRuby();
				}
			}
			else
			{
				FMStartItemManager.Instance().m_nSelectItemCom = 0;
			}
			// Saves in both the select and deselect cases, so the next SetStartItem restores
			// whatever is chosen now.
			FMStartItemManager.Instance().SaveStartItemCom();
		}
		this.m_labelReadyItemInfo.text = text;
	}

	private void OnDestroy()
	{
	}

	/// <summary>
	/// First clears any debug cheat data set through OnGUI, then picks a layout band by
	/// MBCameraScale.AspectRatio. The bands are &gt;= 0.75, [0.66, 0.75), [0.62, 0.63), (0.47, 0.5]
	/// and &lt;= 0.47. A value in a gap, such as 0.5625 or 0.6, matches no band: flag stays false,
	/// the widgets keep their scene positions and nothing is re-anchored.
	/// </summary>
	private void OnEnable()
	{
		MBGamePlayManager.Instance().IsCheatOn = false;
		MBGlobal.Instance().cheatbyte_data = null;
		// The wide background is hidden here and shown again only by the two widest bands.
		this.m_objWideBg.SetActive(false);
		bool flag = false;
		Debug.Log(string.Format("### 해상도: {0} : {1}", MBCameraScale.AspectRatio, 0.5625f));
		if (MBCameraScale.AspectRatio >= 0.75f)
		{
			this.m_wgTrophyShop.transform.localPosition = new Vector3(-300f, 230f, 0f);
			MBWidgetUtil.SetDimensionSize(this.m_wgTrophyShop.gameObject, 1320, 645);
			this.m_wgMyInfomation.transform.localPosition = new Vector3(646f, 0f, 0f);
			MBWidgetUtil.SetDimensionSize(this.m_wgMyInfomation.gameObject, 570, 1100);
			this.m_wgOpenTime.transform.localPosition = new Vector3(-617f, -290f, 0f);
			MBWidgetUtil.SetDimensionSize(this.m_wgOpenTime.gameObject, 620, 336);
			this.m_wgReadyItem.transform.localPosition = new Vector3(17f, -290f, 0f);
			MBWidgetUtil.SetDimensionSize(this.m_wgReadyItem.gameObject, 620, 336);
			this.m_objNormalStart.GetComponent<UIAnchor>().pixelOffset = new Vector2(0f, 140f);
			this.m_objDisableStart.GetComponent<UIAnchor>().pixelOffset = new Vector2(0f, 140f);
			this.m_objFreeStart.GetComponent<UIAnchor>().pixelOffset = new Vector2(0f, 140f);
			// SetAnchor(null) takes the widget off its anchor, so the fixed local position set
			// next stays in place.
			this.m_objWinStreak.GetComponent<UIWidget>().SetAnchor(null);
			this.m_objWinStreak.transform.localPosition = new Vector3(0f, -205f, 0f);
			this.m_lbNotice.GetComponent<UIWidget>().SetAnchor(null);
			this.m_lbNotice.transform.localPosition = new Vector3(0f, -250f, 0f);
			this.m_objWideBg.SetActive(true);
			this.m_objWideBg.transform.localPosition = new Vector3(0f, -640f, 0f);
			this.m_obj_3_2.SetActive(false);
			this.m_obj_4_3.SetActive(true);
			flag = true;
		}
		else if (MBCameraScale.AspectRatio >= 0.66f && MBCameraScale.AspectRatio < 0.75f)
		{
			this.m_wgTrophyShop.transform.localPosition = new Vector3(-300f, 185f, 0f);
			this.m_wgMyInfomation.transform.localPosition = new Vector3(646f, 0f, 0f);
			this.m_wgOpenTime.transform.localPosition = new Vector3(-617f, -310f, 0f);
			this.m_wgReadyItem.transform.localPosition = new Vector3(17f, -310f, 0f);
			this.m_objWideBg.SetActive(true);
			this.m_objWideBg.transform.localPosition = new Vector3(0f, -630f, 0f);
			this.m_obj_3_2.SetActive(true);
			this.m_obj_4_3.SetActive(true);
			flag = true;
		}
		else if (MBCameraScale.AspectRatio >= 0.62f && MBCameraScale.AspectRatio < 0.63f)
		{
			this.m_wgTrophyShop.transform.localPosition = new Vector3(-300f, 140f, 0f);
			this.m_wgMyInfomation.transform.localPosition = new Vector3(646f, -40f, 0f);
			this.m_wgOpenTime.transform.localPosition = new Vector3(-617f, -350f, 0f);
			this.m_wgReadyItem.transform.localPosition = new Vector3(17f, -350f, 0f);
			flag = true;
		}
		else if (MBCameraScale.AspectRatio > 0.47f && MBCameraScale.AspectRatio <= 0.5f)
		{
			this.m_wgTrophyShop.SetDimensions(1502, 620);
			this.m_wgTrophyShop.transform.localPosition = new Vector3(-306f, 105f, 0f);
			this.m_wgMyInfomation.SetDimensions(570, 930);
			this.m_wgMyInfomation.transform.localPosition = new Vector3(743f, -70f, 0f);
			this.m_wgOpenTime.SetDimensions(696, 306);
			this.m_wgOpenTime.transform.localPosition = new Vector3(-674f, -380f, 0f);
			this.m_wgReadyItem.SetDimensions(696, 306);
			this.m_wgReadyItem.transform.localPosition = new Vector3(55f, -380f, 0f);
			flag = true;
		}
		else if (MBCameraScale.AspectRatio <= 0.47f)
		{
			this.m_wgTrophyShop.SetDimensions(1600, 620);
			this.m_wgTrophyShop.transform.localPosition = new Vector3(-305f, 105f, 0f);
			this.m_wgMyInfomation.SetDimensions(570, 930);
			this.m_wgMyInfomation.transform.localPosition = new Vector3(787f, -70f, 0f);
			this.m_wgOpenTime.SetDimensions(740, 306);
			this.m_wgOpenTime.transform.localPosition = new Vector3(-696f, -380f, 0f);
			this.m_wgReadyItem.SetDimensions(740, 306);
			this.m_wgReadyItem.transform.localPosition = new Vector3(77f, -380f, 0f);
			flag = true;
		}
		// Turning the widgets off and on, and enabling the anchors, makes them work out their
		// layout again from the positions and sizes just set.
		if (flag)
		{
			this.m_wgTrophyShop.gameObject.SetActive(false);
			this.m_wgMyInfomation.gameObject.SetActive(false);
			this.m_wgOpenTime.gameObject.SetActive(false);
			this.m_wgReadyItem.gameObject.SetActive(false);
			this.m_wgTrophyShop.gameObject.SetActive(true);
			this.m_wgMyInfomation.gameObject.SetActive(true);
			this.m_wgOpenTime.gameObject.SetActive(true);
			this.m_wgReadyItem.gameObject.SetActive(true);
			this.m_objNormalStart.GetComponent<UIAnchor>().enabled = true;
			this.m_objDisableStart.GetComponent<UIAnchor>().enabled = true;
			this.m_objFreeStart.GetComponent<UIAnchor>().enabled = true;
			for (int i = 0; i < this.m_listAnchor.Count; i++)
			{
				// This threshold is 0.74, not 0.75. For example, a ratio of 0.745 gets the [0.66,
				// 0.75) layout and also these offsets for the anchors named line1 and line2.
				if (MBCameraScale.AspectRatio >= 0.74f)
				{
					if (this.m_listAnchor[i].name == "line1")
					{
						this.m_listAnchor[i].relativeOffset.y = 0.2555f;
					}
					if (this.m_listAnchor[i].name == "line2")
					{
						this.m_listAnchor[i].relativeOffset.y = -0.078f;
					}
				}
				this.m_listAnchor[i].gameObject.SetActive(false);
				this.m_listAnchor[i].enabled = true;
				this.m_listAnchor[i].gameObject.SetActive(true);
			}
			// The trophy list is moved back to its start after the resize, so it does not keep a
			// scroll offset from the old size.
			this.m_gridTrophyItem.ScrollView.ResetPosition();
		}
		MBTopInfomation.Instance.SetBackButton(true);
	}

	/// <summary>
	/// Handles the back key in order of precedence. After ReceiveGameStart has set m_bConnected,
	/// the key does nothing. Otherwise the Top 100 panel, then the buy-ticket layer, then the
	/// win-streak layer is closed, each on its own press. While the match popup is connecting the
	/// key does nothing. Only after all of these does the scene close its TCP connection and go
	/// back.
	/// </summary>
	public override void OnClickedBackKey()
	{
		if (this.m_bConnected)
		{
			return;
		}
		// Set before the overlay checks, so even a press that only closes an overlay marks the
		// exit as back-key driven for OnDisable.
		this.m_bUseBackKey = true;
		if (this.m_goTop100.activeInHierarchy)
		{
			this.m_goTop100.SetActive(false);
			return;
		}
		if (this.m_layerBuyTicket != null && this.m_layerBuyTicket.gameObject.activeInHierarchy)
		{
			this.m_layerBuyTicket.CloseStart();
			return;
		}
		if (this.m_layerWinStreak != null && this.m_layerWinStreak.gameObject.activeInHierarchy)
		{
			this.m_layerWinStreak.CloseStart();
			return;
		}
		if (this.IsConnecting)
		{
			return;
		}
		base.OnClickedBackKey();
		// A live TCP connection is reset and dropped before leaving. Pending time checks are
		// removed in every case.
		if (MBNetworkTcpManager.Instance().IsConnected())
		{
			MBNetworkTcpManager.Instance().Init();
			MBNetworkTcpManager.Instance().Disconnect();
		}
		MBNetworkTcpManager.Instance().RemoveAllTimeCheck();
		// When there is no earlier scene to pop back to, the main menu is loaded directly.
		if (!MBSceneManager.Instance().PopScene(null))
		{
			MBSceneManager.Instance().ChangeScene(MB_SCENE._010_MAIN_MENU, null);
			MBGlobal.Instance().m_MainFrame.SetBackTouch(false);
		}
	}

	/// <summary>
	/// Puts the info panel in a blank "no games" state while the ranking loads. The blue is the
	/// same one OnMyInfomation uses for a player with no games.
	/// </summary>
	public void SetNullData()
	{
		this.m_lbNickName.text = string.Empty;
		MBUtil.SetTextMultiLabel(this.m_lbCompetitionPercentage, string.Empty);
		this.m_lbCompetitionPoint.text = MBText.competition_play_none;
		MBWidgetUtil.SetColor(this.m_lbCompetitionPoint.gameObject, new Color(0.32156864f, 0.61960787f, 0.87058824f));
		this.m_lbCompetitionPoint.effectStyle = UILabel.Effect.None;
		this.m_lbCompetitionWinLose.text = MBText.competition_play_none;
		MBWidgetUtil.SetColor(this.m_lbCompetitionWinLose.gameObject, new Color(0.32156864f, 0.61960787f, 0.87058824f));
		this.m_lbCompetitionWinLose.effectStyle = UILabel.Effect.None;
		this.m_lbCompetitionWinRate.text = "0%";
	}

	public void SetData(bool bRefreshCompPacket = true)
	{
		if (bRefreshCompPacket)
		{
			this.SetNullData();
			// Runs on its own timeline. The record labels stay in the SetNullData state until the
			// ranking reply arrives.
			base.StartCoroutine(this.OnMyInfomation());
			this.m_gridOpenTime.RemoveAll();
			// Ends up holding the latest end timestamp over all open-time slots. The open check
			// below uses it.
			double num = 0.0;
			if (MBDesignData.m_CompetitionDesign.open_time != null && MBDesignData.m_CompetitionDesign.open_time.Count > 0)
			{
				int num2 = 0;
				// After the loop this is the idx of the last active slot in dictionary order, or
				// -1 if none is active. When open_time is null or empty, the old value and the
				// m_objTimeOn state are kept.
				this.m_nOpenIdx = -1;
				foreach (KeyValuePair<int, CompetitionDesign.OpenTime> keyValuePair in MBDesignData.m_CompetitionDesign.open_time)
				{
					if (keyValuePair.Value.is_active)
					{
						this.m_nOpenIdx = keyValuePair.Value.idx;
					}
					// Adds one grid element per slot. OnElementUpdateGridOpenTime maps an element
					// index back to a slot by walking the dictionary in the same order.
					this.m_gridOpenTime.InsertObject(num2++, 0, true, 0f);
					if (num < keyValuePair.Value.stmp_endtime)
					{
						num = keyValuePair.Value.stmp_endtime;
					}
				}
				this.m_objTimeOn.SetActive(this.m_nOpenIdx != -1);
			}
			this.m_gridOpenTime.OnElementUpdate = new MBGridOptimized.ElementUpdateDelegate(this.OnElementUpdateGridOpenTime);
			this.m_gridOpenTime.ScrollView.ResetPosition();
			// Scrolling is on only with more than 3 slots, and the context object shows only with
			// 2 or fewer. With exactly 3 slots there is no scrolling and no context object.
			this.m_gridOpenTime.ScrollView.enabled = (this.m_gridOpenTime.Elements.Count > 3);
			this.m_objContext.gameObject.SetActive(this.m_gridOpenTime.Elements.Count <= 2);
			// The next streak target, capped at Count - 1. Example: win_streak 4 with 3 reward
			// entries gives 5, capped to 2. The label changes only if some key equals that number,
			// and its text uses win_streak + 1 whatever the cap.
			int num3 = MBDesignData.m_CompetitionDesign.win_streak + 1;
			if (MBDesignData.m_CompetitionDesign.win_streak_reward != null)
			{
				if (num3 >= MBDesignData.m_CompetitionDesign.win_streak_reward.Count)
				{
					num3 = MBDesignData.m_CompetitionDesign.win_streak_reward.Count - 1;
				}
				using (Dictionary<int, CompetitionDesign.WinStreakReward>.Enumerator enumerator2 = MBDesignData.m_CompetitionDesign.win_streak_reward.GetEnumerator())
				{
					while (enumerator2.MoveNext())
					{
						if (num3 == enumerator2.Current.Key)
						{
							string text = MBText.competition_winning_streak1_text1;
							if (MBDesignData.m_CompetitionDesign.win_streak >= 1)
							{
								text = string.Format(MBText.competition_winning_streak2_text1, MBDesignData.m_CompetitionDesign.win_streak + 1);
							}
							MBUtil.SetTextMultiLabel(this.m_lbWinStreakReward, text);
							break;
						}
					}
				}
			}
			bool flag = false;
			this.isTodayGameDone = false;
			// Open only when open_remain_timestamp is exactly 0 and the latest end time is still
			// after now. A past end time marks today as done. A nonzero open_remain_timestamp
			// means not open and not done, so the screen waits for the opening.
			if (MBDesignData.m_CompetitionDesign.open_remain_timestamp == 0.0)
			{
				long num4 = MBUtil.UnixTimeNow();
				if (num > (double)num4)
				{
					flag = true;
				}
				else
				{
					this.isTodayGameDone = true;
				}
			}
			// With no active slot the competition counts as closed, even before the last end time.
			if (flag && this.m_nOpenIdx == -1)
			{
				flag = false;
			}
			// Written back into the shared design data, so other code reading is_open sees this
			// result.
			MBDesignData.m_CompetitionDesign.is_open = flag;
			if (flag)
			{
				// A ticket cost of 0 shows the free start button, otherwise the priced one with
				// its cost.
				if (MBDesignData.m_CompetitionDesign.game_use_ticket == 0)
				{
					this.m_objNormalStart.SetActive(false);
					this.m_objFreeStart.SetActive(true);
					this.m_objDisableStart.SetActive(false);
				}
				else
				{
					this.m_objNormalStart.SetActive(true);
					this.m_objFreeStart.SetActive(false);
					this.m_objDisableStart.SetActive(false);
					this.m_lbUseTicketCnt.text = string.Format(MBText.competition_enter_actionpoint, MBDesignData.m_CompetitionDesign.game_use_ticket);
				}
				// Exactly one of the two remaining times is nonzero, chosen by is_open.
				// OpenAndCloseTimer reads them to know which countdown to run.
				this.m_dRemainOpenTime = 0.0;
				this.m_dRemainCloseTime = MBDesignData.m_CompetitionDesign.close_remain_timestamp;
			}
			else
			{
				this.m_objNormalStart.SetActive(false);
				this.m_objFreeStart.SetActive(false);
				this.m_objDisableStart.SetActive(true);
				this.m_objDisableStart_Free.SetActive(MBDesignData.m_CompetitionDesign.game_use_ticket == 0);
				this.m_objDisableStart_Price.SetActive(MBDesignData.m_CompetitionDesign.game_use_ticket != 0);
				this.m_dRemainOpenTime = MBDesignData.m_CompetitionDesign.open_remain_timestamp;
				this.m_dRemainCloseTime = 0.0;
			}
			this.m_objRemainTime.SetActive(!this.isTodayGameDone);
			// A timer is started only when none is running. The timer sets its field back to null
			// when it finishes.
			if (!this.isTodayGameDone && this.m_coOpenAndCloseTimer == null)
			{
				this.m_coOpenAndCloseTimer = base.StartCoroutine(this.OpenAndCloseTimer());
			}
		}
		this.m_gridTrophyItem.RemoveAll();
		this.listTrophyShopItem = MBGlobal.Instance().GetShopItemList(MB_SHOP_TYPE_ITEM.TROPHY);
		List<FMPackageItemHistory> m_listItemHistory = MBGlobal.Instance().mListShopTrophyHistory;
		// Items whose history shows the buy limit reached go after items still buyable. Within
		// each group the order is nOrder ascending, and an item with no history counts as buyable.
		// Example: A (order 1, limit 1, bought 1) and B (order 2, no history) sort as B, A.
		this.listTrophyShopItem.Sort(delegate(MBShopItem x, MBShopItem y)
		{
			if (x != null && y != null)
			{
				// Each comparison searches the history list from the start.
				FMPackageItemHistory fmpackageItemHistory = m_listItemHistory.Find((FMPackageItemHistory a) => a.nID == x.nID);
				FMPackageItemHistory fmpackageItemHistory2 = m_listItemHistory.Find((FMPackageItemHistory a) => a.nID == y.nID);
				if (fmpackageItemHistory != null && fmpackageItemHistory2 != null)
				{
					if (x.nBuyLimitCoutn <= fmpackageItemHistory.nBuyCnt && y.nBuyLimitCoutn > fmpackageItemHistory2.nBuyCnt)
					{
						return 1;
					}
					if (x.nBuyLimitCoutn > fmpackageItemHistory.nBuyCnt && y.nBuyLimitCoutn <= fmpackageItemHistory2.nBuyCnt)
					{
						return -1;
					}
					if (x.nOrder > y.nOrder)
					{
						return 1;
					}
					if (x.nOrder >= y.nOrder)
					{
						return 0;
					}
					return -1;
				}
				else if (fmpackageItemHistory != null && fmpackageItemHistory2 == null)
				{
					if (x.nBuyLimitCoutn <= fmpackageItemHistory.nBuyCnt)
					{
						return 1;
					}
					if (x.nOrder > y.nOrder)
					{
						return 1;
					}
					if (x.nOrder >= y.nOrder)
					{
						return 0;
					}
					return -1;
				}
				else if (fmpackageItemHistory == null && fmpackageItemHistory2 != null)
				{
					if (y.nBuyLimitCoutn <= fmpackageItemHistory2.nBuyCnt)
					{
						return -1;
					}
					if (x.nOrder > y.nOrder)
					{
						return 1;
					}
					if (x.nOrder >= y.nOrder)
					{
						return 0;
					}
					return -1;
				}
				else
				{
					if (x.nOrder > y.nOrder)
					{
						return 1;
					}
					if (x.nOrder >= y.nOrder)
					{
						return 0;
					}
					return -1;
				}
			}
			else
			{
				return 0;
			}
		});
		// The most items shown as fixed buttons instead of a scroll list: 3, or 4 at an aspect
		// ratio of 0.5 or less.
		int num5 = 3;
		if (MBCameraScale.AspectRatio <= 0.5f)
		{
			num5 = 4;
		}
		Debug.Log(string.Format("#### Ratio:{0} StaticCount:{1}", MBCameraScale.AspectRatio, num5));
		if (this.listTrophyShopItem != null && this.listTrophyShopItem.Count > 0)
		{
			if (this.listTrophyShopItem.Count <= num5)
			{
				this.m_objTrophyScrollView.SetActive(false);
				this.m_gridTrophyItem.RemoveAll();
				this.m_objTrophyButtons.SetActive(true);
				for (int i = 0; i < this.m_listTrophyItemObject.Count; i++)
				{
					this.m_listTrophyItemObject[i].gameObject.SetActive(false);
				}
				for (int j = 0; j < this.listTrophyShopItem.Count; j++)
				{
					if (this.m_listTrophyItemObject.Count > j)
					{
						this.m_listTrophyItemObject[j].gameObject.SetActive(true);
						this.m_listTrophyItemObject[j].SetData(this.listTrophyShopItem[j]);
					}
				}
				// Fixed button positions: 1 item centred, 2 at ±185, 3 at -370/0/370. The last
				// case, 4 items at ±165 and ±495, can only come up when the cap is 4.
				if (this.listTrophyShopItem.Count == 2)
				{
					this.m_listTrophyItemObject[0].transform.localPosition = new Vector3(-185f, 0f, 0f);
					this.m_listTrophyItemObject[1].transform.localPosition = new Vector3(185f, 0f, 0f);
				}
				else if (this.listTrophyShopItem.Count == 1)
				{
					this.m_listTrophyItemObject[0].transform.localPosition = new Vector3(0f, 0f, 0f);
				}
				else if (this.listTrophyShopItem.Count == 3)
				{
					this.m_listTrophyItemObject[0].transform.localPosition = new Vector3(-370f, 0f, 0f);
					this.m_listTrophyItemObject[1].transform.localPosition = new Vector3(0f, 0f, 0f);
					this.m_listTrophyItemObject[2].transform.localPosition = new Vector3(370f, 0f, 0f);
				}
				else
				{
					this.m_listTrophyItemObject[0].transform.localPosition = new Vector3(-495f, 0f, 0f);
					this.m_listTrophyItemObject[1].transform.localPosition = new Vector3(-165f, 0f, 0f);
					this.m_listTrophyItemObject[2].transform.localPosition = new Vector3(165f, 0f, 0f);
					this.m_listTrophyItemObject[3].transform.localPosition = new Vector3(495f, 0f, 0f);
				}
			}
			else
			{
				// With more items than the cap, the scroll grid is used. Its elements are filled
				// through OnElementUpdateGridTrophyShop by index into the sorted list.
				this.m_objTrophyScrollView.SetActive(true);
				this.m_objTrophyButtons.SetActive(false);
				for (int k = 0; k < this.listTrophyShopItem.Count; k++)
				{
					this.m_gridTrophyItem.InsertObject(k, 0, true, 0f);
				}
				this.m_gridTrophyItem.resetPosAll();
				this.m_gridTrophyItem.ScrollView.enabled = (this.listTrophyShopItem.Count >= num5);
				this.m_gridTrophyItem.OnElementUpdate = new MBGridOptimized.ElementUpdateDelegate(this.OnElementUpdateGridTrophyShop);
			}
		}
		MBUtil.SetTextLabel(this.m_lbNotice.gameObject, string.Format(MBText.competition_shop_text, MBGlobal.Instance().m_strTrophyShopRefreshUi));
		// A shop refresh timer is started only when none is running.
		if (this.m_coTrophyShopTimer == null)
		{
			this.m_coTrophyShopTimer = base.StartCoroutine(this.TrophyShopTimer());
		}
	}

	/// <summary>
	/// Closes the match popup and fetches the design again. RefreshCompetition then redraws the
	/// screen.
	/// </summary>
	public void RecvTCP_Error()
	{
		this.SetTcpConnectView(false);
		base.StartCoroutine(this.RefreshCompetition());
	}

	/// <summary>
	/// Asks for the design only when the cool-time manager has no COMPETITION entry yet, and adds
	/// one before asking. SetData runs in either case, using whatever design data is held.
	/// </summary>
	private IEnumerator RefreshCompetition()
	{
		if (!FMNetworkCoolManager.Instance().IsSameItem(FM_COOLTIME_TYPE.COMPETITION))
		{
			FMNetworkCoolManager.Instance().AddCoolTime(FM_COOLTIME_TYPE.COMPETITION);
			yield return base.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncCompetitionDesign(null));
		}
		this.SetData(true);
		yield break;
	}

	/// <summary>
	/// With no refresh pending, it clears its own field and ends. Otherwise it checks once per
	/// real-time second until the cooldown reaches 0, waits one more scaled second, then fetches
	/// the design (if the cool time allows) and the trophy shop info.
	/// </summary>
	private IEnumerator TrophyShopTimer()
	{
		if (this.GetRefreshCooltime() <= 0)
		{
			this.m_coTrophyShopTimer = null;
		}
		else
		{
			while (this.GetRefreshCooltime() > 0)
			{
				yield return new WaitForSecondsRealtime(1f);
			}
			yield return new WaitForSeconds(1f);
			NetResponse shopResult = new NetResponse();
			// Only a successful shop reply clears the field and calls SetData, which then starts
			// the next timer. After a failed reply the field stays set, so SetData starts no new
			// timer until a resume in OnApplicationPause clears it.
			shopResult.onDone = delegate(NetResponse obj)
			{
				if (obj.isSuccess())
				{
					this.m_coTrophyShopTimer = null;
					this.SetData(true);
				}
			};
			if (!FMNetworkCoolManager.Instance().IsSameItem(FM_COOLTIME_TYPE.COMPETITION))
			{
				FMNetworkCoolManager.Instance().AddCoolTime(FM_COOLTIME_TYPE.COMPETITION);
				yield return base.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncCompetitionDesign(null));
			}
			yield return base.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncShopInfo(MB_SHOP_POSITION.TROPHY_SHOP, shopResult, false));
		}
		yield break;
	}

	/// <summary>
	/// Remaining seconds = refresh time minus seconds since the shop data arrived, never below 0,
	/// with the fraction dropped. Example: refresh 600, received 100.4 s ago, gives 499.6, so 499.
	/// A refresh time of 0 means none is scheduled.
	/// </summary>
	private int GetRefreshCooltime()
	{
		if (MBGlobal.Instance().m_dTrophyShopRefreshTime == 0.0)
		{
			return 0;
		}
		TimeSpan timeSpan = MBUtil.ToDateTimeFromNow() - MBGlobal.Instance().m_dTrophyShopRecvTime;
		return (int)Mathf.Max(0f, (float)(MBGlobal.Instance().m_dTrophyShopRefreshTime - timeSpan.TotalSeconds));
	}

	/// <summary>
	/// Runs two phases. First it counts the opening down and updates the disabled-button label each
	/// second. Then it waits out the closing time silently. When nothing is pending it hides the
	/// remaining-time object and ends.
	/// </summary>
	private IEnumerator OpenAndCloseTimer()
	{
		if (this.GetOpenCooltime() <= 0 && this.GetCloseCooltime() <= 0)
		{
			this.m_objRemainTime.SetActive(false);
			this.m_coOpenAndCloseTimer = null;
			yield break;
		}
		while (this.GetOpenCooltime() > 0)
		{
			this.m_lbDisableTime.text = this.GetCooltimeString();
			yield return new WaitForSecondsRealtime(1f);
		}
		while (this.GetCloseCooltime() > 0)
		{
			yield return new WaitForSecondsRealtime(1f);
		}
		this.m_lbDisableTime.text = this.GetCooltimeString();
		if (this.GetOpenCooltime() <= 0 || this.GetCloseCooltime() <= 0)
		{
			// Waits one scaled second, fetches the design with no cool-time check, and rebuilds
			// the screen so it shows the new open or closed state.
			yield return new WaitForSeconds(1f);
			yield return base.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncCompetitionDesign(null));
			this.m_coOpenAndCloseTimer = null;
			this.SetData(true);
			yield break;
		}
		yield break;
	}

	/// <summary>
	/// The remaining time is counted from when the design data arrived. Example: close_remain 3600
	/// read 600 s ago gives 3000.
	/// </summary>
	private int GetCloseCooltime()
	{
		if (this.m_dRemainCloseTime == 0.0)
		{
			return 0;
		}
		TimeSpan timeSpan = MBUtil.ToDateTimeFromNow() - MBDesignData.m_CompetitionDesign.m_receiveTime;
		return (int)Mathf.Max(0f, (float)(this.m_dRemainCloseTime - timeSpan.TotalSeconds));
	}

	private int GetOpenCooltime()
	{
		if (this.m_dRemainOpenTime == 0.0)
		{
			return 0;
		}
		TimeSpan timeSpan = MBUtil.ToDateTimeFromNow() - MBDesignData.m_CompetitionDesign.m_receiveTime;
		return (int)Mathf.Max(0f, (float)(this.m_dRemainOpenTime - timeSpan.TotalSeconds));
	}

	/// <summary>
	/// Picks the label format by size. Example: 3725 s is 1 h 2 m and uses format 1. 125 s uses
	/// format 2 with 2 minutes. 45 s uses format 3 with 45.
	/// </summary>
	private string GetCooltimeString()
	{
		int openCooltime = this.GetOpenCooltime();
		int num = openCooltime / 3600;
		int num2 = openCooltime % 3600 / 60;
		if (openCooltime >= 3600)
		{
			return string.Format(MBText.button_recovery_time_sale1, num, num2);
		}
		if (openCooltime >= 60)
		{
			return string.Format(MBText.button_recovery_time_sale2, num2);
		}
		return string.Format(MBText.button_recovery_time_sale3, openCooltime % 60);
	}

	/// <summary>
	/// Shows the waiting indicator, asks for the player's challenge ranking, and checks each frame
	/// until LoadMyRankState is no longer 0. It then fills the record labels from the design data,
	/// redraws through UpdateUI and hides the indicator.
	/// </summary>
	private IEnumerator OnMyInfomation()
	{
		MBGlobal.Instance().m_MainFrame.PushWaiting();
		LeaderBoardForKakao.GetMyRanking(MBUserInfo.Instance, LeaderBoardForKakao.kakao_leaderboard_id_challenge);
		while (LeaderBoardForKakao.LoadMyRankState == 0)
		{
			yield return null;
		}
		this.m_lbNickName.text = MBUserInfo.Instance.strNickname;
		float winRate = 0f;
		bool isNoPlay = false;
		// Win rate. No games gives 0 %, a half-filled bar and the no-play styling. Only wins gives
		// 100 %. Otherwise it is wins / (wins + defeats) × 100, so 3 wins and 1 defeat give 75 and
		// a fill of 0.75.
		if (MBDesignData.m_CompetitionDesign.defeat == 0)
		{
			if (MBDesignData.m_CompetitionDesign.win == 0)
			{
				winRate = 0f;
				this.m_sprWinRate.fillAmount = 0.5f;
				isNoPlay = true;
			}
			else
			{
				winRate = 100f;
				this.m_sprWinRate.fillAmount = 1f;
			}
		}
		else
		{
			float num = Convert.ToSingle(MBDesignData.m_CompetitionDesign.defeat + MBDesignData.m_CompetitionDesign.win);
			winRate = Convert.ToSingle(MBDesignData.m_CompetitionDesign.win) / num * 100f;
			this.m_sprWinRate.fillAmount = winRate / 100f;
		}
		long rank = MBUserInfo.Instance.nChallengeGlobalRankingCurrent;
		string strRank = string.Empty;
		// The rank text stays empty until the leaderboard reports a total. A rank above 100 is
		// shown as a percentage: rank × 100 / total, whole number, at least 1. Example: 250 of
		// 10000 gives 2, and 50 of 100000 gives 0, raised to 1. A rank of 100 or less is shown as
		// the number itself.
		if (LeaderBoardForKakao.rankTotalCnt_Challenge > 0L)
		{
			if (rank > 100L)
			{
				int num2 = (int)(rank * 100L / LeaderBoardForKakao.rankTotalCnt_Challenge);
				if (num2 < 1)
				{
					num2 = 1;
				}
				strRank = string.Format(MBText.competition_ranking_percentage, num2);
			}
			else
			{
				strRank = string.Format(MBText.competition_ranking_top, rank);
			}
		}
		if (isNoPlay)
		{
			MBUtil.SetTextMultiLabel(this.m_lbCompetitionPercentage, string.Empty);
		}
		else
		{
			MBUtil.SetTextMultiLabel(this.m_lbCompetitionPercentage, strRank);
		}
		if (isNoPlay)
		{
			this.m_lbCompetitionPoint.text = string.Format(MBText.competition_winpoint, MBDesignData.m_CompetitionDesign.win_point);
			MBWidgetUtil.SetColor(this.m_lbCompetitionPoint.gameObject, new Color(0.32156864f, 0.61960787f, 0.87058824f));
			this.m_lbCompetitionPoint.effectStyle = UILabel.Effect.None;
			this.m_lbCompetitionWinLose.text = MBText.competition_play_none;
			MBWidgetUtil.SetColor(this.m_lbCompetitionWinLose.gameObject, new Color(0.32156864f, 0.61960787f, 0.87058824f));
			this.m_lbCompetitionWinLose.effectStyle = UILabel.Effect.None;
			this.m_lbCompetitionWinRate.text = "0%";
		}
		else
		{
			this.m_lbCompetitionPoint.text = string.Format(MBText.competition_winpoint, MBDesignData.m_CompetitionDesign.win_point);
			MBWidgetUtil.SetColor(this.m_lbCompetitionPoint.gameObject, Color.white);
			this.m_lbCompetitionPoint.effectStyle = UILabel.Effect.Outline8;
			this.m_lbCompetitionWinLose.text = string.Format(MBText.competition_win_lose, MBDesignData.m_CompetitionDesign.win, MBDesignData.m_CompetitionDesign.defeat);
			MBWidgetUtil.SetColor(this.m_lbCompetitionWinLose.gameObject, Color.white);
			this.m_lbCompetitionWinLose.effectStyle = UILabel.Effect.Outline8;
			this.m_lbCompetitionWinRate.text = string.Format(MBText.competition_percentage, winRate);
		}
		this.UpdateUI();
		MBGlobal.Instance().m_MainFrame.PopWaiting();
		yield break;
	}

	/// <summary>
	/// Works as a toggle. On opening, the panel moves to layer 10, the top menu changes, and the
	/// code waits each frame for the top-ranker list. If an earlier request already filled that
	/// list, it is used straight away.
	/// </summary>
	private IEnumerator OnTop100LeaderBoard()
	{
		if (this.m_goTop100.activeSelf)
		{
			this.m_goTop100.SetActive(false);
		}
		else
		{
			this.m_goTop100.SetActive(true);
			MBUtil.SetLayerIncludeChild(this.m_goTop100, 10);
			MBTopInfomation.Instance.TopMenuControl(false, false, 0, false, true);
			this.m_listRankInfo.Clear();
			LeaderBoardForKakao.GetTopRank(LeaderBoardForKakao.kakao_leaderboard_id_challenge);
			while (LeaderBoardForKakao.TopRankers_Challenge == null)
			{
				yield return null;
			}
			this.m_gridTop100.RemoveAll();
			this.m_gridTop100.OnElementUpdate = new MBGridOptimized.ElementUpdateDelegate(this.OnElementUpdateGridTop100);
			// The field now points at the leaderboard's own list object, so the sort below
			// reorders that shared list itself.
			this.m_listRankInfo = LeaderBoardForKakao.TopRankers_Challenge;
			this.m_listRankerPlayerID.Clear();
			if (this.m_listRankInfo != null)
			{
				// Sorts by nGlobalRankingCurrent ascending, so the best rank comes first.
				this.m_listRankInfo.Sort(delegate(MBFriendInfo x, MBFriendInfo y)
				{
					if (x != null && y != null)
					{
						if (x.nGlobalRankingCurrent == y.nGlobalRankingCurrent)
						{
							return 0;
						}
						if (x.nGlobalRankingCurrent > y.nGlobalRankingCurrent)
						{
							return 1;
						}
						return -1;
					}
					return 0;
				});
				// Each player ID gets the next free grid index, and repeated IDs after the first
				// are skipped. Example: IDs a, b, a become a to 0 and b to 1, giving two elements.
				int num = 0;
				for (int i = 0; i < this.m_listRankInfo.Count; i++)
				{
					if (!this.m_listRankerPlayerID.ContainsKey(this.m_listRankInfo[i].KakaoPlayerID))
					{
						this.m_listRankerPlayerID.Add(this.m_listRankInfo[i].KakaoPlayerID, num);
						this.m_gridTop100.InsertObject(num, 0, true, 0f);
						num++;
					}
				}
			}
			this.m_gridTop100.RefreshScrollElement();
			this.m_gridTop100.ScrollView.ResetPosition();
			if (this.m_gridTop100.Elements != null)
			{
				// Scrolling is on only when there are more than 8 rows.
				this.m_gridTop100.ScrollView.enabled = (this.m_gridTop100.Elements.Count > 8);
			}
		}
		yield break;
	}

	/// <summary>
	/// Finds the player ID whose stored grid index equals index, then the first ranker with that
	/// ID. This is the first entry after sorting, the same one the dedupe kept. Each element update
	/// scans both collections.
	/// </summary>
	public void OnElementUpdateGridTop100(int index, int type, GameObject obj)
	{
		if (this.m_listRankInfo == null)
		{
			return;
		}
		if (obj == null)
		{
			return;
		}
		if (!obj.activeSelf)
		{
			obj.SetActive(true);
		}
		ElementCompetitionRanker component = obj.GetComponent<ElementCompetitionRanker>();
		if (component == null)
		{
			return;
		}
		string text = string.Empty;
		using (Dictionary<string, int>.Enumerator enumerator = this.m_listRankerPlayerID.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				if (enumerator.Current.Value == index)
				{
					text = enumerator.Current.Key;
					break;
				}
			}
		}
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		for (int i = 0; i < this.m_listRankInfo.Count; i++)
		{
			if (this.m_listRankInfo[i].KakaoPlayerID == text)
			{
				component.SetData(this.m_listRankInfo[i].nGlobalRankingCurrent, this.m_listRankInfo[i].strNickname, this.m_listRankInfo[i].dGlobalScore.ToString(), this.m_listRankInfo[i].strChallengeWin, this.m_listRankInfo[i].strChallengeDefeat);
				break;
			}
		}
	}

	/// <summary>
	/// Walks the open-time dictionary to its index-th entry, the same order SetData used to add
	/// elements. It passes m_nOpenIdx together with the slot's idx, so the element can tell whether
	/// it is the active slot.
	/// </summary>
	public void OnElementUpdateGridOpenTime(int index, int type, GameObject obj)
	{
		if (obj == null)
		{
			return;
		}
		if (!obj.activeSelf)
		{
			obj.SetActive(true);
		}
		if (MBDesignData.m_CompetitionDesign.open_time != null)
		{
			int num = 0;
			using (Dictionary<int, CompetitionDesign.OpenTime>.Enumerator enumerator = MBDesignData.m_CompetitionDesign.open_time.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					if (num == index)
					{
						ElementCompetitionOpenTime component = obj.GetComponent<ElementCompetitionOpenTime>();
						if (component == null)
						{
							break;
						}
						component.SetData(this.m_nOpenIdx, enumerator.Current.Value.idx, enumerator.Current.Value.str_starttime, enumerator.Current.Value.str_endtime);
						break;
					}
					else
					{
						num++;
					}
				}
			}
		}
	}

	/// <summary>
	/// The index refers to the sorted listTrophyShopItem. If the list is null, it is fetched here,
	/// and that copy has not been through SetData's sort.
	/// </summary>
	public void OnElementUpdateGridTrophyShop(int index, int type, GameObject obj)
	{
		if (obj == null)
		{
			return;
		}
		ElementCompetitionTrophyItem component = obj.GetComponent<ElementCompetitionTrophyItem>();
		if (component == null)
		{
			return;
		}
		if (!obj.activeSelf)
		{
			obj.SetActive(true);
		}
		if (this.listTrophyShopItem == null)
		{
			this.listTrophyShopItem = MBGlobal.Instance().GetShopItemList(MB_SHOP_TYPE_ITEM.TROPHY);
		}
		if (this.listTrophyShopItem != null && this.listTrophyShopItem.Count > index)
		{
			component.SetData(this.listTrophyShopItem[index]);
		}
	}

	/// <summary>
	/// Closes the panel directly. Otherwise the coroutine opens and fills it.
	/// </summary>
	public void OnClickedTop100()
	{
		if (this.m_goTop100.activeSelf)
		{
			this.m_goTop100.SetActive(false);
		}
		else
		{
			base.StartCoroutine(this.OnTop100LeaderBoard());
		}
	}

	/// <summary>
	/// Same as OpenBuyTicket except for the flag passed to the popup. The popup is parented under
	/// m_objRoot. Setting transform.parent keeps the world scale, so the local scale is put back to
	/// one. The layer is kept so the back key can close it.
	/// </summary>
	public void OnClickedBuyTicket()
	{
		FMCompetitionBuyTicket fmcompetitionBuyTicket = MBUIStateManager.Instance.PushCompetitionBuyTicketPopup(false);
		if (fmcompetitionBuyTicket != null)
		{
			fmcompetitionBuyTicket.transform.parent = this.m_objRoot.transform;
			fmcompetitionBuyTicket.transform.localScale = Vector3.one;
		}
		this.m_layerBuyTicket = fmcompetitionBuyTicket;
	}

	/// <summary>
	/// Called by OnClickedGameStart when there are too few tickets.
	/// </summary>
	public void OpenBuyTicket()
	{
		FMCompetitionBuyTicket fmcompetitionBuyTicket = MBUIStateManager.Instance.PushCompetitionBuyTicketPopup(true);
		if (fmcompetitionBuyTicket != null)
		{
			fmcompetitionBuyTicket.transform.parent = this.m_objRoot.transform;
			fmcompetitionBuyTicket.transform.localScale = Vector3.one;
		}
		this.m_layerBuyTicket = fmcompetitionBuyTicket;
	}

	/// <summary>
	/// Parented and scaled the same way as the buy-ticket popup. The layer is kept for the back
	/// key.
	/// </summary>
	public void OnClickedWinStreak()
	{
		FMCompetitionWinStreake fmcompetitionWinStreake = MBUIStateManager.Instance.PushCompetitionWinStreakPopup();
		if (fmcompetitionWinStreake != null)
		{
			fmcompetitionWinStreake.transform.parent = this.m_objRoot.transform;
			fmcompetitionWinStreake.transform.localScale = Vector3.one;
		}
		this.m_layerWinStreak = fmcompetitionWinStreake;
	}

	/// <summary>
	/// Finds the item by id. The loop does not break, so the last match wins. The buy limit is
	/// checked, then whether the player can pay, and only then the confirm popup. Line breaks are
	/// removed from the name so it fits the one-line message.
	/// </summary>
	public void OnClickedBuyTrophyItem(int id)
	{
		MBShopItem item = null;
		if (this.listTrophyShopItem == null)
		{
			this.listTrophyShopItem = MBGlobal.Instance().GetShopItemList(MB_SHOP_TYPE_ITEM.TROPHY);
		}
		for (int i = 0; i < this.listTrophyShopItem.Count; i++)
		{
			if (this.listTrophyShopItem[i].nID == id)
			{
				item = this.listTrophyShopItem[i];
			}
		}
		if (item != null)
		{
			if (this.isPossibleItemBuy(item))
			{
				if (MBUtil.CheckForBuyV3(item.eTypePrice, (double)item.nPrice))
				{
					string name = item.sName.Replace("\n", string.Empty);
					MBBasicBtn2Popup mbbasicBtn2Popup = MBUIStateManager.Instance.PushPopupBasic2Btn(string.Empty, string.Format(MBText.competition_shop_buy_text, name, item.nPrice), MBText.button_Confirm, MBText.button_Cancel, true, true);
					mbbasicBtn2Popup.m_onBtn0 = delegate()
					{
						this.RequestBuyItem(item);
					};
				}
				else
				{
					MBUIStateManager.Instance.PushPopupBasic1Btn(string.Empty, MBText.competition_shop_buy_fail_text, MBText.button_Confirm, 2, 34, false, true, false);
				}
			}
			else
			{
				MBUIStateManager.Instance.PushPopupBasic1Btn(string.Empty, MBText.competition_shop_buy_fail_none, MBText.button_Confirm, 2, 34, false, true, false);
			}
		}
	}

	/// <summary>
	/// Checks the buy limit and the funds again, because they may have changed between the confirm
	/// popup and the tap.
	/// </summary>
	private void RequestBuyItem(MBShopItem shopItem)
	{
		if (this.isPossibleItemBuy(shopItem))
		{
			BuyItemResponse buyItemResponse = new BuyItemResponse();
			buyItemResponse.onDone = delegate(NetResponse result)
			{
				if (result.isSuccess())
				{
					MBSoundManager.Instance().PlayOneShot("buy_item", 1f);
					// The returned history entries for this item update the matching global
					// history entries (time and buy count), or are added when none exists. The
					// shop sort and isPossibleItemBuy both read this history.
					if (shopItem.isTrophyShopItem)
					{
						for (int i = 0; i < result.retdata["user_history"].Count; i++)
						{
							JSONNode jsonData = result.retdata["user_history"][i];
							FMPackageItemHistory fmpackageItemHistory = new FMPackageItemHistory(jsonData);
							if (fmpackageItemHistory.nID == shopItem.nID)
							{
								bool flag = false;
								for (int j = 0; j < MBGlobal.Instance().mListShopTrophyHistory.Count; j++)
								{
									if (MBGlobal.Instance().mListShopTrophyHistory[j].nID == fmpackageItemHistory.nID)
									{
										MBGlobal.Instance().mListShopTrophyHistory[j].lAddTime = fmpackageItemHistory.lAddTime;
										MBGlobal.Instance().mListShopTrophyHistory[j].nBuyCnt = fmpackageItemHistory.nBuyCnt;
										flag = true;
									}
								}
								if (!flag)
								{
									MBGlobal.Instance().mListShopTrophyHistory.Add(fmpackageItemHistory);
								}
							}
						}
						if (null != result.retdata["excute_item"] && result.retdata["excute_item"].Count > 0)
						{
							for (int k = 0; k < result.retdata["excute_item"].Count; k++)
							{
								JSONNode jsonData2 = result.retdata["excute_item"][k];
								// A send_mail of 0 adds the amount to the player's balance
								// directly. A send_mail of 1 refreshes the mail count instead.
								if (jsonData2["send_mail"].AsInt == 0)
								{
									MBUserInfo.Instance.SetAmount((MB_SHOP_TYPE_ITEM)jsonData2["item_type"].AsInt, jsonData2["item_amount"].AsDouble);
								}
								else if (jsonData2["send_mail"].AsInt == 1)
								{
									MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncTotalMailCount(null));
								}
							}
						}
					}
					this.UpdateUI();
				}
				else if (result.retcode == 1008 || result.retcode == 1307)
				{
					NetResponse shopResult = new NetResponse();
					shopResult.onDone = delegate(NetResponse obj)
					{
						this.SetData(false);
					};
					base.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncShopInfo(MB_SHOP_POSITION.TROPHY_SHOP, shopResult, false));
				}
				if (result.isSuccess())
				{
					string name = shopItem.sName.Replace("\n", string.Empty);
					MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, (!result.isSuccess()) ? string.Format(MBText.competition_shop_buy_fail_new, name) : string.Format(MBText.competition_shop_buy_success_new, name), true);
				}
			};
			if (MBUtil.CheckForBuyV3(shopItem.eTypePrice, (double)shopItem.nPrice))
			{
				MBNetworkHTTP.Instance().StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBuyItem(shopItem, buyItemResponse, null, false));
			}
			else
			{
				MBUIStateManager.Instance.PushPopupBasic1Btn(string.Empty, MBText.competition_shop_buy_fail_text, MBText.button_Confirm, 2, 34, false, true, false);
			}
		}
		else
		{
			MBUIStateManager.Instance.PushPopupBasic1Btn(string.Empty, MBText.competition_shop_buy_fail_none, MBText.button_Confirm, 2, 34, false, true, false);
		}
	}

	/// <summary>
	/// A buy type of 0 means no limit. Otherwise the count from the last matching history entry is
	/// compared with the limit. Example: limit 2, bought 2 gives false, and no history gives 0 &lt;
	/// 2, so true.
	/// </summary>
	private bool isPossibleItemBuy(MBShopItem item)
	{
		if (item == null)
		{
			return false;
		}
		List<FMPackageItemHistory> mListShopTrophyHistory = MBGlobal.Instance().mListShopTrophyHistory;
		int nBuyType = item.nBuyType;
		int nBuyLimitCoutn = item.nBuyLimitCoutn;
		int num = 0;
		if (nBuyType == 0)
		{
			return true;
		}
		for (int i = 0; i < mListShopTrophyHistory.Count; i++)
		{
			if (mListShopTrophyHistory[i].nID == item.nID)
			{
				num = mListShopTrophyHistory[i].nBuyCnt;
			}
		}
		return num < nBuyLimitCoutn;
	}

	/// <summary>
	/// Redraws the tickets and trophies, refreshes the shop elements and the active fixed buttons.
	/// It may also open the money refill prompt.
	/// </summary>
	public void UpdateUI()
	{
		this.m_lbTicket.text = string.Format(MBText.competition_actionpoint, MBDesignData.m_CompetitionDesign.challenge_ticket, MBDesignData.m_CompetitionDesign.max_ticket);
		// At or above the ticket maximum, the buy-ticket button is replaced by its disabled
		// version.
		if (MBDesignData.m_CompetitionDesign.challenge_ticket >= MBDesignData.m_CompetitionDesign.max_ticket)
		{
			this.m_goTicketBtn.SetActive(false);
			this.m_goTicketBtn_Off.SetActive(true);
		}
		else
		{
			this.m_goTicketBtn.SetActive(true);
			this.m_goTicketBtn_Off.SetActive(false);
		}
		this.m_lbTrophy.text = string.Format(MBText.competition_battlepoint, MBDesignData.m_CompetitionDesign.trophy, MBDesignData.m_CompetitionDesign.max_trophy);
		this.m_gridTrophyItem.RefreshScrollElement();
		for (int i = 0; i < this.listTrophyShopItem.Count; i++)
		{
			if (this.m_listTrophyItemObject.Count > i)
			{
				if (this.m_listTrophyItemObject[i].gameObject.activeInHierarchy)
				{
					this.m_listTrophyItemObject[i].SetData(this.listTrophyShopItem[i]);
				}
			}
		}
		// The refill prompt opens only when all of these hold: refill charges remain, money plus
		// safe money is below the basic charge amount, the tutorial is finished, and the refill
		// popup has not yet been shown. An open buy-ticket layer is closed first.
		int num = MBDesignData.refillMoneyResetData.game_money_max_charge_cnt - MBUserInfo.Instance.nGame_Money_Charge_Cnt;
		if (num > 0)
		{
			double num2 = MBDesignData.refillMoneyResetData.game_money_basic_charge_quantity;
			if (num2 > MBUserInfo.Instance.dGame_Money + MBUserInfo.Instance.dGame_Safe_Money && FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Max && !MBGlobal.Instance().bViewRefillPopup)
			{
				if (this.m_layerBuyTicket != null && this.m_layerBuyTicket.gameObject.activeInHierarchy)
				{
					this.m_layerBuyTicket.CloseStart();
				}
				MBTopInfomation.Instance.onClickedRefillMoney(false);
			}
		}
	}

	/// <summary>
	/// Sets m_bConnected, which makes the back key do nothing from now on. The ticket label shows
	/// one fewer than the design data holds. The start animation plays, and the callback runs after
	/// one second.
	/// </summary>
	public void ReceiveGameStart(Action complet)
	{
		this.m_bConnected = true;
		this.m_lbTicket.text = string.Format(MBText.competition_actionpoint, MBDesignData.m_CompetitionDesign.challenge_ticket - 1, MBDesignData.m_CompetitionDesign.max_ticket);
		this.m_objNormalStart.GetComponent<UIPlayAnimation>().animator.enabled = true;
		this.m_objNormalStart.GetComponent<UIPlayAnimation>().animator.Play("GameStart_default_ani");
		MBGlobal.Instance().DelayFunc(1f, delegate()
		{
			complet();
		});
	}

	/// <summary>
	/// Drops any existing TCP connection, then asks the room server for info. tcp_type 1 means a
	/// last game exists and 3 means no room yet. Any other value, including a missing field (which
	/// leaves 0), lets matching go ahead. A failed reply ends with the no-room popup.
	/// </summary>
	public IEnumerator ReceiveServerInfo()
	{
		if (MBNetworkTcpManager.Instance().IsConnected())
		{
			MBNetworkTcpManager.Instance().Disconnect();
		}
		MBGlobal.Instance().IsSpeed = false;
		bool bHaveLastGame = false;
		bool bNoHaveRoom = false;
		bool bFindRoomFail = false;
		bool bRetry = false;
		int nRetryCnt = 0;
		int nTcpType = 0;
		yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncRoomServerInfo(MB_TYPE_PLAY.SINGLE, Scene011MakeRoom.TYPE_PLAYER.TWO, MB_TYPE_CHANNEL.BEGINNER, new NetResponse(delegate(NetResponse result)
		{
			if (result.isSuccess())
			{
				if (result.retdata["tcp_type"] != null)
				{
					nTcpType = result.retdata["tcp_type"].AsInt;
				}
				if (nTcpType == 1)
				{
					bHaveLastGame = true;
				}
				else
				{
					bHaveLastGame = false;
				}
				if (nTcpType == 3)
				{
					bNoHaveRoom = true;
				}
				else
				{
					bNoHaveRoom = false;
				}
			}
			else
			{
				bNoHaveRoom = false;
				bFindRoomFail = true;
				Debug.LogError("ServerInfo Receive Fail");
			}
		})));
		Coroutine co_serverInfo = null;
		bool bStopCoroutine = false;
		long WebStartTime = DateTime.Now.Ticks;
		// While there is no room, a new request is sent whenever none is pending, with a
		// one-second pause after each. Each successful reply counts a retry and restarts the
		// timeout clock. Example: five replies of 3 in a row (the first plus four retries) take
		// the count to 4, which is more than 3, so the search fails.
		while (bNoHaveRoom)
		{
			if (!bRetry)
			{
				bRetry = true;
				co_serverInfo = base.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncRoomServerInfo(MB_TYPE_PLAY.SINGLE, Scene011MakeRoom.TYPE_PLAYER.TWO, MB_TYPE_CHANNEL.BEGINNER, new NetResponse(delegate(NetResponse result2)
				{
					// A reply that comes in after the timeout has stopped the request is ignored,
					// so it cannot change the flags again.
					if (!bStopCoroutine)
					{
						if (result2.isSuccess())
						{
							nTcpType = result2.retdata["tcp_type"].AsInt;
							if (nTcpType == 1)
							{
								bHaveLastGame = true;
							}
							else
							{
								bHaveLastGame = false;
							}
							if (nTcpType == 3)
							{
								bNoHaveRoom = true;
							}
							else
							{
								bNoHaveRoom = false;
							}
							nRetryCnt++;
							WebStartTime = DateTime.Now.Ticks;
							if (nRetryCnt > 3)
							{
								bFindRoomFail = true;
								bNoHaveRoom = false;
							}
							else
							{
								bRetry = false;
							}
						}
						else
						{
							bNoHaveRoom = false;
							bFindRoomFail = true;
							Debug.LogError("ServerInfo Receive Fail");
						}
					}
				})));
				if (bNoHaveRoom)
				{
					yield return new WaitForSeconds(1f);
				}
			}
			else if ((float)(DateTime.Now.Ticks - WebStartTime) > MBConst.JOINROOM_PACKEY_DELAY * 1E+07f)
			{
				bNoHaveRoom = false;
				bHaveLastGame = false;
				bFindRoomFail = true;
				if (co_serverInfo != null && !bStopCoroutine)
				{
					base.StopCoroutine(co_serverInfo);
					bStopCoroutine = true;
				}
			}
			else
			{
				yield return null;
			}
		}
		// When a last game exists, the game restarts unless the title scene is showing.
		if (bHaveLastGame)
		{
			MBGlobal.Instance().m_MainFrame.SetBackTouch(false);
			if (MBSceneManager.Instance().GetCurrentScene() != MB_SCENE._002_TITLE)
			{
				MBUtil.RestartGame();
			}
		}
		if (bFindRoomFail)
		{
			MBGlobal.Instance().m_MainFrame.SetBackTouch(false);
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_error_no_room, MBText.popup_error_no_room, 2, 34, false, false, false);
			yield break;
		}
		// Found a room. The match popup opens unless this is a reconnect. After 1.5 s the TCP
		// connection opens, unless OnApplicationPause has set bWebMatchCancel in the meantime.
		if (!bHaveLastGame && !bNoHaveRoom)
		{
			if (!this.IsReConnect)
			{
				this.SetTcpConnectView(true);
			}
			MBGlobal.Instance().DelayFunc(1.5f, delegate()
			{
				if (!this.bWebMatchCancel)
				{
					MBSoundManager.Instance().PlayOneEffect("match_start", false, null, 1f);
					MBNetworkTcpManager.Instance().Connection(0);
				}
			});
			yield break;
		}
		// The loop ends only with bNoHaveRoom false, so this point is reached only when a last
		// game was reported and no failure was flagged.
		MBGlobal.Instance().m_MainFrame.SetBackTouch(false);
		MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_error_no_room, MBText.popup_error_no_room, 2, 34, false, false, false);
		yield break;
	}

	/// <summary>
	/// Sets the connect count to 1 before each fresh search.
	/// </summary>
	public void SetRoomServerInfo()
	{
		MBGlobal.Instance().CompetitonConnectCnt = 1;
		base.StartCoroutine(this.ReceiveServerInfo());
	}

	/// <summary>
	/// Passed on only while the match popup exists and this is not a reconnect.
	/// </summary>
	public void SetEstimatedTime(int nSec)
	{
		if (this.m_comPetitionMatch != null && !this.IsReConnect)
		{
			this.m_comPetitionMatch.SetEstimatedTime(nSec);
		}
	}

	/// <summary>
	/// Runs the same room search with the reconnect flag set, so the match popup is not opened
	/// again.
	/// </summary>
	public void SetReconnect()
	{
		this.IsReConnect = true;
		base.StartCoroutine(this.ReceiveServerInfo());
	}

	/// <summary>
	/// Showing creates the match popup once, under m_objRoot, and then starts it in the Connect
	/// state. Hiding stops and closes it but keeps the reference, so the next show reuses it. Back
	/// touch follows bVisible in both cases.
	/// </summary>
	public void SetTcpConnectView(bool bVisible)
	{
		if (bVisible)
		{
			this.bConnect = true;
			if (this.m_comPetitionMatch == null)
			{
				this.m_comPetitionMatch = MBUIStateManager.Instance.PushCompetitionMatchPopup();
				if (this.m_comPetitionMatch != null)
				{
					this.m_comPetitionMatch.transform.parent = this.m_objRoot.transform;
					this.m_comPetitionMatch.transform.localScale = Vector3.one;
				}
			}
			if (this.m_comPetitionMatch != null)
			{
				this.m_comPetitionMatch.Init();
				this.m_comPetitionMatch.SetState(FMCompetitionMatch.FM_NetWorkState.Connect);
			}
		}
		else
		{
			this.bConnect = false;
			if (this.m_comPetitionMatch != null)
			{
				this.m_comPetitionMatch.StopCorutin();
				this.m_comPetitionMatch.CloseStart();
			}
			this.UpdateUI();
		}
		if (MBGlobal.Instance().m_MainFrame != null)
		{
			MBGlobal.Instance().m_MainFrame.SetBackTouch(bVisible);
		}
	}

	/// <summary>
	/// Needs at least game_use_ticket tickets, so a cost of 0 always passes. Otherwise the
	/// buy-ticket popup opens. The reconnect and cancel flags are cleared before the room search
	/// starts.
	/// </summary>
	public void OnClickedGameStart()
	{
		if (MBDesignData.m_CompetitionDesign.challenge_ticket >= MBDesignData.m_CompetitionDesign.game_use_ticket)
		{
			this.IsReConnect = false;
			this.bWebMatchCancel = false;
			MBGlobal.Instance().InitMatchingState();
			Debug.Log("Scene030Competition - GameStart!");
			MBGlobal.Instance().IsCompetition = true;
			this.SetRoomServerInfo();
			MBGlobal.Instance().IsCompetitionJoinRoom = false;
		}
		else
		{
			this.OpenBuyTicket();
		}
	}

	/// <summary>
	/// The disabled start button explains itself only after today's sessions have ended. Before
	/// opening, a tap does nothing.
	/// </summary>
	public void OnClickedGameStartOff()
	{
		if (this.isTodayGameDone)
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.competition_time_end_text, true);
		}
	}

	public void OnClickedGuide()
	{
		if (this.m_GuidePopup == null)
		{
			this.m_GuidePopup = MBUIStateManager.Instance.PushPopupCompetitionGuide(false);
		}
	}

	/// <summary>
	/// Opens the configured rules page in the in-app web view. If none is configured, a fixed page
	/// is opened.
	/// </summary>
	public void OnClickedGameRule()
	{
		if (!string.IsNullOrEmpty(Kakao3.CompetitionRuleUrl))
		{
			Kakao3.ShowInAppWebView(Kakao3.CompetitionRuleUrl);
		}
		else
		{
			Kakao3.ShowInAppWebView("https://playgame.kakao.com/fr-marble/articles/66320");
		}
	}

	/// <summary>
	/// On resume, the shop timer field is cleared and the screen rebuilt, so SetData can start a
	/// new shop timer. On pause during matching in this scene: a live TCP connection sends a
	/// cancel. Otherwise the cancel flag stops the pending delayed connect and the popup is hidden.
	/// </summary>
	private void OnApplicationPause(bool bPause)
	{
		string message = string.Format("#### Scene030Competition - OnApplicationPause - " + bPause.ToString(), new object[0]);
		Debug.Log(message);
		if (!bPause)
		{
			this.m_coTrophyShopTimer = null;
			this.SetData(true);
		}
		else if (this.m_comPetitionMatch != null && this.m_comPetitionMatch.gameObject.activeInHierarchy && MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._030_COMPETITION)
		{
			if (MBNetworkTcpManager.Instance().IsConnected())
			{
				MBNetworkTCP.SendCompetitonCancel();
			}
			else
			{
				this.bWebMatchCancel = true;
				this.SetTcpConnectView(false);
			}
		}
	}

	/// <summary>
	/// A debug panel, drawn only while bCheatView is set and the global m_bCheat is on. Each text
	/// field is parsed into its cheat value on every GUI pass, whenever it is not empty.
	/// </summary>
	public void OnGUI()
	{
		if (!this.bCheatView)
		{
			return;
		}
		if (MBGlobal.Instance().m_bCheat)
		{
			Rect screenRect = new Rect(MBConst.GAME_WIDTH - 200f, MBConst.GAME_HEIGHT - 100f, 100f, 100f);
			screenRect.y += 200f;
			GUI.contentColor = Color.white;
			screenRect = new Rect(0f, 100f, 100f, 50f);
			GUI.contentColor = Color.black;
			GUI.Label(MBUtil.GetResizedRect(screenRect), "Turn");
			screenRect.y += 50f;
			GUI.contentColor = Color.white;
			this.strMaxTurn = MBGUI.TextArea(screenRect, this.strMaxTurn);
			if (this.strMaxTurn != null && this.strMaxTurn.Length != 0)
			{
				this.m_cheatMaxTurn = int.Parse(this.strMaxTurn);
			}
			screenRect.x = 150f;
			screenRect.y -= 50f;
			GUI.contentColor = Color.black;
			GUI.Label(MBUtil.GetResizedRect(screenRect), "GoldKey");
			screenRect.y += 50f;
			GUI.contentColor = Color.white;
			this.strGoldKey = MBGUI.TextArea(screenRect, this.strGoldKey);
			if (this.strGoldKey != null && this.strGoldKey.Length != 0)
			{
				this.m_cheatGoldKey = int.Parse(this.strGoldKey);
			}
			screenRect.x = 0f;
			screenRect.y += 50f;
			screenRect.width = 150f;
			GUI.contentColor = Color.black;
			GUI.Label(MBUtil.GetResizedRect(screenRect), "RoomItem");
			screenRect.y += 50f;
			screenRect.width = 100f;
			GUI.contentColor = Color.white;
			this.strRoomItem = MBGUI.TextArea(screenRect, this.strRoomItem);
			if (this.strRoomItem != null && this.strRoomItem.Length != 0)
			{
				this.m_cheatRoomItem = int.Parse(this.strRoomItem);
			}
			screenRect.x = 150f;
			screenRect.y -= 50f;
			GUI.contentColor = Color.black;
			GUI.Label(MBUtil.GetResizedRect(screenRect), "Dice");
			screenRect.y += 50f;
			GUI.contentColor = Color.white;
			this.strDiceCheat = MBGUI.TextArea(screenRect, this.strDiceCheat);
			if (this.strDiceCheat != null && this.strDiceCheat.Length != 0)
			{
				this.m_cheatBuildSkill = int.Parse(this.strDiceCheat);
			}
			screenRect.x = 0f;
			screenRect.y += 50f;
			GUI.contentColor = Color.black;
			screenRect.width = 150f;
			GUI.Label(MBUtil.GetResizedRect(screenRect), "MissionId");
			screenRect.y += 50f;
			screenRect.width = 100f;
			GUI.contentColor = Color.white;
			this.strMissionId = MBGUI.TextArea(screenRect, this.strMissionId);
			if (this.strMissionId != null && this.strMissionId.Length != 0)
			{
				this.m_cheatMissionId = int.Parse(this.strMissionId);
			}
			screenRect.x = 150f;
			screenRect.y -= 50f;
			GUI.contentColor = Color.black;
			screenRect.width = 150f;
			GUI.Label(MBUtil.GetResizedRect(screenRect), "SPMissionId");
			GUI.contentColor = Color.white;
			screenRect.y += 50f;
			screenRect.width = 100f;
			this.strSPMissionId = MBGUI.TextArea(screenRect, this.strSPMissionId);
			if (this.strSPMissionId != null && this.strSPMissionId.Length != 0)
			{
				this.m_cheatSPMissionId = int.Parse(this.strSPMissionId);
			}
			screenRect.x = 0f;
			screenRect.y += 50f;
			GUI.contentColor = Color.black;
			screenRect.width = 150f;
			GUI.Label(MBUtil.GetResizedRect(screenRect), "MissionTurn");
			screenRect.y += 50f;
			screenRect.width = 100f;
			GUI.contentColor = Color.white;
			this.strNorMissionTurn = MBGUI.TextArea(screenRect, this.strNorMissionTurn);
			if (this.strNorMissionTurn != null && this.strNorMissionTurn.Length != 0)
			{
				this.m_cheatNorMissionTurn = int.Parse(this.strNorMissionTurn);
			}
			screenRect.x = 150f;
			screenRect.y -= 50f;
			GUI.contentColor = Color.black;
			screenRect.width = 200f;
			GUI.Label(MBUtil.GetResizedRect(screenRect), "SPMissionTurn");
			screenRect.y += 50f;
			screenRect.width = 100f;
			GUI.contentColor = Color.white;
			this.strSPMissionTurn = MBGUI.TextArea(screenRect, this.strSPMissionTurn);
			if (this.strSPMissionTurn != null && this.strSPMissionTurn.Length != 0)
			{
				this.m_cheatSPMissionTurn = int.Parse(this.strSPMissionTurn);
			}
			screenRect.x = 0f;
			screenRect.y += 50f;
			GUI.contentColor = Color.black;
			screenRect.width = 150f;
			GUI.Label(MBUtil.GetResizedRect(screenRect), "SKillIdx");
			screenRect.y += 50f;
			screenRect.width = 100f;
			GUI.contentColor = Color.white;
			this.strSkillIdx = MBGUI.TextArea(screenRect, this.strSkillIdx);
			if (this.strSkillIdx != null && this.strSkillIdx.Length != 0)
			{
				this.m_cheatSkillId = int.Parse(this.strSkillIdx);
			}
			screenRect.x = 0f;
			screenRect.y += 80f;
			screenRect.width = 200f;
			GUI.contentColor = Color.black;
			// Builds a twelve-byte array from the cheat values, stores it in cheatbyte_data and
			// turns IsCheatOn on. OnEnable clears both. A (byte) cast keeps only the low 8 bits,
			// so 300 becomes 44. The default gold key text 7 is stored as 8 because of the + 1.
			if (GUI.Button(MBUtil.GetResizedRect(screenRect), "CHEAT Me"))
			{
				byte[] b = new byte[]
				{
					(byte)this.m_cheatMaxTurn,
					(byte)(this.m_cheatGoldKey + 1),
					(byte)this.m_cheatBuildSkill,
					0,
					(byte)this.m_cheatRoomItem,
					(byte)this.m_cheatMissionId,
					0,
					(byte)this.m_cheatBuilding,
					(byte)this.m_cheatSPMissionId,
					(byte)this.m_cheatNorMissionTurn,
					(byte)this.m_cheatSPMissionTurn,
					(byte)this.m_cheatSkillId
				};
				if (this.m_cheatIsAi)
				{
					b[3] = 1;
				}
				else
				{
					b[3] = 0;
				}
				MBGamePlayManager.Instance().IsCheatOn = true;
				MBGlobal.Instance().cheatbyte_data = b;
			}
			screenRect.y += 80f;
			// Builds the same array as "CHEAT Me" except that byte 6 is 1 instead of 0.
			if (GUI.Button(MBUtil.GetResizedRect(screenRect), "CHEAT All"))
			{
				byte[] b2 = new byte[]
				{
					(byte)this.m_cheatMaxTurn,
					(byte)(this.m_cheatGoldKey + 1),
					(byte)this.m_cheatBuildSkill,
					0,
					(byte)this.m_cheatRoomItem,
					(byte)this.m_cheatMissionId,
					1,
					(byte)this.m_cheatBuilding,
					(byte)this.m_cheatSPMissionId,
					(byte)this.m_cheatNorMissionTurn,
					(byte)this.m_cheatSPMissionTurn,
					(byte)this.m_cheatSkillId
				};
				if (this.m_cheatIsAi)
				{
					b2[3] = 1;
				}
				else
				{
					b2[3] = 0;
				}
				MBGamePlayManager.Instance().IsCheatOn = true;
				MBGlobal.Instance().cheatbyte_data = b2;
			}
			screenRect.y += 80f;
			// Hides the panel. Nothing in this class sets bCheatView back to true.
			if (GUI.Button(MBUtil.GetResizedRect(screenRect), "VIEW OFF"))
			{
				this.bCheatView = false;
			}
		}
	}

	[Header("[Scene030Competition]")]
	public GameObject m_objRoot;

	public UIWidget m_wgTrophyShop;

	public UIWidget m_wgMyInfomation;

	public UIWidget m_wgOpenTime;

	public UIWidget m_wgReadyItem;

	/// <summary>
	/// Enabled again in OnEnable after a layout change. The anchors named line1 and line2 also get
	/// other vertical offsets at ratios of 0.74 and above.
	/// </summary>
	public List<UIAnchor> m_listAnchor;

	/// <summary>
	/// Kept so OnClickedBackKey can close this layer before it leaves the scene.
	/// </summary>
	private MBPopupLayer m_layerWinStreak;

	private MBPopupLayer m_layerBuyTicket;

	/// <summary>
	/// A non-null value keeps a second guide popup from opening.
	/// </summary>
	private FMCompetitionGuide m_GuidePopup;

	/// <summary>
	/// Non-null while the open and close countdown runs. SetData checks it to avoid starting a
	/// second timer.
	/// </summary>
	private Coroutine m_coOpenAndCloseTimer;

	/// <summary>
	/// Non-null while a shop refresh is being waited for. The timer clears it on success, and
	/// OnApplicationPause clears it on resume.
	/// </summary>
	private Coroutine m_coTrophyShopTimer;

	[Header("-[TrophyShop]")]
	public GameObject m_objTrophyScrollView;

	public GameObject m_objTrophyButtons;

	public MBGridOptimized m_gridTrophyItem;

	/// <summary>
	/// Fixed buttons used instead of the scroll grid when the trophy items fit within the cap set
	/// in SetData. The element at each index shows the item at the same index.
	/// </summary>
	public List<ElementCompetitionTrophyItem> m_listTrophyItemObject;

	public UILabel m_lbNotice;

	/// <summary>
	/// Sorted in SetData. Grid elements and fixed buttons both index into it.
	/// </summary>
	private List<MBShopItem> listTrophyShopItem;

	[Header("-[OpenTime]")]
	public MBGridOptimized m_gridOpenTime;

	public GameObject m_objTimeOn;

	public GameObject m_objContext;

	/// <summary>
	/// The idx of the active open-time slot, or -1 when none is active.
	/// </summary>
	private int m_nOpenIdx;

	private double m_dCompetitionEndTime;

	/// <summary>
	/// Seconds until opening, counted from the design receive time. It is nonzero only while
	/// closed.
	/// </summary>
	private double m_dRemainOpenTime;

	/// <summary>
	/// Seconds until closing, counted from the design receive time. It is nonzero only while open.
	/// </summary>
	private double m_dRemainCloseTime;

	[Header("-[WinStreakReward]")]
	public GameObject m_objWinStreak;

	public UILabel m_lbWinStreakReward;

	[Header("-[MyInfomation]")]
	public UILabel m_lbNickName;

	public UILabel m_lbCompetitionPercentage;

	public UILabel m_lbCompetitionPoint;

	public UILabel m_lbCompetitionWinRate;

	public UISprite m_sprWinRate;

	public UILabel m_lbCompetitionWinLose;

	public UILabel m_lbTrophy;

	public UILabel m_lbTicket;

	public GameObject m_goTop100;

	public MBGridOptimized m_gridTop100;

	public GameObject m_goTicketBtn;

	public GameObject m_goTicketBtn_Off;

	[Header("-[GameStartButton]")]
	public GameObject m_objNormalStart;

	public GameObject m_objFreeStart;

	public GameObject m_objDisableStart;

	public UILabel m_lbUseTicketCnt;

	public UILabel m_lbDisableTime;

	public GameObject m_objRemainTime;

	public GameObject m_objDisableStart_Free;

	public GameObject m_objDisableStart_Price;

	/// <summary>
	/// True when no further opening remains today. It hides the remaining-time display and lets the
	/// disabled start button explain why.
	/// </summary>
	private bool isTodayGameDone;

	[Header("-[RandomItemUI]")]
	[Header("[ResolutionSupport]")]
	public List<FMCompetionStartItem> m_listStartItem;

	public GameObject m_objWideBg;

	public GameObject m_obj_4_3;

	public GameObject m_obj_3_2;

	/// <summary>
	/// Created on first use by SetTcpConnectView and reused afterwards.
	/// </summary>
	[Header("[TCP Connect]")]
	private FMCompetitionMatch m_comPetitionMatch;

	/// <summary>
	/// Set on pause while TCP is not yet connected. It stops the delayed connect in
	/// ReceiveServerInfo.
	/// </summary>
	private bool bWebMatchCancel;

	/// <summary>
	/// Set by any back-key press that gets past the connected check. OnDisable reads it.
	/// </summary>
	private bool m_bUseBackKey;

	private List<MBFriendInfo> m_listRankInfo = new List<MBFriendInfo>();

	/// <summary>
	/// Maps each player ID to its grid element index, built without repeats in OnTop100LeaderBoard.
	/// </summary>
	private Dictionary<string, int> m_listRankerPlayerID = new Dictionary<string, int>();

	public UILabel m_labelReadyItemInfo;

	private bool m_bReconnect;

	private bool bConnect;

	/// <summary>
	/// Set by ReceiveGameStart. After that the back key does nothing.
	/// </summary>
	private bool m_bConnected;

	/// <summary>
	/// Cheat values taken from the debug panel's text fields. The fields with no text field keep
	/// their initial values in the array.
	/// </summary>
	private int m_cheatGoldKey;

	private bool m_cheatIsAi;

	private int m_cheatMaxTurn = 20;

	private int m_cheatBuildSkill = 1;

	private int m_cheatRoomItem;

	private int m_cheatMissionId;

	private int m_cheatSPMissionId;

	private int m_cheatSPMissionTurn;

	private int m_cheatNorMissionTurn;

	private int m_cheatSkillId;

	private int m_cheatBuilding;

	/// <summary>
	/// The text shown in the debug panel's fields. The cheat values above are parsed from these on
	/// each GUI pass.
	/// </summary>
	private string strMaxTurn = "20";

	private string strGoldKey = "7";

	private string strDiceCheat = "1";

	private string strBDSkill = "1";

	private string strRoomItem = "5";

	private string strMissionId = "0";

	private string strSPMissionId = "0";

	private string strNorMissionTurn = "0";

	private string strSkillIdx = "0";

	private string strSPMissionTurn = "0";

	private string strBuilding = "0";

	private string strLoginTime = "2018.01.01";

	/// <summary>
	/// Starts true, but the panel also needs MBGlobal's m_bCheat to be on.
	/// </summary>
	private bool bCheatView = true;
}
