/*
 * Handles a chat input box. Text is masked against a slang list while typing and again on submit,
 * then sent over TCP as an emoticon-context message from whichever of three scenes is current.
 * Each scene branch checks its own delay flag and closes the input on empty text. Otherwise it
 * sets the delay flags, finds the sender's position, and chooses team-only delivery in team play
 * when the user's chat type is not All. The on/off buttons swap two input panels, store the choice
 * on MBUserInfo, forward it to the FMChat given to InitChatOnOff and report it to the server.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MBChatting : MonoBehaviour
{
	public UIInput m_inputText;
	public string m_strInputText;

	public UILabel m_labelDefault;
	public string strDefault;
	public bool EmoTiconDelay = false;

	public GameObject m_objInputOn;
	public GameObject m_objInputOff;

	public UIButton m_btnChatOn;
	public UIButton m_btnChatOff;

	private FMChat m_fmChat;

	/// <summary>
	/// Replaces every case-insensitive occurrence of each listed term with asterisks of the same
	/// length and keeps the rest of the text in its original case. Matching runs on a lowercased
	/// copy, so only lowercase entries can match. Example: term "bad" in "A BAD day" gives lowered
	/// "a bad day", idx 2, lastIdx 5, result "A " + "***" + " day".
	/// </summary>
	public static string SlangCheck(string strChat)
	{
		string newText = strChat;
		List<string> listSlangChat = MBSlangData.Instance().l_SlangChat;

		for(int i = 0; i < listSlangChat.Count; i++)
		{
			string slangChat = newText.ToLower();
			
			// Repeats until the term is gone, rebuilding the lowercased copy after each
			// replacement so its indices line up with newText again.
			while(slangChat.Contains(listSlangChat[i]))
			{
				int idx = slangChat.IndexOf(listSlangChat[i]);
				int lastIdx = idx + listSlangChat[i].Length;
				// btmIdx is the length of the text after the match and is used as the Substring
				// length for the tail.
				int btmIdx = slangChat.Length - lastIdx;
				
				string frontStr = newText.Substring(0, slangChat.IndexOf(listSlangChat[i]));
				string middleStr = string.Empty;
				// Prepends one asterisk per character of the term.
				for (int j = 0; j < listSlangChat[i].Length; ++j)
				{
					middleStr = string.Format("*{0}", middleStr);
				}
				string endStr = newText.Substring(lastIdx, btmIdx);
				
				newText = string.Format("{0}{1}{2}", frontStr, middleStr, endStr);

				slangChat = newText.ToLower();
			}
		}

		return newText;
	}

	public void PlayChatting()
	{
		// Masks first, then turns newlines into spaces, before any send.
		m_inputText.value = SlangCheck(m_inputText.value);

		m_inputText.value = m_inputText.value.Replace("\n", " ");

		if(MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._013_GAME)
		{
			// While the game scene's delay flag is set, the submit is dropped without sending.
			if(MBGamePlayManager.Instance().m_SceneGame.EmoTiconDelay)
				return;

			if(m_inputText.value == string.Empty)
			{
				MBGamePlayManager.Instance().m_SceneGame.EmoTiconView(false);
				return;
			}

			MBGamePlayManager.Instance().m_SceneGame.EmoTiconDelay = true;
			MBGamePlayManager.Instance().m_SceneGame.EmoTiconView(false);
			List<MBChessMan> listChessMan = MBChessManManager.Instance().GetChessManList();
			MBChessMan playerData = null;
			// Picks the LOCAL player's piece; if several match, the last one wins. If none
			// matches, nothing is sent, but the delay flag is already set.
			for(int i = 0; i < listChessMan.Count; i++)
			{
				if(listChessMan[i].e_UserType == MB_USER_TYPE.LOCAL)
				{
					playerData = listChessMan[i];
				}
			}

			FM_Chat_Option chatOption = FM_Chat_Option.None;
			// Team-only delivery applies only in team play when the user's chat type is not All;
			// TEAM_A_1 and TEAM_A_2 map to TeamA, and any other team maps to TeamB.
			if( playerData != null && MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM && MBUserInfo.Instance.userChatType != FM_CHAT_TYPE.All )
			{
				if (playerData.e_Team == MB_TEAM.TEAM_A_1 || playerData.e_Team == MB_TEAM.TEAM_A_2)
				{
					chatOption = FM_Chat_Option.TeamA;
				}
				else
				{
					chatOption = FM_Chat_Option.TeamB;
				}
			}
			
			if(playerData != null) {
				// The sender's position is the piece's order value.
				MBNetworkTCP.SendEmoticon(NET_EMO_TYPE_DEF.NET_EMO_TYPE_CONTEXT, NET_EMO_CONTENT_DEF.NET_EMO_TICON_EX, 0, (int)playerData.e_Order, m_inputText.value, chatOption);
			}

		}
		else if(MBSceneManager.Instance().GetCurrentScene () == MB_SCENE._012_WAIT_ROOM)
		{
			if( EmoTiconDelay )
				return;
			
			Scene012WaitRoom scene = MBSceneManager.Instance().GetCurrentSceneState() as Scene012WaitRoom;
			
			if(m_inputText.value == string.Empty)
			{
				scene.m_chat.OnClickClose();
				return;
			}
			
			// Sets the delay flag both here and on the scene's chat before closing it.
			EmoTiconDelay = true;
			scene.m_chat.EmoTiconDelay = true;
			scene.m_chat.OnClickClose();
			
			// The sender's position is the seat index stored in the room data.
			int loadPos = scene.m_chat.m_roomData.byWaitPosition;
			
			FM_Chat_Option chatOption = FM_Chat_Option.None;
			if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM && MBUserInfo.Instance.userChatType != FM_CHAT_TYPE.All)
			{
				if(scene.m_chat.m_roomData.e_TeamType == MB_TEAM.TEAM_A_1 || scene.m_chat.m_roomData.e_TeamType == MB_TEAM.TEAM_A_2)
				{
					chatOption = FM_Chat_Option.TeamA;
				}
				else
				{
					chatOption = FM_Chat_Option.TeamB;
				}
			}
			
			MBNetworkTCP.SendEmoticon(NET_EMO_TYPE_DEF.NET_EMO_TYPE_CONTEXT, NET_EMO_CONTENT_DEF.NET_EMO_TICON_EX, 0, loadPos, m_inputText.value, chatOption);
		}
		else if(MBSceneManager.Instance().GetCurrentScene () == MB_SCENE._040_WAIT_ROOM)
		{
			if( EmoTiconDelay )
				return;
			
			Scene040WaitRoom scene = MBUtil.GetScene040WaitRoom();
			
			if(m_inputText.value == string.Empty)
			{
				scene.m_chatting.OnClickClose();
				return;
			}
			
			EmoTiconDelay = true;
			scene.m_chatting.EmoTiconDelay = true;
			scene.m_chatting.OnClickClose();
			
			// The sender's position comes from the player's own waiting-room UI.
			int loadPos = scene.m_myWaitUi.m_waitPos;
			
			FM_Chat_Option chatOption = FM_Chat_Option.None;
			if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM && MBUserInfo.Instance.userChatType != FM_CHAT_TYPE.All)
			{
				if(scene.m_chatting.m_eTeam == MB_TEAM.TEAM_A_1 || scene.m_chatting.m_eTeam == MB_TEAM.TEAM_A_2)
				{
					chatOption = FM_Chat_Option.TeamA;
				}
				else
				{
					chatOption = FM_Chat_Option.TeamB;
				}
			}
			
			MBNetworkTCP.SendEmoticon(NET_EMO_TYPE_DEF.NET_EMO_TYPE_CONTEXT, NET_EMO_CONTENT_DEF.NET_EMO_TICON_EX, 0, loadPos, m_inputText.value, chatOption);
		}
	}
	/// <summary>
	/// Clears the field, its placeholder and the cached string after every submit, including
	/// submits that PlayChatting dropped.
	/// </summary>
	public void OnTextSubmit()
	{
		PlayChatting();
		m_inputText.value = string.Empty;
		m_inputText.defaultText = string.Empty;
		m_strInputText = string.Empty;
	}
	
	/// <summary>
	/// Masks on every change, so slang is replaced as soon as it is typed.
	/// </summary>
	public void OnTextChange()
	{
		m_inputText.value = SlangCheck(m_inputText.value);
	}

	/// <summary>
	/// Shows the panel that matches the stored preference and keeps fmchat for later toggles; the
	/// panels are touched only when both are assigned.
	/// </summary>
	public void InitChatOnOff(FMChat fmchat)
	{
		if(m_objInputOn != null && m_objInputOff != null)
		{
			m_objInputOn.SetActive(MBUserInfo.Instance.IsMyChattingOnOff);
			m_objInputOff.SetActive(!MBUserInfo.Instance.IsMyChattingOnOff);
		}

		m_fmChat = fmchat;
	}

	/// <summary>
	/// Clicking the On button turns chat off: it shows the off panel, stores false, updates fmchat
	/// if present and notifies the server. It does nothing unless both panels are assigned.
	/// </summary>
	public void OnClickedChattingOn()
	{		
		Debug.Log("### OnClickedChattingOn");

		if(m_objInputOn != null && m_objInputOff != null)
		{
			m_objInputOn.SetActive(false);
			m_objInputOff.SetActive(true);
			MBUserInfo.Instance.IsMyChattingOnOff = false;
			if(m_fmChat != null)
				m_fmChat.SetChattingOnOff(MBUserInfo.Instance.IsMyChattingOnOff);
			MBNetworkTCP.SendChatOnOff(MBUserInfo.Instance.strUID, false, MBUserInfo.Instance.strUID.Contains("xai_"));
		}
	}
	
	/// <summary>
	/// Inverse of OnClickedChattingOn: shows the input panel and stores, forwards and sends true.
	/// </summary>
	public void OnClickedChattingOff()
	{
		Debug.Log("### OnClickedChattingOff");

		if(m_objInputOn != null && m_objInputOff != null)
		{
			m_objInputOn.SetActive(true);
			m_objInputOff.SetActive(false);
			MBUserInfo.Instance.IsMyChattingOnOff = true;
			if(m_fmChat != null)
				m_fmChat.SetChattingOnOff(MBUserInfo.Instance.IsMyChattingOnOff);
			MBNetworkTCP.SendChatOnOff(MBUserInfo.Instance.strUID, true, MBUserInfo.Instance.strUID.Contains("xai_"));
		}
	}
}
