/*
 * Shows a popup listing every character stat with a positive value in the list passed to SetData.
 * SetData must run before Start, because Start reads the data to size the grid and build the info
 * list. Start sorts the list so the world travel sale stat comes first, then by stat order. The
 * grid calls UpdateElement per row to fill text and push later rows down by the extra height of
 * long info text.
 */
using UnityEngine;
using System.Collections.Generic;

public class Popup_Stat : MBPopupLayer
{
	/// <summary>
	/// Resource path under the popup folder, used as this popup's state name.
	/// </summary>
	public static string StateName = string.Format("{0}{1}",MBResConst.UI_POPUP_PATH, "Popup_Stat");

	private List<int> mData;

	private class StatData
	{
		public MB_CHARACTER_STAT m_stat;
		public MBStatData m_data;
		
		public StatData(MB_CHARACTER_STAT stat, MBStatData data)
		{
			m_stat = stat;
			m_data = data;
		}
	}
	
	private List<StatData> mInfoList = new List<StatData>();
	
	public MBGridOptimized m_grid;
	public UILabel m_Title;
	private string m_titleTXT = string.Empty;
	
	private float m_AddPos;

	protected override void Start()
	{
		base.Start();
		
		int index = 0;
		
		// The stat enum value is used as an index into mData. A stat is listed only when its value
		// is above 0, and grid slots are reused before new ones are inserted.
		for(MB_CHARACTER_STAT stat = MB_CHARACTER_STAT.NULL;stat < MB_CHARACTER_STAT.MAX;++stat)
		{
			int nStat = this.GetStat(stat);
			if(nStat <= 0) continue;
			
			if(index < m_grid.Elements.Count)
			{
				m_grid.SetObject(index, 0, -1);
			}
			else
			{
				m_grid.InsertObject(index, 0, true);
			}
			
			mInfoList.Add(new StatData(stat, MBStatData.GetStatData(stat)));
			
			index++;
		}
		
		MBNGUIUtil.SetLabelText(m_Title, m_titleTXT);
		mInfoList.Sort(Comparer);
		
		m_grid.OnElementUpdate = UpdateElement;
	}
	
	/// <summary>
	/// Null entries sort last. WORLD_TRAVEL_SALE is ordered before any other stat, and the rest
	/// follow enum order.
	/// </summary>
	private int Comparer(StatData a, StatData b)
	{
		if (a == null && b == null)
			return 0;
		if (a == null)
			return 1;
		if (b == null)
			return -1;
		if (a == b)
			return 0;
		
		int compareInt = a.m_stat.CompareTo (b.m_stat);
		
		//◈월드이동시 세일효과와 직접적 연관은 없으나 두 가지 모두 월드정복도에 영향을 끼침으로 세일표시 문구를 제일 앞에 위치시킬 것
		if(a.m_stat == MB_CHARACTER_STAT.WORLD_TRAVEL_SALE){
			return -1;
		}else if(b.m_stat == MB_CHARACTER_STAT.WORLD_TRAVEL_SALE){
			return 1;
		}
		return compareInt;
	}
	
	public void SetData(string title, List<int> data)
	{
		mData = data;
		m_titleTXT = title;
	}
	
	public int GetStat(MB_CHARACTER_STAT eStat)
	{
		// Values outside the enum range, or beyond the end of mData, give 0, as does null data.
		// Start's filter then drops them.
		if(eStat <= (MB_CHARACTER_STAT)(-1) || eStat >= MB_CHARACTER_STAT.MAX) return 0;
		if(mData == null || (int)eStat >= mData.Count) return 0;
		
		return mData[(int)eStat];
	}
	
	public void UpdateElement(int index, int type, GameObject obj)
	{
		MBUIBinder binder = obj.GetComponent<MBUIBinder> ();
		UILabel nameLabel = (binder.GetUI (0)).GetComponent<UILabel>();
		UILabel infoLabel = (binder.GetUI (1)).GetComponent<UILabel>();;

		Transform line = obj.transform.Find("line");

		nameLabel.text = mInfoList[index].m_data.name;
		infoLabel.text = mInfoList[index].m_data.info;

		// m_AddPos holds the total extra height of rows already updated, and each row is shifted
		// down by that amount.
		obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y - m_AddPos);

		// Only info text taller than 100 adds height. For a height of 160, textHeight is 60: the
		// line moves down 60, the name label moves down 30, and later rows move 60 further.
		float textHeight = (infoLabel.height > 100 ? infoLabel.height-100 : 0);

		if(index + 1 == mInfoList.Count) // last element
		{
			line.gameObject.SetActive(false);
		}else{
			line.localPosition = new Vector3(line.localPosition.x, line.localPosition.y - textHeight);
		}

		nameLabel.transform.localPosition = new Vector3(nameLabel.transform.localPosition.x, nameLabel.transform.localPosition.y - textHeight/2);
		// Short info text is re-centred vertically at half its height minus 15.
		if(infoLabel.height < 100 ){
			infoLabel.transform.localPosition = new Vector3(infoLabel.transform.localPosition.x, infoLabel.height/2 -15);
		}
		m_AddPos += textHeight;
	}
	
	public void OnClickedClose()
	{
		CloseStart();
	}
	
	/// <summary>
	/// The back key is ignored, so the popup closes only through OnClickedClose.
	/// </summary>
	public override void OnClickedBackKey ()
	{
		return;
	}
	
	protected override void RemovePopup()
	{
		base.RemovePopup();
	}
}
