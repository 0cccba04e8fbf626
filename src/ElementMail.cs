/*
 * Fills one row of a mailbox list in one of two layouts: a reward mail or a player message.
 * SetData shows the mail layout and builds its title, description, expiry time, reward icon and
 * count, and wires the receive button to the caller's callback. SetMessageData shows the message
 * layout and stores the message and delete callback, which OpenMessage later passes to a pushed
 * MessageViewPopup state. Both setters return early when index is not below totalCnt; otherwise
 * they end by requesting a 128x128 circular sender profile with a fallback texture.
 */
using UnityEngine;

public class ElementMail : MonoBehaviour 
{
    public UILabel m_title;
    public UILabel m_desc;
    public UITexture m_senderProfile;
    public ImageDownloader m_downLoader;
    public UILabel m_textTime;
    public UILabel RecvBtnTitle;
    public UIButton m_recvBT;

    public UISprite m_rewardIcon;
    public UILabel m_rewardCnt;

    public GameObject RewardObj;

    MessageInfo m_messageInfo;
    public GameObject m_mailObj;
    public GameObject m_messageObj;
    public UILabel m_remainTime;
    public UIButton m_openMessageBT;


    System.Action<MessageInfo> m_deleteMessage;

    #region MBUTIL ADD
    /// <summary>
    /// Builds the reward text from the item type's display name, looked up in the global item-type
    /// table; an unknown type leaves the name empty. Money, landmark-group and other rewards each
    /// use their own text format. A non-empty rewardmessage replaces the built text entirely, and
    /// leading whitespace is trimmed either way.
    /// </summary>
    string _GetMailDescription( MBRewardInfo reward , string rewardmessage  )
    {
        string strItemname = "";
        
        if(MBGlobal.Instance().mDicItemTypeInfo.ContainsKey((int)reward.itemType))
        {
            FMItemTypeInfo itemtypeInfo = MBGlobal.Instance().mDicItemTypeInfo[(int)reward.itemType];
            if(itemtypeInfo != null)
                strItemname = itemtypeInfo.strName;
        }
        
        string result = string.Empty;
       
        string rewardName = strItemname;


        if ( reward.itemType == MB_SHOP_TYPE_ITEM.INGAME_MONEY )
        {
            result = string.Format(MBText.mail_message_reward_money, strItemname, MBUtil.GetMoneyStringTwoLayer(reward.amount, false));
        }
        else if (PopUpMailBox.GetRewardGroup(reward.itemType) == eREWARDGROUP.kLANDMARK)
        {
            result = string.Format(MBText.mail_message_reward_landmark, rewardName, reward.amount.ToString());
        }
        else
        {
            result = string.Format(MBText.mail_message_reward, strItemname, reward.amount.ToString());
        }

        // Example: a mail whose own message is passed in shows that message and never the
        // generated reward line.
        if(rewardmessage != string.Empty)
        {
            result = rewardmessage;    
        }

        result = result.TrimStart();

        return result;
    }
    #endregion

