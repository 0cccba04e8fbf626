/*
 * Builds the five-day return-event mission entries and shows them in a list popup. Each
 * ReturnEvent holds the day, up to two reward type and amount pairs, and the description and
 * progress texts. These are either set directly or derived from a server JSON node and the current
 * count. Day 5 counts money, so its progress uses GetMoneyStringByHundredMillion for the current
 * value and a two-layer money string for the goal. FMReturnAllPopup receives its event list from
 * outside and, on Start, hands each entry to the element at the same index.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReturnEvent
{
	public string	m_desc;
	public string	m_progress;
	public MB_SHOP_TYPE_ITEM	m_type1;
	public double				m_cnt1;
	public MB_SHOP_TYPE_ITEM	m_type2;
	public double				m_cnt2;
	public int					m_day;
	
	/// <summary>
	/// This constructor leaves m_progress null.
	/// </summary>
	public ReturnEvent(int day, string desc, MB_SHOP_TYPE_ITEM type1, double cnt1, MB_SHOP_TYPE_ITEM type2, double cnt2)
	{
		m_desc	= desc;
		
		m_type1	= type1;
		m_cnt1	= cnt1;
		
		m_type2	= type2;
		m_cnt2	= cnt2;

		m_day	= day;
	}
	
	public ReturnEvent(int day, SimpleJSON.JSONNode node, double curCount)
	{
		m_day = day;
		
		SimpleJSON.JSONArray reward = node["item"].AsArray;
		// The first reward item fills type1/cnt1; every later item overwrites type2/cnt2, so with
		// three items the third is kept. With no items both pairs keep their default values.
		for(int i = 0; i < reward.Count; ++i)
		{
			if(i == 0)
			{
				m_type1	= (MB_SHOP_TYPE_ITEM)reward[i]["type"].AsInt;
				m_cnt1	= reward[i]["amount"].AsDouble;
			}
			else
			{
				m_type2	= (MB_SHOP_TYPE_ITEM)reward[i]["type"].AsInt;
				m_cnt2	= reward[i]["amount"].AsDouble;
			}
		}

		int goal = node["GOAL"].AsInt;
		
		// Days outside 1 to 5 leave m_desc and m_progress null. Day 3 shows only the current count
		// and the goal; days 1, 2 and 4 pass the goal twice, once for the title and once after the
		// count. Example: day 1, goal 3 and count 2 format the title with (3, 2, 3).
		switch(day)
		{
		case 1:
			m_desc		= string.Format(MBText.event_new_return_user_mission_all_day1, goal);
			m_progress	= string.Format(MBText.event_new_return_user_mission_title_day1, goal, curCount, goal);
			break;
		case 2:
			m_desc		= string.Format(MBText.event_new_return_user_mission_all_day2, goal);
			m_progress	= string.Format(MBText.event_new_return_user_mission_title_day2, goal, curCount, goal);
			break;
		case 3:
			m_desc		= MBText.event_new_return_user_mission_all_day3;
			m_progress	= string.Format(MBText.event_new_return_user_mission_title_day3, curCount, goal);
			break;
		case 4:
			m_desc		= string.Format(MBText.event_new_return_user_mission_all_day4, goal);
			m_progress	= string.Format(MBText.event_new_return_user_mission_title_day4, goal, curCount, goal);
			break;
		case 5:
			string curMoney		= GetMoneyStringByHundredMillion(curCount);
			string goalMoney	= MBUtil.GetMoneyStringTwoLayer(node["GOAL"].AsDouble, false);
			m_desc		= string.Format(MBText.event_new_return_user_mission_all_day5, goalMoney);
			m_progress	= string.Format("({0}/{1})", curMoney, goalMoney);
			break;
		}
	}
	
	/// <summary>
	/// Formats the magnitude in units of 10^12 (dDecimal) and 10^8 (dHundredMillion), dropping
	/// anything below 10^8. Example: 3.5e12 gives 3 of the larger unit and leaves 5e11, which
	/// yields 5000 of the hundred-million unit, so the text is both parts joined by a space. 2.5e8
	/// gives 2 hundred-million, and 5e7 takes the else branch and returns 0 hundred-million.
	/// </summary>
	private string GetMoneyStringByHundredMillion(double d_SrcMoney)
    {
        bool        bIsMinus            = false;
        double      dDivideMoney        = 0.0d;
        double      dSrcMoney           = 0.0d;
        string      strOut              = string.Empty;
        
        if(System.Math.Abs(d_SrcMoney) == 0.0d)
            strOut                      = string.Format("0{0}", MBText.game_TenThousand);
        
        double      dDivider            = 10000.0d;         // 만
        double      dThousandMillion    = dDivider * 1000;
        double      dHundredMillion     = dThousandMillion * 10;
        double      dDecimal            = dHundredMillion * dDivider;
            
        // The sign is recorded and the magnitude is used from here on; only the two unit formats
        // add the minus.
        if(d_SrcMoney < 0.0d)
        {
            bIsMinus                    = true;
            d_SrcMoney                  = d_SrcMoney * (-1);
        }
        
        dSrcMoney                       = d_SrcMoney;
        
        if(dSrcMoney >= dDecimal)
        {
            dDivideMoney                = dSrcMoney / dDecimal;
            // 조
            double      dDecimalBig     = System.Math.Truncate(dDivideMoney);
            if(bIsMinus == true)
                strOut                  = string.Format("-{0:###0}{1}", dDecimalBig, MBText.game_ThousandMillion);
            else
                strOut                  = string.Format("{0:###0}{1}", dDecimalBig, MBText.game_ThousandMillion);
            
            dSrcMoney                   = dSrcMoney - (dDecimalBig * dDecimal);
            
            // Any leftover of 10000 or more continues to the hundred-million step; a leftover
            // below 10^8 then takes the else branch, which keeps the larger part already built.
            if(dSrcMoney < 10000.0d)
                return strOut;
        }    
        if(dSrcMoney >= dHundredMillion)
        {
            dDivideMoney                = dSrcMoney / dHundredMillion;
            double      dDecimalThousand= System.Math.Truncate(dDivideMoney);
            if(string.IsNullOrEmpty(strOut) == true)
            {
                if(bIsMinus == true)
                    strOut              = string.Format("-{0:###0}{1}", dDecimalThousand, MBText.game_hundredMillion);
                else
                    strOut              = string.Format("{0:###0}{1}", dDecimalThousand, MBText.game_hundredMillion);
            }
            else
                strOut                  = string.Format("{0} {1:###0}{2}", strOut, dDecimalThousand, MBText.game_hundredMillion);
            
            dSrcMoney                   = dSrcMoney - (dDecimalThousand * dHundredMillion);
            
            if(dSrcMoney < 10000.0d)
                return strOut;
        }
        else
        { 
            // d_SrcMoney still holds the whole magnitude here, so this tests whether the 10^12
            // part was already written.
            if(d_SrcMoney >= dDecimal)
                return strOut;
            return string.Format("{0}{1}", 0, MBText.game_hundredMillion);
        }
        
        return strOut;
    }
}

public class FMReturnAllPopup : MBPopupLayer
{
	public static string	StateName								= string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_Event_03_List");
	public List<ReturnEvent> 	m_returnEventList = new List<ReturnEvent>();
	public List<ElementReturnEvent>	elements = new List<ElementReturnEvent>();
	
	protected override void Start()
	{
		// elements must have at least as many entries as m_returnEventList, since each index is
		// used directly.
		for(int i = 0; i < m_returnEventList.Count; ++i)
		{
			elements[i].SetData(m_returnEventList[i]);
		}
	}

	public override void CloseStart ()
	{
		base.CloseStart ();
	}
}
