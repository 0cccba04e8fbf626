/// <summary>
/// One invite-list friend entry; the constructor copies each argument into the matching public
/// field, including whether the friend is a recommended one.
/// </summary>
public class WaitRoomInviteFriendInfo
{
    public string strUID;       // UID
    public int nSlot;           // Slot
    public string strPicUrl;    // ProfileImageURL
    public string strNickName;  // NickName
    public bool isRecommendFriend; // 추천친구 체크

    public WaitRoomInviteFriendInfo(string uid, int slot, string picurl, string nickname, bool isRecommend)
    {
        strUID = uid;
        nSlot = slot;
        strPicUrl = picurl;
        strNickName = nickname;
        isRecommendFriend = isRecommend;
    }
}
