/// <summary>
/// Holds a group id, three land id and owner pairs, a result order and a reward.
/// </summary>
public class MissionLandInfo
{
	public int nGroupId;

	public int nLandId1;

	public int nLandOwner1;

	public int nLandId2;

	public int nLandOwner2;

	public int nLandId3;

	public int nLandOwner3;

	public int nResultOrder;

	public int nRewardType;

	public double dRewardAmount;
}
