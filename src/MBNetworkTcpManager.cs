/*
 * Keeps one TCP connection to a configured game server and turns its byte stream into packets for
 * MBNetworkTCP. Socket callbacks run off the main thread and only queue work: received chunks go
 * into a locked list, and the first failure goes into a locked error dictionary. Update must run
 * every frame on the main thread. Each call it drains one chunk into a reassembly buffer that cuts
 * out length-prefixed packets, and turns a queued error into scene-specific recovery in
 * DisconnectProcessStart. It also ages the per-request delay timers and runs a ping watchdog keyed
 * on m_longPingSendedTime and m_ReceiveErrorCnt. A server switch runs as a coroutine on the main
 * frame, stepping through ServerChangeState values that Disconnect, Connection and the callbacks
 * set.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Text;

/// <summary>
/// TCP 통신 매니져.
/// 소켓 설정과 연결상태 모니터링, 종료 받은 패킷 처리, 헤더단위로 패킷을 쪼개어 Q에 전달
/// </summary>
public class MBNetworkTcpManager
{
	/// <summary>
	/// Created on the first Instance() call. The socket callbacks reach the manager through
	/// Instance(), so they all work on this one object.
	/// </summary>
	private static MBNetworkTcpManager _instance = null;
	
	/// <summary>
	/// Field initializers run before this body, so m_dicError already exists here. The reassembly
	/// buffer is four receive-buffers long so several chunks can pile up before complete packets
	/// are cut out.
	/// </summary>
	public MBNetworkTcpManager()
	{
		MBNetworkTCP.e_LandDataState = MB_LAND_DATA_STATE.NULL;

		//ceate tcp buffer.
		if (m_TcpByteData == null)
		{
			m_TcpByteData = new byte[MBConst.NETWORK_TCP_BUFFER_SIZE * 4];
			m_nTcpByteDataLength = 0;
		}

		if (m_listRecvData == null)
		{
				m_listRecvData = new List<MBTcpRecvData>();
		}

		// Any negative value switches the ping watchdog in Update off. It stays off until
		// SendPingSuccess stores a real tick count after a ping send completes.
		m_longPingSendedTime = -100;
		m_ReceiveErrorCnt = 0;
		m_longLoadPingReceivedTime = new long[4];

		m_listTimeCheck = new List<SendTimeCheckStruct>();
	}

	public static MBNetworkTcpManager Instance()
	{
		if (_instance == null)
		{
			_instance = new MBNetworkTcpManager();
		}
		
		return _instance;
	}

	/// <summary>
	/// ServerChangeProcess polls this value once per frame. Connection and the connect callbacks
	/// also set ERROR through it from the socket thread, which ends that coroutine.
	/// </summary>
	public void SetServerChangeState(ServerChangeState emState)
	{
		m_emServerChangeState = emState;
	}

	/// <summary>
	/// In this file only this setter can raise the flag. CallBackConnect lowers it even on a
	/// successful connect, so it stays false until some caller sets it to true.
	/// </summary>
	public void SetConnect(bool bConnect)
	{
		m_blnConnected = bConnect;
	}

	public bool IsTcpClientConnect()
	{
		return m_blnConnected;
	}

	/// <summary>
	/// Count is read outside the lock as a quick empty check. The clear itself happens under the
	/// same lock the callbacks and Update use.
	/// </summary>
	public void ClearErrorDic()
	{
		if (m_dicError != null && m_dicError.Count > 0)
		{
			lock (m_dicError)
			{
				m_dicError.Clear();
			}
		}
	}

	/// <summary>
	/// 디스커넥트 패킷 옵션
	/// </summary>
	private enum DissconnectType
	{
		/// <summary>
		/// Each value is a key in m_dicError and picks the recovery branch in
		/// DisconnectProcessStart.
		/// </summary>
		Connect = 0,
		Send = 1,
		Recv = 2
	}
	// Made here, not on the first error: the socket callbacks fill it from their threads and
	// Update empties it on the main thread, both under its lock.
	private Dictionary<DissconnectType, string> m_dicError = new Dictionary<DissconnectType, string>();

	/// <summary>
	/// 시간 체크
	/// 각 명령어들
	/// 서버건 클라건 딜레이가 너무 길어지면
	/// 메세지 박스처리
	/// </summary>
	private List<SendTimeCheckStruct> m_listTimeCheck = null;

	/// <summary>
	/// 서버랑 통신을 하기 위한 태그.
	/// </summary>
	private ServerChangeState m_emServerChangeState = ServerChangeState.NULL;

	/// <summary>
	/// TCP 송수신을 담당하는 기본 객체.
	/// </summary>
	private Socket socket;

	/// <summary>
	/// 나누기전 전체 패킷 저장용 변수.
	/// </summary>
	private byte[] m_TcpByteData;

	/// <summary>
	/// 나누기전 전체 패킷 전체 길이.
	/// </summary>
	private int m_nTcpByteDataLength;

	/// <summary>
	/// 패킷을 담기 전 임시저장 공간.
	/// The receive callback adds to it on its own thread, the main thread takes from it: both
	/// under its lock.
	/// </summary>
	List<MBTcpRecvData> m_listRecvData;

	/// <summary>
	/// 핑 종료 체크
	/// </summary>
	public bool m_blnPingDisconnected = false;

	/// <summary>
	/// 핑시간.
	/// </summary>
	public long m_longPingSendedTime;

	/// <summary>
	/// 핑 체크가 받아진경우 체크용 변수.
	/// </summary>
	public int m_ReceiveErrorCnt;

	/// <summary>
	/// 핑 받은 시간.
	/// </summary>
	public long[] m_longLoadPingReceivedTime;

	/// <summary>
	/// 몇 플레이어의 핑이 느린지 체크.
	/// </summary>
	public int m_nLoadPingDelayPlayerOrder;

	/// <summary>
	/// 본인을 퇴장시킨 유저 체크
	/// </summary>
	public string m_strRoomOutPlayerName;

	/// <summary>
	/// 연결 체크.
	/// </summary>
	private bool m_blnConnected;

	/// <summary>
	/// 마지막 받은 패킷 시간.
	/// </summary>
	private long m_longPrevTime;

	/// <summary>
	/// 마지막에 어떤 타입의 패킷을 보냈는지.
	/// </summary>
	MB_TCP_MSG_TYPE SendByteType;

	/// <summary>
	/// 초기화.
	/// </summary>
	public void Init()
	{
		// Init leaves the socket and the connected flag alone, which is why callers pair it with
		// Disconnect. It re-creates missing containers, switches the ping watchdog off (-100),
		// zeroes the retry count and ping-drop flag, then empties the reassembly buffer and the
		// receive queue.
		if (m_TcpByteData == null)
		{
			m_TcpByteData = new byte[MBConst.NETWORK_TCP_BUFFER_SIZE * 4];
		}

		if (m_listRecvData == null)
		{
			m_listRecvData = new List<MBTcpRecvData>();
		}

		m_longPingSendedTime = -100;
		m_ReceiveErrorCnt = 0;
		m_blnPingDisconnected = false;
		m_strRoomOutPlayerName = null;

		InitRecvData();
	}

	/// <summary>
	/// 초기화.
	/// </summary>
	private void InitRecvData()
	{
		// Assumes m_TcpByteData was already allocated at four buffers long, as the constructor and
		// Init do. Otherwise the loop bound would not match the array.
		for (int i = 0; i < MBConst.NETWORK_TCP_BUFFER_SIZE * 4; ++i)
		{
			m_TcpByteData[i] = 0x00;
		}
		m_nTcpByteDataLength = 0;

		if (m_listRecvData == null)
		{
			m_listRecvData = new List<MBTcpRecvData>();
		}

		// The receive callback may be adding a chunk at this moment, so the list is emptied under
		// its lock. Chunks that were queued but not yet drained are dropped along with any partial
		// packet.
		lock (m_listRecvData)
		{
			while (m_listRecvData.Count > 0)
			{
				m_listRecvData.RemoveAt(0);
			}

			m_listRecvData.Clear();
		}
	}

	/// <summary>
	/// connected check??.
	/// </summary>
	/// <returns><c>true</c>, if connected was ised, <c>false</c> otherwise.</returns>
	public bool IsConnected()
	{
        // The checks run from cheapest to most specific, and the null check comes first so the
        // later socket.Connected read cannot hit a null socket. Socket.Connected reports the state
        // as of the last socket operation, so a silently dropped link can still pass until a send
        // or receive fails.
        if (socket == null)
        {
			Debug.Log("### socket == null");
			return false;
        }

		if (m_blnConnected == false)
        {
			Debug.Log("### m_blnConnected == false");
			return false;
		}

		// Is Network Reachability OK?
		if (Application.internetReachability == NetworkReachability.NotReachable)
        {
			Debug.Log("### NetworkReachability.NotReachable");
			return false;
		}
		
		if (socket.Connected == false)
		{
			Debug.Log("### socket.Connected == false");
			return false;
		}

		return true;
	}

    public string GetStrConnectState()
    {
		// Each failing check is added after the previous text with a leading comma. For example, a
		// live socket with the flag down gives ", m_blnConnected == false", and a null socket with
		// the flag down gives "Socket is Null, m_blnConnected == false". An empty string means
		// every check passed.
		string result = string.Empty;

		if (socket == null)
		{
			result = "Socket is Null";
		}

		if (m_blnConnected == false)
		{
			result = string.Format("{0}, m_blnConnected == false", result);
		}

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			result = string.Format("{0}, NetworkReachability.NotReachable", result);
		}
		
		if (socket != null && socket.Connected == false)
		{
			result = string.Format("{0}, socket.Connected == false", result);
		}

		return result;
	}

	void DisconnectProcessStart(DissconnectType type, string strExMessage = "")
    {
		// Runs only on the main thread, from Update, with the one error taken out of m_dicError.
		MBGlobal.Instance().AddScreenlog("DisconnectProcessStart" + type + "m_blnConnected" + m_blnConnected + "m_bReConnecting : " + MBGlobal.Instance().m_bReConnecting);
		// Skips while an in-game reset is running. A Connect failure is also skipped while a
		// reconnect is already in progress. Send and Recv failures are skipped once Disconnect has
		// taken the link down, so one drop is handled only once. The flag is read, not
		// IsConnected(): a socket that failed a send or receive already reports itself unconnected.
		if (MBGlobal.Instance().m_IngameResetProcess)
        {
			return;
        }

		if (type == DissconnectType.Connect)
        { 
			if (MBGlobal.Instance().m_bReConnecting)
            {
				return;
            }
		}
		else
        {
			if (m_blnConnected == false)
			{
				return;
			}
		}

		if (type == DissconnectType.Connect && MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._010_MAIN_MENU)
        {
			//게임 처음 접속 시 메인화면에서 접속을 시도함
			//메인화면 들어갈 시 게임에 접속이 없으므로 여기서 걸림
        }
		else
        {
			// Once this is set, later Connect-type failures are skipped by the guard above until
			// the flag is cleared again, as the connect paths in this file do.
			MBGlobal.Instance().m_bReConnecting = true;
        }
		// Disconnect closes the socket and resets the packet state. Init then drops the reassembly
		// buffer and queued chunks, so no bytes from the dead link are parsed later.
		Disconnect();
		Init();

		// -1 keeps the watchdog off like Disconnect's -100. Only a value of zero or more re-arms
		// it.
		m_longPingSendedTime = -1;
		// Recovery depends on both the failure type and the current scene. A scene with no branch
		// here only gets the warning log at the end.
		switch (type)
        {
			case DissconnectType.Connect:
				// In game, a direct login or a scene that is still loading restarts the whole
				// game. In the RESULT state the room is only flagged as banned. Otherwise a
				// reconnect popup is shown and the game scene starts reconnecting.
				if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._013_GAME)
                {
					if (MBGlobal.Instance().IsDirectLogin)
                    {
						Debug.Log("DisconnectProcessStart - Connect - IsDirectLogin");
						Debug.Log("# ChangeGame State - NULL (3)");
						MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NULL);
						MBUtil.RestartGame();
					}
					else
					{
						if (MBGamePlayManager.Instance().IngameSceneLoading)
						{
							Instance().Disconnect();
							MBGamePlayManager.Instance().IngameSceneLoading = false;
							Debug.Log("# ChangeGame State - NULL (4)");
							MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NULL);
							MBUtil.RestartGame();

						}
						else
						{
							Debug.Log("DisconnectProcessStart - Connect - !IsDirectLogin - !IngameSceneLoading, " + MBGamePlayManager.Instance().e_GameState.ToString());
							if (MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.RESULT)
							{
								MBGlobal.Instance().ReGameStart = false;
								MBGamePlayManager.Instance().m_bRoomBan = true;



								if (FMStartItemManager.Instance().IsReMatch)
								{
									MBSceneManager.Instance().ChangeScene(MB_SCENE._040_WAIT_ROOM);
								}
							}
							else
							{
								// A game that was already left (state NULL and the exit flag set)
								// restarts rather than trying to reconnect.
								if (MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.NULL && MBGamePlayManager.m_bExitGameScene)
								{
									MBUtil.RestartGame();
								}
								else
								{
									MBGlobal.Instance().m_MainFrame.DisConnectLoadingPopup(true, FMINGAME_PACKET_ERROR.DISCONNECT_CONNECT);
									MBGamePlayManager.Instance().m_SceneGame.ReConnectGameStart();
								}
							}
						}
					}
				}
				else if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._012_WAIT_ROOM)
                {
					// In the 012 waiting room the player leaves the room unless channel selection
					// is open, and gets an error popup. That popup either restarts the game during
					// the Ready tutorial step or retries the connection.
					MBGlobal.Instance().m_MainFrame.SetBackTouch(false);
					if (MBGamePlayManager.Instance().IngameSceneLoading)
                    {
						Instance().Disconnect();
						MBGamePlayManager.Instance().IngameSceneLoading = false;
						Debug.Log("# ChangeGame State - NULL (5)");
						MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NULL);
						MBUtil.RestartGame();
					}
					else
                    {
						Scene012WaitRoom scene = MBUtil.GetScene012WaitRoom();
						if (scene.IsOpenSelectChannel() == false)
						{
							//채널 선택 오픈일때는 방에 안들어간 상태
							scene.RecvExitRoom();
						}

						// SendPassCheckAllEnd marks only the first tracked timer as ended, so that
						// timer's delay popup does not also fire.
						MBNetworkTcpManager.Instance().SendPassCheckAllEnd();
						scene.EnableMainMenuCameraUI(true);

						MBGlobal.Instance().m_MainFrame.SetBackTouch(false);

						// The "(0)" suffix separates this Connect-failure popup from the
						// Recv-failure one, which uses "(2)".
						MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupNetworkError(string.Format("{0}(0)", MBText.tcp_error_disconnection));
						popup.m_onBtn0 = () =>
						{
							if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Ready)
							{
								Instance().Disconnect();
								Debug.Log("# ChangeGame State - NULL (13)");
								MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NULL);
								MBUtil.RestartGame();
							}
							else
							{
								scene.TcpConnectInit();
								popup.CloseStart();
							}
						};
					}
                }
				else if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._040_WAIT_ROOM)
                {
					// If the 040 scene object is not found, nothing is done beyond the Disconnect
					// and Init above.
					Scene040WaitRoom target = MBUtil.GetScene040WaitRoom();
					if (target != null)
                    {
						// While a match is starting, the only way out is a popup whose OK button
						// restarts the game. Outside the Normal play type the player silently
						// becomes the owner again and the channel data is rebuilt.
						if (target.IsMatchStarting)
                        {
							string strMessage = MBText.popup_error_network_lost_matching;
							MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk("타이틀", strMessage, true);
							popup.m_onBtn0 = () =>
							{
								MBUtil.RestartGame();
								MBNetworkTcpManager.Instance().Disconnect();
								MBNetworkTcpManager.Instance().Init();
							};
						}
						else
						{
							if (target.WaitPlayType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Normal)
                            {
								string strMessage = MBText.popup_error_network_lost_matching;
								MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk("타이틀", strMessage, true);
								popup.m_onBtn0 = () =>
								{
									MBUtil.RestartGame();
									MBNetworkTcpManager.Instance().Disconnect();
									MBNetworkTcpManager.Instance().Init();
								};
							}
							else
                            {
								FMMatchingInfo.Instance().m_eWaitUserType = Scene040WaitRoom.FM_WAIT_USER_TYPE.Owner;
								FMMatchingInfo.Instance().InitUserInfo();
								target.NetChannelData(false);
								MBNetworkTcpManager.Instance().Disconnect();
								MBNetworkTcpManager.Instance().Init();
							}
						}
					}
				}
				break;
			// Send failures are handled like Connect failures in the game and 040 scenes. There is
			// no 012 branch, so a send failure there only produces the log below.
			case DissconnectType.Send:
				if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._013_GAME)
				{
					if (MBGlobal.Instance().IsDirectLogin)
					{
						Debug.Log("# ChangeGame State - NULL (6)");
						MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NULL);
						MBUtil.RestartGame();
					}
					else
					{
						if (MBGamePlayManager.Instance().IngameSceneLoading)
						{
							MBGamePlayManager.Instance().IngameSceneLoading = false;
							MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NULL);
							MBUtil.RestartGame();
						}
						else
                        {
							if (MBGamePlayManager.Instance().e_GameState != MB_GAME_STATE.RESULT)
                            {
								MBGlobal.Instance().m_MainFrame.DisConnectLoadingPopup(true, FMINGAME_PACKET_ERROR.DISCONNECT_SEND);
								MBGamePlayManager.Instance().m_SceneGame.ReConnectGameStart();
							}
							else
                            {

								if (FMStartItemManager.Instance().IsReMatch)
                                {
									MBSceneManager.Instance().ChangeScene(MB_SCENE._040_WAIT_ROOM);
								}

								MBGlobal.Instance().ReGameStart = false;
								MBGamePlayManager.Instance().m_bRoomBan = true;
							}
						}
					}
				}
				else if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._040_WAIT_ROOM)
                {
					Scene040WaitRoom target = MBUtil.GetScene040WaitRoom();
					if (target != null)
                    {
						if (target.IsMatchStarting)
                        {
							MBUtil.RestartGame();
							MBNetworkTcpManager.Instance().Disconnect();
							MBNetworkTcpManager.Instance().Init();
						}
						else
						{
							FMMatchingInfo.Instance().m_eWaitUserType = Scene040WaitRoom.FM_WAIT_USER_TYPE.Owner;
							FMMatchingInfo.Instance().InitUserInfo();
							target.NetChannelData(false);
							MBNetworkTcpManager.Instance().Disconnect();
							MBNetworkTcpManager.Instance().Init();

						}
					}
				}
				break;
			// Recv failures mirror the Connect handling. In game, though, there is no rematch
			// scene change, and the 012 popup carries "(2)".
			case DissconnectType.Recv:
				if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._013_GAME)
				{
					if (MBGlobal.Instance().IsDirectLogin)
					{
						Debug.Log("# ChangeGame State - NULL (9)");
						MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NULL);
						MBUtil.RestartGame();
					}
					else
					{
						if (MBGamePlayManager.Instance().IngameSceneLoading)
						{
							MBGamePlayManager.Instance().IngameSceneLoading = false;
							Debug.Log("# ChangeGame State - NULL (10)");
							MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NULL);
							MBUtil.RestartGame();
						}
						else
                        {
							if (MBGamePlayManager.Instance().e_GameState != MB_GAME_STATE.RESULT)
							{
								MBGlobal.Instance().m_MainFrame.DisConnectLoadingPopup(true, FMINGAME_PACKET_ERROR.DISCONNECT_RECEIVE);
								MBGamePlayManager.Instance().m_SceneGame.ReConnectGameStart();
							}
							else
                            {
								MBGlobal.Instance().ReGameStart = false;
								MBGamePlayManager.Instance().m_bRoomBan = true;
							}
						}
					}
				}
				else if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._012_WAIT_ROOM)
				{
					Scene012WaitRoom scene = MBUtil.GetScene012WaitRoom();
					MBGlobal.Instance().m_MainFrame.SetBackTouch(false);

					if (MBGamePlayManager.Instance().IngameSceneLoading)
                    {
						MBGamePlayManager.Instance().IngameSceneLoading = false;
						Instance().Disconnect();
						Debug.Log("# ChangeGame State - NULL (11)");
						MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NULL);
						MBUtil.RestartGame();
					}
					else
                    {
						if (scene.IsOpenSelectChannel() == false)
						{
							scene.RecvExitRoom();
						}

						scene.EnableMainMenuCameraUI(true);

						MBGlobal.Instance().m_MainFrame.SetBackTouch(false);
						MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupNetworkError(string.Format("{0}(2)", MBText.tcp_error_disconnection));
						popup.m_onBtn0 = () =>
						{
							if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Ready)
							{
								Instance().Disconnect();
								Debug.Log("# ChangeGame State - NULL (15)");
								MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NULL);
								MBUtil.RestartGame();
							}
							else
							{
								scene.TcpConnectInit();
								popup.CloseStart();
							}
						};
						// This call comes after the popup is built, whereas the Connect branch
						// makes it before.
						MBNetworkTcpManager.Instance().SendPassCheckAllEnd();
					}
				}
				break;
			default:
				break;
        }

		// The warning log combines the caller's note with the failure type, the scene and the
		// loading flag.
		string strErrorMessage =
		strExMessage + ", DisconnectType: " + type
		+ "ErrorScene : " + MBSceneManager.Instance().GetCurrentScene().ToString()
		+ "MBGamePlayManager.Instance().IngameSceneLoading : " + MBGamePlayManager.Instance().IngameSceneLoading;
		Debug.LogWarning(strErrorMessage);
	}
	/// <summary>
	/// Can be called from socket threads. Only the first error queued since Update last drained the
	/// dictionary is kept. Any later error, of the same type or another, is dropped, so one link
	/// failure starts one recovery.
	/// </summary>
	void DisconnectProcess(DissconnectType type, string strDevLog = "")
    {
		MBGlobal.Instance().AddScreenlog("disconnectProcess" + type);
		lock (m_dicError)
		{
			if (m_dicError.Count == 0)
			{
				m_dicError.Add(type, strDevLog);
			}
		}
		return;
	}
	/// <summary>
	/// Same as the overload above; the exception itself is not stored.
	/// </summary>
	void DisconnectProcess(Exception ex, DissconnectType type, string strDevLog = "")
	{
		lock (m_dicError)
		{
			if (m_dicError.Count == 0)
			{
				m_dicError.Add(type, strDevLog);
			}
		}
		return;
	}

	/// <summary>
	/// DNS resolution is synchronous and only the first returned address is used. Port 0 means the
	/// configured NETWORK_TCP_PORT: Connection(0) uses that setting, while Connection(9000) uses
	/// 9000. The connect itself completes in CallBackConnect on a socket thread.
	/// </summary>
	public void Connection(int Port = 0)
	{
		try
		{
			IPAddress[] aryIP = System.Net.Dns.GetHostAddresses(MBBuildSetting.NETWORK_TCP_IP);


			if (aryIP != null && aryIP.Length > 0)
            {

				IPEndPoint ipEnd = null;

				if (Port == 0)
                {
					ipEnd = new IPEndPoint(aryIP[0], MBBuildSetting.NETWORK_TCP_PORT);
				}
				else
                {
					ipEnd = new IPEndPoint(aryIP[0], Port);
                }

				Debug.LogWarning("MBBuildSetting.NETWORK_TCP_IP : " + MBBuildSetting.NETWORK_TCP_IP);
				Debug.LogWarning("MBBuildSetting.NETWORK_TCP_PORT : " + MBBuildSetting.NETWORK_TCP_PORT);

				// The old socket is closed before the new one is made, so its pending operations
				// end instead of staying attached to this manager.
				if (socket != null)
				{
					socket.Close();
					socket = null;
				}

				// Created with the resolved address's family, so an IPv6 result gets an IPv6
				// socket. Init runs after the socket is created and before BeginConnect, so
				// nothing buffered from an earlier link survives.
				socket = new Socket(aryIP[0].AddressFamily, SocketType.Stream, ProtocolType.Tcp);
				_ConfigureTcpSocket(socket);
				Init();
				MBGlobal.Instance().SetReconnect(false);

				socket.BeginConnect(ipEnd, new AsyncCallback(CallBackConnect), null);
				MBGlobal.Instance().AddScreenlog("Connect Try2");
			}
			else
            {
				// m_bReConnecting is cleared before the error is queued. Otherwise
				// DisconnectProcessStart would skip this Connect failure as part of a reconnect
				// already running.
				MBGlobal.Instance().m_bReConnecting = false;
				MBGlobal.Instance().AddScreenlog("Connect else");
				Instance().SetServerChangeState(ServerChangeState.ERROR);
				DisconnectProcess(DissconnectType.Connect);
				Scene012WaitRoom waitRoom = MBSceneManager.Instance().GetCurrentSceneState() as Scene012WaitRoom;

				if (waitRoom != null)
				{
					waitRoom.TcpConnectInit();
				}
			}
		}
		catch (SocketException ex)
		{
			// A DNS or socket setup failure takes the same path as an empty address list: ERROR
			// ends any server-change coroutine, and the 012 waiting room resets its connect UI.
			MBGlobal.Instance().m_bReConnecting = false;
			MBGlobal.Instance().AddScreenlog("Connect ex");
			Instance().SetServerChangeState(ServerChangeState.ERROR);
			DisconnectProcess(ex, DissconnectType.Connect, string.Empty);
			Scene012WaitRoom waitRoom = MBSceneManager.Instance().GetCurrentSceneState() as Scene012WaitRoom;

			if (waitRoom != null)
			{
				waitRoom.TcpConnectInit();
			}
		}
	}

	private void CallBackConnect(IAsyncResult ar)
	{
        try
        {
			// EndConnect is not called here. Instead, the socket being writable within 10000
			// microseconds (10 ms) is taken as success.
			if (socket.Poll(10000, SelectMode.SelectWrite))
			{
				// The flag is lowered even on success, so IsConnected and SendByte refuse until
				// something sets it to true. SendWithoutConnectCheck exists to send during this
				// gap.
				Instance().SetConnect(false);
				MBNetworkTCP.InitPacket();

				byte[] buffer = new byte[MBConst.NETWORK_TCP_BUFFER_SIZE];
				// Each receive gets its own new buffer, passed as the state. CallBackReceive hands
				// that array to the queue and posts a fresh one, so queued data is never
				// overwritten.
				socket.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None, new AsyncCallback(CallBackReceive), buffer);

				// The connect command goes out only after the receive loop is posted, so the
				// server's reply has a receive waiting for it.
				MBNetworkTCP.SendCommConnect();
				MBGlobal.Instance().m_bReConnecting = false;
			}
			else
            {
				Scene012WaitRoom waitRoom = MBSceneManager.Instance().GetCurrentSceneState() as Scene012WaitRoom;

				if (waitRoom != null)
				{
					waitRoom.SetTcpConnect(false);
				}

				MBGlobal.Instance().AddScreenlog("CallBackConnect Fail");
				MBGlobal.Instance().m_bReConnecting = false;
				Instance().SetServerChangeState(ServerChangeState.ERROR);
				DisconnectProcess(DissconnectType.Connect);
			}
		}
		catch (ObjectDisposedException)
		{
			// Disconnect closed the socket before the connect completed.
		}
		catch (SocketException ex)
		{
			Scene012WaitRoom waitRoom = MBSceneManager.Instance().GetCurrentSceneState() as Scene012WaitRoom;

			if (waitRoom != null)
			{
				waitRoom.SetTcpConnect(false);
			}

			MBGlobal.Instance().m_bReConnecting = false;
			Instance().SetServerChangeState(ServerChangeState.ERROR);
			DisconnectProcess(ex, DissconnectType.Connect);
		}
	}
	void CallBackSend(IAsyncResult ar)
	{
        try
        {
			// The send is ended on the socket it went out on (passed as the state); a failed send
			// throws here and is handled below, never counted as a ping.
			((Socket)ar.AsyncState).EndSend(ar);

			// SendByteType holds the type from the most recent Send(MB_TCP_MSG_TYPE) call. Send
			// with a body never sets it. A completed send counts as a ping only when that type is
			// PING.
			if (SendByteType == MB_TCP_MSG_TYPE.PING)
			{
				SendPingSuccess();
			}
			SendByteType = MB_TCP_MSG_TYPE.COMM_NULL;
		}
		catch (ObjectDisposedException)
		{
		}
		catch (SocketException ex)
		{
			// A failed connect command is reported as a Connect failure, with the reconnect flag
			// cleared first so the guard in DisconnectProcessStart does not skip it. Any other
			// type counts as a send failure.
			if (SendByteType == MB_TCP_MSG_TYPE.COMM_CONNECT)
			{
				MBGlobal.Instance().m_bReConnecting = false;
				DisconnectProcess(ex, DissconnectType.Connect);
			}
			else
			{
				DisconnectProcess(ex, DissconnectType.Send);
			}
		}
	}
	void CallBackReceive(IAsyncResult ar)
	{
		try
		{
			try
			{
				int nServerDataLength = socket.EndReceive(ar);
				// Nothing received: the connection is closed (or never opened), so no new receive
				// is posted; the drop is handled as a receive failure.
				if (nServerDataLength <= 0)
				{
					DisconnectProcess(DissconnectType.Recv, "connection closed");
					return;
				}

				// The chunk is queued under the lock shared with Update, which later pulls chunks
				// one per frame in arrival order.
				MBTcpRecvData recv = new MBTcpRecvData((byte[])ar.AsyncState, nServerDataLength);
				lock (m_listRecvData)
				{
					m_listRecvData.Add(recv);
				}

				byte[] abc = (byte[])ar.AsyncState;

				ushort Test = BitConverter.ToUInt16(abc, 0);
				MBUtil.ConvertEndian(ref Test);

				// Records in DateTime ticks when the last chunk arrived.
				m_longPrevTime = System.DateTime.Now.Ticks;

				byte[] buffer = new byte[MBConst.NETWORK_TCP_BUFFER_SIZE];
				// Posting the next receive keeps the loop going. The loop ends only through the
				// zero-length or exception paths above. The outer catch ends it with no error
				// queued and no new receive.
				socket.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None, new AsyncCallback(CallBackReceive), buffer);
			}
			catch (ObjectDisposedException)
			{
			}
			catch (SocketException ex)
			{
				// A reset or other failure drops the link as a closed connection does. An aborted
				// receive is this side's own Close.
				if (ex.SocketErrorCode != SocketError.OperationAborted)
				{
					DisconnectProcess(ex, DissconnectType.Recv);
				}
			}
		}

		catch (Exception)
		{
		}
	}
	/// <summary>
	/// Completes an asynchronous disconnect. On success it lowers the flag, ends a direct login as
	/// failed to join, and sets REQUEST_CONNECT so a running ServerChangeProcess goes on to
	/// connect. On failure it sets ERROR, which ends that coroutine.
	/// </summary>
	private void CallBackDisconnect(IAsyncResult ar)
	{
		try 
		{
			Debug.LogError("AsyncState : " + ar.AsyncState);
			Debug.LogError("AsyncWaitHandle : " + ar.AsyncWaitHandle);
			Debug.LogError("CompletedSynchronously : " + ar.CompletedSynchronously);
			Debug.LogError("IsCompleted : " + ar.IsCompleted);

			socket.EndDisconnect(ar);

			m_blnConnected = false;
			MBUtil.LogScreen("CallBack[Disconnect] - Disconnect Success!");


			if (MBGlobal.Instance().IsDirectLogin)
			{
				MBGlobal.Instance().SetDirectLogin(false);
				MBGlobal.Instance().SetDirectConnectState(DirectConnectState.FAIL_JOIN_ROOM);
			}

			//강제 종료 시 채널 선택으로 이동. 서버 리스트 변환 .
			SetServerChangeState(ServerChangeState.REQUEST_CONNECT);
			
			
		}
		catch (SocketException ex)
		{
			Debug.LogError("Dissconnect Fail");
			Instance().SetServerChangeState(ServerChangeState.ERROR);
			m_blnConnected = false;
			MBUtil.LogScreen("CallBack[Disconnect] - Disconnect Fail!\n" + ex.Message);
		}
	}

	/// <summary>
	/// Queues an entire byte array as one chunk whose length is the array length, going through the
	/// same locked list and Update drain as socket data.
	/// </summary>
	private void CallBackReceiveInSingle(MBIAsyncResult ar)
	{
		MBUtil.Log("CallBack[Receive] - Receive Success!");
		byte[] abc = ar.AsyncState as byte[];

		int nServerDataLength = abc.Length;

		MBTcpRecvData recv = new MBTcpRecvData(abc, nServerDataLength);
		lock (m_listRecvData)
		{
			m_listRecvData.Add(recv);
		}
		m_longPrevTime = DateTime.Now.Ticks;			
	}

	/// <summary>
	/// 체크중인 패킷 시간 가져오기
	/// </summary>
	public float GetPassTime(SendTimeCheckType eCheckType)
    {
		// The search runs from the newest entry back, so with duplicates the most recently added
		// timer of that type wins. For example, entries with 1.5 s and then 0.2 s give 0.2. It
		// returns 0 when no entry of that type exists.
		float fResult = 0f;

		for (int i = m_listTimeCheck.Count - 1; i >= 0; --i)
        { 
			SendTimeCheckStruct tc = m_listTimeCheck[i];
			if (tc.eType == eCheckType)
			{
				fResult = tc.m_fPassTime;
				break;
			}
		}
		return fResult;
	}

	/// <summary>
	/// 전체 관찰 그만보기
	/// </summary>
	public void RemoveAllTimeCheck()
    {
		// Removes entries at once. RemoveTimeCheck only marks them for removal on the next tick.
		for (int i = m_listTimeCheck.Count - 1; i >= 0; --i)
        {
			m_listTimeCheck.RemoveAt(i);
        }
    }

	/// <summary>
	/// 관찰 제거
	/// </summary>
	public void RemoveTimeCheck(SendTimeCheckType eCheckType)
    {
		// Marks every entry of the type as ended. They leave the list at the start of the next
		// SendPAssTimeCheck, so the current tick can still see them.
		for (int i = m_listTimeCheck.Count - 1; i >= 0; --i)
        {
			SendTimeCheckStruct tc = m_listTimeCheck[i];
			if (tc.eType == eCheckType)
			{
				tc.m_bEnd = true;
			}
		}
    }

	/// <summary>
	/// 관찰 추가
	/// </summary>
	public void AddTimeCheck(SendTimeCheckType eCheckType)
    {
		// Duplicates are allowed. Each call starts a separate timer at zero with its own delay
		// check.
		SendTimeCheckStruct cc = new SendTimeCheckStruct();
		cc.m_fPassTime = 0f;
		cc.eType = eCheckType;
		cc.m_bEnd = false;
		m_listTimeCheck.Add(cc);
	}

	/// <summary>
	/// 관찰 제거(끝난 것 제거)
	/// </summary>
	void SendPassEndcheck()
    {
		// Walks backwards so that RemoveAt does not shift entries that have not been checked yet.
		for (int i = m_listTimeCheck.Count - 1; i >= 0; --i)
        {
			SendTimeCheckStruct tc = m_listTimeCheck[i];
			if (tc.m_bEnd == true)
				m_listTimeCheck.RemoveAt(i);
		}
	}

	public void SendPassCheckAllEnd()
    {
		// Despite its name, this marks only the first non-null entry and then stops.
		for (int i = 0; i < m_listTimeCheck.Count; ++i)
		{
			SendTimeCheckStruct tc = m_listTimeCheck[i];

			if (tc != null)
			{
				tc.m_bEnd = true;
				break;
			}
		}
	}

	/// <summary>
	///  관찰 명령 끝(특정 패킷 종료)
	/// </summary>
	public void SendPassCheckEnd(SendTimeCheckType eType)
    {
		// Marks only the first entry of the type, counting from the oldest. RemoveTimeCheck marks
		// all of them.
		for (int i = 0; i < m_listTimeCheck.Count; ++i)
        {
			SendTimeCheckStruct tc = m_listTimeCheck[i];
			
			if (eType == tc.eType)
            {
				tc.m_bEnd = true;
				break;
            }
        }
	}

	/// <summary>
	/// 관찰 명령 갱신
	/// </summary>
	void SendPAssTimeCheck()
    {
		// Runs once per frame from Update. Ended entries are purged first. Every remaining entry
		// gains Time.deltaTime (about 0.0167 s per frame at 60 fps), and an entry reaching
		// TCP_DELAY_DISCONNECT_TIME is marked ended, so its delay handling runs once and the entry
		// is purged next frame.
		if (m_listTimeCheck == null || m_listTimeCheck.Count <= 0)
        {
			return;
        }

		SendPassEndcheck();

		for (int i = 0; i < m_listTimeCheck.Count; ++i)
        {
			SendTimeCheckStruct sendClass = m_listTimeCheck[i];
			sendClass.m_fPassTime = sendClass.m_fPassTime + Time.deltaTime;
			// Non-null only while the 012 waiting room is active. Outside it the timeouts below
			// skip their popups but still release the back button.
			Scene012WaitRoom waitRoom = MBUtil.GetScene012WaitRoom();
			switch (sendClass.eType)
            { 
				case SendTimeCheckType.Comm_Connect:
					if(sendClass.m_fPassTime >= MBConst.TCP_DELAY_DISCONNECT_TIME)
                    {
						// With duplicate entries this marks the oldest entry of the type, which
						// may not be the one that timed out.
						SendPassCheckEnd(sendClass.eType);
						if (waitRoom != null)
						{
							// The link is dropped only if it still looks up. The popup's button
							// then retries the connection through the waiting room.
							if (Instance().IsConnected())
                            {
								Instance().Init();
								Instance().Disconnect();
							}

							MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupNetworkError(MBText.http_error_delay);
							popup.m_onBtn0 = () =>
							{
								waitRoom.TcpConnectInit();
								popup.CloseStart();
							};
						}
						MBGlobal.Instance().m_MainFrame.SetBackTouch(false);
					}
					break;
				// Join_Room and Exit_Room time out the same way, both reporting JOINROOM. The
				// popup appears only while the link is still up. Any other timer type just keeps
				// accumulating time.
				case SendTimeCheckType.Join_Room:
					if (sendClass.m_fPassTime >= MBConst.TCP_DELAY_DISCONNECT_TIME)
					{
						SendPassCheckEnd(sendClass.eType);
						if (MBGlobal.Instance().m_MainFrame != null)
						{
							MBGlobal.Instance().m_MainFrame.DisConnectLoadingPopup(false, FMINGAME_PACKET_ERROR.JOINROOM);
						}
						if (waitRoom != null && Instance().IsConnected())
                        {
							if (waitRoom.IsOpenSelectChannel() == false)
							{
								waitRoom.RecvExitRoom();
							}
							MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupNetworkError(MBText.http_error_delay);
							popup.m_onBtn0 = () =>
							{
								waitRoom.TcpConnectInit();
								popup.CloseStart();
							};
						}
						MBGlobal.Instance().m_MainFrame.SetBackTouch(false);										
					}
					break;
				case SendTimeCheckType.Exit_Room:
					if (sendClass.m_fPassTime >= MBConst.TCP_DELAY_DISCONNECT_TIME)
					{
						SendPassCheckEnd(sendClass.eType);
						if (MBGlobal.Instance().m_MainFrame != null)
						{
							MBGlobal.Instance().m_MainFrame.DisConnectLoadingPopup(false, FMINGAME_PACKET_ERROR.JOINROOM);
						}
						if (waitRoom != null && Instance().IsConnected())
						{
							if (waitRoom.IsOpenSelectChannel() == false)
							{
								waitRoom.RecvExitRoom();
							}
							MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupNetworkError(MBText.http_error_delay);
							popup.m_onBtn0 = () =>
							{
								waitRoom.TcpConnectInit();
								popup.CloseStart();
							};
						}
						MBGlobal.Instance().m_MainFrame.SetBackTouch(false);
					}
					break;
			}	
        }
    }

	/// <summary>
	/// The order of steps in each call: age timers, handle at most one queued error, parse at most
	/// one received chunk, then run the ping watchdog. One chunk per frame means a burst of chunks
	/// drains at frame rate.
	/// </summary>
	public void Update()
    {
		if (m_listTimeCheck != null && m_listTimeCheck.Count > 0)
		{
			SendPAssTimeCheck();
		}

		if (m_dicError != null && m_dicError.Count > 0)
        {
			// DisconnectProcess keeps only the first error queued since the last drain. Only that
			// one is handled, and the dictionary is emptied. The lock holds off the callbacks'
			// errors until then, as the full dictionary did.
			lock (m_dicError)
			{
				foreach (KeyValuePair<DissconnectType, string> item in m_dicError)
				{
					DisconnectProcessStart(item.Key, item.Value);
					break;
				}
				m_dicError.Clear();
			}
		}

		// Count is read outside the lock, but index 0 is only touched inside it. Chunks are only
		// added by the callback, so the list cannot empty in between.
		if (m_listRecvData != null && m_listRecvData.Count > 0)
		{
			lock (m_listRecvData)
			{
				// A null chunk is dropped with a log so it cannot block the queue.
				if (m_listRecvData[0] != null)
				{
					if (m_listRecvData[0].m_byteData != null)
					{
						AddReceiveData(m_listRecvData[0].m_byteData, m_listRecvData[0].m_nServerDataLength);
					}
					m_listRecvData.RemoveAt(0);
				}
				else
				{
					Debug.LogError("패킷 에러!!");
					m_listRecvData.RemoveAt(0);
				}
			}
		}

		// The watchdog is armed only after SendPingSuccess stores a non-negative tick value.
		// Disconnect, Init and DisconnectProcessStart switch it off again.
		if (m_longPingSendedTime >= 0)
		{
			// DateTime ticks are 100 ns, so 10,000,000 ticks is one second and
			// NETWORK_TCP_PING_DELAY_MAX is in seconds. With a limit of 5, a ping is re-sent after
			// 50,000,000 ticks without a completed ping send.
			long clientDiff = System.DateTime.Now.Ticks - m_longPingSendedTime;
			bool isErrorPing = false;

			//핑 체크. 응답이 없다면 핑을 다시 보낸다.
            if (clientDiff > (MBConst.NETWORK_TCP_PING_DELAY_MAX * 10000000))
            {
				MBNetworkTCP.SendPing();
				m_longPingSendedTime = System.DateTime.Now.Ticks;
				// Each resend adds one, and the == tests below fire exactly once as the count
				// passes 5 and 10. In this file only Init brings the count back to zero;
				// SendPingSuccess does not.
				m_ReceiveErrorCnt++;
			}

			if (m_ReceiveErrorCnt == 5)
            {
				if (MBGlobal.Instance().m_MainFrame != null)
                {
					//메인 화면 로딩창.
					MBGlobal.Instance().m_MainFrame.DisConnectLoadingPopup(true, FMINGAME_PACKET_ERROR.PINGDELAY);
				}
            }

			if (m_ReceiveErrorCnt == 10)
            {
				isErrorPing = true;
			}

			if(isErrorPing == true)
            {
				// In game, ten missed intervals are handled like a send failure, except that the
				// frame and game scene are null-checked. Scenes other than game and 012 get no
				// action.
				if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._013_GAME)
				{
					if (MBGlobal.Instance().IsDirectLogin)
					{
						Debug.Log("# ChangeGame State - NULL (12)");
						MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NULL);
						MBUtil.RestartGame();
					}
					else
					{
						if (MBGamePlayManager.Instance().e_GameState != MB_GAME_STATE.RESULT)
						{
							if (MBGlobal.Instance().m_MainFrame != null)
							{
								MBGlobal.Instance().m_MainFrame.DisConnectLoadingPopup(true, FMINGAME_PACKET_ERROR.DISCONNECT_SEND);
							}

							if (MBGamePlayManager.Instance().m_SceneGame != null)
							{
								MBGamePlayManager.Instance().m_SceneGame.ReConnectGameStart();
							}
						}
						else
						{
							MBGlobal.Instance().ReGameStart = false;
							MBGamePlayManager.Instance().m_bRoomBan = true;
						}
					}
				}
				else if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._012_WAIT_ROOM)
				{
					m_longPingSendedTime = -100;

					Init();

					// Set after Init, which clears this flag, so the ping drop stays visible to
					// other code.
					m_blnPingDisconnected = true;
					Disconnect();

					if (MBGlobal.Instance().m_MainFrame != null)
					{
						MBGlobal.Instance().m_MainFrame.DisConnectLoadingPopup(false, FMINGAME_PACKET_ERROR.NULL);
					}
					Scene012WaitRoom scene = MBUtil.GetScene012WaitRoom();
						
					if (scene != null)
					{
						if (scene.IsOpenSelectChannel() == false)
						{
							//채널 선택 오픈일때는 방에 안들어간 상태
							scene.RecvExitRoom();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Bytes are appended to the reassembly buffer, then complete packets are cut from its front. A
	/// chunk that is negative or would overflow the remaining space discards all buffered bytes and
	/// queues a Recv failure.
	/// </summary>
	public void AddReceiveData(byte[] objByte, int nServerDataLength)
	{
		int nCapacity = m_TcpByteData.Length;
		if (nServerDataLength < 0 || nServerDataLength > nCapacity - m_nTcpByteDataLength)
		{
			m_nTcpByteDataLength = 0;
			DisconnectProcess(DissconnectType.Recv, "recv buffer full");
			return;
		}

		Array.Copy(objByte, 0x00, m_TcpByteData, m_nTcpByteDataLength, nServerDataLength);
		m_nTcpByteDataLength = m_nTcpByteDataLength + nServerDataLength;

		while (m_nTcpByteDataLength >= MBConst.NETWORK_TCP_HEADER_SIZE)
		{
			// The first two bytes, after ConvertEndian, give the packet's total length including
			// the header, which is how Test2 is used below.
			ushort Test = BitConverter.ToUInt16(m_TcpByteData, 0x00);
			MBUtil.ConvertEndian(ref Test);
			int Test2 = Test;
			// A length below the header size or above the buffer capacity cannot be framed, so
			// everything buffered is dropped and the link is treated as failed.
			if (Test2 < MBConst.NETWORK_TCP_HEADER_SIZE || Test2 > nCapacity)
			{
				m_nTcpByteDataLength = 0;
				DisconnectProcess(DissconnectType.Recv, "invalid packet length");
				return;
			}
			// Example: with 30 bytes buffered and a length of 12, the packet is bytes 0..11, the
			// other 18 bytes move to the front, and the loop reads the next header. With a length
			// of 40, TestLength is -10, so the loop stops and waits for more data.
			int TestLength = m_nTcpByteDataLength - Test2;
			if (TestLength >= 0x00)
			{
				// MBTcpPacket gets the buffer with this packet at its start. The bytes after
				// position Test2 belong to later packets.
				MBTcpPacket packet = new MBTcpPacket(m_TcpByteData);
				MBNetworkTCP.AddRecvPacket(packet);
				byte[] newData = new byte[MBConst.NETWORK_TCP_BUFFER_SIZE * 4];
				// Shifts the whole tail, including unused bytes, to the front through a scratch
				// array, then copies it back, so m_TcpByteData keeps its size.
				Array.Copy(m_TcpByteData, Test2, newData, 0, (MBConst.NETWORK_TCP_BUFFER_SIZE * 4) - Test2);
				Array.Copy(newData, m_TcpByteData, MBConst.NETWORK_TCP_BUFFER_SIZE * 4);
				m_nTcpByteDataLength = TestLength;
			}
			else
			{
				break;
			}
		}
	}

	public void SendPingSuccess()
	{
		// Called from the send callback thread. It re-arms the watchdog with the current time and
		// also stamps MBNetworkTCP's timer.
		Instance().m_longPingSendedTime = DateTime.Now.Ticks;
		MBNetworkTCP.m_longPingTimer = DateTime.Now.Ticks;
	}

	/// <summary>
	/// Send the specified bytes.
	/// </summary>
	public void SendByte(byte[] byte_send, int nLength)
	{		
		// Null or empty input counts as a send failure only in the game scene. In any other scene
		// the call does nothing.
		if (byte_send == null || nLength <= 0x00)
		{
			if(MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._013_GAME)
            {
				MBGlobal.Instance().AddScreenlog("byte Null");
				DisconnectProcess(DissconnectType.Send);
				SendByteType = MB_TCP_MSG_TYPE.COMM_NULL;
				return;
			}
		}
		else if (IsConnected())
		{
			try
			{
				// The socket is passed as the state so CallBackSend ends the send on this socket,
				// even if the field is later replaced by a new connection.
				socket.BeginSend(byte_send, 0x00, nLength, SocketFlags.None, new AsyncCallback(CallBackSend), socket);
			}
			catch (SocketException ex)
			{
				switch (ex.SocketErrorCode)
				{
						case	SocketError.ConnectionAborted:
						case	SocketError.ConnectionReset:
						default:
							break;
 				}
				// A send that fails at once clears the pending type so no later completion is
				// mistaken for this one, then queues a send failure.
				SendByteType = MB_TCP_MSG_TYPE.COMM_NULL;
				DisconnectProcess(ex, DissconnectType.Send);
			}
		}
		else
        {
			// In the competition scene a lost link also resets and closes the connection and shows
			// a popup. That popup restarts the game only after a room was joined.
			if (MBGlobal.Instance().IsCompetition && MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._030_COMPETITION)
			{
				Scene030Competition scene = MBSceneManager.Instance().GetCurrentSceneState() as Scene030Competition;

				if (scene != null)
				{
					MBGlobal.Instance().CompetitonConnectCnt = 1;
					Instance().Init();
					Instance().Disconnect();

					string strMessage = MBText.popup_error_network_lost_matching;
					MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk("타이틀", strMessage, true);

					if (MBGlobal.Instance().IsCompetitionJoinRoom)
					{
						popup.m_onBtn0 = () =>
						{
							MBUtil.RestartGame();
						};
					}

					scene.SetTcpConnectView(false);
				}
			}
			Debug.LogError("SendByte");
			// Queued as a Connect failure, so DisconnectProcessStart skips it while a reconnect is
			// already running.
			DisconnectProcess(DissconnectType.Connect, "send");
			SendByteType = MB_TCP_MSG_TYPE.COMM_NULL;
		}
	}
	
	public void Send(MB_TCP_MSG_TYPE e_Type)
	{
		Debug.Log(MBDebug.TEXT_COLOR.GREEN, "@@@@@@@@@@@@@@@ Send 1 : " + e_Type + " :: " + Time.realtimeSinceStartup);

		MBTcpPacket packet = new MBTcpPacket(e_Type);
		byte[] sendByte = packet.ToByte();

		if (e_Type != MB_TCP_MSG_TYPE.COMM_PING)
        {
			packet.Print("SEND");
		}
		// Stored before the send so CallBackSend can tell whether the completed send was a ping or
		// the connect command.
		SendByteType = e_Type;
		SendByte(sendByte, sendByte.Length);

		sendByte = null;
		packet = null;
	}
	
	/// <summary>
	/// 서버에 연결 시도할때 connect 체크를 확인하지 않고 바로 패킷을 보낸다.
	/// </summary>
	public void SendWithoutConnectCheck(MB_TCP_MSG_TYPE e_Type, byte[] byte_ObjBody)
	{
		// Skips IsConnected, which refuses while m_blnConnected is still false during the
		// handshake. Because SendByteType is not set here, a failure that happens at once is
		// classified by e_Type instead.
		Debug.Log(MBDebug.TEXT_COLOR.GREEN, "@@@@@@@@@@@@@@@ SendWithoutConnectCheck : " + e_Type);

		MBTcpPacket packet = new MBTcpPacket(e_Type, byte_ObjBody);
		byte[] sendByte = packet.ToByte();
		if (e_Type != MB_TCP_MSG_TYPE.COMM_PING)
		{
			packet.Print("SEND");
		}

		try
		{
			socket.BeginSend(sendByte, 0x00, sendByte.Length, SocketFlags.None, new AsyncCallback(CallBackSend), socket);
		}
		catch (SocketException ex)
		{
			switch (ex.SocketErrorCode)
			{
				case	SocketError.ConnectionAborted:
				case	SocketError.ConnectionReset:
				default:
					break;
			}
			if (e_Type == MB_TCP_MSG_TYPE.COMM_CONNECT)
			{
				MBGlobal.Instance().m_bReConnecting = false;
				DisconnectProcess(ex, DissconnectType.Connect);
			}
			else
			{
				DisconnectProcess(ex, DissconnectType.Send);
			}
		}

		sendByte = null;
		packet = null;
	}

	public void Send(MB_TCP_MSG_TYPE e_Type, byte[] byte_ObjBody)
	{
		Debug.Log(MBDebug.TEXT_COLOR.GREEN, "@@@@@@@@@@@@@@@ Send 2 : " + e_Type + " :: " + Time.realtimeSinceStartup);

		MBTcpPacket packet = new MBTcpPacket(e_Type, byte_ObjBody);
		byte[] sendByte = packet.ToByte();
		if (e_Type != MB_TCP_MSG_TYPE.COMM_PING)
		{
			packet.Print("SEND");
		}

		SendByte(sendByte, sendByte.Length);

		sendByte = null;
		packet = null;
	}

	/// <summary>
	/// The body comes from actionList.GetData. In debug mode each action is popped and written to
	/// the action log file, and any actions left are then popped, so the list is always empty when
	/// this returns.
	/// </summary>
	public void Send(MB_TCP_MSG_TYPE e_Type, MBActionList actionList, bool blnPrint = true)
	{		
		MBTcpPacket packet = new MBTcpPacket(e_Type, actionList.GetData());
		byte[] sendByte = packet.ToByte();
		if (e_Type != MB_TCP_MSG_TYPE.COMM_PING && blnPrint)
		{
			packet.Print("SEND");
		}

		SendByte(sendByte, sendByte.Length);

		if (MBBuildSetting.IS_DEBUG_MODE && blnPrint)
		{
			if (actionList.GetActionCount() == 0)
			{
				Debug.Log(MBDebug.TEXT_COLOR.GREEN, "@@@@@@@@@@@@@@@ Send 3 : " + e_Type);
			}
			else
			{
				while (actionList.GetActionCount() > 0)
				{
					MBAction action = actionList.PopAction();

					if (action != null)
					{
						Debug.LogWarning("@@@@@@@@@@@@@@@ Send 3 : " + e_Type + " : ActionType : " + action.e_Type + " :: " + Time.realtimeSinceStartup);
						string strSendMessage = string.Format(
							"@@@@@@@@@@@@@@@ Send 3 : " + e_Type + " : ActionType : " + action.e_Type + " :: " + Time.realtimeSinceStartup);

						MBLogFileManager.Instance().SetAddFileList("ActionList", strSendMessage);
					}
				}
			}
		}
		// Empties whatever the debug branch did not pop.
		while (actionList.GetActionCount() > 0)
		{
			MBAction action = actionList.PopAction();
		}
		Debug.Log(MBDebug.TEXT_COLOR.GREEN, "@@@@@@@@@@@@@@@ Send End");

		sendByte = null;
		packet = null;
	}

	public void Disconnect()
	{
		FMMatchingInfo.Instance().InitUserInfo();
		Debug.LogError("Disconnect");

		// Shutdown runs only while the link counts as up. A socket still in the handshake, or
		// whose link is down, is closed too, so its pending receive ends and no late packet of it
		// is read. The packet state, connected flag and ping watchdog are always reset. Matching
		// user info is cleared on every call.
		if (IsConnected())
		{
			socket.Shutdown(SocketShutdown.Both);
			socket.Close();
			
			if (MBGlobal.Instance().IsDirectLogin)
			{
				MBGlobal.Instance().SetDirectLogin(false);
				MBGlobal.Instance().SetDirectConnectState(DirectConnectState.FAIL_JOIN_ROOM);
			}

			//강제 종료 시 채널 선택으로 이동. 서버 리스트 변환 .
			SetServerChangeState(ServerChangeState.REQUEST_CONNECT);
		}
		else if (socket != null)
		{
			socket.Close();
		}

		// Runs on every call, even when no socket exists, so a later Connection starts from empty
		// packet state with the watchdog off.
		MBNetworkTCP.InitPacket();
		m_blnConnected = false;
		m_longPingSendedTime = -100;
	}

	/// <summary>
	/// Stores the new host and port, then starts ServerChangeProcess on the main frame. If the link
	/// is up the process first disconnects; otherwise it connects at once.
	/// </summary>
	public void StartServerChangeHttpToTcp(string strServerIP, int nPort, Action completeAction)
	{
		if(IsConnected())
        {


			MBBuildSetting.NETWORK_TCP_IP = strServerIP;
			MBBuildSetting.NETWORK_TCP_PORT = nPort;
			m_emServerChangeState = ServerChangeState.REQUEST_DISCONNECT;
			MBGlobal.Instance().m_MainFrame.StartCoroutine(ServerChangeProcess(completeAction));
		}
        else
        {
			if (MBGlobal.Instance().m_MainFrame == null)
				return;

			MBBuildSetting.NETWORK_TCP_IP = strServerIP;
			MBBuildSetting.NETWORK_TCP_PORT = nPort;
			m_emServerChangeState = ServerChangeState.REQUEST_CONNECT;
			MBGlobal.Instance().m_MainFrame.StartCoroutine(ServerChangeProcess(completeAction));
		}

	}

	public void StartServerChangeProcess(string strServerIP, int nPort, Action completeAction)
    {
		if (MBGlobal.Instance().m_MainFrame == null)
			return;

		MBBuildSetting.NETWORK_TCP_IP = strServerIP;
		MBBuildSetting.NETWORK_TCP_PORT = nPort;
		// As in StartServerChangeHttpToTcp: Disconnect() moves on from REQUEST_DISCONNECT only
		// when the link was up, so without one the change starts at REQUEST_CONNECT.
		m_emServerChangeState = IsConnected() ? ServerChangeState.REQUEST_DISCONNECT : ServerChangeState.REQUEST_CONNECT;
		MBGlobal.Instance().m_MainFrame.StartCoroutine(ServerChangeProcess(completeAction));
	}


	/// <summary>
	/// Evaluated once per frame. REQUEST states do their work and move to the matching WAITING
	/// state. WAITING states and NULL just loop until other code moves the state on: Disconnect
	/// sets REQUEST_CONNECT, and the connect paths set ERROR. COMPLETE_CONNECT runs the callback
	/// and ends, while ERROR ends without it.
	/// </summary>
	IEnumerator ServerChangeProcess(Action completeAction)
	{
		while (true)
		{
			switch (m_emServerChangeState)
			{
				case ServerChangeState.REQUEST_DISCONNECT:
					{
						m_emServerChangeState = ServerChangeState.WAITING_DISCONNECT;
						// Init runs before Disconnect here. Disconnect then sets REQUEST_CONNECT
						// when the link was up, so the next frame connects to the new address.
						Instance().Init();
						Instance().Disconnect();
					}
					break;
				case ServerChangeState.WAITING_DISCONNECT:
					break;
				case ServerChangeState.REQUEST_CONNECT:
					{
						m_emServerChangeState = ServerChangeState.WAITING_CONNECT;

						MBGamePlayManager.Instance().str_UserName = MBUserInfo.Instance.strNickname;

						// The nickname's UTF-8 bytes are cut to NETWORK_UERNAME_LENGTH, and the
						// extra last byte stays zero. GetString reads the whole buffer, so
						// trailing zero characters stay in the name. For example, with a length of
						// 20 and a 5-byte name, 16 NUL characters follow the 5 name characters.
						byte[] userNameByte = Encoding.UTF8.GetBytes(MBGamePlayManager.Instance().str_UserName);
						byte[] userNameBuffer = new byte[MBConst.NETWORK_UERNAME_LENGTH + 1];

						for (int i = 0; i < MBConst.NETWORK_UERNAME_LENGTH; i++)
						{
							userNameBuffer[i] = 0x00;
						}

						int maxLength = Math.Min(userNameByte.Length, MBConst.NETWORK_UERNAME_LENGTH);
						for (int i = 0; i < maxLength; i++)
						{
							userNameBuffer[i] = userNameByte[i];
						}
						MBGamePlayManager.Instance().str_UserName = Encoding.UTF8.GetString(userNameBuffer);
						Instance().Connection(0);
					}
					break;
				case ServerChangeState.WAITING_CONNECT:
					break;
				case ServerChangeState.COMPLETE_CONNECT:
					{
						if (completeAction != null)
						{
							completeAction.Invoke();
						}
					}
					yield break;
				case ServerChangeState.ERROR:
					yield break;
			}
			yield return null;
		}
	}

	void _ConfigureTcpSocket(Socket tcpSocket)
	{
		if (tcpSocket == null)
		{
			Debug.LogError("MBNetworkTcpManager::_ConfigureTcpSocket(), null == tcpSocket");
			return;
		}

		// With linger on and a 10-second timeout, Close waits up to 10 seconds for queued outgoing
		// data to be sent before the connection is torn down.
		tcpSocket.LingerState = new LingerOption(true, 10);
	}
}
