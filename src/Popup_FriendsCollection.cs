/*
 * Shows a character collection in a popup. InitFriendCollection keeps one character per collection
 * sort and grade and sorts them. It passes the first character to the view control and the whole
 * list to the list control. When the popup is disabled, it turns the character scene's use and
 * select markers and its second camera back on.
 */
using System.Collections.Generic;
using UnityEngine;

public class Popup_FriendsCollection : MBPopupLayer
{
	public class ModelOrder
	{
		public string strModel;

		public int collectionSort;
	}

	[Header("Popup_FriendsCollection")]
	public UILabel Title;

	public FMFriendsCollectionViewControl ViewControl;

	public FMFriendsCollectionListControl ListControl;

	private void OnDisable()
	{
		MBUtil.GetScene100Charater().GetCharacterView().UseCharNew.gameObject.SetActive(value: true);
		MBUtil.GetScene100Charater().GetCharacterView().SelectCharNew.gameObject.SetActive(value: true);
		MBUtil.GetScene100Charater().m_cameras[1].enabled = true;
	}

	public void InitFriendCollection()
	{
		SetString();
		List<MBCharacterData> list = new List<MBCharacterData>();
		Dictionary<IntInt, MBCharacterData> dictionary = new Dictionary<IntInt, MBCharacterData>();
		for (int i = 0; i < MBCharacterData.s_listCharacter.Count; i++)
		{
			// Characters whose m_nCollectionUse is 2 are left out.
			if (MBCharacterData.s_listCharacter[i].m_nCollectionUse == 2)
			{
				continue;
			}
			IntInt key = new IntInt(MBCharacterData.s_listCharacter[i].m_nCollectionSort, (int)MBCharacterData.s_listCharacter[i].m_eGrade);
			// One entry per (collection sort, grade) pair; on a clash the lower m_nId wins, so ids
			// 105 then 102 leave 102.
			if (!dictionary.ContainsKey(key))
			{
				dictionary.Add(key, MBCharacterData.s_listCharacter[i]);
			}
			else if (dictionary[key].m_nId > MBCharacterData.s_listCharacter[i].m_nId)
			{
				dictionary[key] = MBCharacterData.s_listCharacter[i];
			}
		}
		using (Dictionary<IntInt, MBCharacterData>.Enumerator enumerator = dictionary.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				list.Add(enumerator.Current.Value);
			}
		}
		list.Sort(SortCollection);
		// Throws when no character qualifies, since index 0 is read.
		ViewControl.InitView(list[0]);
		ListControl.InitCollectionList(list);
	}

	public override void CloseStart()
	{
		base.CloseStart();
	}

	public override void OnClickedBackKey()
	{
		CloseStart();
	}

	private int SortCollection(MBCharacterData cd1, MBCharacterData cd2)
	{
		// Negated comparisons put the highest grade first, then the highest variety within a
		// grade.
		int num = cd1.m_eGrade.CompareTo(cd2.m_eGrade);
		if (num == 0)
		{
			return -cd1.m_nVariety.CompareTo(cd2.m_nVariety);
		}
		return -num;
	}

	private void SetString()
	{
		MBUtil.SetTextMultiLabel(Title, MBText.friends_collection);
	}
}
