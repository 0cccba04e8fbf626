/*
 * Reward of one item type and amount, with an optional detail string and building stats. Create
 * reads a reward from JSON. The static Reward overloads add a reward to the MBUserInfo singleton,
 * while SetReward overwrites totals; both then refresh the top UI. A fixed list of item types
 * decides which rewards may be claimed in bulk.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using System.Collections;

public class MBRewardInfo
{
	public MB_SHOP_TYPE_ITEM itemType;
    public double amount;
    public string detail;

    public bool rewardResult;	// 보상 수령 결과 여부

    public int send_reward_mail;

    /// <summary>
    /// Stays null until SetBuildingData receives a non-null node.
    /// </summary>
    public BuildingInfo buildingInfo;
    /// <summary>
    /// Price, skill slot count, and up to five skill ids with levels, read from the keys "price",
    /// "slot", "s1" to "s5" and "s1lv" to "s5lv".
    /// </summary>
    public class BuildingInfo
    {
        public int price;
        public int skillSlotCount;
        public int skill1;
        public int skill2;
        public int skill3;
        public int skill4;
        public int skill5;
        public int skill1Level;
        public int skill2Level;
        public int skill3Level;
        public int skill4Level;
        public int skill5Level;

        public BuildingInfo()
        {
        }

        /// <summary>
        /// Parses the string into a JSON node first, then reads it the same way as a node.
        /// </summary>
        public BuildingInfo(string jsonString)
        {
            JSONNode json = JSONNode.Parse(jsonString);
            SetData(json);
        }

        public BuildingInfo(JSONNode node)
        {
            SetData(node);
        }

        public void SetData(JSONNode node)
        {
            if (node == null)
                return;

            // Each field is assigned only when its key check passes, so SetData can patch part of
            // an existing object and leave the other fields as they were.
            if (node["price"] != null)
            {
                price = node["price"].AsInt;
            }
            if (node["slot"] != null)
            {
                skillSlotCount = node["slot"].AsInt;
            }
            if (node["s1"] != null)
            {
                skill1 = node["s1"].AsInt;
            }
            if (node["s2"] != null)
            {
                skill2 = node["s2"].AsInt;
            }
            if (node["s3"] != null)
            {
                skill3 = node["s3"].AsInt;
            }
            if (node["s4"] != null)
            {
                skill4 = node["s4"].AsInt;
            }
            if (node["s5"] != null)
            {
                skill5 = node["s5"].AsInt;
            }
            if (node["s1lv"] != null)
            {
                skill1Level = node["s1lv"].AsInt;
            }
            if (node["s2lv"] != null)
            {
                skill2Level = node["s2lv"].AsInt;
            }
            if (node["s3lv"] != null)
            {
                skill3Level = node["s3lv"].AsInt;
            }
            if (node["s4lv"] != null)
            {
                skill4Level = node["s4lv"].AsInt;
            }
            if (node["s5lv"] != null)
            {
                skill5Level = node["s5lv"].AsInt;
            }
        }
    }

    /// <summary>
    /// The node is not null-checked. The building stats and rewardResult are not read here, so they
    /// start empty and false.
    /// </summary>
    public static MBRewardInfo Create(JSONNode node)
    {
        return new MBRewardInfo
        {
            itemType = (MB_SHOP_TYPE_ITEM)node ["asset_type"].AsInt,
            detail = (string)node ["detail"],
            amount = node ["amount"].AsDouble,
            send_reward_mail = node["send_reward_mail"].AsInt,
        };
    }

    /// <summary>
    /// Creates BuildingInfo on first use, then merges the node into it. A null node changes
    /// nothing.
    /// </summary>
    public void SetBuildingData(JSONNode node)
    {
        if (node == null)
            return;

        if (buildingInfo == null)
        {
            buildingInfo = new BuildingInfo();
        }

        buildingInfo.SetData(node);
    }

    public void Reward()
    {
        Reward(itemType, detail, amount);
    }

    public string RewardName()
    {
        return MBUtil.GetRewardTypeString(itemType);
    }

    /// <summary>
    /// A null array does nothing. Each element is parsed and applied in array order.
    /// </summary>
    public static void RewardArray( JSONArray arrReward)
    {
        if( arrReward != null)
        {
            foreach(JSONNode o in arrReward)
            {
                Reward(o);
            }
        }
    }

    public static void Reward( JSONNode jsonReward)
    {
        MBRewardInfo reward = MBRewardInfo.Create(jsonReward);
        reward.Reward();
    }

    /// <summary>
    /// Assigns absolute totals, unlike Reward, which adds. Amounts are truncated to int (2.9
    /// becomes 2), except INGAME_MONEY, which stays a double. Types without a case change nothing,
    /// but the UI is still refreshed.
    /// </summary>
    public static void SetReward(MB_SHOP_TYPE_ITEM type, double amount)
    {
        MBUserInfo userInfo = MBUserInfo.Instance;

        switch (type)
        {
            case MB_SHOP_TYPE_ITEM.GOLD:
                userInfo.nGold.Val = (int)amount;
                break;

            case MB_SHOP_TYPE_ITEM.DIAMOND:
                userInfo.nDiamond.Val = (int)amount;
                break;

            case MB_SHOP_TYPE_ITEM.FRIENDPOINT:
                userInfo.nFriendPoint.Val = (int)amount;
                break;

            case MB_SHOP_TYPE_ITEM.INGAME_MONEY:
                MBUserInfo.Instance.dGame_Money = amount;
                break;

            case MB_SHOP_TYPE_ITEM.EVENT_MONEY:
                MBUserInfo.Instance.nEventMoney = (int)amount;
                break;
        }

        MBTopInfomation.Instance.UpdateUI();
    }

    /// <summary>
    /// Coroutine that refreshes the mission popup only if it is already loaded, then yields once.
    /// </summary>
    public static IEnumerator AchiveMentReLoad()
    {
        Debug.Log1("AchiveMentReLoad");
        MBUIState popup = MBUIStateManager.Instance.GetLoadedPopup (PopUpMission.StateName);
        if(popup != null)
        {
            PopUpMission kPopUpMission = popup.GetComponent<PopUpMission> ();
            kPopUpMission.ReFreshItem();
        }
        yield return null;
    }

    /// <summary>
    /// Adds the amount to the matching total; energy goes through EnergyAdd. Types without a case,
    /// such as TICKET, only trigger the UI refresh.
    /// </summary>
    public static void Reward (MB_SHOP_TYPE_ITEM type, string detail, double amount)
    {
        MBUserInfo userInfo = MBUserInfo.Instance;

        switch (type)
        {
            case MB_SHOP_TYPE_ITEM.GOLD:
                userInfo.nGold.Val += (int)amount;
            break;

            case MB_SHOP_TYPE_ITEM.DIAMOND:
                userInfo.nDiamond.Val += (int)amount;
            break;

            case MB_SHOP_TYPE_ITEM.FRIENDPOINT:
                userInfo.nFriendPoint.Val += (int)amount;
            break;

            case MB_SHOP_TYPE_ITEM.ENERGY:
                userInfo.EnergyAdd((int)amount);
            break;

            case MB_SHOP_TYPE_ITEM.INGAME_MONEY:
                MBUserInfo.Instance.dGame_Money += amount;
            break;

            // Experience is not added locally. The client requests user info from the server, and
            // the callback compares the old level with the new one. Going from max-1 to max, such
            // as 49 to 50 when the max is 50, reloads the mission popup. Any level increase pushes
            // the level-up popup.
            case MB_SHOP_TYPE_ITEM.USER_EXP_POINT :
                    Debug.Log1("USER_EXP_POINT");
                    MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncUserInfo(
                        new NetResponse((NetResponse response)=>{
                            if(MBSceneManager.Instance().m_nOldLevel ==  MBMainFrame.s_nUserMaxLevel - 1 && MBUserInfo.Instance.nLevel.Val == MBMainFrame.s_nUserMaxLevel)
                            {
                                MBGlobal.Instance().m_MainFrame.StartCoroutine(AchiveMentReLoad());
                                    //업적 재로드
                            }
                            if (MBSceneManager.Instance().m_nOldLevel < MBUserInfo.Instance.nLevel.Val)
                            {
                                MBUIStateManager.Instance.PushPopupUserLevelUp(true, null, 2);
                            }
                        })
                    )
                    );
            break;
        }

        MBTopInfomation.Instance.UpdateUI();
    }

    /// <summary>
    /// Item types eligible for bulk claiming; CanRecieveAll tests membership in this array.
    /// </summary>
    private static MB_SHOP_TYPE_ITEM[] listRecieveAllTypes = new MB_SHOP_TYPE_ITEM[]
    { MB_SHOP_TYPE_ITEM.GOLD, MB_SHOP_TYPE_ITEM.DIAMOND, MB_SHOP_TYPE_ITEM.ENERGY, MB_SHOP_TYPE_ITEM.FRIENDPOINT, MB_SHOP_TYPE_ITEM.TICKET, MB_SHOP_TYPE_ITEM.BUILDING_PARTS, MB_SHOP_TYPE_ITEM.BUILDING_CARD_BY_PARTS, MB_SHOP_TYPE_ITEM.INGAME_MONEY};

    /// <summary>
    /// Returns the same array instance, so a caller that changes its elements also changes what
    /// CanRecieveAll accepts.
    /// </summary>
    public static MB_SHOP_TYPE_ITEM[] GetRecieveAllTypes()
    {
        return listRecieveAllTypes;
    }

    public static bool CanRecieveAll(MB_SHOP_TYPE_ITEM type)
    {
        foreach (MB_SHOP_TYPE_ITEM eType in listRecieveAllTypes) 
        {
            if (type == eType)
                return true;
        }
        return false;
    }

    public bool CanRecieveAllMail()
    {
        return CanRecieveAll(itemType);
    }
}
