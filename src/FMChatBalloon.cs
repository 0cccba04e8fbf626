/*
 * Drives one chat balloon that shows either an animated sprite emoticon or a text message, with
 * only one of the two child objects active at a time. SetSpriteEmoticon and SetTextEmoticon each
 * switch the two children, set the panel depth and then tint a team badge, which SetTeamImg finds
 * lazily under each child. SetBGColorInGame writes one background sprite name to both variants,
 * taken from a chess piece's team or player slot, so the colour carries over to whichever variant
 * is shown next. StrUid only stores an id for callers.
 */
using UnityEngine;

/// <summary>
/// 채팅 풍선.
/// </summary>
public class FMChatBalloon : MonoBehaviour
{
	public UIPanel m_panel;														// 이모티콘 패널.
	public GameObject m_emoticon_sprite;										// 이모티콘 게임 오브젝트.

	public UISprite m_spriteEmoticonBG;											// 스프라이트 이모티콘 배경.
	public UISprite m_emoticonSprite;											// 이모티콘 이미지.
	public Animation m_animation;												// 이모티콘 애니메이션.

	public GameObject m_emoticon_text;											// 텍스트 이모티콘 게임 오브젝트.
	public UISprite m_textEmoticonBG;											// 텍스트 이모티콘 배경.
	public UILabel m_label;														// 텍스트 이모티콘 내용.

	/// <summary>
	/// Both badge references start null and are filled on first use by SetTeamImg. Each stays null
	/// when its child has no object named "team", and the setters then skip all badge handling.
	/// </summary>
	private UISprite		m_spriteTeamImg;	// 팀 이미지
	private UISprite		m_spriteTeamText;	// 팀 텍스트

	private string m_strUid = string.Empty;										// uid.

	/// <summary>
	/// 유아이드.
	/// </summary>
	public string StrUid
	{
		get { return m_strUid; }
		set { m_strUid = value; }
	}

