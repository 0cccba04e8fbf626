/*
 * Keeps one shared static list of world ranking entries, filled through Add or AddRange. Sort adds
 * the current user's own entry and orders the list by ascending nGlobalRanking. Sort also copies
 * each nGlobalRanking into nGlobalRankingCurrent, and myRanking reads that copy, so it shows a
 * rank only once Sort has run. RequestHttp waits on the world list request, and SetRankInfo routes
 * a row by rank type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Orders entries by nGlobalRanking ascending, so rank 1 comes first; equal ranks compare as equal.
/// </summary>
public class MBRankWorldComparer : IComparer<MBFriendInfo>
{
    public int Compare(MBFriendInfo x, MBFriendInfo y)
    {
        if (x.nGlobalRanking < y.nGlobalRanking)
            return -1;
        else if (x.nGlobalRanking > y.nGlobalRanking)
            return 1;

        return 0;
    }
}

public static class MBRankingWorld
{
    /// <summary>
    /// What FuncFriendsListWorld sends back (data_type); FAST is the short list loaded at login.
    /// </summary>
    public enum eDataType
    {
        FAST = 1,
    }

    public static int first_page;
    public static int last_page;
    public static int per_page_usercount;
    public static List<MBFriendInfo> listRanking = new List<MBFriendInfo>();
    public static int viewCount = 60;
    public static long myRanking
    {
        get
        {
            return MBUserInfo.Instance.nGlobalRankingCurrent;
        }
    }

    public static void Clear()
    {
        listRanking.Clear();
    }

    public static void Add(MBFriendInfo friendInfo)
    {
        if (!friendInfo.strUID.Equals(MBUserInfo.Instance.strUID))
        {
            listRanking.Add(friendInfo);
        }
    }

    public static void AddRange(List<MBFriendInfo> list)
    {
        foreach (var item in list)
        {
            Add(item);
        }
    }

    public static void Sort()
    {
        var myInfo = MBUserInfo.Instance;

        // An unset rank of 0 becomes 1, which sorts the user to the top. For example, entries
        // ranked 5 and 2 plus the user at 0 end up as user, 2, 5.
        if (myInfo.nGlobalRanking == 0)
        {
            myInfo.nGlobalRanking = 1;
        }

        myInfo.nGlobalRankingCurrent = myInfo.nGlobalRanking;

        // The own entry's copy is made above, because that entry may not be in the list yet.
        foreach (MBFriendInfo item in listRanking)
        {
            item.nGlobalRankingCurrent = item.nGlobalRanking;
        }

        bool bFind = false;
        foreach (MBFriendInfo item in listRanking)
        {
            if (item == myInfo)
            {
                bFind = true;
                break;
            }
        }

        if (bFind == false)
        {
            listRanking.Add(myInfo);
        }

        // Unlike the friend list, nothing is renumbered here, so entries keep their server ranks.
        // List.Sort is not stable, so entries with tied ranks may change places.
        var comparar = new MBRankWorldComparer();
        listRanking.Sort(comparar);
    }

    public static int GetIndex(MBFriendInfo friendInfo)
    {
        for (int i = 0; i < listRanking.Count; i++)
        {
            if (listRanking[i] == friendInfo)
            {
                return i;
            }
        }

        return -1;
    }

    public static IEnumerator RequestHttp(MonoBehaviour behaviour)
    {
        // Runs the request as a coroutine on the given behaviour and resumes only after it has
        // finished.
        yield return behaviour.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncFriendsListWorld());
    }

    public static void SetRewardNotice(MBUIBinder binder, MBRankReward rankReward)
    {
        if (binder == null)
        {
            return;
        }
        if (rankReward == null)
        {
            return;
        }

        var labelRewardNotice = binder.GetUI<UILabel>((int)RANK_BINDER.LABEL_REWARD);
        if(labelRewardNotice == null)
        {
            return;
        }

        string strRewardNotice = string.Format(MBText.rank_text_reward, rankReward.conditionNum, rankReward.reward.amount, MBUtil.GetRewardTypeString(rankReward.reward.itemType));
        labelRewardNotice.text = strRewardNotice;
    }

    public static void SetRankInfo(MBUIBinder binder, MBFriendInfo friendInfo, MB_RANK_TYPE rankType)
    {
        // Rank types other than Friend and World do nothing.
        if (rankType == MB_RANK_TYPE.Friend)
        {
            SetRankInfoFriend(binder, friendInfo);
        }
        else if (rankType == MB_RANK_TYPE.World)
        {
            SetRankInfoWorld(binder, friendInfo);
        }
    }

    public static void SetRankInfoFriend(MBUIBinder binder, MBFriendInfo friendInfo)
    {
    }

    public static void SetRankInfoWorld(MBUIBinder binder, MBFriendInfo friendInfo)
    {
    }
}
