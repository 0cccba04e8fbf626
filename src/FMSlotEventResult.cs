/*
 * Displays a slot-event reward result. SetReward picks the reward icon, voice clip and currency
 * label from the reward type, shows the formatted amount, and then runs the completion callback
 * straight away. Closing by the button or the back key runs the button callback and then starts
 * the close. The button callback is not cleared after it runs, so both close paths invoke it.
 */
using UnityEngine;

public class FMSlotEventResult : MBPopupLayer 
{
	public static string StateName = MBResConst.UI_POPUP_PATH + "Popup_Event_Slot_result";
	//----------------------------------------------------
	// event slot machine start
	//----------------------------------------------------
	public UIPanel	m_panel;
	public UISprite rewardImg;
	public UILabel	m_labeltext;

	private System.Action m_completeAction = null;
	private System.Action m_btnAction = null;
	//----------------------------------------------------
	// event slot machine end
	//----------------------------------------------------

	public override void OnClickedBackKey()
	{
		Debug.Log ("OnClickedBackKey");

		if(m_btnAction != null)
		{
			m_btnAction();
		}
		
		CloseStart();
	}

	public void OnClickedResult()
	{
		if(m_btnAction != null)
		{
			m_btnAction();
		}
		
		CloseStart();
	}

	public void SetReward(int nRewardType, double dCnt, System.Action _completeAction, System.Action _btnAction)
	{
		m_panel.depth = 1000;
		m_completeAction = _completeAction;
		m_btnAction = _btnAction;

		rewardImg.spriteName = string.Format("icon_reward_0{0}", nRewardType);

		// sound
		string				strVoiceName = "get_present_gold";
		// Types not matched below keep this gold voice and get an empty currency label.
		string				strUI = string.Empty;
		switch(nRewardType)
		{
		case 1:
			{
				strVoiceName = "get_present_jewel";
				strUI = MBText.shop_price_type_diamond;
			}
			break;
		case 2:
			{
				strVoiceName = "get_present_gold";
				strUI = MBText.shop_price_type_gold;
			}
			break;
		case (int)MBDefine.EventSlotRewardType.MONEY:
			{
				strVoiceName = "get_present";
				strUI = string.Empty;
			}
			break;
		case (int)MBDefine.EventSlotRewardType.FP:
			{
				strVoiceName = "get_present_box";
				strUI = MBText.shop_price_type_friendpoint;
			}
			break;
		default:
			strUI = string.Empty;
			break;
		}
		MBSoundManager.Instance().PlayOneShot(strVoiceName, 1.0f);
		string strval = dCnt.ToString ();
		// Money amounts go through GetMoneyStringTwoLayer; every other type shows dCnt's plain
		// ToString text.
		if (nRewardType == (int)MBDefine.EventSlotRewardType.MONEY) 
		{
			strval = MBUtil.GetMoneyStringTwoLayer (dCnt);
		}
		string		strMsg = string.Format(MBText.price_type_reward, strUI, strval);
		MBUtil.SetTextMultiLabel(m_labeltext, strMsg);

		// The completion callback runs inside SetReward, before the player presses anything.
		if(m_completeAction != null)
		{
			m_completeAction();
		}
	}

	protected override void Start()
	{
		base.Start();
	}

	private void Update()
	{
	}
}
