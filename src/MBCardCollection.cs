/*
 * Defines card collections and the player's progress on each one. MBCardCollection.LoadData first
 * creates one collection per asset entry, holding its id and name. It then matches game-data
 * entries by id and fills each collection's card list, reward and five skill slots. Cards are
 * resolved through MBCard.GetCardById, so MBCard.LoadData must have run first.
 * MBInfoCardCollection wraps one collection and records which of its cards appear in an owned-card
 * set. IsCollected and GetRemainCount compare against that record, so CheckCollectionList must run
 * before them.
 */
using SimpleJSON;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MBInfoCardCollection
{
    private MBCardCollection m_objCollection;

    public bool isRewarded;
    public bool tagNew;

    public List<MBCard> m_listCollection = new List<MBCard>();

    public MBInfoCardCollection(MBCardCollection data)
    {
        m_objCollection = data;
    }

    public MBCardCollection GetData()
    {
        return m_objCollection;
    }

    /// <summary>
    /// Rebuilds the owned subset in the collection's own order. MBCard defines no Equals override
    /// here, so membership is by reference. Only the same objects held in MBCard.s_listCard match;
    /// copies made with MBCard.SetData do not.
    /// </summary>
    public void CheckCollectionList(HashSet<MBCard> listCards)
    {
        m_listCollection.Clear();
        foreach (var cloChar in GetData().m_listCard)
        {
            if (listCards.Contains(cloChar))
            {
                m_listCollection.Add(cloChar);
            }
        }
    }

    /// <summary>
    /// Returns true when every card of the collection is in the owned subset, including when the
    /// collection has no cards.
    /// </summary>
    public bool IsCollected()
    {
        foreach (var cloChar in GetData().m_listCard)
        {
            if (m_listCollection.Contains(cloChar) == false)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Counts the collection's cards missing from the owned subset. A card listed twice is counted
    /// twice.
    /// </summary>
    public int GetRemainCount()
    {
        int count = 0;
        foreach (var cloChar in GetData().m_listCard)
        {
            if (m_listCollection.Contains(cloChar) == false)
            {
                count++;
            }
        }
        return count;
    }
}

public class MBCardCollection
{
    public int m_nDataId;
    public MB_SHOP_TYPE_ITEM m_eRewardType;
    public int m_nRewardAmount;
    public string m_strName;
    public int m_nSlotNum;
    public List<MBCard> m_listCard = new List<MBCard>();
    /// <summary>
    /// Five fixed slots, filled from skill1 through skill5 in SetData.
    /// </summary>
    public MBCardSkill[] m_cardSkill = new MBCardSkill[5];

    public static List<MBCardCollection> s_listCollection = new List<MBCardCollection>();

    /// <summary>
    /// Both constructors fill every slot so that SetData can write into them without null checks.
    /// </summary>
    public MBCardCollection()
    {
        for (int i = 0; i < m_cardSkill.Length; i++)
            m_cardSkill[i] = new MBCardSkill();
    }

    public MBCardCollection(JSONNode jsonData)
    {
        for (int i = 0; i < m_cardSkill.Length; i++)
            m_cardSkill[i] = new MBCardSkill();

        SetData(jsonData);
    }

    public static MBCardCollection GetCollectionById(int nId)
    {
        for (int i = 0; i < s_listCollection.Count; i++)
        {
            if (s_listCollection[i].m_nDataId == nId)
            {
                return s_listCollection[i];
            }
        }
        return null;
    }


    public static void LoadData(JSONNode jsonAsset, JSONNode jsonData)
    {
        JSONArray arrResourceData = jsonAsset["collection_info"].AsArray;
        if (s_listCollection != null)
        {
            s_listCollection.Clear();
        }
        for (int i = 0; i < arrResourceData.Count; i++)
        {
            JSONClass jsonCharResource = arrResourceData[i].AsObject;

            // After the clear above, each asset entry is appended as a new collection.
            if (s_listCollection.Count <= i)
            {
                MBCardCollection data = new MBCardCollection();
                data.SetResData(jsonCharResource);
                s_listCollection.Add(data);
            }
            else
            {
                s_listCollection[i].SetResData(jsonCharResource);
            }
        }

        JSONArray arrGameData = jsonData["collection_info"].AsArray;
        for (int i = 0; i < arrGameData.Count; i++)
        {
            // A game-data entry whose id has no asset collection is logged and skipped.
            MBCardCollection data = MBCardCollection.GetCollectionById(arrGameData[i]["id"].AsInt);
            if (data == null)
            {
                Debug.LogError("No Char ID Error in parsing !!!");
                continue;
            }
            data.SetData(arrGameData[i]);
        }
    }

    /// <summary>
    /// Replaces the card list on each call. Card ids that GetCardById cannot find are dropped after
    /// it logs them.
    /// </summary>
    public void SetData(JSONNode jsonData)
    {
        m_listCard.Clear();

        this.m_nDataId = jsonData["id"].AsInt;
        this.m_eRewardType = (MB_SHOP_TYPE_ITEM)jsonData["reward_type"].AsInt;
        this.m_nRewardAmount = jsonData["reward_amount"].AsInt;

        JSONArray arrCardIDData = jsonData["card_list"].AsArray;
        for (int i = 0; i < arrCardIDData.Count; ++i)
        {
            int cardId = arrCardIDData[i].AsInt;
            MBCard card = MBCard.GetCardById(cardId);
            if (card != null)
            {
                m_listCard.Add(card);
            }
        }
        m_nSlotNum = jsonData["slot"].AsInt;
        m_cardSkill[0].m_nSkill = jsonData["skill1"].AsInt;
        m_cardSkill[0].m_nLv = jsonData["skill1_lv"].AsInt;

        m_cardSkill[1].m_nSkill = jsonData["skill2"].AsInt;
        m_cardSkill[1].m_nLv = jsonData["skill2_lv"].AsInt;

        m_cardSkill[2].m_nSkill = jsonData["skill3"].AsInt;
        m_cardSkill[2].m_nLv = jsonData["skill3_lv"].AsInt;

        m_cardSkill[3].m_nSkill = jsonData["skill4"].AsInt;
        m_cardSkill[3].m_nLv = jsonData["skill4_lv"].AsInt;

        m_cardSkill[4].m_nSkill = jsonData["skill5"].AsInt;
        m_cardSkill[4].m_nLv = jsonData["skill5_lv"].AsInt;
    }

    /// <summary>
    /// Sets only the id and display name from the asset JSON; everything else comes from SetData.
    /// </summary>
    public void SetResData(JSONNode jsonData)
    {
        this.m_nDataId = jsonData["id"].AsInt;
        this.m_strName = jsonData["name"];
    }
}
