/*
 * Buy-in popup where the player picks what share of their total money (game money plus safe money)
 * to bring in: tab 0 is 30%, 1 is 50%, 2 is 70% and 3 is 100%. SetData chooses the default tab
 * from a server recommendation or from the saved choice, marks the recommended and allowed tabs
 * with badges, and previews the amount through OnTab. OnTab also checks whether that amount
 * reaches the entry money of any available channel; if not, it briefly shows a notice on the tab.
 * OK sends the percent to the server and closes, and closing runs the stored callback before the
 * base close. While the popup is enabled, the top menu camera depth is raised to 9.
 */
using System.Collections;
using UnityEngine;

public class Popup_BuyIn : MBPopupLayer
{
	public static string StateName = MBResConst.UI_POPUP_PATH + "Popup_BuyIn";

	[Header("BuyIn")]
	public UILabel m_lbTitle;					//제목
	public UILabel m_lbSubTitle;				//서브타이틀
	public UILabel m_lbNotify;					//알림
	public UILabel m_lbGameMoney;				//게임머니 설정 금액
	public UILabel m_lbSafeMoney;				//금고 금액
	public MBUiTab m_tab;						//라디오 버튼
	public UILabel m_lbBtnOk;					//확인 버튼 텍스트
	public UILabel m_lbBtnOkOutline;			//확인 버튼 텍스트 아웃라인
	public UILabel m_lbBankrupWarning;

	/// <summary>
	/// The percent that OnClickOK sends; OnTab sets it.
	/// </summary>
	int nPercent;								//설정 인덱스
	System.Action m_callback;

	[Header("값 셋팅")]
	public int m_nDefaultIdx = 1;               // 기본으로 떠올랐을때 뭐를 기본으로 눌러줄것인가

	//UI카메라 깊이 조정 - 상단 메뉴 화면 나오게 용
	float m_topMenuCameraDepth;

	/// <summary>
	/// Handle to the running notice coroutine, kept so that a new tab choice can stop the old
	/// coroutine before its timer hides the notice.
	/// </summary>
	Coroutine m_coNotOpenChannel;

	protected override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// OnClickOK closes through here as well, so the callback runs on OK and on every other close.
	/// </summary>
	public override void CloseStart()
	{
		if (m_callback != null)
		{
			m_callback.Invoke();
		}

		base.CloseStart();
	}

	/// <summary>
	/// The back key acts like OK, so it also sends the buy-in request.
	/// </summary>
	public override void OnClickedBackKey()
	{
        Debug.Log("### BuyIn 뒤로가기.");
		OnClickOK();
	}