    #region MESSAGE
    public void SetData(MBMailInfo mail, System.Action<MBMailInfo> recvCB, int totalCnt, int index)
    {
        m_mailObj.SetActive(true);
        m_messageObj.SetActive(false);

        // Last-game-result mails get a relative age appended to the title and a view-details
        // button label; every other type uses the plain title and a receive label.
        if(mail.mail_type != MAIL_TYPE.Last_Game_Result)
        {
            m_title.text = mail.title;
            MBUtil.SetTextMultiLabel(RecvBtnTitle, MBText.text_receive);     
        }
        else
        {

            // Uses the largest nonzero unit among days, hours and minutes. For example, 1 day 3
            // hours shows the day count only, and 30 seconds falls through to a fixed value of 1
            // minute.
            System.TimeSpan span = System.DateTime.Now - mail.LastGameReault.EndedTime;
            string strLastTime = string.Empty;
            if (span.Days > 0)
            {
                strLastTime = string.Format("{0}일전", span.Days);
            } 
            else if (span.Hours > 0)
            {
                strLastTime = string.Format("{0}시간전", span.Hours);
            }
            else if (span.Minutes > 0)
            {
                strLastTime = string.Format("{0}분전", span.Minutes);
            }
            else
            {
                strLastTime = string.Format("{0}분전", 1);
            }

            m_title.text = string.Format("{0}({1})", mail.title, strLastTime); // 지난게임 결과 (몇일 전)
            MBUtil.SetTextMultiLabel(RecvBtnTitle, MBText.button_mail_viewdetails);            
        }

        // Only these two mail types supply text that overrides the generated reward description.
        string rewardmessage = string.Empty;

        if (mail.mail_type == MAIL_TYPE.KAKAO_MAIL)
        {
            rewardmessage = mail.message;
        }
        else if (mail.mail_type == MAIL_TYPE.Last_Game_Result)
        {
            rewardmessage = "지난 게임결과와 보상내역을 확인하세요.";
        }

        m_desc.width = 700;
        m_desc.text = _GetMailDescription(mail.reward , rewardmessage );
        // Expiry text turns red when remain_time is below 60 and dark gray otherwise.
        m_textTime.color = mail.remain_time < 60 ? new Color(0.7f,0f,0f,1) : new Color(0x22/255.0f,0x22/255.0f,0x22/255.0f,1);

        string remaintime = MBUtil.TimestampToLangStr( mail.remain_time, false ,true);

        // An expire_check of 0 shows the unlimited text instead of the formatted remaining time.
        m_textTime.text = mail.expire_check == 0 ? MBText.mail_unlimited_text : remaintime;

        UISprite target = m_rewardIcon;

        string spritename = string.Empty;
        if (MBGlobal.Instance().mDicItemTypeInfo.ContainsKey((int)mail.reward.itemType))
        {
            FMItemTypeInfo itemtypeInfo = MBGlobal.Instance().mDicItemTypeInfo[(int)mail.reward.itemType];
            if (itemtypeInfo != null)
                spritename = FMPackageIconData.GetIconSpriteNameById(itemtypeInfo.nIconID);

        }
        // Falls back to an empty sprite name when the item type is not in the table; the
        // last-game-result branch below replaces it.
        target.spriteName = spritename;

        m_recvBT.normalSprite = 
        mail.mail_type == MAIL_TYPE.Last_Game_Result ? "btn_bluegreen" :"btn_green";

        if(mail.mail_type == MAIL_TYPE.Last_Game_Result)
        {
            m_rewardIcon.spriteName = "icon_reward_48";
            // Reuses the label's current text, so it must run after the title text above has been
            // set; only the outline colour differs by mail type.
            MBUtil.SetTextMultiLabel(RecvBtnTitle, RecvBtnTitle.text, Color.white, new Color32(0x06, 0x65, 0x5B, 0xFF));
        }
        else
        {
            MBUtil.SetTextMultiLabel(RecvBtnTitle, RecvBtnTitle.text, Color.white, new Color32(0x4A, 0x5E, 0x08, 0xFF));
        }

        // A zero or negative amount leaves the count blank. Money uses the two-layer money format,
        // and other items are cast to int before formatting.
        if (mail.reward.amount > 0)
        {
     
            if (mail.reward.itemType == MB_SHOP_TYPE_ITEM.INGAME_MONEY)
            {
                m_rewardCnt.text = MBUtil.GetMoneyStringTwoLayer(mail.reward.amount, false);
            }
            else
            {
                m_rewardCnt.text = MBUtil.NumberXFormat((int)mail.reward.amount);
            }
        }
        else
        {
            m_rewardCnt.text = string.Empty;
        }
      

        // The lambda captures this mail, so the button reports the mail bound by the latest
        // SetData call.
        MBNGUIUtil.SetButtonCallback(m_recvBT, () => 
        {

            recvCB(mail);

        });


        // Rows whose index is at or beyond totalCnt keep their texts but skip the profile image
        // request.
        if (totalCnt <= index)
            return;

        Texture2D backImage = null;

        // Admin mails fall back to the manager profile image, and every other type falls back to
        // the default profile.
        if (mail.mail_type == MAIL_TYPE.ADMIN)
        {
            backImage = MBImageDownload.Instance.GetManagerProfile();
        }
        else
        {
            backImage = MBImageDownload.Instance.GetDefaultProfile();
        }


        m_downLoader.RequestProfileFromURLOrCache
        (
            m_senderProfile//image
            , 128//w
            , 128//h
            , TextureFormat.RGB565
            , mail.sender_profile_url//url
            , backImage//unknow image
            , true//is_circle
        );
    }

    #endregion


