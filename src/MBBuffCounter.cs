/*
 * Shows a row of buff icons with counts on top of MBGrid. The refresh methods clear the grid and
 * walk a list of buff counts, where index i stands for buff type MONEY_BONUS + i. They insert one
 * element for each positive count without repositioning, then lay everything out once. InsertBuff
 * fills each element through MBUIBinder slots, then either wires a press-and-hold tooltip or
 * removes the element's input components. The static lookups map a type to its sprite and tooltip
 * text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/////////////////////////////////////////////////////////////////////////
// MBBuffCounter
// 버프 표시
//
// 버프의 UIBinder
// UID 0 - buff_icon
// UID 1 - lbl_buff_num
// UID 2 - tooltip
// UID 3 - tooltip -> lbl_buff_text
/////////////////////////////////////////////////////////////////////////

public class MBBuffCounter : MBGrid {
	/// <summary>
	/// When set, every OnEnable rebuilds the row from MBUserInfo's buff counts.
	/// </summary>
	public bool refreshBuffByUserInfo;
	/// <summary>
	/// Limits how many entries of the user's list are read; only the first overload uses it.
	/// </summary>
	public int countMaxBuff = 3;

	void OnEnable()
	{
		if ( refreshBuffByUserInfo ) {
			RefreshBuffByUserInfo();
		}
	}

	// 유저정보를 토대로 버프 표시
	public void RefreshBuffByUserInfo(bool bToolTip = true)
	{
		RemoveAll();

        MB_BUFF_TYPE type = MB_BUFF_TYPE.MONEY_BONUS;

        // Zero entries are skipped but still advance the type: counts [0, 2, 1] give two icons,
        // MONEY_BONUS + 1 labelled "x2" and MONEY_BONUS + 2 labelled "x1".
        for ( int i = 0; i < MBUserInfo.Instance.m_listBuffCount.Count && i < countMaxBuff; ++i )
        {
            if ( MBUserInfo.Instance.m_listBuffCount[i].Val > 0 )
                InsertBuff(type, MBUserInfo.Instance.m_listBuffCount[i].Val, bToolTip, false);

            type++;
        }

        resetPosAll();
	}

	public void RefreshBuffByUserInfo(List<MBInt> listBuffCount, bool bToolTip = true)
	{
		RemoveAll();

        MB_BUFF_TYPE type = MB_BUFF_TYPE.MONEY_BONUS;

        // This overload reads at most three entries, whatever countMaxBuff is set to.
        for( int i = 0; i < listBuffCount.Count && i < 3; ++i )
        {
            if( listBuffCount[i].Val > 0 )
                InsertBuff(type, listBuffCount[i].Val, bToolTip, false);

            type++;
        }

        resetPosAll();
	}

	public void InsertBuff(MB_BUFF_TYPE type, int num, bool bTooltip = false, bool bResetPos = true)
	{
		// Types whose integer value is 6 or more are rejected before any grid element is created.
		if ( (int)type >= 6 )
			return;

		GameObject buff = InsertObject(m_objElements.Count, 0, bResetPos);

		MBUIBinder binder = buff.GetComponent<MBUIBinder>();
		UISprite buffIcon = binder.GetUI(0).GetComponent<UISprite>();

        // A negative count hides the count label and shows only the icon.
        if (num < 0)
        {
            binder.GetUI(1).SetActive(false);
        }
        else
        {
            binder.GetUI(1).GetComponent<UILabel>().text = "x" + num.ToString();
        }

        UIEventTrigger eventTrigger = buff.GetComponent<UIEventTrigger>();
        GameObject tooltip = binder.GetUI(2);

        if (bTooltip)
        {
            UILabel textlabel = binder.GetUI(3).GetComponent<UILabel>();
            textlabel.text = buffTipText(type);
            tooltip.SetActive(false);
            TweenScale tween = tooltip.GetComponent<TweenScale>();
            EventDelegate.Set(eventTrigger.onPress, () =>
            {
                if (!tooltip.activeSelf)
                {
                    tooltip.SetActive(true);
                    // Clears the hide callback left by an earlier release, so reopening during a
                    // reverse tween doesn't end with the tooltip switched off.
                    tween.onFinished.Clear();
                    tween.method = UITweener.Method.EaseIn;
                    tween.tweenFactor = 0f;
                    tween.PlayForward();
                }
            });
            EventDelegate.Set(eventTrigger.onRelease, () =>
            {
                if (tooltip.activeSelf)
                {
                    // The tooltip is deactivated only after the reverse tween finishes, so it
                    // shrinks before it disappears.
                    tween.SetOnFinished(() =>
                    {
                        tween.gameObject.SetActive(false);
                    });
                    tween.tweenFactor = 1f;
                    tween.PlayReverse();
                }
            });
        }
        else
        {
            // Without a tooltip, the trigger and collider are removed so the icon no longer takes
            // presses.
            Destroy(eventTrigger);
            Destroy(buff.GetComponent<BoxCollider>());
        }

        buffIcon.spriteName = buffIconName(type);
	}

	/// <summary>
	/// Unlisted types fall back to the first icon.
	/// </summary>
	static public string buffIconName(MB_BUFF_TYPE type)
	{
		switch ( type )
		{
			case MB_BUFF_TYPE.MONEY_BONUS:
				return "buff_icon1";
			case MB_BUFF_TYPE.EXP_BONUS:
				return "buff_icon2";
			case MB_BUFF_TYPE.POINT_BONUS:
				return "buff_icon3";
			case MB_BUFF_TYPE.SALARY_BONUS:
				return "buff_icon4";
			case MB_BUFF_TYPE.FIRST_BONUS:
				return "buff_icon5";
            case MB_BUFF_TYPE.GEM_BONUS:
                return "buff_icon6";
		};

		return "buff_icon1";
	}

	static public string buffTipText(MB_BUFF_TYPE type)
	{
		switch ( type )
		{
			case MB_BUFF_TYPE.MONEY_BONUS:
				return MBText.inappbuff_desc1;
			case MB_BUFF_TYPE.EXP_BONUS:
				return MBText.inappbuff_desc2;
			case MB_BUFF_TYPE.POINT_BONUS:
				return MBText.inappbuff_desc3;
			case MB_BUFF_TYPE.SALARY_BONUS:
				return MBText.inappbuff_desc4;
			case MB_BUFF_TYPE.FIRST_BONUS:
				return MBText.inappbuff_desc5;
            case MB_BUFF_TYPE.GEM_BONUS:
                return MBText.inappbuff_desc6;
		}

		return "buff_icon1";
	}
}
