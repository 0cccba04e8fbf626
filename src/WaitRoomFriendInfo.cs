/*
 * Wait-room data for one friend, with cards and optional master fields.
 */
using System.Collections.Generic;

// <summary>
// 대기실 중앙 UI 정보
// </summary>
public class WaitRoomFriendInfo
{
    public string strUID;
    public long nCardTotalMoney;

    public MBFriendInfo detailInfo;
    public List<MBInfoCard> friendCards = new List<MBInfoCard>();

    public string strMasterName;
    public string strMasterImgUrl;
    public byte iMasterNumber;

    public bool IsMaster
    {
        // True only when a master name is set; a null or empty name means no master.
        get { return !string.IsNullOrEmpty(strMasterName); }
    }
}