    #region MESSAGE
    /// <summary>
    /// Stores msg and deleteCB in fields because OpenMessage reads them later; OpenMessage
    /// therefore depends on this method having run first.
    /// </summary>
    public void SetMessageData(MessageInfo msg, System.Action<MessageInfo> deleteCB, int totalCnt, int index)
    {
        m_messageInfo = msg;

        m_desc.width = 900;

        m_mailObj.SetActive(false);
        m_messageObj.SetActive(true);

        m_title.text = string.Format("[{0}]", msg.m_senderName);
        m_desc.text = msg.m_message;
        MBUtil.SetTextMultiLabel(RecvBtnTitle, MBText.text_receive); 

        // When the full text is wider than 700, tries prefixes plus "..." from min(20, length)
        // characters upward, one character at a time. It stops at the first prefix whose printed
        // width exceeds 700. For example, a 50-character message starts at 20 characters plus
        // "..." and grows. If no prefix exceeds 700, the last one tried has length-1 characters.
        if (  m_desc.printedSize.x > 700)
        {

            int MinSize = System.Math.Min(20, msg.m_message.Length);
            for (int i = MinSize; i < msg.m_message.Length; i++)
            {
                m_desc.text = string.Format("{0}...", msg.m_message.Substring(0, i));
                        

                if (m_desc.printedSize.x > 700)
                    break;
            }
        }

        // Keeps two year digits: 2024 gives 24, and 2005 gives 5, which is padded to 05 below.
        int year = (msg.m_sendTime.Year) % 100;
        


        m_remainTime.text = string.Format(MBText.year_month_day, new object[] { 
        string.Format("{0:00}",year)
        ,string.Format("{0:00}",msg.m_sendTime.Month)
        ,string.Format("{0:00}",msg.m_sendTime.Day)
        ,string.Format("{0:00}",msg.m_sendTime.Hour)
        ,string.Format("{0:00}",msg.m_sendTime.Minute)
        });
        
        m_deleteMessage = deleteCB;

        if (totalCnt <= index)
            return;

        Texture2D backImage = MBImageDownload.Instance.GetDefaultProfile() ;        

       // The profile URL comes from the sender's player ID rather than from the message itself.
       string url = LeaderBoardForKakao.GetFriendInProfileURL (msg.m_playerID);

        m_downLoader.RequestProfileFromURLOrCache
        (
            m_senderProfile//image
            , 128//w
            , 128//h
            , TextureFormat.RGB565
            , url//url
            , backImage//unknow image
            , true//is_circle
        );
    }


    /// <summary>
    /// Returns true for exactly the 16 building, landmark and card-pack types listed, and false for
    /// all others.
    /// </summary>
    bool IsLandMarkType(MB_SHOP_TYPE_ITEM type)
    {
        if (
            type == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK
         || type == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK_PREMIUM
         || type == MB_SHOP_TYPE_ITEM.BUILDING_CARD
         || type == MB_SHOP_TYPE_ITEM.M_BUILDING_CARD_PACK_1
         || type == MB_SHOP_TYPE_ITEM.M_BUILDING_CARD_PACK_2
         || type == MB_SHOP_TYPE_ITEM.M_BUILDING_CARD_PACK_3
         || type == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK_LEGEND
         || type == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_LEGEND
         || type == MB_SHOP_TYPE_ITEM.BUILDING_CARD_BY_PARTS
         || type == MB_SHOP_TYPE_ITEM.BUILDING_PARTS
         || type == MB_SHOP_TYPE_ITEM.FREE_BUILDING_CARD_PACK
         || type == MB_SHOP_TYPE_ITEM.FREE_BUILDING_PRIMIUM_CARD_PACK
         || type == MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP1_CARD_PACK
         || type == MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP2_CARD_PACK
         || type == MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP3_CARD_PACK
         || type == MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP4_CARD_PACK
            )
            return true;

        return false;
    }


    public void OpenMessage()
    {

        // Pushes a new popup state and hands it the message and delete callback stored by
        // SetMessageData.
        MBUIStateMessage newState = new MBUIStateMessage(MessageViewPopup.StateName);
        MessageViewPopup go = (MBUIStateManager.Instance.PushState(newState) as MessageViewPopup);
        go.SetData(m_messageInfo, m_deleteMessage);
    }
    #endregion
}
