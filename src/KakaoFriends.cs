using System.Collections.Generic;
using Kakaogame.SDK;

/// <summary>
/// The Kakao friend lists the SDK gave: game friends, friends that can be invited, and friends
/// that accepted an invitation. Maps a SocialUser back to the SDK profile for sending messages.
/// </summary>
public class KakaoFriends
{
    /// <summary>
    /// One friend as SocialUser.CreateKakaoFriend reads it.
    /// </summary>
    public class Friend
    {
        public string userid = string.Empty;
        public string nickname = string.Empty;
        public string profileImageUrl = string.Empty;
        public bool messageBlocked = false;
        public string kUuid = string.Empty;
        public string kserviceUserId = string.Empty;
        public string kAccessToken = string.Empty;
        public string NzPlayerId = string.Empty;
    }

    private static KakaoFriends m_instance = null;
    public static KakaoFriends Instance
    {
        get
        {
            if (m_instance == null)
                m_instance = new KakaoFriends();
            return m_instance;
        }
    }

    private List<KGPlayer> m_listGameFriends = new List<KGPlayer>();
    private List<KGKakaoProfile> m_listInvitableFriends = new List<KGKakaoProfile>();

    public List<Friend> invitedAcceptFriends = new List<Friend>();      // 초대 수락한 친구
    public bool AcceptListFail = false;                                 // 초대 수락 친구 불러오기 실패

    public void clearFriends()
    {
        m_listGameFriends.Clear();
        m_listInvitableFriends.Clear();
        invitedAcceptFriends.Clear();
    }

    public void SetGameFriends(List<KGPlayer> players)
    {
        m_listGameFriends = new List<KGPlayer>(players);
    }

    public void SetInvitableFriends(List<KGKakaoProfile> profiles)
    {
        m_listInvitableFriends = new List<KGKakaoProfile>(profiles);
    }

    public List<KGPlayer> GetGameFriends()
    {
        return m_listGameFriends;
    }

    public List<KGKakaoProfile> GetInvitableFriends()
    {
        return m_listInvitableFriends;
    }

    public void clearinvitedAcceptFriends()
    {
        invitedAcceptFriends.Clear();
    }

    public void SetInvitedAcceptFriends(KGPlayer player)
    {
        Friend friend = new Friend();
        friend.NzPlayerId = player.playerId;
        KGIdpProfile idpProfile = player.idpProfile;
        if (idpProfile != null)
        {
            friend.userid = idpProfile.idpUserId;
            friend.kAccessToken = idpProfile.idpAccessToken;
        }
        KGKakaoProfile profile = idpProfile as KGKakaoProfile;
        if (profile != null)
        {
            friend.nickname = profile.nickname;
            friend.profileImageUrl = profile.thumbnailImageUrl;
            friend.messageBlocked = !profile.isAllowedMessage;
            friend.kUuid = profile.uuid;
            friend.kserviceUserId = profile.serviceUserId.ToString();
        }
        invitedAcceptFriends.Add(friend);
    }

    /// <summary>
    /// The game friend the user was made from (same player id), or null.
    /// </summary>
    public KGKakaoProfile GetGameFriend(SocialUser user)
    {
        if (user == null)
            return null;
        KGPlayer player = m_listGameFriends.Find(p => p.playerId == user.NzPlayerId);
        return player != null ? player.idpProfile as KGKakaoProfile : null;
    }

    /// <summary>
    /// The invitable friend the user was made from (same uuid or IdP user id), or null.
    /// </summary>
    public KGKakaoProfile GetInvitableFriend(SocialUser user)
    {
        if (user == null)
            return null;
        return m_listInvitableFriends.Find(p => (!string.IsNullOrEmpty(user.kUuid) && p.uuid == user.kUuid) || p.idpUserId == user.UserID);
    }
}
