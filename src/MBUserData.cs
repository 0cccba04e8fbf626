/*
 * Data holders for the player, friends, invite targets, in-game money, all-in rescue items and VIP
 * status. Most classes only carry fields. MBFriendInfo also has logic: it wraps an optional
 * SocialUser, picks a profile image URL from it or from a stored fallback, and reports login state
 * through Kakao3 and SocialExtension. Its GetLvInfo turns a level and experience pair into a
 * projected level by walking MBUserLevelData.dicUserLevelData, using one cached MBUserLevInfo that
 * every call shares.
 */
using System;
using System.Collections;
using System.Collections.Generic;


public class MBUserData
{
	public string	m_strName;		//	유저 이름

	public int		m_nGold;		//	보유 골드
	public int		m_nCash;		//  보유 캐시


	/// <summary>
	/// Gold starts from the shared constant, while cash and name keep their type defaults of 0 and
	/// null.
	/// </summary>
	public MBUserData()
	{
		m_nGold = MBConst.PRICE_USER_INIT_GOLD;
	}
}

public class MBFriendInfo
{
    public const string ProfileURL_Key = "ProfileURL";

    private SocialUser m_SocialInfo;
    public bool isKakaoFriend = false;   //  현재 유저가 카카오톡 친구인지 여부
    private string kakaoUID = null;   //  카카오톡 UID
    public string strUID = "-1";
    public string strNickname = null;
    public string strOriNickname = null;

    public string strLastLoginTime;

    public int nTotalWinPoint;   //    누적 승리점수    
    public int nFriendRanking;   //    친구 랭킹
    public long nGlobalRanking;    //    세계 랭킹
    public long nGlobalRankingCurrent;    //    세계 랭킹(CASH)
    public int nGlobalGrade;       //    세계 계급

    public int nBuldingTotalPrice;//    건물총가격 (친구의 방탈옥을 구하기 위해)
    public int nBuldingAverageGrade;//  땅 평균 계급

    public string strChallengeWin;
    public string strChallengeDefeat;

    public double dScore = -1;
    public int nWinRate = -1;
    public int nTopScore = -1;
    public double dGlobalScore = -1; // 누적 승점으로 글로벌 랭킹
    public double dChallengeScore = -1;
    public double dChallengeGlobalScore = -1;

    public long nChallengeGlobalRanking = -1;
    public long nChallengeGlobalRankingCurrent = -1;
    
    public MBInt nLevel = new MBInt(-1);
    public MBInt nExp = new MBInt(-1);
    public int nProfileReference = -1;
    private string strProfileURL;

    public int online_location;

    public bool bPlayThisWeek;

    public bool bDormant;

    public long lSendHelpTimeStamp;
    public long lSendWakeTimeStamp;
    public long lSendEnergyTimeStamp;
    public long lLastLoginTimeStamp;
    public long lFriendRequestTimeStamp;

    public MBInfoCard bestCard;
    public MBInfoCharacterData usingCharacter;
    public MBInfoDiceData usingDice;

    public DetailInfo m_detailInfo = new DetailInfo();

    public class DetailInfo
    {
        public int total_win;
        public int total_defeat;

        public int total_top_win_point;
        public int total_sum_win_point;
        public int total_win_streak;

        public int first;
        public int second;
        public int third;

        public int week_top_win_point;
        public int week_sum_win_point;

        public int week_team_win;
        public int week_team_defeat;
        public int week_person_win;
        public int week_person_defeat;
    }

    public class MBUserLevInfo
    {
        public int m_lv;
        public int m_exp;
    }

    /// <summary>
    /// Created lazily by GetLvInfo and reused, so each call overwrites what earlier callers got
    /// back.
    /// </summary>
    MBUserLevInfo m_lvInfo;

    public MBFriendInfo()
    {
    }

    public SocialUser socialInfo { get { return m_SocialInfo; } }
	public virtual void SetSocialUser(SocialUser user)
	{
        m_SocialInfo = user;
    }

    public string GetUserId() { return strUID; }

    /// <summary>
    /// Returns false when no social user is attached or when Kakao3.IS_SNS_CONNECT is off. Only
    /// then does it ask SocialExtension about the user's own social type.
    /// </summary>
    public bool IsCurrentSocialLogin()
    {
        if (m_SocialInfo == null)
            return false;

        if (Kakao3.IS_SNS_CONNECT == false)
            return false;

        return SocialExtension.Instance.IsLogin(m_SocialInfo.socialType);
    }

    public string KakaoPlayerID { get { return kakaoUID; } set { kakaoUID = value; } }

    /// <summary>
    /// Write-only. The value is read back only as the fallback in ProfileURL.
    /// </summary>
    public string strProfileUrl { set { strProfileURL = value;} }

