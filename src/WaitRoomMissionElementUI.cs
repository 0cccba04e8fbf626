using UnityEngine;

public class WaitRoomMissionElementUI
{
    public UILabel lbMissionText;  // 텍스트 정보
    /// <summary>
    /// Stamp object shown next to the mission text.
    /// </summary>
    public GameObject goStamp;      // 스탬프
}
