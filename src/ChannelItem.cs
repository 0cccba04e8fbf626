/*
 * Displays one channel in the room-making scene's scroll list and keeps its overlays in step with
 * the player's money. Init stores the channel's numbers and then sets, in order, the channel
 * sprite with its lock and grey overlays, the card-multiplier labels and the passport overlay.
 * Open and RoomClose reset those overlays later. Open and _SetChannelImage run the same money
 * check: channels above the one the player's game money reaches are greyed out, or get the client
 * money lock if total assets reach the standard buy-in. FixedUpdate scales the item by its
 * distance from the scroll view centre. Clicks either open a purchase or buy-in popup or report
 * the selection to the owning scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ChannelItem : MonoBehaviour
{
    /// <summary>
    /// FixedUpdate reads kOwner.m_uiScrollView on every physics step, so this must be assigned
    /// through Init before the item is active.
    /// </summary>
    public Scene011MakeRoom kOwner = null;

    /// <summary>
    /// Stays -1 until Init runs. It is used both to build sprite names and to compare against the
    /// highest channel the player's money reaches.
    /// </summary>
    public int nIndex = -1;
    public int nOpenFlag = 0;
    public double dMinMoney = -1.0;
    public double dMaxMoney = -1.0;
    /// <summary>
    /// Only values above 1 show the toll object; see _SetCardBuff.
    /// </summary>
    public int nCardBuff = 1;

    /// <summary>
    /// SetEventIcon casts these values to int and looks them up in a channel's mode list, so None
    /// is 0, Single_2 is 1 and so on up to Couple at 4.
    /// </summary>
    public enum GameMode
    {
        None = 0,
        Single_2,
        Single_3,
        Team,
        Couple
    };

    public UISprite channelImage = null;
    public UILabel textCardBuff1 = null;
    public UILabel textCardBuff2 = null;
    public GameObject toll = null;
    public GameObject m_lock = null;
    public GameObject m_unactive = null;
    /// <summary>
    /// FixedUpdate turns this on only while the item sits near the scroll view centre.
    /// </summary>
    [SerializeField] private GameObject m_select = null;
    /// <summary>
    /// Looked up once as the child named "OptionKeyEvent". If the child is missing, SetEventIcon
    /// does nothing.
    /// </summary>
    private GameObject m_objEventIcon = null;

    public GameObject m_objPassport = null;
    public GameObject m_objClientGameMoneyLock = null;

    /// <summary>
    /// Holds the last mode given to the public SetEventIcon. It starts as None, so a first call
    /// with None does not refresh the icon.
    /// </summary>
    private ChannelItem.GameMode m_eGameMode = ChannelItem.GameMode.None;
    /// <summary>
    /// Cached so the same image URL is not downloaded again when the mode changes.
    /// </summary>
    private string m_strEventImgUrl = null;
    private bool m_bEventDate = false;
    private KakaoOptionParam parameters = null;

    private UITexture m_eventImg = null;

    /// <summary>
    /// When true, IsPassport returns false at once, so no passport overlay can show for this
    /// channel.
    /// </summary>
    private bool m_bPossibleChannel = false;

    /// <summary>
    /// The order matters here: m_bPossibleChannel must be stored before SetPassport, because
    /// IsPassport reads it. The event date and parameters are only stored for a later SetEventIcon
    /// call, and the event icon itself is not refreshed here.
    /// </summary>
    public void Init(Scene011MakeRoom _kOwner, int _nChannelIndex, int _nChannelOpenFlag, double _dMinMoney, double _dMaxMoney, int _nCardBuff, bool bPossibleChannel, bool _bEventDate, KakaoOptionParam _parameters, bool bForceBuyLand)
    {
        kOwner = _kOwner;
        nIndex = _nChannelIndex;
        nOpenFlag = _nChannelOpenFlag;
        dMinMoney = _dMinMoney;
        dMaxMoney = _dMaxMoney;
        nCardBuff = _nCardBuff;

        if (m_objEventIcon == null)
        {
            Transform tr = transform.Find("OptionKeyEvent");
            if (tr != null) { m_objEventIcon = tr.gameObject; }
        }

        m_bPossibleChannel = bPossibleChannel;
        _SetChannelImage(m_bPossibleChannel);
        _SetCardBuff();
        // Asks for the passport overlay only when the channel is not possible. IsPassport then
        // decides from the design data.
        SetPassport(!m_bPossibleChannel);

        m_bEventDate = _bEventDate;
        parameters = _parameters;

        {
            // This child is optional. Without it, bForceBuyLand has no effect.
            Transform tr = transform.Find("ForceBuyLand");
            if (tr != null)
            {
                GameObject obj = tr.gameObject;
                if (bForceBuyLand)
                {
                    obj.SetActive(true);
                }
                else
                {
                    obj.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Worked examples for the scale. With a horizontal gap of 0 the scale is 1. A gap of 48 gives
    /// 48/480 = 0.1, so the scale is 0.9. Any gap of 96 or more is capped at 0.2, giving 0.8. The
    /// selection frame shows only while the scale is above 0.97, which means a gap below 14.4
    /// units.
    /// </summary>
    void FixedUpdate()
    {
        if (gameObject != null)
        {
            float fValue = Mathf.Min(0.2f, Mathf.Abs(gameObject.transform.localPosition.x - kOwner.m_uiScrollView.panel.clipOffset.x) / 480f);
            fValue = 1f - fValue;
            gameObject.transform.localScale = Vector3.one * (fValue);

            m_select.SetActive(fValue > 0.97f);
        }
    }

    /// <summary>
    /// Does nothing when channelImage is missing or nIndex is not positive. Speed mode uses the
    /// "img_channel_speed_" sprites and normal mode the "img_channel_" sprites. "{0:00}" pads to
    /// two digits, so channel 3 becomes "..._03". A channel whose sprite is not in the atlas falls
    /// back to sprite 05.
    /// </summary>
    void _SetChannelImage(bool bPossibleChannel)
    {
        if (null != channelImage)
        {
            if (nIndex > 0)
            {
                if (MBGlobal.Instance().IsSpeed)
                {
                    string strChannelNumber = string.Format("img_channel_speed_{0:00}", nIndex);
                    if (channelImage.atlas.GetSprite(strChannelNumber) != null)
                    {
                        channelImage.spriteName = strChannelNumber;
                    }
                    else
                    {

                        channelImage.spriteName = string.Format("img_channel_speed_{0:00}", 5);
                    }
                    channelImage.MakePixelPerfect();
                    m_lock.SetActive(false);
                    m_unactive.SetActive(!bPossibleChannel);

                    // Channels 1, 2 and 7 get fixed vertical offsets. Every other channel keeps
                    // its current local position.
                    if (nIndex == 1)
                    {
                        channelImage.transform.localPosition = new Vector3(0, -10);
                    }
                    if (nIndex == 2)
                    {
                        channelImage.transform.localPosition = new Vector3(0, -22);
                    }
                    else if (nIndex == 7)
                    {
                        channelImage.transform.localPosition = new Vector3(0, 10);
                    }
                }
                else
                {
                    string strChannelNumber = string.Format("img_channel_{0:00}", nIndex);
                    if (channelImage.atlas.GetSprite(strChannelNumber) != null)
                    {
                        channelImage.spriteName = strChannelNumber;
                    }
                    else
                    {

                        channelImage.spriteName = string.Format("img_channel_{0:00}", 5);
                    }
                    channelImage.MakePixelPerfect();
                    m_lock.SetActive(false);
                    m_unactive.SetActive(!bPossibleChannel);

                    if (nIndex == 1)
                    {
                        channelImage.transform.localPosition = new Vector3(0, -10);
                    }

                    if (nIndex == 2)
                    {
                        channelImage.transform.localPosition = new Vector3(0, -22);
                    }
                    else if (nIndex == 7)
                    {
                        channelImage.transform.localPosition = new Vector3(0, 10);
                    }
                }

                // The money lock is hidden first, and only the check below can show it again.
                m_objClientGameMoneyLock.SetActive(false);
                if (bPossibleChannel)
                {
                    // The highest channel is computed from game money alone. For example, if it is
                    // 3, channel 5 is greyed out. If game money plus safe money reaches
                    // m_dStandardBuyInMoney, the grey overlay is swapped for the money lock, whose
                    // click runs OnClickedClientGameMoneyLock.
                    int nMaxChannel = MBDesignData.GetChannelFromMoney2(MBUserInfo.Instance.dGame_Money, MBGlobal.Instance().IsSpeed);
                    if (nIndex > nMaxChannel)
                    {
                        Debug.Log("## BUY-IN, 클라에서 소지량체크 후 닫음: " + nIndex);
                        m_lock.SetActive(false);
                        m_unactive.SetActive(true);

                        if (MBDesignData.m_dStandardBuyInMoney <= MBUserInfo.Instance.dGame_Money + MBUserInfo.Instance.dGame_Safe_Money)
                        {
                            m_objClientGameMoneyLock.SetActive(true);
                            m_unactive.SetActive(false);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Passing false always hides the passport. Passing true shows it only when IsPassport agrees.
    /// </summary>
    public void SetPassport(bool bShow)
    {
        bool bShowPassport = false;
        if (bShow == true)
        {
            bShowPassport = IsPassport();
        }
        m_objPassport.SetActive(bShowPassport);
    }

    /// <summary>
    /// Refreshes the icon only when the mode differs from the stored one. It passes the event date
    /// saved by Init and this item's own index.
    /// </summary>
    public void SetEventIcon(ChannelItem.GameMode mode, KakaoOptionParam _kakaoParams)
    {
        if (m_eGameMode != mode)
        {
            m_eGameMode = mode;
            SetEventIcon(m_bEventDate, nIndex, (int)mode, _kakaoParams);
        }
    }

    /// <summary>
    /// The icon is hidden first, so every path that does not reach the end leaves it hidden. A
    /// channel needs entries in both keyUrl and mapData, keyed by its index as a string.
    /// </summary>
    void SetEventIcon(bool bShow, int channelIdx, int mode, KakaoOptionParam _kakaoParams)
    {
        if (m_objEventIcon != null)
        {
            m_objEventIcon.SetActive(false);

            parameters = _kakaoParams;
            if (parameters != null && bShow)
            {
                string strIndex = channelIdx.ToString();
                if (parameters.keyUrl.ContainsKey(strIndex) && parameters.mapData.ContainsKey(strIndex))
                {
                    Scene012WaitRoom kWaitRoom = MBUtil.GetScene012WaitRoom();
                    if (kWaitRoom != null)
                    {
                        // The comma-separated mode list, for example "1,3" becoming [1, 3], is
                        // parsed once per channel and kept in the wait room's dictionary, which
                        // all items share. Later parameters for the same channel are not parsed
                        // again. Convert.ToInt32 throws on any entry that is not a number.
                        if (!kWaitRoom.m_dicChannelEventIcon.ContainsKey(strIndex))
                        {
                            string[] arrayMode = parameters.mapData[strIndex].Split(',');
                            List<int> listMode = new List<int>();
                            for (int i = 0; i < arrayMode.Length; ++i)
                            {
                                listMode.Add(Convert.ToInt32(arrayMode[i]));
                            }
                            kWaitRoom.m_dicChannelEventIcon.Add(strIndex, listMode);
                        }

                        if (kWaitRoom.m_dicChannelEventIcon[strIndex].Contains(mode))
                        {
                            // The download starts only when the URL changes. The icon is shown
                            // either way.
                            if (m_strEventImgUrl != parameters.keyUrl[strIndex])
                            {
                                m_strEventImgUrl = parameters.keyUrl[strIndex];
                                if (m_eventImg == null)
                                {
                                    m_eventImg = m_objEventIcon.GetComponent<UITexture>();
                                }
                                StartCoroutine(MBUtil.co_ImageDownLoad(m_eventImg, m_strEventImgUrl));
                            }
                            m_objEventIcon.SetActive(true);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The first label gets fixed text, and the second gets the multiplier number through
    /// MBText.channel_multiple_number. With nCardBuff 1 the toll object is hidden, and with 2 it is
    /// shown.
    /// </summary>
    private void _SetCardBuff()
    {
        if (null != textCardBuff1)
        {
            textCardBuff1.text = MBText.channel_multiple_text;
        }

        if (null != textCardBuff2)
        {
            MBUtil.SetTextMultiLabel(textCardBuff2, string.Format(MBText.channel_multiple_number, nCardBuff));
        }

        toll.SetActive(nCardBuff > 1);
    }

    /// <summary>
    /// Clears every overlay, including the passport, and then repeats the same money check that
    /// _SetChannelImage applies to possible channels.
    /// </summary>
    public void Open()
    {
        m_lock.SetActive(false);
        m_unactive.SetActive(false);
        SetPassport(false);
        m_objClientGameMoneyLock.SetActive(false);

        int nMaxChannel = MBDesignData.GetChannelFromMoney2(MBUserInfo.Instance.dGame_Money, MBGlobal.Instance().IsSpeed);
        if (nIndex > nMaxChannel)
        {
            Debug.Log("## BUY-IN, 클라에서 소지량체크 후 닫음: " + nIndex);
            m_lock.SetActive(false);
            m_unactive.SetActive(true);

            if (MBDesignData.m_dStandardBuyInMoney <= MBUserInfo.Instance.dGame_Money + MBUserInfo.Instance.dGame_Safe_Money)
            {
                m_objClientGameMoneyLock.SetActive(true);
                m_unactive.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Greys the channel out and asks for the passport. The passport still stays hidden when
    /// m_bPossibleChannel is true, because IsPassport returns false in that case.
    /// </summary>
    public void RoomClose()
    {
        m_lock.SetActive(false);
        m_unactive.SetActive(true);
        m_objClientGameMoneyLock.SetActive(false);
        SetPassport(true);
    }

    /// <summary>
    /// Entries are matched by game_type (102 in speed mode, 101 otherwise) and by channel_type
    /// equal to nIndex. The method returns true for the first matching entry whose condition
    /// exceeds game money plus safe money. For example, a condition of 1,000,000 against assets of
    /// 800,000 returns true. If no entry matches, or the list is null, it returns false.
    /// </summary>
    public bool IsPassport()
    {
        if (m_bPossibleChannel == true)
        {
            return false;
        }

        if (MBDesignData.m_listChannelPassport != null)
        {
            for (int i = 0; i < MBDesignData.m_listChannelPassport.Count; ++i)
            {
                if (MBGlobal.Instance().IsSpeed)
                {
                    if (MBDesignData.m_listChannelPassport[i].game_type == 102 && nIndex == MBDesignData.m_listChannelPassport[i].channel_type)
                    {
                        Debug.Log(string.Format("## 제한값:{0} 현재자산:{1}", MBDesignData.m_listChannelPassport[i].condition, MBUserInfo.Instance.dGame_Money + MBUserInfo.Instance.dGame_Safe_Money));
                        if (MBDesignData.m_listChannelPassport[i].condition > MBUserInfo.Instance.dGame_Money + MBUserInfo.Instance.dGame_Safe_Money)
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    if (MBDesignData.m_listChannelPassport[i].game_type == 101 && nIndex == MBDesignData.m_listChannelPassport[i].channel_type)
                    {
                        Debug.Log(string.Format("## 제한값:{0} 현재자산:{1}", MBDesignData.m_listChannelPassport[i].condition, MBUserInfo.Instance.dGame_Money + MBUserInfo.Instance.dGame_Safe_Money));
                        if (MBDesignData.m_listChannelPassport[i].condition > MBUserInfo.Instance.dGame_Money + MBUserInfo.Instance.dGame_Safe_Money)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Uses the shop item of the first entry matching the same game_type and channel rules as
    /// IsPassport. If none matches, no popup opens. The popup callback ignores the purchase flag
    /// and refreshes safe money whenever the wait room is the current scene.
    /// </summary>
    public void OnClickedPassport()
    {
        MBShopItem shopItem = null;
        if (MBDesignData.m_listChannelPassport != null)
        {
            for (int i = 0; i < MBDesignData.m_listChannelPassport.Count; ++i)
            {
                if (MBGlobal.Instance().IsSpeed)
                {
                    if (MBDesignData.m_listChannelPassport[i].game_type == 102 && nIndex == MBDesignData.m_listChannelPassport[i].channel_type)
                    {
                        shopItem = MBDesignData.m_listChannelPassport[i].shopItem;
                        break;
                    }
                }
                else
                {
                    if (MBDesignData.m_listChannelPassport[i].game_type == 101 && nIndex == MBDesignData.m_listChannelPassport[i].channel_type)
                    {
                        shopItem = MBDesignData.m_listChannelPassport[i].shopItem;
                        break;
                    }
                }
            }
        }
        if (shopItem != null)
        {
            MBUIStateManager.Instance.PushPopupChannelPass(shopItem, MBUserInfo.Instance.m_infoAllInCareItem.lasted_bankrup_channel, (purchase) =>
            {
                if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._012_WAIT_ROOM)
                {
                    Scene012WaitRoom ret = MBSceneManager.Instance().GetCurrentSceneState() as Scene012WaitRoom;
                    if (ret != null)
                    {
                        ret.m_objChannel.OnSafeMoney();
                    }
                }
            });
        }
    }

    /// <summary>
    /// Below the standard buy-in, a one-button notice is shown and nothing else happens.
    /// </summary>
    public void OnClickedClientGameMoneyLock()
    {
        // 지정량이상 안되면 일단 못엶
        if (MBDesignData.m_dStandardBuyInMoney > MBUserInfo.Instance.dGame_Money + MBUserInfo.Instance.dGame_Safe_Money)
        {
            MBUIStateManager.Instance.PushPopupBasic1Btn(string.Empty, string.Format(MBText.channel_buy_in_toast_popup_unservice, MBUtil.GetMoneyStringTwoLayer(MBDesignData.m_dStandardBuyInMoney)), MBText.button_Confirm, 2, 34);
            return;
        }

        // "현재 소지금 기준 XX% 비율로 맞춰지는 채널입니다.\n자율채널 입장 설정 메뉴에서 설정 가능합니다."
        double assets = MBUserInfo.Instance.dGame_Money + MBUserInfo.Instance.dGame_Safe_Money;
        // The percentage is picked by comparing the channel's required starting money with
        // fractions of total assets. For example, with assets of 1,000 and needs of 600: 500 is
        // less than 600, but 700 is at least 600, so the result is 70. If neither fraction covers
        // the needs, it stays at 100.
        double fifityPercent = assets * 0.5;
        double seventyPercent = assets * 0.7;
        double newNeeds = MBDesignData.GetRoomNeedsInitMoney(nIndex, MBGlobal.Instance().IsSpeed);

        int nPercent = 100;
        if (fifityPercent >= newNeeds) { nPercent = 50; }
        else if (seventyPercent >= newNeeds) { nPercent = 70; }

        MBBasicBtn2Popup pop = MBUIStateManager.Instance.PushPopupBasic2Btn(string.Empty, string.Format(MBText.channel_buy_in_setting_cant_channel, nPercent)
            , MBText.channel_buy_in_popup_able_btn, MBText.button_Cancel);

        // 자율채널 입장 설정팝업 생성
        pop.m_onBtn0 = () =>
        {
            // 여기서 생성 전에 클릭한 채널 넘버를 전송함
            MBUserInfo.Instance.m_nBuyInOpenChannel = nIndex;
            MBUIStateManager.Instance.PushPopupBuyIn(nPercent);
        };
    }

    /// <summary>
    /// Passes this item's GameObject to the owning scene, and only logs when there is no owner.
    /// </summary>
    public void OnClicked()
    {
        if (null != kOwner)
        {
            kOwner.OnSelectChannel(gameObject);
        }
        else
        {
            Debug.Log5("OnSelectChannel - null == kOwner");
        }
    }
}
