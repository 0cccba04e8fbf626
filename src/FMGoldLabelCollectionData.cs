/*
 * Keeps the player's gold label collections in one static list, grouped by reward state, and moves
 * entries between states. InitGoldLabelCollectionInfo fills the list from a server response.
 * RefreshState promotes READY entries once every required building card is good enough.
 * SetGoldLabelCollectionReward applies a reward result and regroups the list. Lookups are linear
 * scans by GoldLabelIndex, and the two availability checks compare one requirement with the
 * player's card from MBUserInfo.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;


public class FMGoldLabelCollectionData
{
    /// <summary>
    /// Shared by every method here. After Init or a reward call, it is grouped as BEFORE_REWARD,
    /// then READY, then REWARD_COMPLETE.
    /// </summary>
    public static List<GoldLabelCollectionInfo> GoldLabelColllectionInfoList = new List<GoldLabelCollectionInfo>();


    public static void InitGoldLabelCollectionInfo(JSONNode _json)
    {
        GoldLabelColllectionInfoList.Clear();

        Dictionary<GOLDLABEL_COLLECTION_STATE, List<GoldLabelCollectionInfo>> tempDic = new Dictionary<GOLDLABEL_COLLECTION_STATE, List<GoldLabelCollectionInfo>>();
        // Buckets are added in this order so that enumerating the dictionary below yields that
        // grouping. Within a bucket, the JSON order is kept.
        tempDic.Add(GOLDLABEL_COLLECTION_STATE.BEFORE_REWARD, new List<GoldLabelCollectionInfo> { });
        tempDic.Add(GOLDLABEL_COLLECTION_STATE.READY, new List<GoldLabelCollectionInfo> { });
        tempDic.Add(GOLDLABEL_COLLECTION_STATE.REWARD_COMPLETE, new List<GoldLabelCollectionInfo> { });

        JSONArray _goldLabelArray = _json["list"].AsArray;

        for (int i = 0; i < _goldLabelArray.Count; ++i)
        {
            GoldLabelCollectionInfo _stInfo = GoldLabelCollectionInfo.ConvertFromJson(_goldLabelArray[i]);
            // An entry whose state is not one of the three keys would throw KeyNotFoundException.
            tempDic[_stInfo.UserRewardState].Add(_stInfo);
        }

        //! 리스트 만들기
        foreach (KeyValuePair<GOLDLABEL_COLLECTION_STATE, List<GoldLabelCollectionInfo>> item in tempDic)
        {

            for (int i = 0; i < item.Value.Count; ++i)
            {
                GoldLabelColllectionInfoList.Add(item.Value[i]);
            }
        }

        return;
    }

    /// <summary>
    /// Sets REWARD_COMPLETE only when is_reward equals 1, writes the entry back, and then rebuilds
    /// the list by state. The info is returned even when nothing changed. An unknown index yields a
    /// fresh default info that is not in the list.
    /// </summary>
    public static GoldLabelCollectionInfo SetGoldLabelCollectionReward(int _nCollectionIndex, JSONNode _json)
    {
        GoldLabelCollectionInfo stInfo = GetGoldLabelCollectionInfo(_nCollectionIndex);

        bool isComplete = _json["is_reward"].AsInt == 1 ? true : false;

        if (isComplete)
        {

            stInfo.UserRewardState = GOLDLABEL_COLLECTION_STATE.REWARD_COMPLETE;
        }
        SetGoldLabelCollectionInfo(stInfo);

        Dictionary<GOLDLABEL_COLLECTION_STATE, List<GoldLabelCollectionInfo>> tempDic = new Dictionary<GOLDLABEL_COLLECTION_STATE, List<GoldLabelCollectionInfo>>();
        tempDic.Add(GOLDLABEL_COLLECTION_STATE.BEFORE_REWARD, new List<GoldLabelCollectionInfo> { });
        tempDic.Add(GOLDLABEL_COLLECTION_STATE.READY, new List<GoldLabelCollectionInfo> { });
        tempDic.Add(GOLDLABEL_COLLECTION_STATE.REWARD_COMPLETE, new List<GoldLabelCollectionInfo> { });

        for (int i = 0; i < GoldLabelColllectionInfoList.Count; ++i)
        {
            var glInfo = GoldLabelColllectionInfoList[i];
            tempDic[glInfo.UserRewardState].Add(glInfo);
        }

        // Only the completed bucket is sorted, ascending by GoldLabelIndex, so 7, 3, 5 becomes 3,
        // 5, 7. The other buckets keep their current list order.
        tempDic[GOLDLABEL_COLLECTION_STATE.REWARD_COMPLETE].Sort( (gl1, gl2) => {

            int nret = gl1.GoldLabelIndex.CompareTo(gl2.GoldLabelIndex);
            return nret;
        });

        //! 리스트 만들기
        GoldLabelColllectionInfoList.Clear();
        foreach (KeyValuePair<GOLDLABEL_COLLECTION_STATE, List<GoldLabelCollectionInfo>> item in tempDic)
        {

            for (int i = 0; i < item.Value.Count; ++i)
            {
                GoldLabelColllectionInfoList.Add(item.Value[i]);
            }
        }

        return stInfo;

    }

    /// <summary>
    /// Returns the first entry with a matching GoldLabelIndex, or a new default instance that is
    /// not added to the list.
    /// </summary>
    public static GoldLabelCollectionInfo GetGoldLabelCollectionInfo(int _nCollectionIndex)
    {
        for (int i = 0; i < GoldLabelColllectionInfoList.Count; ++i)
        {
            if(GoldLabelColllectionInfoList[i].GoldLabelIndex ==_nCollectionIndex)
            {
                return GoldLabelColllectionInfoList[i];
            }
        }
        return new GoldLabelCollectionInfo();

    }

    /// <summary>
    /// Replaces every slot whose GoldLabelIndex matches, not just the first. With no match, the
    /// list is left unchanged.
    /// </summary>
    public static void SetGoldLabelCollectionInfo(GoldLabelCollectionInfo _stInfo)
    {
        for (int i = 0; i < GoldLabelColllectionInfoList.Count; ++i)
        {
            if (GoldLabelColllectionInfoList[i].GoldLabelIndex == _stInfo.GoldLabelIndex)
            {
                GoldLabelColllectionInfoList[i] = _stInfo;
            }
        }
    }

    /// <summary>
    /// Only READY entries are re-evaluated. Entries in other states are never changed here, and the
    /// list is not regrouped afterwards.
    /// </summary>
    public static void RefreshState()
    {
        for (int i = 0; i < GoldLabelColllectionInfoList.Count; ++i)
        {
            var glInfo = GoldLabelColllectionInfoList[i];

            if (glInfo.UserRewardState == GOLDLABEL_COLLECTION_STATE.READY)
            {

                // A building counts only if the player has its card and both level and grade reach
                // the requirement. With three buildings and two met, nCounter is 2, so the entry
                // stays READY. An empty requirement dictionary gives 0 == 0 and moves the entry to
                // BEFORE_REWARD.
                int nCounter = 0;
                foreach (KeyValuePair<int, GoldLabelBuildingData> data in glInfo.BuildingDataDic)
                {
                    MBInfoCard cardInfo = MBUserInfo.Instance.GetCardInfoById(data.Key);

                    if (cardInfo == null)
                    {
                        continue;
                    }

                    if(cardInfo.m_nLevel >= data.Value.Level)
                    {
                        if (cardInfo.grade >= data.Value.Grade)
                        {
                            ++nCounter;
                        }
                    }
                }

                //! Complete
                glInfo.UserRewardState = (nCounter == glInfo.BuildingDataDic.Count) ? GOLDLABEL_COLLECTION_STATE.BEFORE_REWARD : GOLDLABEL_COLLECTION_STATE.READY;
                GoldLabelColllectionInfoList[i] = glInfo;
            }
            

        }
    }

    /// <summary>
    /// Returns false when the collection has no requirement for this building or the player has no
    /// card for it. Otherwise it returns true when the card grade is at least the required grade.
    /// </summary>
    public static bool IsGradeAvbailable(int _nCollectionIndex, int _nBuildingID)
    {

        GoldLabelCollectionInfo glInfo = GetGoldLabelCollectionInfo(_nCollectionIndex);

        if (!glInfo.BuildingDataDic.ContainsKey(_nBuildingID))
        {
            return false;
        }

        GoldLabelBuildingData data = glInfo.BuildingDataDic[_nBuildingID];

        MBInfoCard cardInfo = MBUserInfo.Instance.GetCardInfoById(_nBuildingID);

        if (cardInfo == null)
        {
            return false;
        }

        return data.Grade <= cardInfo.grade;

    }

    /// <summary>
    /// Same checks as IsGradeAvbailable, but compares the card's m_nLevel with the required level.
    /// </summary>
    public static bool IsLevelAvailable(int _nCollectionIndex, int _nBuildingID)
    {
        GoldLabelCollectionInfo glInfo = GetGoldLabelCollectionInfo(_nCollectionIndex);

        if (!glInfo.BuildingDataDic.ContainsKey(_nBuildingID))
        {
            return false;
        }

        GoldLabelBuildingData data = glInfo.BuildingDataDic[_nBuildingID];

        MBInfoCard cardInfo = MBUserInfo.Instance.GetCardInfoById(_nBuildingID);

        if (cardInfo == null)
        {
            return false;
        }

        return data.Level <= cardInfo.m_nLevel;
    }
}