    /// <summary>
    /// Uses the social image URL only when it is non-empty and contains "http". Otherwise, or with
    /// no social user, it returns the stored URL, which may be null.
    /// </summary>
    public string ProfileURL
    {
        get
        {
            if (socialInfo != null && !string.IsNullOrEmpty(socialInfo.ImageURL))
            {
                string strImageURL = socialInfo.ImageURL;
                if (strImageURL.Contains("http"))
                    return strImageURL;
                else
                    return strProfileURL;
            }
            else
                return strProfileURL;
        }
    }

    /// <summary>
    /// Compares only with the social image URL, using case-sensitive Equals, so a match against the
    /// stored URL alone still gives false.
    /// </summary>
    public bool EqualsProfileUrlFromKakao(string url)
    {
        if (socialInfo != null && !string.IsNullOrEmpty(socialInfo.ImageURL))
        {
            bool bEquals = socialInfo.ImageURL.Equals(url);
            return bEquals;
        }
        return false;
    }

    /// <summary>
    /// The whole loop runs before the single yield, so StartCoroutine finishes it at once and
    /// m_lvInfo is updated before GetLvInfo returns. The table's exp values are level thresholds.
    /// </summary>
    private IEnumerator LvUpChech( int _nAddExp )
    {
        m_lvInfo.m_lv = nLevel.Val;
        m_lvInfo.m_exp = nExp.Val + _nAddExp;

        UserLevelData levelData = null;
        UserLevelData nextLevelData = null;
        
        bool bCompleteLvUp = false;
        bool bLvUp = false;
        
        while (bCompleteLvUp == false)
        {
            int nNowLev = m_lvInfo.m_lv;
            int nNextLev = m_lvInfo.m_lv+1;
            int nExpSum = m_lvInfo.m_exp;
            
            if (MBUserLevelData.dicUserLevelData.ContainsKey(nNowLev))
                levelData = MBUserLevelData.dicUserLevelData[nNowLev];
            
            if (MBUserLevelData.dicUserLevelData.ContainsKey(nNextLev))
                nextLevelData = MBUserLevelData.dicUserLevelData[nNextLev];
            
            if (levelData != null && nextLevelData != null)
            {
                // On the first pass, progress is total exp minus the current threshold. After a
                // level-up, m_exp already holds the leftover. Example: thresholds 100 (lv3) and
                // 250 (lv4), exp 120 + 200 = 320, progress 220 against a cost of 150, so lv4 with
                // 70 left. With lv5 at 400, 70 < 150 stops the loop. If no level-up ever happens,
                // m_exp keeps the raw sum.
                int nMyExp = bLvUp ? nExpSum : nExpSum - levelData.exp;                
                int nNextLevUpExp = nextLevelData.exp - levelData.exp;
                
                if (nMyExp >= nNextLevUpExp)
                {
                    m_lvInfo.m_lv++;
                    m_lvInfo.m_exp = nMyExp - nNextLevUpExp;
                    bLvUp = true;
                }
                
                // The loop ends once a pass leaves the level unchanged, or in the else branch when
                // either level is missing from the table.
                if (m_lvInfo.m_lv == nNowLev)
                    bCompleteLvUp = true;
            }
            else
            {
                bCompleteLvUp = true;
            }
        }

        yield return null;
    }

    /// <summary>
    /// A zero argument copies nLevel and nExp directly. Any other value, negative included, runs
    /// LvUpChech through the main frame's coroutine runner.
    /// </summary>
    public MBUserLevInfo GetLvInfo(int _nAddExp = 0)
    {
        if (m_lvInfo == null)
            m_lvInfo = new MBUserLevInfo();

        if (_nAddExp == 0)
        {
            m_lvInfo.m_lv = nLevel.Val;
            m_lvInfo.m_exp = nExp.Val;
        }
        else
        {
            MBGlobal.Instance().m_MainFrame.StartCoroutine(LvUpChech(_nAddExp));
        }

        return m_lvInfo;
    }

    public virtual MBInfoCard GetBestCard() { return bestCard; }
}

public class InviteFriendUID
{
    /// <summary>
    /// The numeric values are fixed explicitly, from kOFFLINE = 0 through kGAME_REWARD = 4.
    /// </summary>
    public enum eOnlineInfo
    {
        kOFFLINE = 0,
        kMENU = 1,
        kWAIT_ROOM = 2,
        kGAME_PLAY = 3,
        kGAME_REWARD = 4
    }
    public string uid;
    public double game_money;
    public double game_safe_money;
    public bool reject_invite;
    public bool is_inviteable;
    public float time;
    public int min_enter_ch;
    public int gender_type;
    public int gender_category;
    public int level;
    public eOnlineInfo location;
    public bool isSameRoom;
}

public class GameSafeMoney
{
    public int current_ingame_channel;
    public double last_game_money;
    public double last_game_safe_money;
    public double update_game_money;
    public double update_game_safe_money;
}

public class AllInCareItem
{
	public int lasted_bankrup_channel;
	public int available_item_id;
	public List<int> available_item_list;
	public List<MBShopItem> list_shop_item;
}

public class VIPInfo
{
    public int type;
    public int chk_money;
    public int next_need_money;
	public double start_time;
	public double expire_time;
}
