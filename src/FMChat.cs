/*
 * Builds and runs a character emoticon chat panel for a four-seat game, both in the waiting room
 * and during a match. One of the three Set overloads picks the game state and the character. It
 * filters the shared emoticon table into per-type name lists and fixed sentences, loads five saved
 * custom sentences, and then creates the buttons from top to bottom by moving a shared layout
 * origin. Clicking a button turns the name of the clicked object into a network message. Incoming
 * messages reach PlayEmoTicon, which filters them by chat setting, ban list and team, replaces
 * that seat's balloon and destroys it after a fixed delay. Open and OpenNew show or hide the panel
 * and leave custom-text edit mode when closing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class FMChat : MonoBehaviour {
	/// <summary>
	/// Chosen by which Set overload ran: the two room overloads set OutGame and the parameterless
	/// one sets InGame. It decides the sender identity, the balloon parent, prefab, position and
	/// panel depth.
	/// </summary>
	public enum GameState {
		OutGame = 0,
		InGame
	}
	
	/// <summary>
	/// Edit mode of the custom sentences, kept in a static field so every instance and every
	/// EditMode reader sees the last change.
	/// </summary>
	public enum CustomMode {
		kEdit = 0,
		kNoneEdit,
	}
	private static CustomMode m_editMode = CustomMode.kNoneEdit;

	private GameState m_gameState;
	public MBChessManRoomInfo m_roomData;

	/// <summary>
	/// Local player's chessman, assigned only by the in-game Set; OnClickEmotiCon returns without
	/// sending in game while it is null.
	/// </summary>
	private MBChessMan m_curChessman;


	// parsing용
	private int m_CharIdx = 0; 		// jsonData 에서 사용할 캐릭터 인덱스
	public GameObject m_objEmoticonTotal;
	public GameObject m_objBackGround;
	/// <summary>
	/// Collider switched by EmoticonBalloon; Open and OpenNew disable it while the panel is
	/// visible. SetChattingOnOff also looks for an OffChat overlay beneath it.
	/// </summary>
	public BoxCollider m_emoBox;
	/// <summary>
	/// Adds up frame time while EmoTiconDelay is set; Update clears both the flag and this value
	/// once the total becomes positive.
	/// </summary>
	private float fTime = 0;

	private GameObject m_objEditShadow;

	private UIToggle m_editSelectToggle;
	private GameObject m_objEditOn;
	private GameObject m_objEditOff;

	// 이모티콘
	public enum EmoticonType {
		kFace = 0,	// 오른쪽에 일렬로 나오는 이모티콘
		kSilence,	// 오른쪽에 너비 2개 차지하는 이모티콘
		kDynamic,	// 오른쪽에 너비 2개 차지하는 이모티콘(움직이는)
		kFixedText,	// 오른쪽에 고정 문장
		/// <summary>
		/// Never gets a key in m_dicCharAniName; PlayEmoTicon shows it through the kFixedText path
		/// using the sent text.
		/// </summary>
		kInputText	// 오른쪽에 사용자 입력 텍스트
	}
	/// <summary>
	/// Per-type sprite name lists rebuilt by ParsingJsonData for the current character. The layout
	/// methods use each list's Count as the number of buttons, and PlayEmoTicon checks incoming
	/// indices against it. Only the first four types get a key.
	/// </summary>
	private Dictionary<EmoticonType, List<string>> m_dicCharAniName = new Dictionary<EmoticonType, List<string>>();
	/// <summary>
	/// Count per balloon type of accepted rows; a type gets a key only when at least one matching
	/// row exists.
	/// </summary>
	private Dictionary<EmoticonType, int> 			 m_emoticonCnt    = new Dictionary<EmoticonType, int>();
	/// <summary>
	/// Fixed sentences in table order, limited to the four-index window that ParsingJsonData picks
	/// for the game state. Index i is both the button label slot and the index sent and received.
	/// </summary>
	private List<string> m_EmoStr = new List<string>();
	/// <summary>
	/// Five custom sentences loaded from PlayerPrefs; SetCustomEmoticon rewrites each with the
	/// stored value.
	/// </summary>
	private List<string> m_EmoCustomStr = new List<string>();
	/// <summary>
	/// Custom sentence widgets of the current build. Init clears it, and the edit-mode, close and
	/// chat on/off paths walk it.
	/// </summary>
	private List<EmoticonText> emoticonCustomGroup = new List<EmoticonText>();


	/// <summary>
	/// Depth handed to balloons: 1 out of game and 61 in game, reassigned on every PlayEmoTicon.
	/// </summary>
	private int m_nPanelDepth = 1;
	/// <summary>
	/// Layout cursor shared by the Set* layout methods. Each section draws from it and then moves Y
	/// down, and the text sections reset X to 0. Nothing restores these values, so a second Set
	/// call starts where the previous one ended.
	/// </summary>
	private float m_fOrigenX = -67.5f;
	private float m_fOrigenY = 135;

	private const int FIXED_TEXT_COUNT 	= 4; // 고정문장 개수
	private const int CUSTOM_TEXT_COUNT = 5; // 유저커스텀텍스트 개수

	/// <summary>
	/// One balloon slot per seat, keyed ORDER_0 to ORDER_3; a null value means the seat shows
	/// nothing. ChangeEmoticon indexes it without checking, so any other key throws there.
	/// </summary>
	public Dictionary<MB_CHESSMAN, FMChatBalloon> m_dicEmoticon = new Dictionary<MB_CHESSMAN, FMChatBalloon>();

	public GameObject m_emoticonParent;

	public MB_TEAM m_eTeam = MB_TEAM.NULL;

	private int m_nEmoWaitPos = -1;

	/// <summary>
	/// Filled from every built button and sentence widget and never cleared by Init, so repeated
	/// Set calls add more entries. SetChattingOnOff shows each shadow only while chat is off.
	/// </summary>
	private List<UISprite> emoticonBtnShadows = new List<UISprite>();
	private List<EmoticonText> emoticonTexts = new List<EmoticonText>();

	private MBChatting m_chatScript;
	/// <summary>
	/// Blocks OnClickEmotiCon from sending again until Update clears it; the same value is mirrored
	/// onto the chat script.
	/// </summary>
	public bool EmoTiconDelay = false;

	public bool EmoticonBalloon
	{
		set{
			m_emoBox.enabled = value;
		}
	}

	private bool m_bChatOn = true;		// 채팅 Off/On

	private GameObject m_objxBtn;
	private GameObject m_objAllBtn;
	private GameObject m_objTeamBtn;

	private UISprite m_objGroupIcon_all;
	private UISprite m_objGroupText_all;
	private UISprite m_objGroupIcon_team;
	private UISprite m_objGroupText_team;

	private bool bFirstTouch;

	/// <summary>
	/// Seat sent as the sender position out of game, set by SetWaitPos or by the id-based Set
	/// overload.
	/// </summary>
	public int m_waitPos;

	/// <summary>
	/// Seeds the four seat slots with null so later lookups and swaps find every key, hides the
	/// background and caches the chat-type buttons.
	/// </summary>
	void Start() {
		m_dicEmoticon = new Dictionary<MB_CHESSMAN, FMChatBalloon>();
		
		m_dicEmoticon.Add(MB_CHESSMAN.ORDER_0, null);
		m_dicEmoticon.Add(MB_CHESSMAN.ORDER_1, null);
		m_dicEmoticon.Add(MB_CHESSMAN.ORDER_2, null);
		m_dicEmoticon.Add(MB_CHESSMAN.ORDER_3, null);

		if(m_objBackGround != null) m_objBackGround.SetActive(false);

		SetBtn();

		bFirstTouch = true;
	}

	/// <summary>
	/// Each button is looked up only while its field is still null, so repeated calls do no work.
	/// Once a button is found, its img_1 and text_1 children must exist, because GetComponent is
	/// called on the Find results without a check.
	/// </summary>
	public void SetBtn()
	{
		// button btn_x,btn_all,btn_team
		if(m_objxBtn == null)
		{
			Transform trChat = transform.Find( "root/Emoticon/btn_x" );
			if( trChat != null )
				m_objxBtn = trChat.gameObject;
		}
		
		if( m_objAllBtn == null )
		{
			Transform trChat = transform.Find( "root/Emoticon/btn_all" );
			if( trChat != null )
			{
				m_objAllBtn = trChat.gameObject;
				m_objGroupIcon_all = trChat.transform.Find("img_1").GetComponent<UISprite>();
				m_objGroupText_all = trChat.transform.Find("text_1").GetComponent<UISprite>();
			}
		}
			
		
		if( m_objTeamBtn == null )
		{
			Transform trChat = transform.Find( "root/Emoticon/btn_team" );
			if( trChat != null )
			{
				m_objTeamBtn = trChat.gameObject;
				m_objGroupIcon_team = trChat.transform.Find("img_1").GetComponent<UISprite>();
				m_objGroupText_team = trChat.transform.Find("text_1").GetComponent<UISprite>();
			}
		} 
	}

	/// <summary>
	/// While the delay flag is set, this adds frame time and clears the flag at the first Update
	/// whose accumulated time is above zero.
	/// </summary>
	void Update() {
		if(EmoTiconDelay) {
			fTime += Time.deltaTime;

			if(fTime > 0) {
				EmoTiconDelay = false;
				if(m_chatScript != null) m_chatScript.EmoTiconDelay = false;

				fTime = 0;
			}
		}
	}

	/// <summary>
	/// Updates the seat and team without rebuilding anything; OnClickEmotiCon and the out-of-game
	/// team filter in PlayEmoTicon read these values.
	/// </summary>
	public void SetWaitPos( int _waitPos, MB_TEAM _eTeam )
	{
		m_waitPos = _waitPos;
		m_eTeam = _eTeam;
	}

	[Header("[Only Emoticon Box]")]
	public GameObject m_objEmoticonTotal_Competition;
	/// <summary>
	/// Only as many face entries as this list holds get wired; extra face entries are skipped.
	/// </summary>
	public List<GameObject> m_listEmoticonBtn;
	public GameObject m_objRoot;

	/// <summary>
	/// Room build from a character id. The character's m_nParent minus one becomes the index
	/// matched against m_charIdx in the table, so parent 3 selects rows with m_charIdx 2. The call
	/// order fixes the layout, because each Set*Emoticon moves the shared origin for the next one.
	/// </summary>
	public void Set(int _nCharacterId, int _waitPos, MB_TEAM _eTeam)
	{
		m_gameState = GameState.OutGame;

		m_eTeam = _eTeam;
		m_waitPos = _waitPos; 

		Init();

		m_roomData = null;
		
		MBCharacterData characterData = MBCharacterData.GetCharById( _nCharacterId );
		m_CharIdx = characterData.m_nParent; 
		m_CharIdx--;

		ParsingJsonData(m_CharIdx);
		GetCustomEmoticon();

		SetFaceEmoticon();
		SetSilenceEmoticon();
		SetDynamicEmoticon();
		SetFixedTextEmoticon();

		SetFaceEmoticon_Competition();
		SetCustomEmoticon();
		SetInput();
	}

	/// <summary>
	/// Moves a seat's balloon when a player changes seat. If the target slot holds a balloon, the
	/// two are swapped; otherwise the source balloon moves over and the source slot becomes null.
	/// For example, if 0 holds A and 2 is empty, the result is 0 null and 2 A. Both positions must
	/// be 0 to 3.
	/// </summary>
	public void ChangeEmoticon(int _beforePos, int _afterPos)
	{
		if(m_dicEmoticon != null)
		{
			MB_CHESSMAN befor = (MB_CHESSMAN)_beforePos;
			MB_CHESSMAN after = (MB_CHESSMAN)_afterPos;

			bool bChange = false;
			if(m_dicEmoticon[after] != null) bChange = true;
			
			if(bChange)
			{
				FMChatBalloon tempBalloon = m_dicEmoticon[befor];
				m_dicEmoticon[befor] = m_dicEmoticon[after];
				m_dicEmoticon[after] = tempBalloon;

				tempBalloon = null;
			}
			else
			{
				FMChatBalloon tempBalloon = m_dicEmoticon[befor];
				m_dicEmoticon[after] = tempBalloon;
				m_dicEmoticon[befor] = null;
			}
		}
	}

	/// <summary>
	/// Same build as the id overload, but the character comes from the room entry, and the seat and
	/// team fields keep their earlier values.
	/// </summary>
	public void Set(MBChessManRoomInfo roomInfo)
	{
		m_gameState = GameState.OutGame;

		Init();

		m_roomData = roomInfo;

		MBCharacterData characterData = MBCharacterData.GetCharById( m_roomData.nCharacterIndex );
		m_CharIdx = characterData.m_nParent; 
		m_CharIdx--;

		ParsingJsonData(m_CharIdx);
		GetCustomEmoticon();

		SetFaceEmoticon();
		SetSilenceEmoticon();
		SetDynamicEmoticon();
		SetFixedTextEmoticon();

		SetFaceEmoticon_Competition();
		SetCustomEmoticon();
		SetInput();
	}

	/// <summary>
	/// In-game build. The last LOCAL chessman in the manager's list becomes m_curChessman and
	/// supplies the character. If none is LOCAL, m_CharIdx stays 1 and m_curChessman keeps its
	/// earlier value. SetFaceEmoticon_Competition runs after SetCustomEmoticon here, which is
	/// harmless because it ignores the layout origin.
	/// </summary>
	public void Set()
	{
		m_gameState = GameState.InGame;

		Init();

		List<MBChessMan> players = MBChessManManager.Instance().GetChessManList();
		m_CharIdx = 1;
		for( int i=0; i<players.Count; i++ )
		{
			if( players[i].e_UserType == MB_USER_TYPE.LOCAL )
			{
				m_curChessman = players[i];
				m_CharIdx = players[i].CharacterData.m_nParent;
				m_CharIdx--;
			}
		}

		ParsingJsonData(m_CharIdx);
		GetCustomEmoticon();

		SetFaceEmoticon();
		SetSilenceEmoticon();
		SetDynamicEmoticon();
		SetFixedTextEmoticon();

		SetCustomEmoticon();

		SetFaceEmoticon_Competition();

		// Chatting text
		SetInput();
	}

	/// <summary>
	/// Clears only the custom group; the shadow and text lists, the layout origin and previously
	/// created objects remain.
	/// </summary>
	private void Init()
	{
		emoticonCustomGroup.Clear();
	}

	/// <summary>
	/// Scans the shared table once, keeping rows for this character that have m_bUse set. Face,
	/// silence and dynamic rows append their names in table order, so a row's list position is the
	/// index used in button names. Fixed-text rows always add their name but add their text only
	/// inside a four-index window. Rows of any other type only create a zero count.
	/// </summary>
	private void ParsingJsonData(int nCharIdx)
	{
		List<MbEmoData> l_EmoData = MBEmoticonData.l_EmoData;
		m_EmoStr.Clear();
		m_EmoCustomStr.Clear();
		m_emoticonCnt.Clear();

		m_dicCharAniName.Clear();
		m_dicCharAniName.Add(EmoticonType.kFace, new List<string>());
		m_dicCharAniName.Add(EmoticonType.kSilence, new List<string>());
		m_dicCharAniName.Add(EmoticonType.kDynamic, new List<string>());
		m_dicCharAniName.Add(EmoticonType.kFixedText, new List<string>());

		for( int i = 0; i < l_EmoData.Count; i++ ) 
		{
			if(l_EmoData[i].m_charIdx == nCharIdx && l_EmoData[i].m_bUse == true) 
			{
				EmoticonType balloonType = (EmoticonType)l_EmoData[i].m_balloonType;

				// 카운트 초기화
				if (m_emoticonCnt.ContainsKey(balloonType) == false) {
					m_emoticonCnt.Add(balloonType, 0);
				}

				switch(balloonType) {
				case EmoticonType.kFace: 
				case EmoticonType.kSilence: 
				case EmoticonType.kDynamic: 
					m_dicCharAniName[balloonType].Add(l_EmoData[i].m_aniName);						// 감정 스프라이트 이름 (dot)
					m_emoticonCnt[balloonType]++;													// idx값 숫자 순서 증가
					break;
				case EmoticonType.kFixedText: 
					// Out of game the window is indices 0 to 3 and in game it is 4 to 7; in game a
					// row with m_EmoticonIdx 5 is kept and one with 2 is not.
					int nGameStateMargin = (m_gameState == GameState.InGame)? FIXED_TEXT_COUNT : 0;

					m_dicCharAniName[EmoticonType.kFixedText].Add(l_EmoData[i].m_aniName);			// 감정 스프라이트 이름 (dot)

					if(nGameStateMargin <= l_EmoData[i].m_EmoticonIdx && 
					   l_EmoData[i].m_EmoticonIdx < nGameStateMargin + FIXED_TEXT_COUNT) {
						m_EmoStr.Add( l_EmoData[i].m_text );	// 텍스트
						m_emoticonCnt[EmoticonType.kFixedText]++;									// idx값 숫자 순서 증가
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Appends one saved sentence for each slot 0 to 4, keyed by the FM_EMOTICONTEXT name of the
	/// slot index. This relies on ParsingJsonData having just cleared the list.
	/// </summary>
	private void GetCustomEmoticon()
	{
		string emoText;
		for( int i = 0; i < CUSTOM_TEXT_COUNT; i++ ) 
		{
			// 문장 입력 커스텀 이모티콘 (입력박스임)
			emoText = ReadMent((FM_EMOTICONTEXT)i);					// 텍스트

			m_EmoCustomStr.Add(emoText);
		}
	}

	/// <summary>
	/// Returns the stored text for the slot, or MBText.chat_dummy_text1 when nothing is saved;
	/// SetCustomEmoticon compares against that same value to detect an unset slot.
	/// </summary>
	private string ReadMent(FM_EMOTICONTEXT eType)
	{
		string strText = PlayerPrefs.GetString(eType.ToString(),MBText.chat_dummy_text1);

		return strText;
	}

	// 얼굴 감정
	private void SetFaceEmoticon()
	{
		// With no face entries there are no buttons, no divider, and the origin is unchanged.
		if(m_dicCharAniName[EmoticonType.kFace].Count <= 0) return;

		// Four-column grid, 135 wide and 136 down, lifted by 10. With origin (-67.5, 135), i=5
		// gives row 1, column 1, which places the button at (67.5, 9).
		int nMaxX        = 4;
		int nXInc        = 0;
		int nYInc        = 0;
		float nCellWidth = 135;
		float nCellHeight= -136;

		GameObject btn;

		for (int i = 0; i < m_dicCharAniName[EmoticonType.kFace].Count; i++) {
			nYInc = (i / nMaxX);
			nXInc = (i % nMaxX);

			Vector3 posBtn = new Vector3(m_fOrigenX + nCellWidth*(nXInc), m_fOrigenY + nCellHeight * nYInc + 10, 1);
			btn = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Emoticon_Btn", m_emoticonParent, true, 1);
			btn.transform.localPosition = posBtn;

			// OnClickEmotiCon splits this name into the sent values, so it must stay three
			// underscore-separated integers; the sprite name uses the same text.
			btn.name = m_CharIdx + "_" + (int)EmoticonType.kFace + "_" + i;

			UISprite btnSprite = btn.transform.GetChild (0).GetComponent<UISprite>();
			btnSprite.width = 80;
			btnSprite.height = 80;
			EventDelegate.Parameter obj = new EventDelegate.Parameter();
			UIButton button = btn.transform.GetComponentInChildren<UIButton>();

			obj.obj = btn;
			EventDelegate del = new EventDelegate(this, "OnClickEmotiCon");
			del.parameters[0] = obj;

			EventDelegate.Add(button.onClick, del);

			btnSprite.spriteName = m_CharIdx + "_" + (int)EmoticonType.kFace + "_" + i;
			btn.transform.GetComponent<UISprite>().flip = UIBasicSprite.Flip.Nothing;

			// The shadow child at index 1 is collected so SetChattingOnOff can show it while chat
			// is off.
			if( btn.transform.GetChild(1).GetComponent<UISprite>() != null ) emoticonBtnShadows.Add(btn.transform.GetChild(1).GetComponent<UISprite>());
		}

		// The divider and the origin move use the last row number, not a row height. With 8
		// entries nYInc is 1, so the line goes 69 below the origin and the origin then moves down
		// 136.
		AddLine(m_fOrigenY + (nYInc + 1 - 75 + 4));

		m_fOrigenY += (nYInc + 1 - 173 + 35);
	}

	/// <summary>
	/// Wires the prebuilt competition buttons instead of creating new ones, giving them the same
	/// names, sprites and click handler as the regular face buttons; the layout origin is not
	/// touched.
	/// </summary>
	private void SetFaceEmoticon_Competition()
	{
		if(m_dicCharAniName[EmoticonType.kFace].Count <= 0) return;

		GameObject btn;

		for (int i = 0; i < m_dicCharAniName[EmoticonType.kFace].Count; i++) {
			if(m_listEmoticonBtn.Count <= i)
				continue;
			
			btn = m_listEmoticonBtn[i];
			
			btn.name = m_CharIdx + "_" + (int)EmoticonType.kFace + "_" + i;
			
			UISprite btnSprite = btn.transform.GetChild (0).GetComponent<UISprite>();
			btnSprite.width = 80;
			btnSprite.height = 80;
			EventDelegate.Parameter obj = new EventDelegate.Parameter();
			UIButton button = btn.transform.GetComponentInChildren<UIButton>();
			
			obj.obj = btn;
			EventDelegate del = new EventDelegate(this, "OnClickEmotiCon");
			del.parameters[0] = obj;
			
			EventDelegate.Add(button.onClick, del);
			
			btnSprite.spriteName = m_CharIdx + "_" + (int)EmoticonType.kFace + "_" + i;
			btn.transform.GetComponent<UISprite>().flip = UIBasicSprite.Flip.Nothing;
			
			if( btn.transform.GetChild(1).GetComponent<UISprite>() != null ) emoticonBtnShadows.Add(btn.transform.GetChild(1).GetComponent<UISprite>());
		}
	}

	/// <summary>
	/// Same four-column grid as faces, with 115-pixel sprites, a fixed tint and no lift. With 3
	/// entries nYInc is 0, so the divider lands 74 below the origin and the origin moves down 162.
	/// </summary>
	private void SetSilenceEmoticon()
	{
		if(m_dicCharAniName[EmoticonType.kSilence].Count <= 0) return;

		int nMaxX             = 4;
		int nXInc             = 0;
		int nYInc             = 0;
		float nCellWidthFace  = 135;
		float nCellHeightFace = -136;

		GameObject btn;

		for (int i = 0; i < m_dicCharAniName[EmoticonType.kSilence].Count; i++) {
			
			nYInc = (i / nMaxX);
			nXInc = (i % nMaxX);			

			Vector3 posBtn = new Vector3(m_fOrigenX + nCellWidthFace*(nXInc), m_fOrigenY + nCellHeightFace * nYInc);

			btn = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Emoticon_Btn", m_emoticonParent, true, 1);
			
			btn.transform.localPosition = posBtn;
			
			btn.name = m_CharIdx + "_" + (int)EmoticonType.kSilence + "_" + i;

			UISprite btnSprite = btn.transform.GetChild (0).GetComponent<UISprite>();
			btnSprite.width = 115;
			btnSprite.height = 115;
			EventDelegate.Parameter obj = new EventDelegate.Parameter();
			UIButton button = btn.transform.GetComponentInChildren<UIButton>();
			
			obj.obj = btn;
			EventDelegate del = new EventDelegate(this, "OnClickEmotiCon");
			del.parameters[0] = obj;

			EventDelegate.Add(button.onClick, del);

			btnSprite.spriteName = m_CharIdx + "_" + (int)EmoticonType.kSilence + "_" + i;
			btn.transform.GetComponent<UISprite>().color = new Color(0.99215686f, 0.95686275f, 1.0f);
			btn.transform.GetComponent<UISprite>().flip = UIBasicSprite.Flip.Nothing;

			if( btn.transform.GetChild(1).GetComponent<UISprite>() != null ) emoticonBtnShadows.Add(btn.transform.GetChild(1).GetComponent<UISprite>());
		}

		AddLine(m_fOrigenY + (nYInc + 1 - 75));

		m_fOrigenY += (nYInc + 1 - 173 + 10);
	}

	/// <summary>
	/// Same grid as the silence section with a smaller final move. With 5 entries nYInc is 1, so
	/// the divider sits 73 below the origin and the origin moves down 72.
	/// </summary>
	private void SetDynamicEmoticon()
	{
		if(m_dicCharAniName[EmoticonType.kDynamic].Count <= 0) return;

		int nMaxX             = 4;
		int nXInc             = 0;
		int nYInc             = 0;
		float nCellWidthFace  = 135;
		float nCellHeightFace = -136;

		GameObject btn;

		for (int i = 0; i < m_dicCharAniName[EmoticonType.kDynamic].Count; i++) {

			nYInc = (i / nMaxX);
			nXInc = (i % nMaxX);			

			Vector3 posBtn = new Vector3(m_fOrigenX + nCellWidthFace*(nXInc), m_fOrigenY + nCellHeightFace * nYInc);
			btn = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Emoticon_Btn", m_emoticonParent, true, 1);
			btn.transform.localPosition = posBtn;
			
			btn.name = m_CharIdx + "_" + (int)EmoticonType.kDynamic + "_" + i;

			UISprite btnSprite = btn.transform.GetChild (0).GetComponent<UISprite>();
			btnSprite.width = 115;
			btnSprite.height = 115;
			EventDelegate.Parameter obj = new EventDelegate.Parameter();
			UIButton button = btn.transform.GetComponentInChildren<UIButton>();
			
			obj.obj = btn;
			EventDelegate del = new EventDelegate(this, "OnClickEmotiCon");
			del.parameters[0] = obj;

			EventDelegate.Add(button.onClick, del);

			btnSprite.spriteName = m_CharIdx + "_" + (int)EmoticonType.kDynamic + "_" + i;
			btn.transform.GetComponent<UISprite>().color = new Color(0.99215686f, 0.95686275f, 1.0f);
			btn.transform.GetComponent<UISprite>().flip = UIBasicSprite.Flip.Nothing;
			
			if( btn.transform.GetChild(1).GetComponent<UISprite>() != null ) emoticonBtnShadows.Add(btn.transform.GetChild(1).GetComponent<UISprite>());
		}

		AddLine(m_fOrigenY + (nYInc + 1 - 75));

		m_fOrigenY += (nYInc + 1 - 84 + 10);
	}

	// 고정 문장
	private void SetFixedTextEmoticon()
	{
		// Two-column grid of at most four sentence buttons, 267 wide and 110 down, starting from X
		// 0; the custom section that follows keeps that reset X. Button i shows m_EmoStr[i], so i
		// is also the sentence the receiver displays.
		if(m_dicCharAniName[EmoticonType.kFixedText].Count <= 0) return;

		int nMaxX         = 2;
		int nXInc         = 0;
		int nYInc         = 0;
		float nCellWidth  = 267;
		float nCellHeight = -110;

		m_fOrigenX = 0;

		GameObject emoticonTextObj;		// 텍스트

		for (int i = 0; i < m_dicCharAniName[EmoticonType.kFixedText].Count && i < FIXED_TEXT_COUNT; i++) {
			
			nYInc = (i / nMaxX);
			nXInc = (i % nMaxX);			

			Vector3 posBtn = new Vector3(m_fOrigenX + nCellWidth * (nXInc), m_fOrigenY + nCellHeight * nYInc);

			emoticonTextObj = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Emoticon_text", m_emoticonParent, true, 1);
			EmoticonText emo = emoticonTextObj.GetComponent<EmoticonText>();
			emoticonTextObj.transform.localPosition = posBtn;

			EventDelegate.Parameter obj = new EventDelegate.Parameter();
			obj.obj = emoticonTextObj;
			EventDelegate del = new EventDelegate(this, "OnClickEmotiCon");
			del.parameters[0] = obj;
			EventDelegate.Add(emo.m_bt.onClick, del);

			emo.LabelText = m_EmoStr[i];

			emoticonTextObj.name = m_CharIdx + "_" + (int)EmoticonType.kFixedText + "_" + i;
			// emoticonTexts lets SetChattingOnOff update every sentence button at once.
			emo.SetInfo(EmoticonType.kFixedText, i);
			emo.OnBT(true);
			emoticonTexts.Add(emo);
		}

		// With four sentences nYInc is 1: the divider sits at origin minus 220 plus 42, which is
		// 178 below, and the origin then moves 248 down.
		AddLine(m_fOrigenY + (nYInc + 1) * nCellHeight + 49 - 7);

		m_fOrigenY += (nYInc + 1 - 173 - 62 - 15);
	}

	// 입력 문장
	private void SetCustomEmoticon()
	{
		// Five custom sentence widgets in the same two-column grid, continuing from the origin
		// left by the earlier sections; the origin is not moved afterwards. Each widget sends its
		// label on click and, when it has an input, routes submit and change events to onSubmit
		// and OnChange.
		int nMaxX               = 2;
		int nXInc               = 0;
		int nYInc               = 0;
		float nCellWidth        = 267;
		float nCellHeight       = -110;

		m_fOrigenX = 0;

		GameObject emoticonTextObj;		// 텍스트

		for (int i = 0; i < CUSTOM_TEXT_COUNT; i++) {
			
			nYInc = (i / nMaxX);
			nXInc = (i % nMaxX);			
			Vector3 posBtn = new Vector3(m_fOrigenX + nCellWidth * (nXInc), m_fOrigenY + nCellHeight * nYInc);
			// Text
			emoticonTextObj = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Emoticon_text", m_emoticonParent, true, 1);
			EmoticonText emo = emoticonTextObj.GetComponent<EmoticonText>();
			emoticonTextObj.transform.localPosition = posBtn;

			EventDelegate.Parameter obj = new EventDelegate.Parameter();
			obj.obj = emoticonTextObj;
			EventDelegate del = new EventDelegate(this, "OnClickEmotiCon");
			del.parameters[0] = obj;
			EventDelegate.Add(emo.m_bt.onClick, del);

			emo.LabelText = m_EmoCustomStr[i];
			
			// Type kInputText in the name tells OnClickEmotiCon to send the label text instead of
			// indices.
			emoticonTextObj.name = m_CharIdx + "_" + (int)EmoticonType.kInputText + "_" + i;
			emo.SetInfo(EmoticonType.kInputText, i);

			emoticonCustomGroup.Add(emo);

			if( emo.m_input != null )
			{
				EventDelegate.Parameter obj1 = new EventDelegate.Parameter();
				obj1.obj = emoticonTextObj;
				EventDelegate del1 = new EventDelegate(this, "onSubmit");
				del1.parameters[0] = obj1;
				EventDelegate.Add(emo.m_input.onSubmit, del1);

				EventDelegate del2 = new EventDelegate(this, "OnChange");
				del2.parameters[0] = obj1;
				EventDelegate.Add(emo.m_input.onChange, del2);
			}

			string strText = ReadMent((FM_EMOTICONTEXT)i);
			emo.m_input.defaultText = strText;


			// An unset slot, still holding the default text, goes to input state, while a saved
			// slot gets its text placed in the input. OnBT(false) is then applied in both cases,
			// and the label and m_EmoCustomStr take the stored text.
			if(strText == MBText.chat_dummy_text1)
			{
				emo.OnInput();
			}
			else
			{
				emo.m_input.Set(strText, true);
				emo.OnBT(false);
			}

			emo.OnBT(false);
			emo.LabelText = strText;
			m_EmoCustomStr[i] = strText;

			emoticonTexts.Add(emo);
		}

		// The edit toggle goes in column 1 of the last row. Five entries end with nYInc 2, so it
		// sits at (267, origin minus 220), beside the fifth sentence. Its onChange drives
		// OnClickChangeEditMode, and its shadow, On and Off children are cached when present.
		GameObject result = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Emoticon_edit", m_emoticonParent, true, 1);

		Vector3 pos = new Vector3(m_fOrigenX + nCellWidth * (1), m_fOrigenY + nCellHeight * nYInc);

		if(result != null)
		{
			m_editSelectToggle = result.GetComponent<UIToggle>();
			EventDelegate del = new EventDelegate(this, "OnClickChangeEditMode");
			EventDelegate.Add(m_editSelectToggle.onChange, del);

			result.transform.localPosition = pos;

			// shadow
			Transform trShadow = result.transform.Find( "shadow" );
			if( trShadow != null )
				m_objEditShadow = trShadow.gameObject;

			// On
			Transform trOn = result.transform.Find( "On" );
			if( trOn != null )
				m_objEditOn = trOn.gameObject;

			// Off
			Transform trOff = result.transform.Find( "Off" );
			if( trOff != null )
				m_objEditOff = trOff.gameObject;
		}
	}

	/// <summary>
	/// Creates a new chat input object on every call but binds m_chatScript only the first time.
	/// The bound script receives this panel and the user's saved chat on/off state.
	/// </summary>
	private void SetInput()
	{
		GameObject result = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Chatting_new2", m_emoticonParent, true, 1);
		if( m_chatScript == null )
			m_chatScript = result.transform.GetComponent<MBChatting>();
		if( m_chatScript != null )
		{
			m_chatScript.InitChatOnOff( this );
			SetChattingOnOff(MBUserInfo.Instance.IsMyChattingOnOff);
		}
		result.transform.localPosition = new Vector3(138, -621, 1);
	}

	/// <summary>
	/// Divider at the fixed X of 140; only Y comes from the calling section.
	/// </summary>
	private void AddLine(float y)
	{
		GameObject result = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Emoticonline", m_emoticonParent, true, 1);
		result.transform.localPosition = new Vector3(140, y, 1);
	}

	/// <summary>
	/// Hides every seat's balloon without destroying it; empty slots are skipped.
	/// </summary>
	public void CloseEmoticonAll()
	{
		if(m_dicEmoticon != null && m_dicEmoticon.Count > 0)
		{
			foreach(KeyValuePair<MB_CHESSMAN, FMChatBalloon> pair in m_dicEmoticon)
			{
				if(pair.Value == null) continue;

				CloseEmoTicon(pair.Key);
			}
		}
	}

	/// <summary>
	/// Unknown seats and empty slots do nothing; a stored balloon is only deactivated.
	/// </summary>
	public void CloseEmoTicon(MB_CHESSMAN eChessman)
	{
		if(m_dicEmoticon == null) return;

		FMChatBalloon chatBalloon = null;
		if(m_dicEmoticon.Count > 0 && m_dicEmoticon.ContainsKey(eChessman))
		{
			chatBalloon = m_dicEmoticon[eChessman];
		}

		if(chatBalloon == null) return;

		chatBalloon.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Sends the clicked emoticon. The object's name is split on '_' into character index, type and
	/// index, so 2_1_3 sends character 2, silence type, entry 3. The delay flag goes up before
	/// sending and blocks repeats until Update clears it. The panel is closed before the message
	/// goes out.
	/// </summary>
	public void OnClickEmotiCon(GameObject _obj) {
		if (_obj == null) return;
		if (EmoTiconDelay) return;
		
		EmoticonText emoticon = _obj.GetComponent<EmoticonText>();		
		
		EmoTiconDelay = true;
		if(m_chatScript != null) m_chatScript.EmoTiconDelay = true;
		
		string strName = _obj.name;
		string[] strList = strName.Split('_');
		int[] arrInt = new int[3];
		for (int i = 0; i < strList.Length; i++) {
			arrInt[i] = int.Parse(strList[i]);
		}

		Open(false);

		// Out of game, the sender position is the wait seat. The team-only option applies only in
		// a Normal match in team play when the user has not chosen All; A-team seats tag TeamA and
		// every other seat tags TeamB.
		if (m_gameState == GameState.OutGame) {
			int nWaitPos = m_waitPos;
			FM_Chat_Option eOption = FM_Chat_Option.None;
			
			if(FMMatchingInfo.Instance().m_eMatchType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Normal && MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
			{
				if(MBUserInfo.Instance.userChatType != FM_CHAT_TYPE.All)
				{
					if(m_eTeam == MB_TEAM.TEAM_A_1 || m_eTeam == MB_TEAM.TEAM_A_2)
						eOption = FM_Chat_Option.TeamA;
					else
						eOption = FM_Chat_Option.TeamB;
				}
			}
			// Custom sentences always go as type kInputText with zero indices plus the label text,
			// which PlayEmoTicon shows directly as strChat.
			if (arrInt[1] == (int)EmoticonType.kInputText) {
				// 입력박스 심하게 어긋나는 경우를 대비해서 (m_EmoStr)index 값 안 보냄. text값 보냄
				MBNetworkTCP.SendEmoticon(0, (int)EmoticonType.kInputText, 0, nWaitPos, emoticon.LabelText, eOption);				
			} else {
				MBNetworkTCP.SendEmoticon(arrInt[0], arrInt[1], arrInt[2], nWaitPos, null, eOption);
			}
		} else {
			// In game, the sender is the local chessman's e_Order, and team play alone enables the
			// team option.
			if(m_curChessman == null) return;

			FM_Chat_Option eOption = FM_Chat_Option.None;
			
			if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
			{
				if(MBUserInfo.Instance.userChatType != FM_CHAT_TYPE.All)
				{
					if(m_curChessman.e_Team == MB_TEAM.TEAM_A_1 || m_curChessman.e_Team == MB_TEAM.TEAM_A_2)
						eOption = FM_Chat_Option.TeamA;
					else
						eOption = FM_Chat_Option.TeamB;
				}
			}
			
			if (arrInt[1] == (int)EmoticonType.kInputText) {
				// 입력박스 심하게 어긋나는 경우를 대비해서 (m_EmoStr)index 값 안 보냄. text값 보냄
				MBNetworkTCP.SendEmoticon(0, (int)EmoticonType.kInputText, 0, (int)m_curChessman.e_Order, emoticon.LabelText, eOption);				
			} else {
				MBNetworkTCP.SendEmoticon(arrInt[0], arrInt[1], arrInt[2], (int)m_curChessman.e_Order, null, eOption);
			}
		}
	}

	/// <summary>
	/// Submitting sends the sentence only when CompleteEdit returns true; CheckEmpty runs in either
	/// case, after any send.
	/// </summary>
	private void onSubmit(GameObject _obj)
	{
		if(_obj == null) return;
		
		EmoticonText emoticon = _obj.GetComponent<EmoticonText>();

		bool bTouch = emoticon.CompleteEdit();

		if(bTouch) OnClickEmotiCon(_obj);

		emoticon.CheckEmpty();
	}

	/// <summary>
	/// With chat off, every change closes the panel and skips the filter; otherwise the input value
	/// is replaced by the result of MBChatting.SlangCheck on each change.
	/// </summary>
	private void OnChange(GameObject _obj)
	{
		if(_obj == null) return;

		if(MBUserInfo.Instance.IsMyChattingOnOff == false)
		{
			Open(false);
			return;
		}


		EmoticonText emoticon = _obj.GetComponent<EmoticonText>();
		emoticon.m_input.value = MBChatting.SlangCheck(emoticon.m_input.value);
	}

	/// <summary>
	/// With chat off, this forces the On child visible and Off hidden and leaves the edit mode
	/// unchanged; the first such call after Start keeps the panel open, later ones close it. With
	/// chat on, the toggle's value decides: on puts every custom widget into edit state, off
	/// completes and empty-checks each one before leaving edit mode.
	/// </summary>
	private void OnClickChangeEditMode(bool _bSound = true)
	{
		if(MBUserInfo.Instance.IsMyChattingOnOff == false) 
		{
			if( m_objEditOn != null )
				m_objEditOn.gameObject.SetActive( true );
			if( m_objEditOff != null )
				m_objEditOff.gameObject.SetActive( false );

			if(bFirstTouch == false) Open(false);
			bFirstTouch = false;
			return;
		}

		if(m_editSelectToggle == null) return;

		if(_bSound)
		{
			MBSoundManager.Instance().PlayOneEffect("touch");
		}

		if(m_editSelectToggle.value)
		{
			m_editMode = CustomMode.kEdit;

			for( int i=0; i<emoticonCustomGroup.Count; i++ )
			{
				emoticonCustomGroup[i].ReadyEdit();
			}
		}
		else
		{
			for( int i=0; i<emoticonCustomGroup.Count; i++ )
			{
				emoticonCustomGroup[i].CompleteEdit();
				emoticonCustomGroup[i].CheckEmpty();
			}

			m_editMode = CustomMode.kNoneEdit;
		}
	}

	public static CustomMode EditMode
	{
		get{ return m_editMode; }
	}

	/// <summary>
	/// Ignored while the shared emoticon-view flag is already raised; Open and OpenNew keep that
	/// flag equal to the panel's visibility.
	/// </summary>
	public void OnClickOpen()
	{
		if(MBGamePlayManager.Instance().m_emoTiconView) return;
		Open(true);
	}

	public void OnclickOpenNew()
	{
		if(MBGamePlayManager.Instance().m_emoTiconView) return;
		OpenNew(true);
	}

	public void OnClickClose()
	{
		Open(false);
	}

	/// <summary>
	/// Writes the user's chat type and shows one matching button. In team play either All or Team
	/// is shown and the x button is hidden; in any other play type the type is forced to All and
	/// only x is shown. It does nothing until SetBtn has found all three buttons.
	/// </summary>
	public void SetChatType(FM_CHAT_TYPE _eChatType)
	{
		if(m_objxBtn == null || m_objAllBtn == null || m_objTeamBtn == null) return;

		if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
		{
			if(_eChatType == FM_CHAT_TYPE.All)
			{
				MBUserInfo.Instance.userChatType = FM_CHAT_TYPE.All;

				m_objTeamBtn.SetActive(false);
				m_objAllBtn.SetActive(true);
			}
			else
			{
				MBUserInfo.Instance.userChatType = FM_CHAT_TYPE.Team;
				
				m_objTeamBtn.SetActive(true);
				m_objAllBtn.SetActive(false);
			}

			m_objxBtn.SetActive(false);
		}
		else
		{
			MBUserInfo.Instance.userChatType = FM_CHAT_TYPE.All;
			
			m_objAllBtn.SetActive(false);
			m_objTeamBtn.SetActive(false);
			m_objxBtn.SetActive(true);
		}
	}

	/// <summary>
	/// The second assignment sets All even when SetChatType returned early because buttons were
	/// missing.
	/// </summary>
	public void OnclickedAll()
	{
		SetChatType(FM_CHAT_TYPE.All);
		MBUserInfo.Instance.userChatType = FM_CHAT_TYPE.All;
	}

	/// <summary>
	/// Team chat is accepted only in team play; otherwise the click does nothing.
	/// </summary>
	public void OnclickedTeam()
	{
		if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
			SetChatType(FM_CHAT_TYPE.Team);
	}

	/// <summary>
	/// The open state is read from the background object, so m_objBackGround must be assigned.
	/// </summary>
	public bool IsOpen()
	{
		return m_objBackGround.activeInHierarchy;
	}

	/// <summary>
	/// Variant of Open that toggles m_objRoot and does not reposition the panel; the chat type,
	/// group sprites, view flag, background and balloon collider are handled the same way.
	/// </summary>
	public void OpenNew(bool _visible)
	{
		if(m_objRoot != null)
			m_objRoot.SetActive(_visible);
		
		if(MBUserInfo.Instance.userChatType == FM_CHAT_TYPE.All)
			SetChatType(FM_CHAT_TYPE.All);
		else
			SetChatType(FM_CHAT_TYPE.Team);
		
		if(m_objGroupIcon_all != null)
		{
			m_objGroupIcon_all.spriteName = "btn_team_icon_2";
			m_objGroupText_all.spriteName = "btn_team_text_2";
		}
		if(m_objGroupIcon_team != null)
		{
			m_objGroupIcon_team.spriteName = "btn_team_icon_2";
			m_objGroupText_team.spriteName = "btn_team_text_22";
		}
		
		m_objBackGround.SetActive(_visible);
		MBGamePlayManager.Instance().m_emoTiconView = _visible;

		SetActiveEmoticonTotal(_visible);
		
		EmoticonBalloon = !_visible;
		
		// Closing leaves edit mode when the toggle is on, which completes every custom sentence;
		// otherwise each custom widget refreshes its input.
		if(!_visible) 
		{
			if(m_editSelectToggle != null && m_editSelectToggle.value)
			{
				m_editSelectToggle.value = false;
				OnClickChangeEditMode(false);
			}
			else
			{
				for( int i=0; i<emoticonCustomGroup.Count; i++ )
				{
					emoticonCustomGroup[i].UpdateInput();
				}
			}
		}
	}
	/// <summary>
	/// Shows or hides the panel. In the wait room it is only activated; elsewhere it is first moved
	/// to X -950 in competition or -265 otherwise, at Y -5 and Z -1000. The balloon collider is
	/// disabled while the panel is open.
	/// </summary>
	public void Open(bool _visible)
	{
		if(m_objGroupIcon_all != null)
		{
			m_objGroupIcon_all.spriteName = "btn_team_icon_2";
			m_objGroupText_all.spriteName = "btn_team_text_2";
		}
		if(m_objGroupIcon_team != null)
		{
			m_objGroupIcon_team.spriteName = "btn_team_icon_2";
			m_objGroupText_team.spriteName = "btn_team_text_22";
		}
		
		if(MBUserInfo.Instance.userChatType == FM_CHAT_TYPE.All)
			SetChatType(FM_CHAT_TYPE.All);
		else
			SetChatType(FM_CHAT_TYPE.Team);
		
		float Posy = -5.0f;
		m_objBackGround.SetActive(_visible);
		if( _visible )
		{
			if( MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._040_WAIT_ROOM )
			{
				MBGamePlayManager.Instance().m_emoTiconView = _visible;
				SetActiveEmoticonTotal(_visible);
			}
			else
			{
				MBGamePlayManager.Instance().m_emoTiconView = _visible;
				if( MBGlobal.Instance().IsCompetition )
					SetPositionEmoticonTotal(new Vector3(-950f, Posy, -1000));
				else
					SetPositionEmoticonTotal(new Vector3(-265f, Posy, -1000));
				SetActiveEmoticonTotal(_visible);
			}
		}
		else
		{
			MBGamePlayManager.Instance().m_emoTiconView = _visible;
			SetActiveEmoticonTotal(_visible);
		}

		EmoticonBalloon = !_visible;

		if(!_visible) 
		{
			if(m_editSelectToggle != null && m_editSelectToggle.value)
			{
				m_editSelectToggle.value = false;
				OnClickChangeEditMode(false);
			}
			else
			{
				for( int i=0; i<emoticonCustomGroup.Count; i++ )
				{
					emoticonCustomGroup[i].UpdateInput();
				}
			}
		}
	}

	/// <summary>
	/// Destroys every seat's balloon object but keeps the dictionary entries, which Unity's null
	/// comparison then reports as null.
	/// </summary>
	public void AllRemoveEmoticon()
	{
		foreach(KeyValuePair<MB_CHESSMAN, FMChatBalloon> pair in m_dicEmoticon)
		{
			if(pair.Value != null)
			{
				GameObject obj = pair.Value.gameObject;
				
				if(obj != null)
				{
					Destroy(obj);
				}
			}
		}
		
	}

	/// <summary>
	/// Shows an emoticon received for a seat. A message is dropped when chat is off (unless
	/// forced), when the sender is banned, or when a team-only message belongs to the other team.
	/// Otherwise the seat's current balloon is destroyed, a new one is created and filled with text
	/// or an animated sprite, and its destruction is scheduled after MBConst.CHATTINGVIEWTIME.
	/// </summary>
	public void PlayEmoTicon(int nCharIdx, int nEmoType, int nIdx, MB_CHESSMAN eChessman, string strChat = "", FM_Chat_Option _eChatOption = FM_Chat_Option.None, bool bForceView = false)
	{
		if( MBUserInfo.Instance.IsMyChattingOnOff == false && bForceView == false) 
		{
			Debug.Log("## 채팅 OFF 상태: " + strChat);
			return;
		}

		MBChessMan chessMan = null;
		MB_CHESSMAN_USERINFO paramInfo = MB_CHESSMAN_USERINFO.NULL;
		// In game, the sender is found by e_Order. If no chessman matches, the ban and team checks
		// are skipped and paramInfo stays NULL, which selects the default balloon prefab and a
		// zero position.
		if( m_gameState == GameState.InGame )
		{
			if( !MBGamePlayManager.Instance().IsGamePlayReady && bForceView == false) return;
			
			chessMan = GetChessMan(eChessman);
			
			if( chessMan != null )
			{
				paramInfo = chessMan.e_UserInfoOrder;

				string uid = chessMan.str_uid;
				if(Singleton<FMChatBanData>.Instance.IsBanPlayer(uid))
				{
					return;
				}
				
				MBChessMan localChessMan = MBChessManManager.Instance().GetLocalUser();
				if(localChessMan == null) return;
				
				// A TeamA message is hidden from local B-team seats and a TeamB message from local
				// A-team seats; None reaches everyone.
				if( MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM )
				{
					if( _eChatOption == FM_Chat_Option.TeamA )
					{
						if( localChessMan.e_Team  == MB_TEAM.TEAM_B_1 || localChessMan.e_Team == MB_TEAM.TEAM_B_2 ) return;
					}
					else if( _eChatOption == FM_Chat_Option.TeamB )
					{
						if(localChessMan.e_Team  == MB_TEAM.TEAM_A_1 || localChessMan.e_Team == MB_TEAM.TEAM_A_2 ) return;
					}
				}
			}
		}
		else
		{
			// Out of game, the team filter uses this panel's m_eTeam, and the ban check matches
			// the seat against room entries by byWaitPosition, skipping entries without a uid.
			if( MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM )
			{
				if( _eChatOption == FM_Chat_Option.TeamA )
				{
					if( m_eTeam  == MB_TEAM.TEAM_B_1 || m_eTeam == MB_TEAM.TEAM_B_2 ) return;
				}
				else if( _eChatOption == FM_Chat_Option.TeamB )
				{
					if(m_eTeam  == MB_TEAM.TEAM_A_1 || m_eTeam == MB_TEAM.TEAM_A_2 ) return;
				}
			}

			bool bBan = false;
			for( int i=0; i<MBChessManManager.Instance().l_ChessManRoomInfo.Count; i++ )
			{
				int iPos = MBChessManManager.Instance().l_ChessManRoomInfo[i].byWaitPosition;
				string uid = MBChessManManager.Instance().l_ChessManRoomInfo[i].str_uid;
				
				if(uid == null) continue;
				if( (int)eChessman == iPos )
				{
					if(Singleton<FMChatBanData>.Instance.IsBanPlayer(uid))
					{
						bBan = true;
						break;
					}
				}
			}
			
			if(bBan) return;
		}

		if( m_gameState == GameState.OutGame )
		{
			m_nPanelDepth = 1;
		}
		else
		{
			m_nPanelDepth = 61;
		}

		// Custom sentences are shown through the fixed-text path, which prefers strChat.
		if(nEmoType == (int)EmoticonType.kInputText) nEmoType = (int)EmoticonType.kFixedText;
		
		// 기존 이모티콘이 있다면 지운다.
		Dictionary<MB_CHESSMAN, FMChatBalloon>.Enumerator pair = m_dicEmoticon.GetEnumerator();
		// Only the sender's slot is examined; its old balloon is destroyed so each seat shows at
		// most one balloon.
		while(pair.MoveNext())
		{
			if(eChessman == pair.Current.Key)
			{
				if(pair.Current.Value != null)
				{
					if(pair.Current.Value.gameObject != null)
					{
						Destroy(pair.Current.Value.gameObject);
					}
				}

				break;
			}
		}

		if(this.gameObject == null) return;


		GameObject emoticonParent = null;
		string strUid = string.Empty;
		// Out of game, the balloon goes under the wait room's seat object and takes that seat's
		// uid. If the wait room is missing, the parent stays null and the uid stays empty.
		if (m_gameState == GameState.OutGame) 
		{
			Scene040WaitRoom scene040WaitRoom = MBUtil.GetScene040WaitRoom();
			if(scene040WaitRoom != null)
			{
				emoticonParent = scene040WaitRoom.GetChatObjParent((int)eChessman);
				strUid = scene040WaitRoom.GetChatObjUid((int)eChessman);
			}
		}
		else
		{
			emoticonParent = this.gameObject;
		}


		// 이모티콘 생성
		GameObject objEmoTicon = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + GetBalloonSpriteName(paramInfo), emoticonParent, true, 1);
		FMChatBalloon emoticon = objEmoTicon.GetComponent<FMChatBalloon>();
		emoticon.StrUid = strUid;

		if( objEmoTicon != null && emoticon != null )
		{
			m_dicEmoticon[eChessman] = emoticon;
		}
		
		if (m_gameState == GameState.OutGame) 
		{
			Scene040WaitRoom scene040WaitRoom = MBUtil.GetScene040WaitRoom();
			if(scene040WaitRoom != null)
			{
				scene040WaitRoom.SetChatting(emoticon);
			}
		}


		emoticon.SetBGColorInGame(chessMan);


		// 채팅창 위치

		if(m_gameState == GameState.OutGame) 
		{
			// Wait-room balloons sit at a fixed offset above their seat parent; in game the offset
			// comes from the sender's user-info panel.
			objEmoTicon.transform.localPosition = new Vector3(0, 360f, -450);
		}
		else
		{
			objEmoTicon.transform.localPosition = GetBalloonPos(paramInfo);
		}


		if (nEmoType == (int)EmoticonType.kFixedText) {
			// 입력박스 이모티콘일 때.
			string strTemp;
			// An empty strChat means a fixed sentence, looked up by nIdx in this client's own
			// m_EmoStr.
			if(strChat != string.Empty) 
			{
				strTemp = strChat;
			}
			else 
			{
				strTemp = m_EmoStr[nIdx];
			}
			MB_TEAM eTeam = MB_TEAM.NULL;
			// The team tint is used only in team play for team-only messages: in game it takes the
			// sender's team, and out of game this panel's m_eTeam.
			if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
			{
				if(m_gameState == GameState.InGame && _eChatOption != FM_Chat_Option.None)
					eTeam = chessMan.e_Team;
				else if (m_gameState == GameState.OutGame && _eChatOption != FM_Chat_Option.None)
					eTeam = m_eTeam;
			}
			emoticon.SetTextEmoticon(strTemp, m_nPanelDepth, m_gameState, eTeam);
		} else {
			// 감정 이모티콘일 때.
			string strAniName = nCharIdx + "_" + nEmoType + "_" + nIdx;
			// check dictionary
			if (m_dicCharAniName.ContainsKey((EmoticonType)nEmoType) == true) {
				// check list
				List<string> listAniName = m_dicCharAniName[(EmoticonType)nEmoType];
				// The index is checked against this client's list for the type, while strAniName
				// keeps the sender's character index, so sender character 3, face type, entry 1
				// gives 3_0_1. An index out of range leaves the balloon without content.
				if (listAniName != null && listAniName.Count > nIdx && nIdx >= 0) {
					MB_TEAM eTeam = MB_TEAM.NULL;
					if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
					{
						if(m_gameState == GameState.InGame && _eChatOption != FM_Chat_Option.None)
							eTeam = chessMan.e_Team;
						else if (m_gameState == GameState.OutGame && _eChatOption != FM_Chat_Option.None)
							eTeam = m_eTeam;
					}
					
					string strName = listAniName[nIdx];
					emoticon.SetSpriteEmoticon(strAniName, strName, m_nPanelDepth, m_gameState, eTeam);
				}
			}
		}
		
		float Deletetime = MBConst.CHATTINGVIEWTIME;
		// The timer deletes only this balloon. If a newer message already destroyed it, Unity's
		// null check turns the callback into a no-op. The dictionary slot is not cleared here.
		MBGlobal.Instance().DelayFunc(Deletetime,()=>
		                              {
			if(objEmoTicon != null)
			{
				Destroy(objEmoTicon);
				objEmoTicon = null;
			}
		});
	}
	
	/// <summary>
	/// In game, returns the last chessman whose e_Order matches and logs an error when none does;
	/// out of game it always returns null.
	/// </summary>
	private MBChessMan GetChessMan(MB_CHESSMAN eChessman)
	{
		if(m_gameState == GameState.InGame)
		{
			System.Collections.Generic.List<MBChessMan> players = MBChessManManager.Instance().GetChessManList();
			
			MBChessMan chessMan = null;
			for( int i=0; i<players.Count; i++ )
			{
				if( players[i].e_Order == eChessman )
				{
					chessMan = players[i];
				}
			}
			
			if(chessMan == null)
			{
				Debug.LogError("chessMan Null");
				return null;
			}
			
			return chessMan;
		}

		return null;
	}

	/// <summary>
	/// In game, the prefab depends on the sender's user-info order, and every value other than
	/// ORDER_0 to ORDER_2 falls to emo_balloonLD; out of game a single wait-room prefab is used.
	/// </summary>
	private string GetBalloonSpriteName(MB_CHESSMAN_USERINFO e_UserInfoOrder)
	{
		if(m_gameState == GameState.InGame)
		{
			switch(e_UserInfoOrder)
			{
			case MB_CHESSMAN_USERINFO.ORDER_0:
				return "emo_balloon";
			case MB_CHESSMAN_USERINFO.ORDER_1:
				return "emo_balloonRD";
			case MB_CHESSMAN_USERINFO.ORDER_2:
				return "emo_balloonRU";
			default:
				return "emo_balloonLD";
			}
		}

		return "emo_balloon_waitingroom";
	}

	// 로비
	private Vector3 GetBalloonPos(MB_CHESSMAN e_UserInfoOrder)
	{
		// Seat-based table: in team play the couple layout sits 52 lower than the normal team
		// layout, and seats not listed get the zero vector.
		Vector3 pos = Vector3.zero;
		
		if( MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM )
		{
			if(MBGamePlayManager.Instance().IsCouple)
			{
				switch(e_UserInfoOrder)
				{
				case MB_CHESSMAN.ORDER_0: pos = new Vector3(-295, 155); break;
				case MB_CHESSMAN.ORDER_2: pos = new Vector3(255, 155); break;
				case MB_CHESSMAN.ORDER_1: pos = new Vector3(-650, 125); break;
				case MB_CHESSMAN.ORDER_3: pos = new Vector3(603, 125); break;
				}
			}
			else
			{
				switch(e_UserInfoOrder)
				{
				case MB_CHESSMAN.ORDER_0: pos = new Vector3(-295, 207); break;
				case MB_CHESSMAN.ORDER_2: pos = new Vector3(255, 207); break;
				case MB_CHESSMAN.ORDER_1: pos = new Vector3(-650, 177); break;
				case MB_CHESSMAN.ORDER_3: pos = new Vector3(603, 177); break;
				}
			}
		}
		else
		{
			switch(e_UserInfoOrder)
			{
			case MB_CHESSMAN.ORDER_0: pos = new Vector3(-478, 177); break;
			case MB_CHESSMAN.ORDER_1: pos = new Vector3(-19, 207); break;
			case MB_CHESSMAN.ORDER_2: pos = new Vector3(449, 177); break;
			case MB_CHESSMAN.ORDER_3: pos = new Vector3(1500f, 0); break;
			}
		}
		
		return pos;
	}

	//인게임
	private Vector3 GetBalloonPos(MB_CHESSMAN_USERINFO e_UserInfoOrder)
	{
		// The position is the sender's user-info panel position plus a fixed offset. Left panels
		// add -224 in X and right ones +224; top panels add -84 in Y and bottom ones +86. ORDER_1
		// with its panel at (500, -200) gives (724, -114). NULL or a missing panel gives zero.
		Vector3 pos = Vector3.zero;
		
		GameObject userInfoUI = null;
		
		switch(e_UserInfoOrder)
		{
		case MB_CHESSMAN_USERINFO.ORDER_0:
			userInfoUI = MBGameUserInfoManager.Instance().GetUserInfoUI("UserInfo_left_top");
			pos = new Vector3(-224f, -84f);
			break;
			
		case MB_CHESSMAN_USERINFO.ORDER_1:
			userInfoUI = MBGameUserInfoManager.Instance().GetUserInfoUI("UserInfo_right_bottom");
			pos = new Vector3(224f, 86f);
			break;
			
		case MB_CHESSMAN_USERINFO.ORDER_2:
			userInfoUI = MBGameUserInfoManager.Instance().GetUserInfoUI("UserInfo_right_top");
			pos = new Vector3(224f, -84f);
			break;
			
		case MB_CHESSMAN_USERINFO.ORDER_3:
			userInfoUI = MBGameUserInfoManager.Instance().GetUserInfoUI("UserInfo_left_bottom");
			pos = new Vector3(-224f, 86f);
			break;
		}
		
		if(userInfoUI == null)
		{
			Debug.LogError("GetBalloonPos userInfoUI is null");
			return Vector3.zero;
		}
		
		return userInfoUI.transform.localPosition + pos;
	}
	
	/// <summary>
	/// Asks each in-game user-info panel to redraw its own chat on/off indicator.
	/// </summary>
	public void SetGameUserInfoChatOnOff()
	{
		System.Collections.Generic.List<MBGameUserInfo> userInfoList = MBGameUserInfoManager.Instance().GetUserInfoList();

		for( int i=0; i<userInfoList.Count; i++ )
		{
			userInfoList[i].RefreshChatOnOff();
		}
	}

	/// <summary>
	/// Applies the chat on/off setting to the panel. It always leaves edit mode first, completing
	/// and empty-checking every custom sentence, then refreshes the inputs and passes the state to
	/// every sentence button. Shadows and the OffChat overlay are shown only while chat is off; the
	/// overlay is searched at Animation/OffChat first, then directly under m_emoBox.
	/// </summary>
	public void SetChattingOnOff(bool bOn)
	{
		m_bChatOn = bOn;

		if( m_objEditOn != null )
			m_objEditOn.gameObject.SetActive( true );
		if( m_objEditOff != null )
			m_objEditOff.gameObject.SetActive( false );

		for(int i = 0; i < emoticonCustomGroup.Count; i++)
		{
			emoticonCustomGroup[i].CompleteEdit();
			emoticonCustomGroup[i].CheckEmpty();
		}
		
		m_editMode = CustomMode.kNoneEdit;
		
		for( int i=0; i<emoticonCustomGroup.Count; i++ )
		{
			emoticonCustomGroup[i].UpdateInput();
		}

		for(int i = 0; i < emoticonTexts.Count; i++)
		{
			emoticonTexts[i].SetChatOnOff(bOn);
		}
		for(int i = 0; i < emoticonBtnShadows.Count; i++)
		{
			emoticonBtnShadows[i].gameObject.SetActive(!bOn);
		}
		if(m_objEditShadow != null) m_objEditShadow.SetActive(!bOn);

		if(m_emoBox != null) 
		{
			Transform tr = m_emoBox.transform.Find("Animation/OffChat");
			if(tr != null)
			{
				tr.gameObject.SetActive(!bOn);
			}
			else
			{
				tr = m_emoBox.transform.Find("OffChat");
				if(tr != null)
				{
					tr.gameObject.SetActive(!bOn);
				}
			}
		}
	}

	/// <summary>
	/// In game during competition the competition panel moves instead, and nothing happens when it
	/// is unassigned.
	/// </summary>
	public void SetPositionEmoticonTotal(Vector3 pos)
	{
		if(MBGlobal.Instance().IsCompetition && m_gameState == GameState.InGame)
		{
			if(m_objEmoticonTotal_Competition != null)
				m_objEmoticonTotal_Competition.transform.localPosition = pos;
		}
		else
		{
			m_objEmoticonTotal.transform.localPosition = pos;
		}
	}

	/// <summary>
	/// Only one panel kind can be visible. In game during competition the competition panel follows
	/// the visibility and the regular one is always hidden; every other case does the reverse.
	/// </summary>
	public void SetActiveEmoticonTotal(bool visible)
	{
		if(MBGlobal.Instance().IsCompetition && m_gameState == GameState.InGame)
		{
			if(m_objEmoticonTotal_Competition != null)
				m_objEmoticonTotal_Competition.SetActive(visible);
			
			m_objEmoticonTotal.SetActive(false);
		}
		else
		{
			if(m_objEmoticonTotal_Competition != null)
				m_objEmoticonTotal_Competition.SetActive(false);
			
			m_objEmoticonTotal.SetActive(visible);
		}
	}
		
}
