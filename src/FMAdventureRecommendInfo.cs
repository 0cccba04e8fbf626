/*
 * Shows one recommended-bonus slot: a character portrait for friend-group or designated-friend
 * bonuses, a framed nation flag for nation bonuses, and no sprite for other types.
 */
using UnityEngine;

public class FMAdventureRecommendInfo : MonoBehaviour
{
	public UISprite Portrait;
	public UISprite Flag;
	public UISprite FlagFrame;
	public UISprite Border;

	public void InitRecommend(ADVENTURE_BONUS_TYPE _eType, int _nValue)
	{
		// Visibility is set for every type before the switch, so a reused slot hides sprites left
		// over from a previous type. _nValue is read as a parent character id, a variety or an
		// MB_NATION value, depending on the type.
		Portrait.enabled = (_eType == ADVENTURE_BONUS_TYPE.DESIGNATED_FRIENDS || _eType == ADVENTURE_BONUS_TYPE.FRIENDS_GROUP);
		Flag.enabled = (_eType == ADVENTURE_BONUS_TYPE.NATION);
		FlagFrame.enabled = (_eType == ADVENTURE_BONUS_TYPE.NATION);

		switch (_eType)
		{
			case ADVENTURE_BONUS_TYPE.FRIENDS_GROUP:
				Portrait.spriteName = MBCharacterData.GetParentCharData(_nValue).m_strThumbFile;
				break;

			case ADVENTURE_BONUS_TYPE.DESIGNATED_FRIENDS:
				Portrait.spriteName = MBCharacterData.GetCharacterDataByVariety(_nValue).m_strThumbFile;
				break;

			case ADVENTURE_BONUS_TYPE.NATION:
				Flag.spriteName = MBNationData.GetNationSpriteName((MB_NATION)_nValue);
				break;
		}
	}

	public void DisableRecommend()
	{
		Portrait.enabled = false;
		Flag.enabled = false;
		FlagFrame.enabled = false;
	}
}
