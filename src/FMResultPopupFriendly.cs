/*
 * Shows the end-of-match result popup for a friendly game and handles leaving it. SetData reads
 * one FMResultFriendly record and uses it to choose the win or lose view, play the matching sound,
 * and fill the money and tax labels. It also stores whether the room server kicked the player and
 * whether the game ended by exit, then fills the event area through SetRewardEvent. Init hides
 * both views and both sale-tax markers, so on a reused popup it has to run before SetData. The end
 * button first checks the asset bundle version over HTTP, and only a matching version leads to
 * OutProcess, which uses the two stored flags and the TCP connection state to pick the next scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class FMResultPopupFriendly : MonoBehaviour
{
    /// <summary>
    /// Parent of the win view; SetData shows it only when m_nWin is 1.
    /// </summary>
    public GameObject m_objWinParent;
    public UILabel m_labelWinPriceText;

    /// <summary>
    /// Marker in the win view, shown only when the sale tax is above zero; Init hides it again.
    /// </summary>
    public GameObject m_objWinTaxFriend;
    public UILabel m_labelWinTax;
    public GameObject m_objLoseParent;
    public UILabel m_labelLosePriceText;
    /// <summary>
    /// Lose-view counterpart of m_objWinTaxFriend, shown only when the sale tax is above zero.
    /// </summary>
    public GameObject m_objLoseTaxFriendFriend;
    public UILabel m_labelLoseTax;
    /// <summary>
    /// SetData fills this with the result reward text on every call, win or lose.
    /// </summary>
    public UILabel EmptyDesc;

    /// <summary>
    /// Row holding the win tax; SetData hides it when the final tax is 0 and the total money is not
    /// positive, and nothing in this class shows it again.
    /// </summary>
    public GameObject m_objWinTaxParent;
    public GameObject m_objLoseTaxParent;

    /// <summary>
    /// Set from m_callByExit in SetData; OutProcess reads it to choose between returning to the
    /// wait room over the open connection and disconnecting first.
    /// </summary>
    public bool bGameBankExit = false;
    /// <summary>
    /// Set from m_nRoomserverKick; when true, OutProcess resets network and game state and goes to
    /// the main menu instead of a wait room.
    /// </summary>
    private bool m_bRoomServerKick = false;

    /// <summary>
    /// SetRewardEvent hides this event area when the local user has no event balls and the gameplay
    /// event is not running.
    /// </summary>
    [Header("Event")]
    public GameObject m_objRewardEvent;

    /// <summary>
    /// Holds the drop-event icon and its counter; shown only when the local user's EventBallCnt is
    /// above zero and a drop URL exists.
    /// </summary>
    public GameObject m_objDropEventParent;
    public UITexture m_dropEventTexture;
    /// <summary>
    /// Button icon for the result-screen gameplay event; it is hidden first and shown only after an
    /// image download for a "result" entry starts.
    /// </summary>
    public GameObject m_objOptionKeyEvent;
    public UISprite m_sprEventBg;
    public UILabel m_labelEventCnt;
    /// <summary>
    /// Hides both result views and both sale-tax markers, skipping any reference left unassigned;
    /// the tax rows hidden by SetData are not touched here.
    /// </summary>
    public void Init()
    {
        if (m_objWinParent != null)
        {
            m_objWinParent.SetActive(false);
        }

        if (m_objLoseParent != null)
        {
            m_objLoseParent.SetActive(false);
        }

        if (m_objWinTaxFriend != null)
        {
            m_objWinTaxFriend.SetActive(false);
        }

        if (m_objLoseTaxFriendFriend != null)
        {
            m_objLoseTaxFriendFriend.SetActive(false);
        }
    }

    public void SetData(MBGamePlayManager.FMResultFriendly rankData)
    {
        EmptyDesc.text = MBText.text_riendly_ingame_result_reward;
        // Only the value 1 counts as a kick; any other value leaves the normal exit path in place.
        m_bRoomServerKick = rankData.m_nRoomserverKick == 1 ? true : false;
        // Any value other than 1 falls through to the lose branch.
        if (rankData.m_nWin == 1)
        {
            MBSoundManager.Instance().PlayOneShot("BGM_result_win", 1.0f);

            if (m_objWinParent != null)
            {
                m_objWinParent.SetActive(true);
            }

            // Positive totals get an explicit plus sign; zero and negative totals are shown as the
            // formatter returns them.
            if (rankData.m_dTotalMoney > 0)
            {
                if (m_labelWinPriceText != null)
                {
                    MBUtil.SetTextMultiLabel(m_labelWinPriceText, "+" + MBUtil.GetMoneyStringTwoLayer(rankData.m_dTotalMoney, false));
                }
            }
            else
            {
                if (m_labelWinPriceText != null)
                {
                    MBUtil.SetTextMultiLabel(m_labelWinPriceText, MBUtil.GetMoneyStringTwoLayer(rankData.m_dTotalMoney, false));
                }
            }

            if (rankData.m_nSaleTax > 0)
            {
                if (m_objWinTaxFriend != null)
                {
                    m_objWinTaxFriend.SetActive(true);
                }
            }
            // m_nFinalTax is in hundredths of a percent: 350 divided by 100 gives 3.5, which N2
            // formats as 3.50 followed by the percent sign.
            int finalTax = rankData.m_nFinalTax;

            string resultTaxNum = string.Format("{0:N2}{1}", finalTax / 100d, "%");
            // A zero tax splits on the money: with no gain the tax row is hidden, and with a gain
            // the label shows the exemption text instead of a zero percentage.
            if (finalTax == 0)
            {
                if (rankData.m_dTotalMoney <= 0)
                {
                    if (m_objWinTaxParent != null)
                    {
                        m_objWinTaxParent.SetActive(false);
                    }
                }
                else
                {
                    resultTaxNum = MBText.result_tax_exemption;
                }
            }

            // The label is written even when its row was hidden, so it always holds the latest
            // value.
            if (m_labelWinTax != null)
            {
                m_labelWinTax.text = resultTaxNum;
            }
        }
        else
        {
            // Mirrors the win branch using the lose-side objects.
            MBSoundManager.Instance().PlayOneShot("BGM_result_lose", 1.0f);

            if (m_objLoseParent != null)
            {
                m_objLoseParent.SetActive(true);
            }

            if (rankData.m_dTotalMoney > 0)
            {
                if (m_labelLosePriceText != null)
                {
                    MBUtil.SetTextMultiLabel(m_labelLosePriceText, "+" + MBUtil.GetMoneyStringTwoLayer(rankData.m_dTotalMoney, false));
                }
            }
            else
            {
                if (m_labelLosePriceText != null)
                {
                    MBUtil.SetTextMultiLabel(m_labelLosePriceText, MBUtil.GetMoneyStringTwoLayer(rankData.m_dTotalMoney, false));
                }
            }

            if (rankData.m_nSaleTax > 0)
            {
                if (m_objLoseTaxFriendFriend != null)
                {
                    m_objLoseTaxFriendFriend.SetActive(true);
                }
            }

            // Same hundredths-of-a-percent rule as the win branch, e.g. 1000 shows as 10.00%.
            int finalTax = rankData.m_nFinalTax;

            string resultTaxNum = string.Format("{0:N2}{1}", finalTax / 100d, "%");
            if (finalTax == 0)
            {
                if (rankData.m_dTotalMoney <= 0)
                {
                    if (m_objLoseTaxParent != null)
                    {
                        m_objLoseTaxParent.SetActive(false);
                    }
                }
                else
                {
                    resultTaxNum = MBText.result_tax_exemption;
                }
            }

            if (m_labelLoseTax != null)
            {
                m_labelLoseTax.text = resultTaxNum;
            }
        }

        // Only 1 counts as an exit call.
        bGameBankExit = rankData.m_callByExit == 1 ? true : false;
        // The event area depends on the local user rather than on rankData, so it runs after both
        // branches.
        SetRewardEvent();
    }

    /// <summary>
    /// Requests the server version through a coroutine, so the answer arrives later in onDone. A
    /// differing asset bundle version shows a one-button popup whose button restarts the game, and
    /// an equal one continues with OutProcess. A failed response does nothing, so the popup stays
    /// open.
    /// </summary>
    void CheckAssetVersion()
    {
        MBNetworkHTTP.VersionResponse responseResult = new MBNetworkHTTP.VersionResponse();
        // The callback reads the version from the same response object it is attached to.
        responseResult.onDone = delegate (NetResponse result)
        {
            if (responseResult.isSuccess())
            {
                if (Scene002Title.m_nAssetBundleVersion != responseResult.m_nAssetBundleVersion)
                {
                    var basicpopup = MBUIStateManager.Instance.PushPopupBasic1Btn(MBText.http_http_error_title,
                            MBText.popup_bundleasset_update_text,
                            "확인",
                            UI_BTN.Type_0,
                            (int)UI_EVENT_SOUND.BTN_CANCEL,
                            false);
                    basicpopup.m_onBtn0 = delegate ()
                    {
                        MBUtil.RestartGame();
                    };
                }
                else
                {
                    OutProcess();
                }
            }
        };

        // The request runs on the main frame's coroutine host rather than on this component, so
        // disabling this popup does not stop it.
        MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncAppVersionCheck(responseResult));
    }

    /// <summary>
    /// A room-server kick takes priority: the TCP session is closed and reset, the game state is
    /// cleared and the main menu is loaded. Otherwise in-game data is reset, and the connection
    /// state and bGameBankExit choose between asking the server for the wait room and opening it
    /// locally as owner.
    /// </summary>
    void OutProcess()
    {

        if (m_bRoomServerKick == true)
        {
            MBNetworkTcpManager.Instance().Disconnect(); // 서버와의 접속을 종료한다. 
            MBNetworkTcpManager.Instance().Init();  // 서버 임시 데이터를 초기화 한다. 
            MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NULL, MB_GAME_ACTION.NONE); // 게임 정보 초기화 
            MBSceneManager.Instance().ChangeScene(MB_SCENE._010_MAIN_MENU);
            return;
        }

        // Runs before the connection check, so each remaining path starts with cleared in-game
        // data.
        MBGamePlayManager.Instance().InitGamePlayManger(); // 인게임 정보 초기화 후 

        //만약 tcp 에 접속중이라면
        if (MBNetworkTcpManager.Instance().IsConnected() == true)
        {
            // While connected, only normal matches are handled; any other match type leaves the
            // scene unchanged here.
            if (FMMatchingInfo.Instance().m_eMatchType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Normal)
            {
                //만약 일반게임인경우
                if (bGameBankExit == false)
                {
                    // The connection stays open and the server is asked to return the player to
                    // the wait room.
                    MBNetworkTCP.SendReWaitRoom();
                }
                else
                {
                    // After an exit, the connection is closed and reset before the player opens
                    // the wait room as owner.
                    MBNetworkTcpManager.Instance().Disconnect();
                    MBNetworkTcpManager.Instance().Init();
                    FMMatchingInfo.Instance().m_eWaitUserType = Scene040WaitRoom.FM_WAIT_USER_TYPE.Owner;
                    MBSceneManager.Instance().ChangeScene(MB_SCENE._040_WAIT_ROOM);
                }
            }
        }
        else
        {   //만약 tcp 접속중이 아니라면
            // Without a connection, the player opens the wait room as owner.
            FMMatchingInfo.Instance().m_eWaitUserType = Scene040WaitRoom.FM_WAIT_USER_TYPE.Owner;
            MBSceneManager.Instance().ChangeScene(MB_SCENE._040_WAIT_ROOM);
        }

        // The kick path has already returned, so only non-kick exits schedule the top bar restore.
        if (MBTopInfomation.Instance != null)
        {
            // The top menu the game hid comes back 1 s later, once the scene change has started.
            MBGlobal.Instance().DelayFunc(1.0f, () =>
            {
                MBTopInfomation.Instance.SetType(MBTopInfomation.eType.kDefault, false);
                MBTopInfomation.Instance.m_isOpenPackBuildingPopup = false;
            });
        }
    }

    /// <summary>
    /// Leaving waits for the version check instead of happening here.
    /// </summary>
    public void OnclickedEnd()
    {
        CheckAssetVersion();
    }

    /// <summary>
    /// Fills two event parts from the local user: the gameplay event button while the event period
    /// is on, and the drop-event icon with a count when EventBallCnt is above zero. The whole area
    /// is hidden only when neither holds.
    /// </summary>
    void SetRewardEvent()
    {
        eKaKaoEventType reawrdEventURL = eKaKaoEventType.event_gameplay_icon_friend;
        MBChessMan user = MBChessManManager.Instance().GetLocalUser();
        
        // Zero balls with the event on still shows the area, and one ball with the event off shows
        // it too.
        if (user.EventBallCnt == 0 && !MBUtil.IsKaKaoEventTimeForEvent(reawrdEventURL))
        {
            //이벤 OFF 일떄
            if (m_objRewardEvent != null)
            {
                m_objRewardEvent.SetActive(false);
            }
            return;
        }

            if (m_sprEventBg != null)
            {
                m_sprEventBg.gameObject.SetActive(true);
            }

            if (m_objOptionKeyEvent != null)
            {
                // Hidden first so that it appears only once a matching entry with a usable URL
                // starts its download.
                m_objOptionKeyEvent.SetActive(false);
                if (MBUtil.IsKaKaoEventTimeForEvent(reawrdEventURL))
                {
                    if (m_objRewardEvent != null)
                    {
                        m_objRewardEvent.SetActive(true);
                    }
                    
                    List<KakaoOptionParamGameplay> param = MBUtil.GetKakaoGamePlayEvent(reawrdEventURL);
                    if (param != null)
                    {
                        for (int i = 0; i < param.Count; ++i)
                        {
                            // Only the first entry keyed "result" is used; the loop breaks after
                            // it.
                            if (param[i].m_strKey == "result")
                            {
                                string webURL = param[i].m_strUrl;
                                UITexture buttonIcon = m_objOptionKeyEvent.GetComponent<UITexture>();

                                // The size is fixed at 146 by 146 before the download starts.
                                buttonIcon.width = 146;
                                buttonIcon.height = 146;
                                // The bare scheme marks an entry with no address; the button then
                                // stays hidden and only a log line is written.
                                if (webURL != "http://")
                                {
                                    MBGlobal.Instance().m_MainFrame.StartCoroutine(MBUtil.co_ImageDownLoad(buttonIcon, webURL));
                                    m_objOptionKeyEvent.SetActive(true);
                                }
                                else
                                {
                                    global::Debug.Log1("Url Null");
                                }
                                break;
                            }
                        }
                    }
                }
            }

        if (user.EventBallCnt > 0)
        {
            // A null drop URL ends the method with the drop parent hidden, leaving the gameplay
            // event part as set above.
            string dropURL = FMDropEvent.Instance().GetdropUrl();
            if (dropURL == null)
            {
                m_objDropEventParent.SetActive(false);
                return;
            }

            if (m_objRewardEvent != null)
            {
                m_objRewardEvent.SetActive(true);
            }
            if (m_objDropEventParent != null)
            {
                m_objDropEventParent.SetActive(true);
            }
            MBGlobal.Instance().m_MainFrame.StartCoroutine(MBUtil.co_ImageDownLoad(m_dropEventTexture, dropURL));
            m_objDropEventParent.SetActive(true);
            if (m_dropEventTexture != null)
            {
                m_dropEventTexture.gameObject.SetActive(true);
                // Fixed 130 by 130 size; a depth of 100 draws the icon above widgets of lower
                // depth in the same panel.
                m_dropEventTexture.width = 130;
                m_dropEventTexture.height = 130;
                m_dropEventTexture.depth = 100;
            }
            if (m_labelEventCnt != null)
            {
                m_labelEventCnt.gameObject.SetActive(true);
                // The ball count fills the format placeholder, e.g. 3 balls put 3 into the text.
                m_labelEventCnt.text = string.Format(MBText.text_event_count, user.EventBallCnt);
            }
        }
        else
        {
            // With no balls, only the drop parent is hidden, and the gameplay event button keeps
            // the state set above.
            if(m_objDropEventParent != null)
            {
                m_objDropEventParent.gameObject.SetActive(false);
            }  
        }
    }

}
