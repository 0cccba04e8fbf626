/*
 * Builds and runs the match result popup for the local player. Init hides the win and lose panels,
 * the event markers and the bonus animators; StartInitData then fills them from the local player's
 * result data and plays the result music. It also starts the CheckEvents coroutine on the main
 * frame's runner. CheckEvents refreshes user info and then either shows a level-up popup or
 * unlocks touch at once. Leaving for the competition scene runs through a background tap, an asset
 * bundle version check and the bResultTouchPossible gate, so the scene can't change before that
 * flag is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class FMComResultPopup : MonoBehaviour
{
    public GameObject objRoot;
    public GameObject objWin;
    public GameObject objLose;

    public UILabel labelWinPoint;
    public UILabel labelAddWinPoint;
    public UILabel labelExp;
    public UILabel labelPercentBonusExp;

    public UILabel labelTrophyTitle;
    public UILabel labelTrophy;
    public UILabel labelBonusTrophy;

    public GameObject objExpEvent;
    public GameObject objTrophyEvent;

    public GameObject objMax;

    //winpoint icon상승,하락
    public UISprite iconUp;

    public GameObject objTrophyMax;

    /// <summary>
    /// Both bonus animators stay disabled from Init until their delayed start enables them, so they
    /// never play when there is no bonus.
    /// </summary>
    public Animator m_animBonusExp;
    public Animator m_animBonusTrophy;
    
    private Popup_UserLevelUp levelupPop;
    private float m_fBonusExpActionTime;
    private float m_fBonusTrophyActionTime;
    /// <summary>
    /// Common first delay for both bonus icon animations. Each animation then waits a further 30%
    /// of its action time.
    /// </summary>
    private float m_fStartActionDelay = 0.2f;
    private bool isLevelupPop = false;
    /// <summary>
    /// Set true in only two places: by CheckEvents when there is no level-up, or by OnclckedOk when
    /// the level-up popup reports back. GoCompetitionScene does nothing until then.
    /// </summary>
    private bool bResultTouchPossible = false; //터치 활성화.
    
    /// <summary>
    /// Cached by StartInitData. CheckMaxTrophy reads the result data through it, so it must run
    /// after that assignment.
    /// </summary>
    private MBChessMan m_chessman = null;

    [Header("Event")]
    public GameObject m_objRewardEvent;
    public GameObject m_objDropEventParent;
    public UITexture m_dropEventTexture;
    public GameObject m_objOptionKeyEvent;
    public UILabel m_labelEventCnt;

    /// <summary>
    /// Resets the popup to a hidden state before StartInitData turns on only the parts that apply.
    /// </summary>
    public void Init()
    {
        if (objWin != null)
        {
            objWin.SetActive(false);
        }

        if (objLose != null)
        {
            objLose.SetActive(false);
        }
        
        if (objExpEvent != null)
        {
            objExpEvent.SetActive(false);
        }

        if (objTrophyEvent != null)
        {
            objTrophyEvent.SetActive(false);
        }

        if( m_animBonusExp != null )
        {
            m_animBonusExp.enabled = false;
        }

        if( m_animBonusTrophy != null )
        {
            m_animBonusTrophy.enabled = false;
        }
    }

    public void StartInitData()
    {
        m_chessman = MBChessManManager.Instance().GetLocalUser();
        MBChessMan.ComResultData data = m_chessman.GetComResultData();
        // With no result data the popup stays in the state Init left it in, and no music, state
        // change or events follow.
        if(data == null)
        {
            return;
        }
        
        // Rank 0 is treated as a win, and every other rank as a loss.
        if (data.nRank == 0)
        {
            if (objWin != null)
            {
                objWin.SetActive(true);
            }
        }
        else
        {
            if (objLose != null)
            {
                objLose.SetActive(true);
            }
        }
        
        // At or above the maximum level, the max marker replaces the exp label. The exp animation,
        // the exp text and the level-up check are all skipped.
        bool isExceedLvLimit = MBUserInfo.Instance.nLevel.Val >= MBMainFrame.s_nUserMaxLevel;
        if (null != objMax)
        {
            objMax.SetActive(isExceedLvLimit);
        }

        if (null != labelExp)
        {
            labelExp.gameObject.SetActive(!isExceedLvLimit);
        }
            

        // With 1.5 s and the 0.2 s start delay, each bonus icon starts after 0.2 + 1.5 × 0.3 =
        // 0.65 s.
        m_fBonusTrophyActionTime = 1.5f;
        m_fBonusExpActionTime = 1.5f;

        if (!isExceedLvLimit)
        {
            StartBonusExpAnimation(data.nBonusExp);
        }
        StartBonusTrophyAnimation(data.nBonusTrophy);

        if (labelWinPoint != null)
        {
            string strWinPoint = string.Format( "총{0}점", data.nWinPoint);
            labelWinPoint.text = strWinPoint;
        }

        if (labelAddWinPoint != null)
        {
            // The sign picks the arrow and the label shows the size. For example, -15 gives
            // "icon_down" and the text "15)".
            if(data.nAddWinPoint < 0 )
            {
                iconUp.spriteName = "icon_down";
            }
            else
            {
                iconUp.spriteName = "icon_up";
            }

            labelAddWinPoint.text = string.Format( "{0})", Mathf.Abs(data.nAddWinPoint));
        }

        // The shown exp includes the bonus. For example, 200 earned plus 30 bonus shows 230.
        int nGetExp = data.nAddExp + data.nBonusExp;

        if (!isExceedLvLimit)
        {
            // The zero check guards the percentage division below. With no earned exp, both labels
            // show zero.
            if (data.nAddExp != 0)
            {
                if (labelExp != null)
                {
                    labelExp.text = nGetExp.ToString();
                }

                if (data.nBonusExp > 0)
                {
                    // Integer percentage of the bonus over the base exp, truncated. For example,
                    // 30 × 100 / 200 = 15 gives "15%".
                    int bounsPercent = data.nBonusExp * 100 / data.nAddExp;
                    string strExp = string.Format("{0}%", bounsPercent.ToString());
                    labelPercentBonusExp.text = strExp;
                }
            }
            else
            {
                if (labelExp != null)
                {
                    labelExp.text = "0";
                }

                if (labelPercentBonusExp != null)
                {
                    labelPercentBonusExp.text = "0%";
                }
            }
        }

        int nGetTrophy = data.nAddTrophy + data.nBonusTrophy;
        if (labelTrophy != null)
        {
            labelTrophy.text = nGetTrophy.ToString();
        }

        // The "+N" bonus text is written only for a positive bonus. Otherwise the label keeps
        // whatever text it had.
        if (data.nBonusTrophy > 0)
        {
            int bounsTrophy = data.nBonusTrophy;
            string strTrophy = string.Format("+{0}", bounsTrophy.ToString());
            labelBonusTrophy.text = string.Format("{0}", strTrophy);
        }
        // Runs after labelTrophy is set, because reaching the cap blanks that label again.
        CheckMaxTrophy();

        if (!isExceedLvLimit)
        {
            int nCurLv = MBUserInfo.Instance.nLevel.Val;
            // The level that goes with the gained exp is compared with the current level. A higher
            // level sets isLevelupPop, which CheckEvents reads after its user info request.
            MBFriendInfo.MBUserLevInfo info = MBUserInfo.Instance.GetLvInfo(nGetExp);
            if (nCurLv < info.m_lv)
            {
                isLevelupPop = true;
            }
        }

        // Runs on the main frame's coroutine runner, not on this component.
        MBGlobal.Instance().m_MainFrame.StartCoroutine(CheckEvents());
        MBGamePlayManager.Instance().m_SceneGame.OnClickEmoCloseBtn();
        MBGamePlayManager.Instance().m_SceneGame.EmoticonBalloon = false;
        MBGamePlayManager.Instance().SetActionState(MB_ACTION_STATE.RESULT);
        MBSoundManager.Instance().StopBGM();

        if (data.nRank == 0)
            MBSoundManager.Instance().PlayOneShot("BGM_result_win");
        else
            MBSoundManager.Instance().PlayOneShot("BGM_result_lose");

        // Runs last, so reward event visibility is decided after the result display is filled.
        SetRewardEvent();
    }

    /// <summary>
    /// Decides whether the reward event area shows anything. It can show an option texture while
    /// the gameplay icon event is running, and a drop event texture with a count while the local
    /// player holds event balls.
    /// </summary>
    private void SetRewardEvent()
    {
        eKaKaoEventType eventType = eKaKaoEventType.event_gameplay_icon_challenge;
        MBChessMan localUser = MBChessManManager.Instance().GetLocalUser();

        // With no event balls and no running event, the whole reward area is hidden and nothing
        // else is touched.
        if (localUser.EventBallCnt == 0
            && !MBUtil.IsKaKaoEventTimeForEvent(eventType))
        {
            if (m_objRewardEvent != null)
            {
                m_objRewardEvent.SetActive(false);
            }
            return;
        }
        
        //옵션텍스쳐.
        if (m_objOptionKeyEvent != null)
        {
            // Hidden first, so it appears only when a "result" entry with a usable URL is found
            // below.
            m_objOptionKeyEvent.SetActive(false);
            if (MBUtil.IsKaKaoEventTimeForEvent(eventType))
            {
                if (m_objRewardEvent != null)
                {
                    m_objRewardEvent.SetActive(true);
                }
                List<KakaoOptionParamGameplay> listParams = MBUtil.GetKakaoGamePlayEvent(eventType);

                if (listParams != null)
                {
                    for (int i = 0; i < listParams.Count; i++)
                    {
                        // Only the first entry keyed "result" is used, because the loop breaks
                        // after handling it.
                        if (listParams[i].m_strKey == "result")
                        {
                            string strUrl = listParams[i].m_strUrl;

                            UITexture objEventTex = m_objOptionKeyEvent.GetComponent<UITexture>();
                            // The texture is sized to 146×146 before the download starts, so the
                            // downloaded image fills a fixed box.
                            objEventTex.width = 146;
                            objEventTex.height = 146;

                            if (strUrl != "http://")
                            {
                                MBGlobal.Instance().m_MainFrame.StartCoroutine(MBUtil.co_ImageDownLoad(objEventTex, strUrl));
                                m_objOptionKeyEvent.SetActive(true);
                            }
                            else
                            {
                                Debug.Log1("Url Null");
                            }
                            break;
                        }
                    }
                }
            }
        }

        if (localUser.EventBallCnt > 0)
        {
            string url = FMDropEvent.Instance().GetdropUrl();
            // With no drop URL, the drop area is hidden and the method ends. The reward area keeps
            // the visibility set above.
            if (url == null)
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

            // The download fills m_dropEventTexture asynchronously. The size and depth below are
            // set at once, so the image appears at 130×130 above neighbouring widgets with lower
            // depth.
            MBGlobal.Instance().m_MainFrame.StartCoroutine(MBUtil.co_ImageDownLoad(m_dropEventTexture, url));
            m_objDropEventParent.SetActive(true);
            if (m_dropEventTexture != null)
            {
                m_dropEventTexture.gameObject.SetActive(true);
                m_dropEventTexture.width = 130;
                m_dropEventTexture.height = 130;
                m_dropEventTexture.depth = 100;
            }
            if (m_labelEventCnt != null)
            {
                m_labelEventCnt.gameObject.SetActive(true);
                // The event ball count is placed into the shared event count text format.
                m_labelEventCnt.text = string.Format(MBText.text_event_count, localUser.EventBallCnt);
            }
        }
        else
        {
            if (m_objDropEventParent != null)
            {
                m_objDropEventParent.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Leaves the result screen: it closes any level-up popup, resets and disconnects the TCP
    /// session, and then loads the competition scene. Calls that come before touch is unlocked are
    /// ignored.
    /// </summary>
    public void GoCompetitionScene()
    {
        if( bResultTouchPossible == false )
        {
            return;
        }

        if (levelupPop != null)
        {
            levelupPop.CloseStart();
        }
            

        MBNetworkTcpManager.Instance().Init();
        MBNetworkTcpManager.Instance().Disconnect();
        MBSceneManager.Instance().ChangeScene(MB_SCENE._030_COMPETITION);
    }

    /// <summary>
    /// Plays the trophy bonus icon animation after two chained delays, 0.2 s and then 30% of
    /// m_fBonusTrophyActionTime. With no positive bonus nothing is scheduled.
    /// </summary>
    private void StartBonusTrophyAnimation(int bonusTrophy)
    {
        if (bonusTrophy > 0)
        {
            MBGlobal.Instance().DelayFunc(m_fStartActionDelay, () =>
            {
                MBGlobal.Instance().DelayFunc(m_fBonusTrophyActionTime * 0.3f, () =>
                {
                    if (m_animBonusTrophy != null)
                    {
                        m_animBonusTrophy.enabled = true;
                        m_animBonusTrophy.Play("Popup_Result_Icon_ani");
                    }
                });
            });
        }
    }

    /// <summary>
    /// Compares the competition design's trophy value plus this match's gain against its
    /// max_trophy. For example, 95 + 10 = 105 ≥ 100 shows the max marker and blanks both the title
    /// and the count. Below the cap, the title is set and the marker hidden.
    /// </summary>
    private void CheckMaxTrophy()
    {
        MBChessMan.ComResultData data = m_chessman.GetComResultData();
        int nGetTrophy = data.nAddTrophy + data.nBonusTrophy;
        if (MBDesignData.m_CompetitionDesign.trophy + nGetTrophy >= MBDesignData.m_CompetitionDesign.max_trophy)
        {
            objTrophyMax.SetActive(true);
            if (labelTrophyTitle != null)
            {
                labelTrophyTitle.text = string.Empty;
            }

            MBUtil.SetTextMultiLabel(labelTrophy, string.Empty);
        }
        else
        {
            if (labelTrophyTitle != null)
            {
                labelTrophyTitle.text = MBText.trophy;
            }
            objTrophyMax.SetActive(false);
        }
    }

    /// <summary>
    /// Same two-step delay as the trophy animation, using the exp action time. It is called only
    /// when the level cap is not reached.
    /// </summary>
    private void StartBonusExpAnimation(int bonusExp)
    {
        if (bonusExp > 0)
        {
            MBGlobal.Instance().DelayFunc(m_fStartActionDelay, () =>
            {
                MBGlobal.Instance().DelayFunc(m_fBonusExpActionTime * 0.3f, () =>
                {
                    if (m_animBonusExp != null)
                    {
                        m_animBonusExp.enabled = true;
                        m_animBonusExp.Play("Popup_Result_Icon_ani");
                    }
                });
            });
        }
    }

    /// <summary>
    /// Passed to the level-up popup as its callback, so closing that popup unlocks the result
    /// touch.
    /// </summary>
    public void OnclckedOk()
    {
        bResultTouchPossible = true;
    }

    /// <summary>
    /// The user info request runs to completion first. Then either the level-up flow runs, with a 1
    /// s wait, a voice line, the popup, the level-10 event and a one-time review prompt, or touch
    /// is unlocked at once. The emoticon reward request follows if it applies.
    /// </summary>
    private IEnumerator<object> CheckEvents()
    {
        yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncUserInfo());
        if (isLevelupPop)
        {
            yield return new WaitForSeconds(1.0f);
            MBSoundManager.Instance().PlayOneVoice("nar_level_up", false);
            levelupPop = MBUIStateManager.Instance.PushPopupUserLevelUp(true, this.OnclckedOk);

            // The analytics event fires only when the refreshed level is exactly 10.
            if( MBUserInfo.Instance.nLevel.Val == 10)
            {
                SingularSDK.Event("Level", "NUMBER", "10");
            }

            bool bEnableReviewPopup = true;
            if (bEnableReviewPopup == true)
            {
                // The review flag is stored per user ID, using an empty suffix when there is no
                // ID. Once set to 1, the prompt never shows again for that ID.
                string strKey = string.Format("ReviewPopup_{0}", MBUserInfo.Instance.strUID != null ? MBUserInfo.Instance.strUID : string.Empty);
                int bReviewChecked = PlayerPrefs.GetInt(strKey, 0);
                if (bReviewChecked == 0)
                {
                    KakaoOptionParamReview reviewOption = MBUtil.GetKakaoParamsForReview( eKaKaoEventType.review_link );
                    // The prompt appears only when the option exists and is active, and the level
                    // lies in the inclusive range nLvMin to nLvMax.
                    if (reviewOption != null && reviewOption.bActive && MBUserInfo.Instance.nLevel.Val >= reviewOption.nLvMin && MBUserInfo.Instance.nLevel.Val <= reviewOption.nLvMax)
                    {
                        MBUIStateManager.Instance.PushReview(
                            string.Empty,
                            reviewOption.desc,
                            null,
                            null,
                            () =>
                            {
                                Application.OpenURL(reviewOption.url);
                            },
                            () =>
                            {

                            });
                        // The flag is written right after the prompt is pushed, whatever the
                        // player picks. The accept action opens the option's URL, and the other
                        // action does nothing.
                        PlayerPrefs.SetInt(strKey, 1);
                    }
                }
            }
        }
        else
        {
            bResultTouchPossible = true;
        }

        //리워드 이벤트.
        if( Kakao3.IS_SNS_CONNECT && !string.IsNullOrEmpty(MBUserInfo.Instance.KakaoPlayerID) )
        {
            //이모티콘 리워드.
            if(MBTutorialManager.Instance().IsIngameTutorial == false 
                && MBUtil.IsKaKaoEventTime(eKaKaoEventType.open_Limited2) )
            {
                /////// 이모티콘 ////////////
                MBUserInfo.Instance.emoticon_reward_status = PlayerPrefs.GetInt(MBUtil.GetLocalKey(MBUserInfo.Instance.strUID, FMPopupEvent2.EventKeyV4), -1);
                // The stored status defaults to -1 when missing. Both 0 and -1 trigger the reward
                // request, and the coroutine waits for it to finish.
                if (MBUserInfo.Instance.emoticon_reward_status == 0 || MBUserInfo.Instance.emoticon_reward_status == -1 ) //롤백 -1
                {
                    yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncKaKaoEmotion_V3(MBUserInfo.Instance.KakaoPlayerID ));
                }
            }
        }

        yield break;
    }

    /// <summary>
    /// A background tap goes through the version check instead of straight to GoCompetitionScene.
    /// </summary>
    public void OnClickedBackGround()
    {
        CheckAssetVersion();
    }

    private void CheckAssetVersion()
    {
        MBNetworkHTTP.VersionResponse versionResult = new MBNetworkHTTP.VersionResponse();
        // The callback is assigned before the request coroutine starts. A failed check does
        // nothing, so the tap is simply ignored.
        versionResult.onDone = ((result) =>
        {
            if (versionResult.isSuccess())
            {
                // If the local asset bundle version differs from the server's, a popup appears
                // whose button restarts the game. If they match, the scene change proceeds, still
                // behind the touch gate.
                if (Scene002Title.m_nAssetBundleVersion != versionResult.m_nAssetBundleVersion)
                {
                    MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1Btn(MBText.http_http_error_title, MBText.popup_bundleasset_update_text, "확인", 2, 34, false, false, false);
                    popup.m_onBtn0 = () =>
                    {
                        MBUtil.RestartGame();
                    };
                }
                else
                {
                    GoCompetitionScene();
                }
            }
        });
        MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncAppVersionCheck(versionResult));
    }
}