	void OnEnable()
	{
		// The current depth is saved here and restored in OnDisable.
		m_topMenuCameraDepth = MBTopInfomation.Instance.CameraDepth;
		MBTopInfomation.Instance.CameraDepth = 9f;

		if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._012_WAIT_ROOM)
		{
			Scene012WaitRoom waitRoom = MBSceneManager.Instance().GetCurrentSceneState() as Scene012WaitRoom;
			if (waitRoom != null && waitRoom.m_objChannel != null)
			{
				waitRoom.m_objChannel.OnClickedBuyInChangeMoneyNtf();
			}
		}
	}

	void OnDisable()
	{
		MBTopInfomation.Instance.CameraDepth = m_topMenuCameraDepth;
	}

	/// <summary>
	/// Runs the full setup, then sets "ComeIn" badges starting from the tab that matches
	/// ablePercent: 50 maps to 1, 70 to 2, 100 to 3. With ablePercent 70, tabs 2 and 3 get the
	/// badge. Other values leave the badges unchanged.
	/// </summary>
	public void SetData(int ablePercent, System.Action callback = null)
	{
		SetData(callback);

		if (ablePercent == 50)
		{
			SetAbleOption(1);
		}
		else if (ablePercent == 70)
		{
			SetAbleOption(2);
		}
		else if (ablePercent == 100)
		{
			SetAbleOption(3);
		}
	}

	public void SetData(System.Action callback = null)
	{
        
		m_callback =  callback;
		int defaultValue = m_nDefaultIdx;

		// 유저 환경에 맞춰 추천 바이인 셋팅하자!!
		// 기존에 입력 받은 이벤트 데이터를 통해 구 데이터로 데이터를 정리해 아래의 ifelse문에 맞게 올려주자.
		KakaoOptionParam conditionInfo = MBUtil.GetKakaoParams(eKaKaoEventType.buy_in_recommend);
		if (conditionInfo != null && conditionInfo.mapData != null)
		{
			// Groups are read by the keys "{i}_value1" to "{i}_value3" for each i below
			// mapData.Count, and a missing key counts as 0. The first group whose range [value1,
			// value2) contains the total money sets the default tab to value3. For example,
			// 0_value1=0, 0_value2=1000000 and 0_value3=2 with a total of 500000 give tab 2. A
			// non-numeric value makes Parse throw.
			for (int i = 0; i < conditionInfo.mapData.Count; i++)
			{
				string playerStartValname = string.Format("{0}_value1", i);
				string playerEndValname = string.Format("{0}_value2", i);
				string VipLevelName = string.Format("{0}_value3", i);
				double playerStartValue = 0;
				double playerEndValue = 0;
				int VipLevelValue = 0;

				if (conditionInfo.mapData.ContainsKey(playerStartValname))
				{
					playerStartValue = double.Parse(conditionInfo.mapData[playerStartValname]);
				}

				if (conditionInfo.mapData.ContainsKey(playerEndValname))
				{
					playerEndValue = double.Parse(conditionInfo.mapData[playerEndValname]);
				}

				if (conditionInfo.mapData.ContainsKey(VipLevelName))
				{
					VipLevelValue = int.Parse(conditionInfo.mapData[VipLevelName]);
				}
				
				#region domain 총 잔액 ( 게임머니 + 금고 ) >= 서버 전달값1 and domain총 잔액 ( 게임머니 + 금고 ) < 서버 전달값2 → vip 옵션 index를 서버 전달값3으로 변경

				Debug.Log(string.Format("### BuyInRecommend, {0} {1} {2}", playerStartValue, playerEndValue, VipLevelValue));
				double totalMoney = MBUserInfo.Instance.dGame_Money + MBUserInfo.Instance.dGame_Safe_Money;
				if (totalMoney >= playerStartValue && totalMoney < playerEndValue)
				{
					defaultValue = VipLevelValue;
                    break;
				}

				#endregion
			}
		}

		m_lbTitle.text = MBText.channel_buy_in_popup_title;
		m_lbSubTitle.text = MBText.channel_buy_in_popup_sub;
		// Left blank here; OnTab fills in the buy-in amount.
		m_lbGameMoney.text = "";
		m_lbSafeMoney.text = string.Format(MBText.channel_buy_in_popup_money_total, MBUtil.GetMoneyStringTwoLayer(MBUserInfo.Instance.dGame_Money + MBUserInfo.Instance.dGame_Safe_Money));
		m_lbBtnOk.text = MBText.channel_buy_in_popup_btn_ok;
		m_lbBtnOkOutline.text = m_lbBtnOk.text;
		m_lbNotify.text = MBText.channel_buy_in_popup_ex;

		// The "Event" badge marks the recommended tab.
		SetRecommentOption(defaultValue);

		int nSelectBuyIn = MBUserInfo.Instance.m_nSelectBuyInOption;

		// When m_nKnowBuyIn is 1, the recommended tab is selected. Otherwise the saved percent
		// chooses the tab (30 gives 0, 50 gives 1, 70 gives 2, 100 gives 3), and any other saved
		// value keeps the recommendation. An index that is not below the tab count falls back to
		// m_nDefaultIdx.
		if (MBUserInfo.Instance.m_nKnowBuyIn == 1)
		{
			if (m_tab.m_listElement.Count > defaultValue)
			{
				m_tab.OnClicked(m_tab.m_listElement[defaultValue]);
			}
			else
			{
				m_tab.OnClicked(m_tab.m_listElement[m_nDefaultIdx]);
			}
		}
		else
		{
			int idx = defaultValue;
			if (nSelectBuyIn == 30)
			{
				idx = 0;
			}
			else if (nSelectBuyIn == 50)
			{
				idx = 1;
			}
			else if (nSelectBuyIn == 70)
			{
				idx = 2;
			}
			else if (nSelectBuyIn == 100)
			{
				idx = 3;
			}

			if (m_tab.m_listElement.Count > idx)
			{
				m_tab.OnClicked(m_tab.m_listElement[idx]);
			}
			else
			{
				m_tab.OnClicked(m_tab.m_listElement[m_nDefaultIdx]);
			}
		}

		// OnTab is called directly so that nPercent and the labels match the selected tab.
		OnTab(m_tab);
	}

	/// <summary>
	/// Shows the "Event" badge on tab index only. An index above the tab count returns with no
	/// change; an index equal to the count hides every badge.
	/// </summary>
	public void SetRecommentOption(int index)
	{
		if (m_tab != null && m_tab.m_listElement != null)
		{
			if (m_tab.m_listElement.Count < index)
			{
				return;
			}

			for (int i = 0; i < m_tab.m_listElement.Count; i++)
			{
				if (m_tab.m_listElement[i] == null)
				{
					continue;
				}

				var recommendBadge = m_tab.m_listElement[i].transform.Find("Event");
				if (recommendBadge != null)
				{
					recommendBadge.gameObject.SetActive(index == i);
				}
			}
		}
	}

	/// <summary>
	/// Shows the "ComeIn" badge on every tab whose position is index or higher, using the same
	/// count check as SetRecommentOption.
	/// </summary>
	public void SetAbleOption(int index)
	{
		if (m_tab != null && m_tab.m_listElement != null)
		{
			if (m_tab.m_listElement.Count < index)
			{
				return;
			}

			for (int i = 0; i < m_tab.m_listElement.Count; i++)
			{
				if (m_tab.m_listElement[i] == null)
				{
					continue;
				}

				var ableBuyInBadge = m_tab.m_listElement[i].transform.Find("ComeIn");
				if (ableBuyInBadge != null)
				{
					ableBuyInBadge.gameObject.SetActive(index <= i);
				}
			}
		}
	}

	/// <summary>
	/// Shows the "Off" overlay on tab index only, for time seconds, then hides the overlay on every
	/// tab. The label text follows the currently selected tab: 30, 50 or 70 percent, and the
	/// literal fallback message for any other tab. It is written on each tab, including hidden
	/// ones.
	/// </summary>
	public System.Collections.IEnumerator NotOpenChannel(int index, float time)
	{
		if (m_tab != null && m_tab.m_listElement != null)
		{
			if (m_tab.m_listElement.Count < index)
			{
				yield break;
			}

			for (int i = 0; i < m_tab.m_listElement.Count; i++)
			{
				if (m_tab.m_listElement[i] == null)
				{
					continue;
				}

				var zzim = m_tab.m_listElement[i].transform.Find("Off");
				if (zzim != null)
				{
					Transform zzimLabel = zzim.Find("Label");
					if (zzimLabel != null)
					{
						int selectPercent = 0;
						string message = "해당 설정으로 입장가능 채널이 없습니다.";
						if (m_tab.SelectIndex == 0)
						{
							selectPercent = 30;
							message = string.Format(MBText.channel_buy_in_setting_no_channel, selectPercent);
						}
						else if (m_tab.SelectIndex == 1)
						{
							selectPercent = 50;
							message = string.Format(MBText.channel_buy_in_setting_no_channel, selectPercent);
						}
						else if (m_tab.SelectIndex == 2)
						{
							selectPercent = 70;
							message = string.Format(MBText.channel_buy_in_setting_no_channel, selectPercent);
						}
						zzimLabel.GetComponent<UILabel>().text = message;
					}
					zzim.gameObject.SetActive(index == i);
				}
			}

			yield return new WaitForSeconds(time);

			for (int i = 0; i < m_tab.m_listElement.Count; i++)
			{
				if (m_tab.m_listElement[i] == null)
				{
					continue;
				}

				var zzim = m_tab.m_listElement[i].transform.Find("Off");
				if (zzim != null)
				{
					zzim.gameObject.SetActive(false);
				}
			}
		}
	}

	//확인 버튼 눌렀을때 처리
	public void OnClickOK()
	{
        // The request coroutine runs on the main frame rather than on this popup, so it keeps
        // running after the popup closes.
        MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncGameMoneyPercent(nPercent, new NetResponse((NetResponse result) =>
            {
                Debug.Log("## BUY-IN, 결과도착.");
                if (result.isSuccess())
                {
                    // A successful request clears m_nKnowBuyIn, so the next SetData uses the saved
                    // percent instead of the recommendation.
                    MBUserInfo.Instance.m_nKnowBuyIn = 0;
                }

                if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._012_WAIT_ROOM)
				{
					Scene012WaitRoom waitRoom = MBSceneManager.Instance().GetCurrentSceneState() as Scene012WaitRoom;
					if (waitRoom != null)
					{
						if (waitRoom.m_objChannel != null)
						{
							waitRoom.m_objChannel.OnBannedRefreshUserInfo();
						}

						// The change notice is shown once for each set m_bChangeGameMoney flag,
						// which is cleared here.
						if (result.isSuccess() && MBUserInfo.Instance.m_bChangeGameMoney)
						{
							MBUserInfo.Instance.m_bChangeGameMoney = false;
							if (waitRoom.m_objChannel != null)
							{
								waitRoom.m_objChannel.m_objChangeNtf.SetActive(true);
							}
						}
					}
				}
            })));
        // The popup closes without waiting for the response, so the callback runs before the
        // result arrives.
        CloseStart();
	}

	//탭 눌렀을때 처리
	public void OnTab(MBUiTab tab)
	{
		// The preview is the total money times the tab's share. A total of 2,000,000 on tab 2
		// gives 1,400,000. Tab 3 keeps the whole total, and an unknown index is treated as 50%.
		// Tabs 2 and 3 show the bankruptcy warning.
		double dPrice = MBUserInfo.Instance.dGame_Money + MBUserInfo.Instance.dGame_Safe_Money;

		if (tab.SelectIndex == 0)
		{
			nPercent = 30;
			dPrice = dPrice * 0.3d;
			m_lbBankrupWarning.text = "";
		}
		else if (tab.SelectIndex == 1)
		{
			nPercent = 50;
			dPrice = dPrice * 0.5d;
			m_lbBankrupWarning.text = "";
		}
		else if (tab.SelectIndex == 2)
		{
			nPercent = 70;
			dPrice = dPrice * 0.7d;
			m_lbBankrupWarning.text = MBText.channel_buy_in_setting_70_100_alert;
		}
		else if (tab.SelectIndex == 3)
		{
			nPercent = 100;
			m_lbBankrupWarning.text = MBText.channel_buy_in_setting_70_100_alert;
		}
		else
		{
			nPercent = 50;
			dPrice = dPrice * 0.5d;
			m_lbBankrupWarning.text = "";
		}

		m_lbGameMoney.text = string.Format(MBText.channel_buy_in_popup_money_buyin, MBUtil.GetMoneyStringTwoLayer(dPrice));

		bool bOpenChannelLevel = false;
		// Looks for any channel marked AVAILABLE whose required starting money is at most the
		// preview amount. If there is none, the 1.5 s notice restarts on the selected tab.
		foreach (ChannelInfo curChannelInfo in MBDesignData.m_ChannelInfoManager.ChannelList)
		{
			if (MBGamePlayManager.Instance().GetOpenGameMoneyChannel((int)curChannelInfo.ID) == (int)eGameMoneyChannel.AVAILABLE)
			{
				double dNeedTotalMoney = MBDesignData.GetRoomNeedsInitMoney((int)curChannelInfo.ID);
				if (dPrice >= dNeedTotalMoney)
				{
					bOpenChannelLevel = true;
					break;
				}
			}
		}

		if (bOpenChannelLevel == false)
		{
			if (m_coNotOpenChannel != null)
			{
				StopCoroutine(m_coNotOpenChannel);
				m_coNotOpenChannel = null;
			}
			m_coNotOpenChannel = StartCoroutine(NotOpenChannel(tab.SelectIndex, 1.5f));
		}
	}
}
