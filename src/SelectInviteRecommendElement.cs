/*
 * Fills one recommended-partner row from an FMRecommandCoupleInfo record and handles its invite
 * tap. SetUIView writes age, money, gender, name, online, ignore, picture, intro and level, and
 * keeps the record and finish callback. A tap on an online, non-ignored row opens the couple
 * invite popup with that record. Its OK passes the typed message to the callback with a
 * continuation that marks the row ignored.
 */
using UnityEngine;
using System;

public class SelectInviteRecommendElement : MonoBehaviour
{
	public GameObject m_imgNonInviting;
	public GameObject m_imgMale;
	public GameObject m_imgFemale;

	public ImageDownloader m_userPicture;
	public UILabel m_userName;
	public UILabel m_userLevel;
	public UILabel m_userIntroduceSelf;
	public UILabel m_userAge;
	public UILabel m_userGameMoney;

	public UITexture m_imgPicture;
	public UIButton m_btnInvite;
	public GameObject m_imgOnline;
	public UISprite m_bgAge;

	private int nGender;
	private string strKakaoPlayerId;
	private bool bOnline;
	private bool bPicOnOff = true;
	private string strPicUrl = string.Empty;
	[HideInInspector]
	public bool bIgnore;

	private Action<string, Action> m_onFinished;
	private FMRecommandCoupleInfo m_RecommandCoupleInfoBuffer;

	/// <summary>
	/// The age label shows only when open_age is 1: types 1 to 4 get their own text and colour, any
	/// other type shows "???" in type 4's purple, and a hidden age shows the closed text on grey.
	/// </summary>
	public void SetUIView(FMRecommandCoupleInfo data, Action<string, Action> onFinished)
	{
		if (1 == data.open_age)
		{
			if (1 == data.age_type)
			{
				m_userAge.text = MBText.waitroom_invite_couple_popup_10;
				m_bgAge.color = new Color(44f / 255f, 146f / 255f, 251f / 255f);
			}
			else if (2 == data.age_type)
			{
				m_userAge.text = MBText.waitroom_invite_couple_popup_20;
				m_bgAge.color = new Color(255f / 255f, 216f / 255f, 0f);
			}
			else if (3 == data.age_type)
			{
				m_userAge.text = MBText.waitroom_invite_couple_popup_30;
				m_bgAge.color = new Color(71f / 255f, 235f / 255f, 113f / 255f);
			}
			else if (4 == data.age_type)
			{
				m_userAge.text = MBText.waitroom_invite_couple_popup_40;
				m_bgAge.color = new Color(168f / 255f, 85f / 255f, 232f / 255f);
			}
			else
			{
				m_userAge.text = "???";
				m_bgAge.color = new Color(168f / 255f, 85f / 255f, 232f / 255f);
			}
		}
		else
		{
			m_userAge.text = MBText.change_room_close_state;
			m_bgAge.color = new Color(147f / 255f, 147f / 255f, 147f / 255f);
		}

		m_userGameMoney.text = MBUtil.GetAngelMoney(data.game_money, false);

		nGender = data.gender;
		m_imgMale.SetActive(nGender == 1);
		m_imgFemale.SetActive(nGender == 2);

		strKakaoPlayerId = data.kakao_playerId;
		m_userName.text = data.nickname;

		// Any nonzero online_type counts as online.
		bOnline = !(data.online_type == 0);
		m_imgOnline.SetActive(bOnline);

		SetInviteAble(data.ignore);
		this.bIgnore = data.ignore;

		bPicOnOff = (data.pic_onoff == 1 ? true : false);
		// When pic_onoff is not 1 an empty URL is passed, which hides the picture.
		SetPicture(bPicOnOff ? data.pic_url : string.Empty);

		if (string.IsNullOrEmpty(data.pr_message))
		{
			m_userIntroduceSelf.text = MBText.waitroom_invite_default_pr;
		}
		else
		{
			m_userIntroduceSelf.text = data.pr_message;
		}

		m_userLevel.text = data.user_lv.ToString();

		m_onFinished = onFinished;

		m_RecommandCoupleInfoBuffer = data;
	}

	public void SetInviteAble(bool able)
	{
		// true 일때 자유롭게 초대 못함
		m_imgNonInviting.SetActive(able);
	}

	/// <summary>
	/// Only acts when the URL differs from the last one; since strPicUrl starts empty, a first call
	/// with an empty URL leaves the texture as the prefab set it.
	/// </summary>
	public void SetPicture(string url)
	{
		if (url != strPicUrl)
		{
			strPicUrl = url;

			if (!string.IsNullOrEmpty(strPicUrl) && m_userPicture != null && m_imgPicture != null)
			{
				m_userPicture.RequestProfileFromURLOrCache(m_imgPicture, 128, 128, TextureFormat.RGB565, strPicUrl, MBImageDownload.Instance.GetDefaultProfile(), true);
			}
			else
			{
				if (m_imgPicture != null)
					m_imgPicture.enabled = false;

				m_userPicture.Reset();
			}
		}
	}

	/// <summary>
	/// Offline and ignored rows do nothing.
	/// </summary>
	public void OnClickedRecommendFriend()
	{
		if (!bOnline)
		{
			return;
		}

        if (bIgnore)
        {
            return;
        }

        FMCoupleInvite coupleInvitePopup = MBUIStateManager.Instance.PushPopupCoupleInvite(null);
        coupleInvitePopup.SetData_Request(m_RecommandCoupleInfoBuffer);
        coupleInvitePopup.m_onBtnOK = () =>
        {
            if (m_onFinished != null)
            {
                // The continuation, once the callback runs it, sets bIgnore and shows the
                // non-inviting overlay, so later taps on this row are ignored.
                m_onFinished(coupleInvitePopup.m_input.value, () =>
                {
                    bIgnore = true;
                    SetInviteAble(bIgnore);
                });
            }
        };
	}
}
