/*
 * Registration popup where the player picks a sex and types a birth year before joining the couple
 * feature. The sex and age-bracket buttons toggle check marks, and CheckBt turns the register
 * button on only when a sex is chosen and the year text is long enough. OnClickedRegist checks the
 * year, opens a confirmation popup, and its confirm action starts RequestSetRegist, which saves
 * the data over HTTP and shows a result popup chosen by the server's is_save code. Closing first
 * asks the player to confirm, then closes any confirmation popup and refreshes the wait room's
 * register button.
 */
using UnityEngine;
using System.Collections;

public class FMCoupleRegist : MBPopupLayer
{
    static public string     StateName = MBResConst.UI_POPUP_PATH	 + "Popup_CoupleRegist";

    public enum FM_AgeType
    {
        NONE,
        Age10,
        Age20,
        Age30,
        Age40
    }

    public enum FM_SexType
    {
        NONE,
        Male,
        Female
    }

    [Header("[Regist]")]
    public GameObject    m_objCheckMaleBtn;
    public GameObject    m_objCheckFemaleBtn;
    public GameObject    m_objCheckAge10;
    public GameObject    m_objCheckAge20;
    public GameObject    m_objCheckAge30;
    public GameObject    m_objCheckAge40;
    public GameObject    m_registOn;
    public GameObject    m_registOff;  
        
    /// <summary>
    /// Invoked only after a save with is_save 1, when that result popup closes.
    /// </summary>
    public System.Action m_okCallback;
    /// <summary>
    /// Picks which success text the is_save 1 popup shows.
    /// </summary>
    public bool          m_isClickStartBT    = false;

    private FMCoupleConfirm   m_coupleConfirmPop;
    private MBBasicBtn1Popup  m_resultPop;
    public UIInput            m_ageInput;
    /// <summary>
    /// Set only after OnClickedRegist accepts the year, and then passed to the confirm popup and
    /// the save request.
    /// </summary>
    private int               m_bornedYear = 0;
    private FM_SexType        m_eSexType;
    private FM_AgeType        m_eAge;

    GameObject objCoupleConfirmPopup;
    void AllOffCheckOffSexBtn()
    {
        m_objCheckMaleBtn.SetActive(false);
        m_objCheckFemaleBtn.SetActive(false);
    }

    void AllOffCheckOffAgeBtn()
    {
        m_objCheckAge10.SetActive(false);
        m_objCheckAge20.SetActive(false);
        m_objCheckAge30.SetActive(false);
        m_objCheckAge40.SetActive(false);
    }

    void CheckSex(FM_SexType eType)
    {
        // NONE matches no case, so both check marks keep their current state and only the stored
        // type is cleared.
        switch (eType )
        {
            case FM_SexType.Male:
                m_objCheckFemaleBtn.SetActive(false);
                m_objCheckMaleBtn.SetActive(true);
                break;
            case FM_SexType.Female:
                m_objCheckMaleBtn.SetActive(false);
                m_objCheckFemaleBtn.SetActive(true);
                break;
        }

        m_eSexType = eType;
        CheckBt();
    }

    protected override void Update()
    {
        // The placeholder drops its example prefix while the field has focus.
        if(m_ageInput.isSelected == true)
            m_ageInput.defaultText = "1999";
        else
            m_ageInput.defaultText = "ex)1999";


    }

    void CheckAge(FM_AgeType eType)
    {
        
        // This only turns a mark on; OnclickedAge clears all four marks first, so only one stays
        // lit. The bracket is stored but CheckBt does not use it.
        switch (eType)
        {
            case FM_AgeType.Age10:
                m_objCheckAge10.SetActive(true);
                break;
            case FM_AgeType.Age20:
                m_objCheckAge20.SetActive(true);
                break;
            case FM_AgeType.Age30:
                m_objCheckAge30.SetActive(true);
                break;
            case FM_AgeType.Age40:
                m_objCheckAge40.SetActive(true);
                break;
        }

        m_eAge = eType;
        CheckBt();
    }

    protected override void Start()
    {
        base.Start();

        CheckSex(FM_SexType.NONE);
        CheckAge(FM_AgeType.NONE);
        CheckBt();

        // Records, under a key tied to the user's UID, that this popup has been opened.
        PlayerPrefs.SetInt(MBSettingData.GetStringWithUID("coupleBtnFirst"), 1);
    }

    void CheckBt()
    {
        // Only the text length is checked here: "199" leaves the button off, while "1999" with
        // Male chosen turns it on. Digits and range are checked later in OnClickedRegist.
        bool bRegist = m_ageInput.value.Length > 3;
        if(m_registOn != null)
            m_registOn.SetActive(bRegist && m_eSexType != FM_SexType.NONE);
        if (m_registOff != null)
            m_registOff.SetActive(!bRegist || m_eSexType == FM_SexType.NONE);
    }

    public void OnclickedClose()
    {
        MBBasicBtn2Popup scriptPopupOkCancel = MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(string.Empty, MBText.popup_join_cancel_alert, true, false);
        // The first button closes both the dialog and this popup; the second closes only the
        // dialog.
        scriptPopupOkCancel.m_onBtn0 = () =>
        {
            
                scriptPopupOkCancel.CloseStart();
                CloseStart();
        };

        scriptPopupOkCancel.m_onBtn1 = () =>
        {
            scriptPopupOkCancel.CloseStart();

        };
    }

