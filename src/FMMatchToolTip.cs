/*
 * A tooltip entry whose Init stores its index, creation time and close callback and sets its text
 * by tooltip type. MoveUpDown slides it 144 local units up or down, and closing runs the callback.
 */
using System;
using UnityEngine;

public class FMMatchToolTip : MonoBehaviour 
{
	public UILabel m_labelInfo;

	//내가 몇번쨰 있는가?
	private int m_idx;
	public int Idx
	{
		get
		{
			return m_idx;
		}
		set
		{
			m_idx = value;
		}
	}

	//생성된 시간.
	private long m_makeTime;
	public long MakeTime
	{
		get
		{
			return m_makeTime;
		}
		set
		{
			m_makeTime = value;
		}
	}

	FMMatchToolTipManager.FMToolTip m_eType;

	System.Action m_clickAction;

	/// <summary>
	/// Tweens local y by +144 or −144 over 0.1 s; Idx goes up by one only on upward moves.
	/// </summary>
	public void MoveUpDown(bool _bUp)
	{
		Vector3 curLocalPos = this.transform.localPosition;

		int nAddValue = 144 * -1;
		if(_bUp)
		{
			//올라갈때만 인덱스 1씩증가.
			Idx++;

			nAddValue = 144;
		}

		iTween.MoveTo(this.gameObject, iTween.Hash("y", curLocalPos.y + nAddValue, "islocal", true, "time", 0.1f, "easytype", iTween.EaseType.linear));
	}

	public void Init(string _strNickname, int _idx, FMMatchToolTipManager.FMToolTip _eType, long _makeTime, System.Action _clickAaction)
	{
		m_idx = _idx;
		m_eType = _eType;
		m_clickAction = _clickAaction;

		string strInfo = string.Empty;
		// Types other than Invite and GameMoney leave strInfo as string.Empty.
		switch(m_eType)
		{
		case FMMatchToolTipManager.FMToolTip.Invite:
			{
				strInfo = string.Format(MBText.waitroom_invite_friend_text, _strNickname);
			}
			break;
		case FMMatchToolTipManager.FMToolTip.GameMoney:
			{
				strInfo = MBText.text_game_mode_selection_change;
			}
			break;
		}

		if(m_labelInfo != null)
		{
			m_labelInfo.text = strInfo;
		}

		m_makeTime = _makeTime;
	}

	public void OnClickedClose()
	{
		if(m_clickAction != null)
		{
			m_clickAction();
		}
	}

}
