/// <summary>
/// What the skill tab of the skill management scene shows: nothing selected, a nation's skills,
/// or the detail of one of them.
/// </summary>
public enum SkillViewState
{
	eNoneSelect,
	eNation,
	eNationDetail,
}