	// 팀 이미지 설정.
	private void SetTeamImg()
	{
		// Each lookup runs only while its reference is null, so a successful find is cached and
		// later calls skip it. A child without a "team" object is searched again on every call.
		if (m_spriteTeamImg == null)
		{
			Transform teamTrans = m_emoticon_sprite.transform.Find("team");
			if (teamTrans != null)
			{
				m_spriteTeamImg = teamTrans.transform.GetComponent<UISprite>();
				m_spriteTeamImg.gameObject.SetActive(true);
			}
		}
		
		if (m_spriteTeamText == null)
		{
			Transform teamTrans = m_emoticon_text.transform.Find("team");
			if (teamTrans != null)
			{
				m_spriteTeamText = teamTrans.transform.GetComponent<UISprite>();
				m_spriteTeamText.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// 스프라이트 이모티콘 설정.
	/// </summary>
	/// <param name="spriteName">스프라이트 이름.</param>
	/// <param name="aniName">애니메이션 이름.</param>
	/// <param name="depth">뎁스.</param>
	/// <param name="eState">enum 상태.</param>
	/// <param name="eTeam">enum 팀.</param>
	public void SetSpriteEmoticon(string spriteName, string aniName, int depth, FMChat.GameState eState = FMChat.GameState.OutGame, MB_TEAM eTeam = MB_TEAM.NULL)
	{
		m_emoticon_text.SetActive(false);
		m_emoticon_sprite.SetActive(true);
		m_panel.depth = depth;

		m_emoticonSprite.spriteName = spriteName;			// 스프라이트.

		// The Animation indexer looks up a clip state by name on this component. Its clip becomes
		// the default clip, which the parameterless Play call then starts.
		AnimationClip clip = m_animation[aniName].clip;
		m_animation.clip = clip;							// 애니메이션.
		m_animation.Play();									// 애니메이션 플레이.


		// Only the sprite badge is tested here, but the call also caches the text badge if that
		// one is still null.
		if (m_spriteTeamImg == null){SetTeamImg();}

		if( m_spriteTeamImg == null)
			return;


		// Team A slots get the red badge and team B slots the blue one, using the _2 variant while
		// the play manager reports couple mode. Any other team, including the default NULL, hides
		// the badge, so a balloon reused outside a team game does not keep an old badge.
		if( eTeam == MB_TEAM.TEAM_A_1 || eTeam == MB_TEAM.TEAM_A_2)
		{
			if( MBGamePlayManager.Instance().IsCouple)
				m_spriteTeamImg.spriteName = "img_balloon_team_red_2";
			else
				m_spriteTeamImg.spriteName = "img_balloon_team_red_1";
				
			m_spriteTeamImg.gameObject.SetActive(true);
		}
		else if( eTeam == MB_TEAM.TEAM_B_1 || eTeam == MB_TEAM.TEAM_B_2)
		{
			if( MBGamePlayManager.Instance().IsCouple)
				m_spriteTeamImg.spriteName = "img_balloon_team_blue_2";
			else
				m_spriteTeamImg.spriteName = "img_balloon_team_blue_1";
			
			m_spriteTeamImg.gameObject.SetActive(true);
		}
		else
		{
			m_spriteTeamImg.gameObject.SetActive(false);
		}		
	}

	/// <summary>
	/// 텍스트 이모티콘 설정.
	/// </summary>
	/// <param name="ment">이모티콘 멘트.</param>
	/// <param name="depth">뎁스.</param>
	/// <param name="eState">enum 상태.</param>
	/// <param name="eTeam">enum 팀.</param>
	public void SetTextEmoticon(string ment, int depth, FMChat.GameState eState = FMChat.GameState.OutGame, MB_TEAM eTeam = MB_TEAM.NULL)
	{
		// Mirrors SetSpriteEmoticon but shows the label instead of the animated sprite. The badge
		// block below applies the same red/blue and couple rules to the text variant's badge.
		m_emoticon_text.SetActive(true);
		m_emoticon_sprite.SetActive(false);
		m_label.text = ment;
		m_panel.depth = depth;

		if (m_spriteTeamText == null){SetTeamImg();}

		if( m_spriteTeamText == null)
			return;

		if( eTeam == MB_TEAM.TEAM_A_1 || eTeam == MB_TEAM.TEAM_A_2)
		{
			if( MBGamePlayManager.Instance().IsCouple)
				m_spriteTeamText.spriteName = "img_balloon_team_red_2";
			else
				m_spriteTeamText.spriteName = "img_balloon_team_red_1";
			
			m_spriteTeamText.gameObject.SetActive(true);
		}
		else if( eTeam == MB_TEAM.TEAM_B_1 || eTeam == MB_TEAM.TEAM_B_2)
		{
			if( MBGamePlayManager.Instance().IsCouple)
				m_spriteTeamText.spriteName = "img_balloon_team_blue_2";
			else
				m_spriteTeamText.spriteName = "img_balloon_team_blue_1";
			
			m_spriteTeamText.gameObject.SetActive(true);
		}
		else
		{
			m_spriteTeamText.gameObject.SetActive(false);
		}
		
	}

	/// <summary>
	/// 게임내의 배경 컬러 설정.
	/// </summary>
	/// <param name="curChessman">체스맨 클래스.</param>
	public void SetBGColorInGame(MBChessMan curChessman)
	{
		if (curChessman == null)
		{
			return;
		}

		string colorName = string.Empty;

		// In team play the colour comes from the piece's team, otherwise from its player slot
		// index, so teammates share a balloon colour only in team mode.
		if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
		{
			colorName = MBUtil.GetUserTeamColorName(curChessman.e_Team);
		}
		else
		{
			colorName = MBUtil.GetUserColorName(curChessman.nUserInfoIndex);
		}

		// Either order branch builds the name the same way, so a colour name of "red" would give
		// "img_balloon_red". The name goes to both backgrounds, which keeps the colour when the
		// balloon switches between sprite and text.
		if (curChessman.e_UserInfoOrder == MB_CHESSMAN_USERINFO.ORDER_1 || curChessman.e_UserInfoOrder == MB_CHESSMAN_USERINFO.ORDER_2)
		{
			string bgName = string.Format("img_balloon_{0}", colorName);
			m_spriteEmoticonBG.spriteName = bgName;
			m_textEmoticonBG.spriteName = bgName;
		}
		else
		{
			string bgName = string.Format("img_balloon_{0}", colorName);
			m_spriteEmoticonBG.spriteName = bgName;
			m_textEmoticonBG.spriteName = bgName;
		}
	}

}
