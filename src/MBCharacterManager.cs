/*
 * Decides which owned characters may be fed as level-up material to a main character. The slot
 * check and the auto-pick both predict the level from main's exp plus GetExpectAddExp over the
 * chosen materials, and they stop once that reaches main.maxLevel. Candidates come from
 * MBUserInfo.Instance.listCharacter, excluding main and the character in use.
 */
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;


public static class MBCharacterManager
{
	/// <summary>
	/// Returns false when main is missing or already capped, when the slots are full, or when the
	/// subs already placed would take main to maxLevel; material is only checked for null and is
	/// not part of the exp sum.
	/// </summary>
	public static bool CanPickLevelUpSlot(MBInfoCharacterData main, List<MBInfoCharacterData> listSub, MBInfoCharacterData material, int maxSlotCount = 6)
	{
		if (main == null)
		{
			return false;
		}
		if (main.IsLevelMax)
		{
			return false;
		}
		if (listSub == null)
		{
			return false;
		}
		if (listSub.Count >= maxSlotCount)
		{
			return false;
		}
		if (material == null)
		{
			return false;
		}

		//보조캐릭터를 넣으면 올라가는 레벨이 맥스를 넘어는지 확인
		int curExp = main.m_nExp + MBInfoCharacterData.GetExpectAddExp(listSub, false);
		var nextLevel = main.GetCharacterData().GetLVData().GetLevel(curExp);

		if (main.maxLevel <= nextLevel)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Counts owned characters other than this one and the one in use, without the lock, adventure
	/// or grade filters that GetAutoPickList applies.
	/// </summary>
	public static int GetLevelUpSubCount(MBInfoCharacterData characterInfo)
	{
		int count = 0;
		foreach (var src in MBUserInfo.Instance.listCharacter)
		{
			if (characterInfo.m_i64InvenId == src.m_i64InvenId || MBUserInfo.Instance.usingCharacter.m_i64InvenId == src.m_i64InvenId)
			{
				continue;
			}
			count++;
		}

		return count;
	}

	/// <summary>
	/// Returns null for a missing or capped main, and otherwise a list that may be empty.
	/// </summary>
	public static List<MBInfoCharacterData> GetAutoPickList(MBInfoCharacterData main, List<MB_CARD_GRADE> gradeList)
	{
		if (main == null)
		{
			return null;
		}
		if (main.IsLevelMax)
		{
			return null;
		}

		//my characters
		List<MBInfoCharacterData> arrAutoPickChar = new List<MBInfoCharacterData>(MBUserInfo.Instance.listCharacter.Count);
		foreach (MBInfoCharacterData data in MBUserInfo.Instance.listCharacter)
		{
			bool isValid = true;

			if (data.m_i64InvenId == main.m_i64InvenId || data.m_i64InvenId == MBUserInfo.Instance.usingCharacter.m_i64InvenId)
				isValid = false;
			else if (data.m_isLockMaterial == 1)
				isValid = false;
			else if (data.IsUsedAdventure)
				isValid = false;
			else if(data.MaterialType > 0 && data.m_objChar.m_eGrade != main.m_objChar.m_eGrade)
				isValid = false;
			else if (gradeList != null && gradeList.Contains(data.GetCharacterData().m_eGrade) == false)
				isValid = false;

			if (isValid)
				arrAutoPickChar.Add(data);
		}

		// The highest grades come first, so they are picked before lower ones.
		arrAutoPickChar.Sort(MBSort.SortByGradeDescending);

		//pick material by comparing exp
		List<MBInfoCharacterData> tempList = new List<MBInfoCharacterData>();
		List<MBInfoCharacterData> arrAutoPickChar2 = new List<MBInfoCharacterData>(arrAutoPickChar.Count);
		foreach (MBInfoCharacterData data in arrAutoPickChar)
		{
			// Each character is added before the check, so the one that reaches maxLevel is
			// included and the loop then stops.
			tempList.Add(data);
			arrAutoPickChar2.Add(data);

			var curExp = main.m_nExp + MBInfoCharacterData.GetExpectAddExp(tempList, false);
			var nextLevel = main.GetCharacterData().GetLVData().GetLevel(curExp);
			if (main.maxLevel <= nextLevel)
			{
				break;
			}
		}

		return arrAutoPickChar2;
	}
}
