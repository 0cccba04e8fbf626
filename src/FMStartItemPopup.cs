/*
 * Runs the ready-item popup. SetData clones a hidden model button once for each shop item in
 * MBGlobal, registers the clones in FMStartItemManager, restores the last choice saved in
 * PlayerPrefs under the user's id, and falls back to a default item when that choice can't be
 * used. Confirm asks the server to check the item, except at the Ready tutorial step. When it
 * finishes, it saves the choice, runs the after-buy callback once and closes. In rematch mode the
 * OK and close buttons are hidden, and a ten-second coroutine sends the chosen id over TCP when it
 * reaches zero. In the tutorial, TutoIdx walks through four balloon steps that block confirm and
 * close.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class FMStartItemPopup : MBPopupLayer
{
    public static string StateName = MBResConst.UI_POPUP_PATH + "Popup_ReadyItem";

    [Header("[StartItem]")]
    public FMStartItem m_objModelItem;
    public UIGrid m_grid;
    public UILabel m_labelItemInfo = null;
    /// <summary>
    /// Set by SetData; decides the cleanup in OnDisable and whether confirm sends the item over
    /// TCP.
    /// </summary>
    private bool m_bRematch = false;

    /// <summary>
    /// Only a popup opened for a rematch resets the top info bar and clears IsReMatch when it is
    /// disabled.
    /// </summary>
    private void OnDisable()
    {  
        if (m_bRematch)
        {
            MBTopInfomation.Instance.SetType(MBTopInfomation.eType.kNone);
            MBTopInfomation.Instance.SetTopmenuControl(false);
            FMStartItemManager.Instance().IsReMatch = false;
        }
    }

    public void SetPanel()
    {
        if (m_panel != null)
            m_panel.depth = 210;
    }

    public void SetParent(Transform _parent)
    {
        transform.parent = _parent;
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
    }

    public override void OnClickedBackKey()
    {
        OnClickedClose();
    }
    
    /// <summary>
    /// Ignored while a tutorial step is running. Unlike PopupClose, it also clears ConRuby on every
    /// entry and resets m_bStartItemBuying at once.
    /// </summary>
    public void OnClickedClose()
    {
        if (FMStartItemManager.Instance().TutoIdx > 0)
            return;

        FMStartItemManager.Instance().ClearConRuby();

        FMStartItemManager.Instance().TutoIdx = -1;

        if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._040_WAIT_ROOM)
        {
            Scene040WaitRoom scene040 = MBUtil.GetScene040WaitRoom();
            scene040.m_bStartItemBuying = false;
            scene040.IsReadyItemShow = false;
        }

        m_buyAfterAction = null;

        MBTopInfomation.Instance.RightPanelChange(false);

        CloseStart();
    }

    /// <summary>
    /// Close path taken after confirm. IsReadyItemShow is cleared at once, but m_bStartItemBuying
    /// is reset only 1.2 seconds later, through the scene reference captured here.
    /// </summary>
    public void PopupClose()
    {
        FMStartItemManager.Instance().TutoIdx = -1;

        if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._040_WAIT_ROOM)
        {
            Scene040WaitRoom scene040 = MBUtil.GetScene040WaitRoom();
     
            MBGlobal.Instance().DelayFunc(1.2f, delegate ()
            {
                scene040.m_bStartItemBuying = false;
            });
            scene040.IsReadyItemShow = false;
        }

        m_buyAfterAction = null;

        MBTopInfomation.Instance.RightPanelChange(false);

        CloseStart();
    }  

    /// <summary>
    /// Given to SetData; confirm runs it at most once and then nulls it, and closing clears it
    /// without running it.
    /// </summary>
    System.Action m_buyAfterAction;

    public void OnclickedConfirm()
    {
        // True during tutorial steps 1 to 3, so confirm only works once step 4 clears it.
        if (FMStartItemManager.Instance().IsTutorial)
        {
            return;
        }

        // Captured by the delegates below, so a later change to the selection doesn't alter what
        // gets saved.
        int nItem = FMStartItemManager.Instance().m_nSelectItem;

        // Only a positive id goes to the server; 0 (no item) is saved and the popup closes
        // straight away.
        if (nItem > 0)
        {
            NetResponse res = new NetResponse();

            System.Action successAction = delegate ()
            {
                // Same key that SetData reads to restore the choice, so both must keep the same
                // format.
                string strSelKey = string.Format("{0}_StartITem", MBUserInfo.Instance.strUID);
                PlayerPrefs.SetInt(strSelKey, nItem);

                if (m_buyAfterAction != null)
                {
                    m_buyAfterAction();
                    m_buyAfterAction = null;
                }

                PopupClose();                
            };

            // While a tutorial step is active, a failed check is handled like a success and the
            // choice is saved; otherwise the popup closes without saving.
            System.Action failAction = delegate ()
            {
                if (FMStartItemManager.Instance().TutoIdx > 0)
                {
                    string strSelKey = string.Format("{0}_StartITem", MBUserInfo.Instance.strUID);
                    PlayerPrefs.SetInt(strSelKey, nItem);

                    if (m_buyAfterAction != null)
                    {
                        m_buyAfterAction();
                        m_buyAfterAction = null;
                    }

                    PopupClose();
                }
                else
                {
                    PopupClose();
                }
            };

            // At the Ready tutorial step no request is sent and the choice is accepted locally.
            if (FMMenuTutorialData.Instance().GetTutorialStep() != FM_Main_Tuto_Step.Ready)
            {
                StartCoroutine(MBNetworkHTTP.Instance().RequestStartItemCheck(MB_SHOP_POSITION.INGAME_STARTITEM_SHOP, nItem, successAction, failAction, res));
            }
            else
            {
                string strSelKey = string.Format("{0}_StartITem", MBUserInfo.Instance.strUID);
                PlayerPrefs.SetInt(strSelKey, nItem);

                if (m_buyAfterAction != null)
                {
                    m_buyAfterAction();
                    m_buyAfterAction = null;
                }

                PopupClose();
            }
        }
        else
        {
            string strSelKey = string.Format("{0}_StartITem", MBUserInfo.Instance.strUID);
            PlayerPrefs.SetInt(strSelKey, nItem);

            if (m_buyAfterAction != null)
            {
                m_buyAfterAction();
                m_buyAfterAction = null;
            }

            PopupClose();
        }

        // Runs right after the request is started, without waiting for its result; in the game
        // scene it sends the item over TCP only for a connected rematch.
        if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._013_GAME)
        {
            if (MBNetworkTcpManager.Instance().IsConnected())
            {
                Debug.Log1("인게임중 시작 아이템 구매");

                if (m_bRematch)
                {
                    MBNetworkTCP.SendRegameBuyItem(nItem);
                }
            }
        }
    }

    public GameObject m_objOkBtn, m_objCloseBtn;
    public GameObject m_objRematchInfo;

    /// <summary>
    /// Loop condition for the countdown; StopSelectTimerCorutin clears it.
    /// </summary>
    bool bRematchStartTimer = false;
    Coroutine m_coReMatchTimer;

    public UILabel m_labelRematch;

    /// <summary>
    /// The format gets the remaining seconds and nReamtchCnt; a count of exactly 100 picks the end
    /// text instead of the count text.
    /// </summary>
    public void SetRemainTimer(int _nRemainTime)
    {
        int iRemainRematch = MBGamePlayManager.Instance().nReamtchCnt;

        string strText = string.Empty;
        if (iRemainRematch == 100)
            strText = string.Format(MBText.waiting_room_regame_end, _nRemainTime, iRemainRematch);
        else
            strText = string.Format(MBText.waiting_room_regame_count, _nRemainTime, iRemainRematch);

        if (m_labelRematch != null)
            m_labelRematch.text = strText;
    }

    IEnumerator CoReMatchTimerUpdate(int _nRematchTime)
    {
        // Elapsed time comes from wall-clock Unix timestamps cut to whole seconds. With 10
        // seconds, a reading 3.7 s later gives nPassTime 3 and 7 left; one 10.2 s later gives 0.
        double dOrisec = MBUtil.ConvertToUnixTimestamp(DateTime.Now);
        int nPassTime = 0;
        int nRemainTime = 0;

        while (bRematchStartTimer)
        {
            // Polls twice a second, so the shown whole-second count lags by at most half a second.
            yield return new WaitForSeconds(0.5f);

            double dCurrentSec = MBUtil.ConvertToUnixTimestamp(DateTime.Now);
            nPassTime = (int)(dCurrentSec - dOrisec);
            nRemainTime = _nRematchTime - nPassTime;

            // Clamped so the label never shows a negative time.
            if (nPassTime >= _nRematchTime)
            {
                nRemainTime = 0;
            }

            SetRemainTimer(nRemainTime);

            if (FMStartItemManager.Instance().StopStartItemSelect)
            {
                StopSelectTimerCorutin();
                FMStartItemManager.Instance().StopStartItemSelect = false;
            }

            // At zero it stops the loop and sends whatever is chosen at that moment; clearing the
            // flag keeps it from sending again.
            if (nRemainTime == 0)
            {
                StopSelectTimerCorutin();
                MBNetworkTCP.SendRegameBuyItem(FMStartItemManager.Instance().m_nSelectItem);
            }
        }
    }

    /// <summary>
    /// Clearing the flag ends the while loop; the handle is nulled so a later start begins fresh.
    /// </summary>
    void StopSelectTimerCorutin()
    {
        bRematchStartTimer = false;
        StopCoroutine(m_coReMatchTimer);
        m_coReMatchTimer = null;
    }

    void StartReMatchSelectTimer(int _nRematchTime)
    {
        bRematchStartTimer = true;
        m_coReMatchTimer = StartCoroutine(CoReMatchTimerUpdate(_nRematchTime));
    }

    public UIPanel m_panel;

    public GameObject m_objTutoOkBtn;
    public GameObject m_objTutorialBg;

    /// <summary>
    /// The balloon prefab is loaded once and reused by every later step.
    /// </summary>
    FMTutorialGuide m_tutoguide;
    GameObject m_objTutorial = null;

    /// <summary>
    /// Draws the balloon for the current TutoIdx. Each balloon's action calls NextTutorial, which
    /// advances the index and comes back here. Indices outside 1 to 4 hide the buttons but show no
    /// new balloon.
    /// </summary>
    public void SetTutorial()
    {
        if (m_objTutoOkBtn != null)
            m_objTutoOkBtn.SetActive(false);

        if (m_objTutorialBg != null)
            m_objTutorialBg.SetActive(false);

        string sTutorial = "Tutorial_balloon";

        if (m_objTutorial == null)
        {
            m_objTutorial = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_COMMON_PATH + sTutorial, gameObject);
            if (m_objTutorial != null)
                m_tutoguide = m_objTutorial.GetComponent<FMTutorialGuide>();
        }

        // Fallback arrow position, used by steps 1 and 3, which pass false for the arrow flag.
        Vector3 clickpos = new Vector3(100, 100, 100);
        Vector3 arrowpos = new Vector3(100, 100, 100);

        System.Action action = delegate ()
        {
            NextTutorial();
        };

        switch (FMStartItemManager.Instance().TutoIdx)
        {
            case 1:

                clickpos = new Vector3(204, -49, 0);

                m_tutoguide.SetBalloon( FMTutorialGuide.FM_Event_BallonType.RightUp, clickpos, false, arrowpos, MBText.tutorial_force_ready_item_step1_tch, action, true);

                break;
            case 2:

                clickpos = new Vector3(623, -102, 0);

                arrowpos = new Vector3(664, 100, 0);

                m_tutoguide.SetBalloon( FMTutorialGuide.FM_Event_BallonType.RightUp, clickpos, true, arrowpos, MBText.tutorial_force_ready_item_step2_obj, action, false);

                // Step 2 puts an effect on the entry with id 19003, and its callback also advances
                // the tutorial. Each entry checked before it hides the tutorial background again.
                for (int i = 0; i < FMStartItemManager.Instance().m_listStartItem.Count; i++)
                {
                    FMStartItem data = FMStartItemManager.Instance().m_listStartItem[i];
                    if (data.GetItemId() == 19003)
                    {
                        System.Action oktop = delegate ()
                        {
                            NextTutorial();
                        };

                        data.SetTutoEffect(true, oktop);

                        // Turning the object off and on again makes it redraw with the new effect
                        // state.
                        data.gameObject.SetActive(false);
                        data.gameObject.SetActive(true);
                        break;
                    }
                    else
                    {
                        if (m_objTutorialBg != null)
                            m_objTutorialBg.SetActive(false);
                    }
                }

                break;
            case 3:

                clickpos = new Vector3(712, -189, 0);

                for (int i = 0; i < FMStartItemManager.Instance().m_listStartItem.Count; i++)
                {
                    FMStartItem data = FMStartItemManager.Instance().m_listStartItem[i];
                    if (data.GetItemId() == 19003)
                    {
                        // Step 3 removes the effect that step 2 added.
                        data.SetTutoEffect(false, null);

                        data.gameObject.SetActive(false);
                        data.gameObject.SetActive(true);
                        break;
                    }
                }

                m_tutoguide.SetBalloon( FMTutorialGuide.FM_Event_BallonType.LeftUp, clickpos, false, arrowpos, MBText.tutorial_force_ready_item_step3_tch, action, true);

                break;
            case 4:

                clickpos = new Vector3(240, -200, 0);

                arrowpos = new Vector3(263, -393, 0);

                m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.RightDown, clickpos, true, arrowpos, MBText.tutorial_force_ready_item_step4_btn, action, false);

                // Clearing IsTutorial lets confirm go through; TutoIdx stays at 4, so close stays
                // blocked until PopupClose resets it to -1.
                FMStartItemManager.Instance().IsTutorial = false;

                if (m_objTutoOkBtn != null)
                    m_objTutoOkBtn.SetActive(true);
               


                break;
        }
    }

    public void NextTutorial()
    {
        FMStartItemManager.Instance().TutoIdx++;

        SetTutorial();
    }

    public void SetPrice()
    {
        for (int i = 0; i < FMStartItemManager.Instance().m_listStartItem.Count; i++)
        {
            FMStartItemManager.Instance().m_listStartItem[i].SetPrice();
        }
    }

    /// <summary>
    /// Order matters: reset the tutorial UI, store the flags, start the tutorial, set up the
    /// rematch, rebuild the list, then restore the selection.
    /// </summary>
    public void SetData(bool _rematch, System.Action _buyAfterAction)
    {
        if (m_objTutoOkBtn != null)
            m_objTutoOkBtn.SetActive(false);

        if (m_objTutorialBg != null)
            m_objTutorialBg.SetActive(false);
        
        m_bRematch = _rematch;
        m_buyAfterAction = _buyAfterAction;

        if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Ready)
        {
            FMStartItemManager.Instance().IsTutorial = true;
            FMStartItemManager.Instance().TutoIdx = 1;
            SetTutorial();
        }

        // With the OK and close buttons hidden, only the countdown ends a rematch selection, and
        // it is fixed at 10 seconds.
        if (m_bRematch)
        {
            FMStartItemManager.Instance().StopStartItemSelect = false;
            if (m_objTutorialBg != null)
                m_objTutorialBg.SetActive(true);

            FMStartItemManager.Instance().IsReMatch = true;
            if (m_objOkBtn != null)
                m_objOkBtn.SetActive(false);
            if (m_objCloseBtn != null)
                m_objCloseBtn.SetActive(false);

            if (m_objRematchInfo != null)
                m_objRematchInfo.SetActive(true);

            StartReMatchSelectTimer(10);
            MBTopInfomation.Instance.SetType(MBTopInfomation.eType.kAll);
            MBTopInfomation.Instance.SetTopmenuControl(false, true);
        }

        // Assigned only once, so the shared instance keeps the first popup's label.
        if (FMStartItemManager.Instance().m_labelItemInfo == null)
        {
            FMStartItemManager.Instance().m_labelItemInfo = m_labelItemInfo;
        }

        if (FMStartItemManager.Instance().m_listStartItem == null)
        {
            FMStartItemManager.Instance().m_listStartItem = new List<FMStartItem>();
        }

        // Cleared so the list holds only the clones made by this call.
        FMStartItemManager.Instance().m_listStartItem.Clear();
        if (m_objModelItem != null)
        {
            m_objModelItem.gameObject.SetActive(false);
        }

        for (int i = 0; i < MBGlobal.Instance().m_listStartItem.Count; i++)
        {
            MBShopItem item = MBGlobal.Instance().m_listStartItem[i];

            // Clones go under the grid while the model stays hidden; if CopyObj returns null, that
            // shop item is skipped.
            GameObject objItem = MBUtil.CopyObj(m_objModelItem.gameObject, m_grid.transform);
            if (objItem != null)
            {
                objItem.SetActive(true);
                FMStartItem itembtn = objItem.GetComponent<FMStartItem>();
                itembtn.Init();
                itembtn.SetItem(item);
                itembtn.SetPrice();

                FMStartItemManager.Instance().m_listStartItem.Add(itembtn);
            }
        }

        string strSelKey = string.Format("{0}_StartITem", MBUserInfo.Instance.strUID);
        // Defaults to 0, meaning nothing is chosen, when no value was saved for this user.
        int nItemId = PlayerPrefs.GetInt(strSelKey, 0);

        FMStartItemManager.Instance().SetItemId(nItemId);

        // The saved id is kept only if its entry passes CheckBuyItem(); otherwise it is reset to 0
        // so that SetSelectStartitem picks a fallback. An id not found in the list is left as it
        // is and replaced by that method's fallback search.
        for (int i = 0; i < FMStartItemManager.Instance().m_listStartItem.Count; i++)
        {
            FMStartItem data = FMStartItemManager.Instance().m_listStartItem[i];
            if (data.GetItemId() == FMStartItemManager.Instance().m_nSelectItem)
            {
                if (data.CheckBuyItem())
                {
                    data.SetCheckVisible(true);
                }
                else
                {
                    FMStartItemManager.Instance().m_nSelectItem = 0;               
                }
                break;
            }
        }

        FMStartItemManager.Instance().SetSelectStartitem();
    }
}
