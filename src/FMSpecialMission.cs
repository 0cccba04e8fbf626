using UnityEngine;

/// <summary>
/// Special mission of the speed mode. It runs on the same mission slots of the board
/// (MBGamePlayManager.m_SPMissionArr) and the same steps as the competition mission: SetIcon
/// places the mission marks on their lands and SetMissionRenewal shows the new mission.
/// </summary>
public class FMSpecialMission : FMCompetitionMission
{
}
