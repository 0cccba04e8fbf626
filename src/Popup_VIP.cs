/*
 * VIP status popup. For VIP users it shows the first-VIP or ongoing-VIP view, the expiry hour, and
 * for VIP type 1 an upgrade tooltip. For other users it shows saved versus required money and a
 * progress slider with a moving arrow. Closing also tells the main menu's rank view to close its
 * VIP info. The call on the main menu comes before the base close. Asking for VIP opens the gem
 * shop, then closes this popup through the same path as the back key.
 */
using UnityEngine;
using System;

public class Popup_VIP :  MBPopupLayer 
{
    public static new string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_Vip");

	[Header("[Popup_VIP]")]
	public GameObject m_objNormal;
	public GameObject m_objVIP;

	public GameObject m_objVIPing;
	public GameObject m_objFirstVIP;

	public UILabel[] m_labelUserName;

	// VIP 하기 아이콘 툴팁	
	public GameObject m_objToolTip;
	public UILabel m_labelToolTip;

	// VIP 정보
	public UILabel m_labelVIPText;

	public UILabel m_labelNormalText;

	public UISlider m_sliderNormal;
	public GameObject m_objSliderArrow;
	public Transform m_arrowEndPos; 

    protected override  void Start()
    {
        base.Start();
    }




    public override void OnClickedBackKey()
    {
        CloseStart();
    }


    /// <summary>
    /// Looks up the main menu scene state; if it or its rank view is missing, only the base close
    /// runs.
    /// </summary>
    public override void CloseStart()
    {
		Scene010MainMenu sceneMain = MBSceneManager.Instance().GetSceneState(MB_SCENE._010_MAIN_MENU) as Scene010MainMenu;
		if (null != sceneMain && null != sceneMain.m_viewRank)
		{
			sceneMain.m_viewRank.CloseVIPInfo();
		}

        base.CloseStart();
    }

	/// <summary>
	/// bFirst picks the first-VIP view over the ongoing view; it only applies to VIP users.
	/// </summary>
	public void SetVIPinfo(bool bFirst = false)
	{
		m_objNormal.SetActive(!MBGlobal.Instance().IsVIP);
		m_objVIP.SetActive(MBGlobal.Instance().IsVIP);

		for (int i = 0; i < m_labelUserName.Length ; i++)
		{
			m_labelUserName[i].text = string.Format(MBText.vip_username_text, MBUserInfo.Instance.strNickname);
		}

		if (MBGlobal.Instance().IsVIP)
		{
			m_objFirstVIP.SetActive(bFirst);
			m_objVIPing.SetActive(!bFirst);
			

			// VIP type 1 shows the upgrade tooltip with the money still needed. Both type 1 and
			// type 2 show the expiry time, converted from expire_time with
			// MBUtil.ConvertDateToKoreaTime and reduced to year, month, day and hour. Any other
			// type, or missing info, shows a fixed message.
			if (null != MBUserInfo.Instance.m_VIPinfo && 1 == MBUserInfo.Instance.m_VIPinfo.type)
			{
				// 툴팁 보이게 하기
				m_objToolTip.SetActive(true);
				MBUtil.SetTextLabel(m_labelToolTip.gameObject, string.Format(MBText.main_vip_upgrade_txt, MBUtil.GetCommaNumber(MBUserInfo.Instance.m_VIPinfo.next_need_money), 30));

				// VIP 화면 표시
				DateTime dt = MBUtil.ConvertDateToKoreaTime(MBUserInfo.Instance.m_VIPinfo.expire_time);
				MBUtil.SetTextLabel(m_labelVIPText.gameObject, string.Format(MBText.main_vip_timer_txt, dt.Year, dt.Month, dt.Day, dt.Hour));
			}
			else if (null != MBUserInfo.Instance.m_VIPinfo && 2 == MBUserInfo.Instance.m_VIPinfo.type)
			{
				m_objToolTip.SetActive(false);
				DateTime dt = MBUtil.ConvertDateToKoreaTime(MBUserInfo.Instance.m_VIPinfo.expire_time);
				MBUtil.SetTextLabel(m_labelVIPText.gameObject, string.Format(MBText.main_vip_timer_txt, dt.Year, dt.Month, dt.Day, dt.Hour));
			}
			else
			{
				m_objToolTip.SetActive(false);
				MBUtil.SetTextLabel(m_labelVIPText.gameObject, "정보를 가져올 수 없습니다.");
			}
		}
		else
		{
			// The target is the money already saved plus the money still needed. For example,
			// chk_money 30000 and next_need_money 70000 give a total of 100000.
			int totalMoney = MBUserInfo.Instance.m_VIPinfo.next_need_money + MBUserInfo.Instance.m_VIPinfo.chk_money;
			MBUtil.SetTextLabel(m_labelNormalText.gameObject, string.Format(MBText.main_vip_save_txt, string.Format("{0}원", MBUtil.GetCommaNumber(MBUserInfo.Instance.m_VIPinfo.chk_money)), string.Format("{0}원", MBUtil.GetCommaNumber(totalMoney))));
			
			if (null != m_sliderNormal && null != m_objSliderArrow && null != m_arrowEndPos)
			{
				// Hiding the arrow and leaving the slider empty when either value is zero also
				// avoids dividing by zero.
				if (0 == totalMoney || 0 == MBUserInfo.Instance.m_VIPinfo.chk_money)
				{
					m_sliderNormal.value = 0.0f;
					m_objSliderArrow.SetActive(false);
				}
				else
				{
					// Continuing the example, progress is 30000 / 100000 = 0.3, so the slider is
					// set to 0.3. At 1 or more, or at 0 or less, the arrow is hidden.
					float fProgress = Convert.ToSingle(MBUserInfo.Instance.m_VIPinfo.chk_money) / Convert.ToSingle(totalMoney);
					if (1.0f <= fProgress)
					{
						m_sliderNormal.value = 1.0f;
						m_objSliderArrow.SetActive(false);
					}
					else if (0.0f >= fProgress)
					{
						m_sliderNormal.value = 0.0f;
						m_objSliderArrow.SetActive(false);
					}
					else
					{
						m_sliderNormal.value = fProgress;
						m_objSliderArrow.SetActive(true);
						// The arrow's x is scaled from the parent-local origin toward
						// m_arrowEndPos, so at 0.3 it sits 30% of the way along; its y and z are
						// kept.
						float fX = m_arrowEndPos.localPosition.x * fProgress;
						m_objSliderArrow.transform.localPosition = new Vector3(fX, m_objSliderArrow.transform.localPosition.y, m_objSliderArrow.transform.localPosition.z);
					}
				}
			}
			
		}
	}

	public void OnClickedHopeVIP()
	{
		// Opens the gem shop, then closes this popup through the same path as the back key, which
		// also closes the rank view's VIP info.
		Scene400Store1.GoGemShop(false, false, 0, false);
		OnClickedBackKey();
	}
}
