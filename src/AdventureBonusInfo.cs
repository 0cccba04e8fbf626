/*
 * Holds one adventure bonus condition, read from JSON or built directly, and tests a character
 * against it by comparing one of the character's values with BonusInfo, chosen by BonusType.
 */
using SimpleJSON;

public struct AdventureBonusInfo
{
	public ADVENTURE_BONUS_TYPE BonusType;

	public int Point;

	public int BonusInfo;

	public int ConditionCount;

	public bool ConditionCheck;

	/// <summary>
	/// Reads type, pt, value and count. ConditionCheck always starts false, so any marking of a met
	/// condition happens later on the returned copy.
	/// </summary>
	public static AdventureBonusInfo ConvertFromJson(JSONNode _json)
	{
		AdventureBonusInfo result = new AdventureBonusInfo
		{
			BonusType = (ADVENTURE_BONUS_TYPE)_json["type"].AsInt,
			Point = _json["pt"].AsInt,
			BonusInfo = _json["value"].AsInt,
			ConditionCount = _json["count"].AsInt,
			ConditionCheck = false
		};
		return result;
	}

	/// <summary>
	/// Builds a bonus with zero Point and ConditionCount. AdventureInfo uses it for derived
	/// friends-group recommendations.
	/// </summary>
	public static AdventureBonusInfo CreateFromData(ADVENTURE_BONUS_TYPE _eType, int _nBonusInfo)
	{
		AdventureBonusInfo result = new AdventureBonusInfo
		{
			BonusType = _eType,
			Point = 0,
			BonusInfo = _nBonusInfo,
			ConditionCount = 0,
			ConditionCheck = false
		};
		return result;
	}

	/// <summary>
	/// Returns whether the character matches. NATION compares m_eNation, FRIENDS_GROUP compares
	/// m_objChar.m_nParent, and DESIGNATED_FRIENDS compares m_objChar.m_nVariety. Any other type
	/// gives false.
	/// </summary>
	public bool GetConditionCount(MBInfoCharacterData _charData)
	{
		switch (BonusType)
		{
		case ADVENTURE_BONUS_TYPE.NATION:
			if ((int)_charData.m_eNation == BonusInfo)
			{
				return true;
			}
			break;
		case ADVENTURE_BONUS_TYPE.FRIENDS_GROUP:
			if (_charData.m_objChar.m_nParent == BonusInfo)
			{
				return true;
			}
			break;
		case ADVENTURE_BONUS_TYPE.DESIGNATED_FRIENDS:
			if (_charData.m_objChar.m_nVariety == BonusInfo)
			{
				return true;
			}
			break;
		}
		return false;
	}
}
