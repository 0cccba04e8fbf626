using UnityEngine;

/// <summary>
/// Card deck scene state; the nested enums and the sub-card limit are shared constants for deck
/// screens.
/// </summary>
public class Scene020CardDeck : MBSceneUIState
{
	public enum MB_CARDDECK_TYPE
	{
		NULL = -1,
		MANAGE, // 매니지
		GROWTH_UP,	// 육성 그룹
		EVOLUTION,	// 진화 그룹
		SKILL,	// 스킬 그룹
		PICTURE,	// 도감
		/// <summary>
		/// MAX is a count sentinel, not a real deck type; keep it last so loops over the real types
		/// stay correct.
		/// </summary>
		MAX
	};
	public enum MB_CARDDECK_MANAGE_STATE
	{
		NORMAL,
		ADD
	};
	
	public enum MessageKey
	{
		openCardId,
		openIssueCards
	}

	public const int SUB_CARD_GROWTHUP_NUMBER_MAX = 6;
}