	public IEnumerator  RequestSetRegist(FM_SexType _eSexType, int age)
	{
        NetResponse _result = new NetResponse();
		// The sex is sent as its enum number (Male 1, Female 2) together with the birth year.
		yield return StartCoroutine(MBNetworkHTTP.Instance().RequestSaveGender((int)_eSexType , age, _result));
		if (_result.isSuccess() == true)
		{
			int _gender_type = _result.retdata["type"].AsInt;
			int _gender_category = _result.retdata["category"].AsInt;
			int _is_save = _result.retdata["is_save"].AsInt;

			System.Action _popupAction = () => { 
				CloseStart();
			};

			// If the request fails, no popup is shown and the player's info is left unchanged.
			switch (_is_save)
			{
				case 1:
					m_resultPop = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.make_room_invite, m_isClickStartBT ? MBText.popup_join_success : MBText.popup_join_success_btn, 2, 34, false, false, false);
					m_resultPop.m_onBtn0 = _popupAction;
					// The server's category value is stored as the birth year, and the user data
					// is then sent again.
					MBUserInfo.Instance.nGenderType = _gender_type;
					MBUserInfo.Instance.nBornedYear = _gender_category;
					FMRecommandCouple.MyDataSettingAndSend(MBUserInfo.Instance, 1);

                    m_resultPop.CloseCallback = () => {
                        if(m_okCallback != null)
                            m_okCallback();
                    };

                    break;
				// Shows a different message but still stores the returned values and sends the
				// user data; m_okCallback is not wired for this code.
				case 2:
					m_resultPop = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.make_room_invite, MBText.popup_join_check_error3, 2, 34, false, false, false);
					m_resultPop.m_onBtn0 = _popupAction;
					MBUserInfo.Instance.nGenderType = _gender_type;
					MBUserInfo.Instance.nBornedYear = _gender_category;
					FMRecommandCouple.MyDataSettingAndSend(MBUserInfo.Instance, 1);
					break;
				case 0:
				case 3:
				case 4:
					// The code is shown in brackets after the message, for example "(3)". The OK
					// button is not wired to close this popup.
					m_resultPop = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.make_room_invite, string.Format("{0}({1})", MBText.popup_join_check_error2, _is_save), 2, 34, false, false, false);
					break;
				default:
					m_resultPop = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.make_room_invite, MBText.popup_join_check_error2, 2, 34, false, false, false);
					break;
			}
		}
	}

    public void OnClickedRegist()
    {
        if (IsNumber(m_ageInput.value))
        {
            int l_count = int.Parse(m_ageInput.value);
            // Accepts 1900 to 2018 inclusive: "2005" passes, while "1850" or "2020" shows the
            // birth-year error and stops.
            if (l_count >= 1900 && l_count <= 2018)
                m_bornedYear = int.Parse(m_ageInput.value);
            else
            {
                m_resultPop = MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty
                , MBText.popup_join_born_year_error, 2, 34, false, false, false);
                return;
            }
        }
        else
        {
            m_resultPop = MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty
                , MBText.popup_join_born_year_error, 2, 34, false, false, false);
            return;
        }

        // Nothing is saved until the player confirms; the confirm action runs the request
        // coroutine on this popup.
        m_coupleConfirmPop = MBUIStateManager.Instance.PushPopupCoupleConfirm(null);

        System.Action _confirmAction = () =>
        {
            StartCoroutine(RequestSetRegist(m_eSexType, m_bornedYear));
        };
        
        m_coupleConfirmPop.SetData(m_eSexType, m_bornedYear);
        m_coupleConfirmPop.m_confirmAction = _confirmAction;
    }   

    public void OnClickedMale()
    {
        CheckSex(FM_SexType.Male);
    }

    public void OnClickedFeMale()
    {
        CheckSex(FM_SexType.Female);
    }

    public void OnclickedAge(GameObject _obj)
    {
        AllOffCheckOffAgeBtn();

        // Matched by the button's GameObject name in the order 10, 20, 30, 40; a name containing
        // none of them leaves all marks off.
        if(_obj.name.Contains("10"))
        {
            CheckAge(FM_AgeType.Age10);
        }
        else if(_obj.name.Contains("20"))
        {
            CheckAge(FM_AgeType.Age20);
        }
        else if(_obj.name.Contains("30"))
        {
            CheckAge(FM_AgeType.Age30);
        }
        else if(_obj.name.Contains("40"))
        {
            CheckAge(FM_AgeType.Age40);
        }
    }

	public override void CloseStart()
	{
        if(m_coupleConfirmPop != null)
        {
            m_coupleConfirmPop.CloseStart();
        }

        // Refreshes the channel's couple register button only when the current scene is the wait
        // room.
        Scene012WaitRoom scene = MBSceneManager.Instance().GetCurrentSceneState() as Scene012WaitRoom;
        if(scene != null)
        {
            scene.m_objChannel.UpdateCouplePlayerRegisterBtn();
        }

        base.CloseStart();
	}

    public void OnSubmit()
    {
        
    }

    public void OnChange()
    {
        // Re-evaluates the register button whenever the year text changes.
        CheckBt();
    }


    bool IsNumber(string num)
    {
        for(int i = 0 ; i < num.Length ; i++)
        {
            // Accepts only characters in the Unicode decimal-digit category, so signs, spaces and
            // dots fail.
            if(char.GetUnicodeCategory(num[i]).ToString() != "DecimalDigitNumber")
                return false;
        }

        return true;

    }

    public override void OnClickedBackKey()
    {
        OnclickedClose();
    }
}
