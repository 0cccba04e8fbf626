/*
 * Mail record that MessagePack can serialize through integer keys 0 to 11. Create builds one from
 * a server JSON node, and the reward is held as an MBRewardInfo. The remaining members read
 * expiry, overflow and reward category from that reward, and GenMessageByUser rewrites the title
 * and message text.
 */
using UnityEngine;
using MessagePack;
using SimpleJSON;
using System;

// 메일
[MessagePackObject]
public class MBMailInfo
{
    /// <summary>
    /// The Key numbers fix each field's slot in the packed data, so renumbering them stops existing
    /// packed mails from reading back correctly.
    /// </summary>
    [Key(0)]    public string   mailID;
    [Key(1)]    public MAIL_TYPE    mail_type;
    [Key(2)]    public string   title;
    [Key(3)]    public string   message;
    [Key(4)]    public MBRewardInfo reward;
    [Key(5)]    public long     expire_time;
    [Key(6)]    public int      expire_check;
    [Key(7)]    public long     remain_time;            // 만료 까지 유효 기간
    [Key(8)]    public string   sender_profile_url;
    [Key(9)]    public string   senderUID = System.String.Empty;
    [Key(10)]   public bool tagEventQueue = false;
    [Key(11)]   public LastGameResultInfo LastGameReault;

    /// <summary>
    /// One mail of the server's mail lists; a last game result mail carries the game in "game_result".
    /// </summary>
    public static MBMailInfo Create(JSONNode node)
    {
        MBMailInfo mail = new MBMailInfo
        {
            mailID = (string)node["mail_id"],
            mail_type = (MAIL_TYPE)node["mail_type"].AsInt,
            title = (string)node["title"],
            message = (string)node["message"],
            reward = MBRewardInfo.Create(node["reward"]),
            expire_time = node["expire_time"].AsLong,
            expire_check = node["expire_check"].AsInt,
            remain_time = node["remain_time"].AsLong,
            sender_profile_url = (string)node["sender_profile_url"],
            senderUID = (string)node["sender_uid"],
        };
        // Only Last_Game_Result mails parse "game_result"; every other type leaves LastGameReault
        // null.
        if (mail.mail_type == MAIL_TYPE.Last_Game_Result)
        {
            mail.LastGameReault = LastGameResultInfo.ConvertFromJson(node["game_result"]);
        }
        return mail;
    }

    /// <summary>
    /// Reads and writes the reward's rewardResult flag. With no reward, it reads false and ignores
    /// writes.
    /// </summary>
    public bool RewardResult
    {
        get { return (reward != null)?reward.rewardResult:false; }
        set { if (reward != null) reward.rewardResult = value; }
    }

    public bool IsExpired
    {
        // An expire_time of 0 or less never expires. Otherwise the mail is expired once
        // MBUtil.UnixTimeNow passes it: with expire_time 1000 and now 1001, the difference is -1,
        // so the mail is expired.
        get { return (expire_time > 0 && expire_time - MBUtil.UnixTimeNow() < 0); }
    }

    /// <summary>
    /// Overwrites both title and message, so reward must be non-null. ComeBack_Reward selects the
    /// gift wording; every other type uses the plain sender wording.
    /// </summary>
    public void GenMessageByUser(string sender_name, MAIL_TYPE type)
    {
        if (type == MAIL_TYPE.ComeBack_Reward)
        {
            title = System.String.Format(MBText.mail_message_from_gift, sender_name);
        }
        else
        {
            title = System.String.Format(MBText.mail_message_from, sender_name);
        }

        message = System.String.Format(MBText.mail_message_reward, reward.RewardName(), reward.amount);
    }

    public bool IsOverflowReward()
    {
        if (reward == null) return false;

        // Only energy rewards can overflow, when current energy plus the amount exceeds
        // MBDesignData.energyMax. For example, 95 + 10 against a max of 100 overflows.
        if (reward.itemType == MB_SHOP_TYPE_ITEM.ENERGY && MBUserInfo.Instance.nEnergy.Val + reward.amount > MBDesignData.energyMax)
        {
            return true;
        }

        return false;
    }

    public int MailIdToInt()
    {
        int nId = 0;
        // A null or non-numeric mailID makes TryParse fail, which leaves nId at 0.
        int.TryParse(mailID, out nId);
        return nId;
    }

    public bool CanRecieveAll()
    {
        return (reward != null ? reward.CanRecieveAllMail() : false);
    }

    /// <summary>
    /// These three checks read reward.itemType directly, so unlike CanRecieveAll they require a
    /// non-null reward.
    /// </summary>
    public bool IsBuildingByParts()
    {
        return (reward.itemType == MB_SHOP_TYPE_ITEM.BUILDING_CARD_BY_PARTS);
    }

    public bool IsBuildingItem()
    {
        return MBUtil.IsBuildingItem(reward.itemType);
    }

    public bool IsBuildingPartsItem()
    {
        return MBUtil.IsBuildingPartsItem(reward.itemType);
    }
}
