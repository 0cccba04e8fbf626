/*
 * Holds one Kakao social user's identity, profile and token fields. They are filled from a server
 * JSON node, from an SDK player, or from explicit values through the factory helpers for friends
 * and the local user. The factories return null for null input instead of throwing, and both
 * logging paths print the access token only through MaskSecret.
 */
using UnityEngine;

public class SocialUser
{
    public SocialType socialType;

    public string UID = string.Empty;
    public string UserID = string.Empty;
    public string InviteToken = string.Empty;
    public string NickName = string.Empty;
    public string ImageURL = string.Empty;
    public bool isAllowedMessage = true;
    public bool isRecommendFriend= false;
    public bool isInvitedFriend= false;

    // kakao
    public string kUuid = string.Empty;
    public string kserviceUserId = string.Empty;
    public string kAccessToken = string.Empty;
    public string NzPlayerId = string.Empty;
    
    /// <summary>
    /// sns_uid feeds both UserID and kUuid; isAllowedMessage keeps its default true, while
    /// InviteToken, kserviceUserId and kAccessToken stay empty.
    /// </summary>
    public SocialUser(SimpleJSON.JSONNode _json)
    {
        socialType = SocialType.Kakao;
        UID = (string)_json["uid"];
        UserID = (string)_json["sns_uid"];
        
        NickName = (string)_json["nickname"];
        ImageURL = (string)_json["profile_url"];

        kUuid = (string)_json["sns_uid"];
        NzPlayerId = (string)_json["kakao_nz_player_id"];
    }

    /// <summary>
    /// Omitted Kakao details become empty strings, UID is left empty, and isInvitedFriend is reset
    /// to false.
    /// </summary>
    public SocialUser(SocialType type, string id, string nickName, string imageUrl, bool allowedMessage, bool recommendFriend = false, string uuid = "", string serviceUserid = "", string accessToken = "", string playerId = "")
    {
        socialType = type;
        UserID = id;
        NickName = nickName;
        ImageURL = imageUrl;
        isAllowedMessage = allowedMessage;

        kUuid = uuid;
        kserviceUserId = serviceUserid;
        kAccessToken = accessToken;
        NzPlayerId = playerId;

        isRecommendFriend = recommendFriend;
        isInvitedFriend = false;
    }

    public SocialUser(Kakaogame.SDK.KGPlayer player)
    {
        // A reference cast, so a player whose idpProfile is not a KGKakaoProfile throws
        // InvalidCastException here.
        Kakaogame.SDK.KGKakaoProfile profile = (Kakaogame.SDK.KGKakaoProfile)player.idpProfile;
        socialType = SocialType.Kakao;
        UserID = profile.idpUserId;
        NickName = profile.nickname;
        ImageURL = profile.thumbnailImageUrl;
        isAllowedMessage = profile.isAllowedMessage;

        kUuid = profile.uuid;
        kserviceUserId = profile.serviceUserId.ToString();
        kAccessToken = profile.idpAccessToken;
        NzPlayerId = player.playerId;

        isRecommendFriend = profile.isRecommended;
        isInvitedFriend = false;
        // Logs the profile fields but not UID or InviteToken, with the token shown only as a
        // placeholder.
        Debug.Log("SocialUser(2), socialType:" + socialType + ", UserID:" + UserID + ", NickName:" + NickName +
                  ", ImageURL:" + ImageURL + ", isAllowedMessage:" + isAllowedMessage + ", kUuid:" + kUuid +
                  ", kserviceUserId:" + kserviceUserId + ", kAccessToken:" + MaskSecret(kAccessToken) + ", NzPlayerId:" + NzPlayerId + 
                  ", isRecommendFriend:" + isRecommendFriend.ToString());
    }

    /// <summary>
    /// Returns "(empty)" for null or empty input and "(hidden)" otherwise, so logs reveal only
    /// whether a token exists.
    /// </summary>
    private static string MaskSecret(string secret)
    {
        return string.IsNullOrEmpty(secret) ? "(empty)" : "(hidden)";
    }

    public static SocialUser CreateKakaoFriend(KakaoFriends.Friend kakaoUser)
    {
        SocialUser user = null;
        if(kakaoUser != null)
        {
            // Message permission is the inverse of messageBlocked, and the recommendation flag is
            // always false.
            user = new SocialUser(SocialType.Kakao, kakaoUser.userid, kakaoUser.nickname, kakaoUser.profileImageUrl, !kakaoUser.messageBlocked,
                false, kakaoUser.kUuid, kakaoUser.kserviceUserId, kakaoUser.kAccessToken, kakaoUser.NzPlayerId);
        }
        return user;
    }
    public static SocialUser CreateKakaoUser(KakaoLocalUser kakaoUser)
    {
        SocialUser user = null;
        if (kakaoUser != null)
        {
            // Same mapping as CreateKakaoFriend, except that valrinorAccessToken is stored as
            // kAccessToken.
            user = new SocialUser(SocialType.Kakao, kakaoUser.userId, kakaoUser.nickName, kakaoUser.profileImageUrl, !kakaoUser.messageBlocked,
                false, kakaoUser.uuid, kakaoUser.serviceUserId, kakaoUser.valrinorAccessToken, kakaoUser.nzPlayerId);
        }
        return user;
    }
    

    /// <summary>
    /// Writes the fields one per line to the device log between separator lines; socialType, UID
    /// and the friend flags are not printed.
    /// </summary>
    public void ToString()
    {
        Debug.DeviceLog("=========================SocialUser=========================\n");
        Debug.DeviceLog("UserID: " + UserID + "\n");
        Debug.DeviceLog("InviteToken: " + InviteToken + "\n");
        Debug.DeviceLog("NickName: " + NickName + "\n");
        Debug.DeviceLog("ImageURL: " + ImageURL + "\n");
        Debug.DeviceLog("isAllowedMessage: " + isAllowedMessage + "\n");
        Debug.DeviceLog("kUuid: " + kUuid + "\n");
        Debug.DeviceLog("kserviceUserId: " + kserviceUserId + "\n");
        Debug.DeviceLog("kAccessToken: " + MaskSecret(kAccessToken) + "\n");
        Debug.DeviceLog("NzPlayerId: " + NzPlayerId + "\n");
        Debug.DeviceLog("=============================================================\n");
    }
}
