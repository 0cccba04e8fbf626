/*
 * Shows the player's own recommended-couple profile from FMRecommandCouple.s_MyData and lets them
 * edit a short message and an age-visibility toggle. Start asks the leaderboard service for the
 * info, then SetData fills the labels, picture, input and toggle from s_MyData. The message field
 * moves among three modes: input (no message yet), regist (editing) and modify (text shown, field
 * locked), switched by Update, the buttons and submit. On close, when SNS is connected and editing
 * is finished, the message and toggle are written back to s_MyData, sent through the leaderboard
 * call, and the full user data is sent again after a short delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FMCoupleMyprofile : MBPopupLayer
{
    static public string     StateName = MBResConst.UI_POPUP_PATH	 + "Popup_CoupleMyprofile";
    

    [Header("[MyProfile]")]
    public GameObject           m_goImgMale;
    public GameObject           m_goImgFemale;
    public UILabel              m_lbLevel;
    public UILabel              m_lbNickName;
    public UITexture            m_texUserPic;
    public UILabel              m_lbGenger;
    public UILabel              m_lbBirthYear;
    public GameObject           m_goBtnInput;
    public GameObject           m_goBtnRegist;
    public GameObject           m_goBtnModify;
    public ImageDownloader      m_downLoader;
    public UIInput              m_input;
    public GameObject           m_goBg;
    public GameObject           m_goBg_Edit;
    public UIToggle             m_toggle;
       
    private BoxCollider         m_colliderEdit;
    /// <summary>
    /// True only while in regist (editing) mode; CloseStart skips saving while it is set, so text
    /// still being typed when the popup closes is not sent.
    /// </summary>
    private bool                m_isCurRegistMode;
    private string              m_strOrgMsg = string.Empty;
    private bool                m_bOrgOpenAge = true;
    

    protected override void Start()
    {
        base.Start();
        LeaderBoardForKakao.GetMyRecommandCoupleInfo();

        m_strOrgMsg = FMRecommandCouple.s_MyData.pr_message;
        m_bOrgOpenAge = FMRecommandCouple.s_MyData.open_age == 1? true : false;
        Debug.Log(string.Format("FMCoupleMyprofile::Start(), m_strOrgMsg:{0}, m_bOrgOpenAge:{1}", m_strOrgMsg, m_bOrgOpenAge));
        SetData();
    }

    protected override void Update()
    {
        // Tapping into the field while the input button is still showing switches to editing mode,
        // the same as OnClickedInput.
        if(m_input.isSelected && m_goBtnInput.activeInHierarchy)
        {
            SetRegistMode();
        }
    }

	public override void CloseStart()
	{
		base.CloseStart();

		if (Kakao3.IS_SNS_CONNECT && !m_isCurRegistMode)
        { 
            Debug.Log(string.Format("FMCoupleMyprofile::CloseStart() 1, m_input.value:{0}, m_toggle.value:{1}", m_input.value, m_toggle.value));
            FMRecommandCouple.s_MyData.pr_message = m_input.value;
            FMRecommandCouple.s_MyData.open_age    = m_toggle.value? 1 : 0;
            LeaderBoardForKakao.SetMyRecommandCoupleInfo(m_input.value, m_toggle.value? "1" : "0");
            // The delayed send runs as a coroutine on the main frame's MonoBehaviour rather than
            // on this popup, which is already closing.
            MBGlobal.Instance().m_MainFrame.StartCoroutine(co_MyDataSettingAndSend());
            Debug.Log(string.Format("FMCoupleMyprofile::CloseStart() 2, m_input.value:{0}, m_toggle.value:{1}", m_input.value, m_toggle.value));
        }
    }

    public IEnumerator co_MyDataSettingAndSend()
    {
        // Waits for the end of the frame and then half a second before sending the user data with
        // the second argument 1.
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.5f);
        FMRecommandCouple.MyDataSettingAndSend(MBUserInfo.Instance, 1);
    }

    public void OnclickedClose()
	{
		CloseStart();
	}
    
    public override void OnClickedBackKey()
    {
        OnclickedClose();
    }

    public void SetData()
    {
        FMRecommandCoupleInfo info = FMRecommandCouple.s_MyData;
        if(null == info)
        {
            Debug.LogError("FMCoupleMyprofile::SetData(), null == info");
            return;
        }

        // The mode setters below enable or disable this collider, so it must be fetched before any
        // of them runs.
        m_colliderEdit = m_input.transform.GetComponent<BoxCollider>();

        // Gender 1 shows the male image and 2 the female one; any other value hides both, while
        // the label below uses the woman text for anything but 1.
        m_goImgMale.SetActive((1 == info.gender));
        m_goImgFemale.SetActive((2 == info.gender));
        m_lbLevel.text      = info.user_lv.ToString();
        m_lbNickName.text   = info.nickname;
        m_lbGenger.text     = (info.gender == 1) ? MBText.popup_join_couple_gender_man : MBText.popup_join_couple_gender_woman;
        m_lbBirthYear.text  = info.age_type.ToString();

        m_downLoader.RequestProfileFromURLOrCache(m_texUserPic, 262, 262, TextureFormat.RGB565, info.pic_url, MBImageDownload.Instance.GetDefaultProfile(), true);

        // An empty saved message opens in input mode; otherwise the text is shown in modify mode
        // with the field locked.
        if(string.IsNullOrEmpty(info.pr_message))
        {
            SetInputMode();
        }
        else
        {
            m_input.value = info.pr_message;
            SetModifyMode();
        }

        m_toggle.value = (info.open_age == 1)? true : false;
        // The handler is bound by method name, so renaming OnSubmit breaks submit; each call of
        // SetData adds another binding.
        m_input.onSubmit.Add(new EventDelegate(this, "OnSubmit"));
    }

    private void OnSubmit()
    {
        OnClickedRegist();
    }

    private void SetInputMode()
    {
        m_goBtnInput.SetActive(true);
        m_goBtnRegist.SetActive(false);
        m_goBtnModify.SetActive(false);
        m_input.isSelected = false;
        m_colliderEdit.enabled = true;
        m_goBg.SetActive(true);
        m_goBg_Edit.SetActive(false);
        m_isCurRegistMode = false;
    }

    private void SetRegistMode()
    {
        m_goBtnInput.SetActive(false);
        m_goBtnRegist.SetActive(true);
        m_goBtnModify.SetActive(false);
        m_input.isSelected = true;
        m_colliderEdit.enabled = true;
        m_goBg.SetActive(false);
        m_goBg_Edit.SetActive(true);
        m_isCurRegistMode = true;
    }

    private void SetModifyMode()
    {
        m_goBtnInput.SetActive(false);
        m_goBtnRegist.SetActive(false);
        m_goBtnModify.SetActive(true);
        m_input.isSelected = false;
        // With the collider off, taps cannot reach the field, so the text can only be edited again
        // after OnClickedModify.
        m_colliderEdit.enabled = false;
        m_goBg.SetActive(true);
        m_goBg_Edit.SetActive(false);
        m_isCurRegistMode = false;
    }

    public void OnClickedInput()
    {
        SetRegistMode();
    }

    public void OnClickedRegist()
    {
        // Finishing an edit with empty text returns to input mode, and any text locks it in modify
        // mode; nothing is sent here, because saving happens in CloseStart.
        if(string.IsNullOrEmpty(m_input.value))
        {
            SetInputMode();
        }
        else
        {
            SetModifyMode();
        }
    }

    public void OnClickedModify()
    {
        SetRegistMode();
    }
}
