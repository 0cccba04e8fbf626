/*
 * Holds recommended-couple profiles in two static stores shared across the game: s_MyData for the
 * player's own entry and s_listRecommandCouple for candidates received as JSON. The JSON overload
 * maps each field by key and forwards to the typed overload, which appends a new entry without
 * checking for duplicates. MyDataSettingAndSend only assigns fields of s_MyData from the user
 * info, and uses CheckProfilePhoto to blank the picture URL when the photo may not be shown.
 * ClearAll resets both stores.
 */
using UnityEngine;
using System.Collections.Generic;


// 추천 연인
public class FMRecommandCoupleInfo
{
	public string	nickname		= string.Empty;
	public string	pic_url			= string.Empty;
	// 	1->온라인, 2->오프라인
	public int 		online_type		= 0;
	// 1->남자, 2->여자
	public int 		gender			= 0;
	// 경험치를 기준으로한 나의 계급 타입
	public int		age_type		= 0;
	// 내 level
	public int 		user_lv			= 0;
	// 내 재화
	public double 	game_money		= 0;
	public string	pr_message		= string.Empty;
	public int 		open_age		= 1; // 공개
	public string	kakao_playerId	= string.Empty;
	public int		pic_onoff		= 1;
	public string	uid				= string.Empty;

	public bool		ignore			= false;
	
	public FMRecommandCoupleInfo()
	{
		Init();
	}
	
	public	FMRecommandCoupleInfo(int 		online_type,
								int 		gender,          
								int 		age_type,        
								string		nickname,        
								string		pic_url,         
								int 		user_lv,         
								double 		game_money,      
								string		pr_message,	
								int 		open_age,        
								string		kakao_playerId,  
								int 		pic_onoff,       
								string		uid			)
	{
		this.online_type 	= online_type;
		this.gender 		= gender;
		this.age_type 		= age_type;
		this.nickname 		= nickname;
		this.pic_url 		= pic_url;
		this.user_lv 		= user_lv;
		this.game_money 	= game_money;
		this.pr_message 	= pr_message;
		this.open_age 		= open_age;
		this.kakao_playerId = kakao_playerId;
		this.pic_onoff 		= pic_onoff;
		this.uid 			= uid;
	}
	
	/// <summary>
	/// Resets every field to the initializer defaults, including ignore, which neither constructor
	/// takes from input; ClearAll uses it to reuse s_MyData rather than replace it.
	/// </summary>
	public void Init()
	{
		online_type 		= 0;
		gender 				= 0;
		age_type 			= 0;
		nickname 			= string.Empty;
		pic_url 			= string.Empty;
		user_lv 			= 0;
		game_money 			= 0;
		pr_message 			= string.Empty;
		open_age 			= 1;
		kakao_playerId 		= string.Empty;
		pic_onoff 			= 1;
		uid 				= string.Empty;

		ignore				= false;
	}
}

public class FMRecommandCouple : MonoBehaviour
{
	public static void 	ClearAll()
	{
		s_MyData.Init();
		s_listRecommandCouple.Clear();
	}

	/// <summary>
	/// The player's own entry: online state, gender and birth year of the couple registration,
	/// and the profile; the photo only where CheckProfilePhoto allows it.
	/// </summary>
	public	static	void	MyDataSettingAndSend( MBUserInfo myInfo, int online_type )
	{
		s_MyData.online_type	= online_type;
		s_MyData.gender			= myInfo.nGenderType;
		s_MyData.age_type		= myInfo.nBornedYear;
		s_MyData.nickname		= myInfo.strNickname;
		// pic_url is taken only when pic_onoff is 1, so a hidden photo leaves an empty URL;
		// pr_message and open_age keep whatever they held before.
		s_MyData.pic_onoff		= CheckProfilePhoto( myInfo.ProfileURL ) ? 1 : 0;
		s_MyData.pic_url		= ( 1 == s_MyData.pic_onoff ) ? myInfo.ProfileURL : string.Empty;
		s_MyData.user_lv		= myInfo.nLevel.Val;
		s_MyData.game_money		= myInfo.dGame_Money;
		s_MyData.kakao_playerId	= myInfo.KakaoPlayerID;
		s_MyData.uid			= myInfo.strUID;
	}
	

	/// <summary>
	/// Returns false when the SNS link is down, for a 7202 account, for a null or one-character
	/// URL, and for a longer URL while the profile-open setting is off; otherwise it returns true.
	/// Example: connected, a 40-character URL and m_bIsOpenProfile true give true.
	/// </summary>
	static bool CheckProfilePhoto( string url )
	{
		if( Kakao3.IS_SNS_CONNECT == false )
			return false;

		if( MBUserInfo.Instance.m_is7202 )
				return false;

		if( Kakao3.IS_SNS_CONNECT == true )
		{
			if( url == null || url.Length < 2 )
				return false;
		}
		
		if( Kakao3.IS_SNS_CONNECT == true					&&
			url != null 								&&
			url.Length > 2								&&
			MBGlobal.Instance().SettingData.m_bIsOpenProfile == false	)
			return false;

		return true;
	}
	
	public	static	void	AddRecommandCoupleInfo(	int 		online_type,
													int 		gender,
													int 		age_type,
													string		nickname,
													string		pic_url,
													int 		user_lv,
													double 		game_money,
													string		pr_message,
													int 		open_age,
													string		kakao_playerId,
													int 		pic_onoff,
													string		uid			)
	{
		s_listRecommandCouple.Add( new FMRecommandCoupleInfo( online_type,
															gender,
															age_type,
															nickname,
															pic_url,
															user_lv,
															game_money,
															pr_message,
															open_age,
															kakao_playerId,
															pic_onoff,
															uid			) );
	}

	public	static	void	AddRecommandCoupleInfo( SimpleJSON.JSONNode data )
	{
		// A null node is logged and skipped, so the list is unchanged.
		if( null == data )
		{
			Debug.LogError( "AddRecommandCoupleInfo(), null == data" );
			return;
		}

		// The player ID is read from the kakako_playerId key and the uid from fri_uid.
		AddRecommandCoupleInfo( data["online_type"].AsInt,
								data["gender"].AsInt,
								data["age_type"].AsInt,
								(string)data["nickname"],
								(string)data["pic_url"],
								data["user_lv"].AsInt,
								data["game_money"].AsDouble,
								(string)data["pr_message"],
								data["open_age"].AsInt,
								(string)data["kakako_playerId"],
								data["pic_onoff"].AsInt,
								(string)data["fri_uid"]			);
	}

	/// <summary>
	/// Both fields are static, so the data outlives any popup or scene object and is shared by
	/// every caller; ClearAll empties both.
	/// </summary>
	public static FMRecommandCoupleInfo 	s_MyData							= new FMRecommandCoupleInfo();
	public static List<FMRecommandCoupleInfo> s_listRecommandCouple = new List<FMRecommandCoupleInfo>();
		
	public static int nCoupleRandomSearchTime = 10;
}
