using Kakaogame.SDK;

/// <summary>
/// The signed-in player as the game keeps it: ids, token and profile, filled from the Kakao
/// profile (KakaoTalk login) or from the guest ids. SocialUser.CreateKakaoUser reads it.
/// </summary>
public class KakaoLocalUser
{
    private static KakaoLocalUser m_instance = null;
    public static KakaoLocalUser Instance
    {
        get
        {
            if (m_instance == null)
                m_instance = new KakaoLocalUser();
            return m_instance;
        }
    }

    public string userId = string.Empty;            // IdP 유저 id
    public string nickName = string.Empty;
    public string profileImageUrl = string.Empty;
    public bool messageBlocked = false;             // 메시지 수신 거부
    public string uuid = string.Empty;
    public string serviceUserId = string.Empty;
    public string valrinorAccessToken = string.Empty;  // SDK 세션 토큰
    public string nzPlayerId = string.Empty;        // SDK 플레이어 id

    /// <summary>
    /// KakaoTalk login: the profile of the current player and the session token.
    /// </summary>
    public void setLocalUserFromJSON_V2(KGKakaoProfile profile, string accessToken)
    {
        userId = profile.idpUserId;
        nickName = profile.nickname;
        profileImageUrl = profile.thumbnailImageUrl;
        messageBlocked = !profile.isAllowedMessage;
        uuid = profile.uuid;
        serviceUserId = profile.serviceUserId.ToString();
        valrinorAccessToken = accessToken;
        nzPlayerId = KGLocalPlayer.currentPlayer != null ? KGLocalPlayer.currentPlayer.playerId : string.Empty;
    }

    /// <summary>
    /// Guest login: only the ids and the token; a guest has no Kakao profile.
    /// </summary>
    public void setLocalUserFromJSON(string playerId, string idpUserId, string accessToken)
    {
        userId = idpUserId;
        nickName = string.Empty;
        profileImageUrl = string.Empty;
        messageBlocked = false;
        uuid = string.Empty;
        serviceUserId = string.Empty;
        valrinorAccessToken = accessToken;
        nzPlayerId = playerId;
    }
}
