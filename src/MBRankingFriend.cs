/*
 * Keeps one shared static list of friend ranking entries. Callers fill it through Add or AddRange,
 * then call Sort, which inserts the current user's own entry and renumbers nFriendRanking by
 * position. Add rejects the user's own strUID, so the own entry enters only through Sort.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Orders by dScore descending and breaks ties by nFriendRanking ascending, so the entry holding
/// the lower existing rank stays first.
/// </summary>
public class MBFriendComparer : IComparer<MBFriendInfo>
{
    public int Compare(MBFriendInfo x, MBFriendInfo y)
    {
        if (x.dScore < y.dScore)
            return 1;
        else if (x.dScore > y.dScore)
            return -1;
        else if (x.nFriendRanking < y.nFriendRanking)
            return -1;
        else if (x.nFriendRanking > y.nFriendRanking)
            return 1;

        return 0;
    }
}

public static class MBRankingFriend
{
    public static List<MBFriendInfo> listRanking = new List<MBFriendInfo>();
    public static int myRanking
    {
        get
        {
            return MBUserInfo.Instance.nFriendRanking;
        }
    }

    public static bool canVisibleCurrentReward
    {
        get
        {
            // Both reward flags need at least ten game friends, so nine or fewer hides them.
            return MBUserInfo.Instance.listGameFriends.Count >= 10;
        }
    }

    public static bool canVisibleNextReward
    {
        get
        {
            return MBUserInfo.Instance.listGameFriends.Count >= 10;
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

        if (myInfo.nFriendRanking == 0)
        {
            myInfo.nFriendRanking = 1;
        }

        bool bFind = false;
        // The check is by reference, so calling Sort again does not add the own entry a second
        // time.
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

        var comparar = new MBRankFriendComparer();
        listRanking.Sort(comparar);

        // Ranks follow sorted position. For example, A at 500, B at 300 with nGlobalRanking 20,
        // and the user at 300 with 10 come out as 1, 2 and 3.
        for (int i = 0; i < listRanking.Count; i++)
        {
            listRanking[i].nFriendRanking = i + 1;
        }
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
        // Ends after one zero-length wait and sends no request.
        yield return new WaitForSeconds(0f);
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
        if (labelRewardNotice == null)
        {
            return;
        }

        // Fills format slots 0, 1 and 2 of the reward text with the condition number, the reward
        // amount and the reward type name.
        string strRewardNotice = string.Format(MBText.rank_text_reward, rankReward.conditionNum, rankReward.reward.amount, MBUtil.GetRewardTypeString(rankReward.reward.itemType));
        labelRewardNotice.text = strRewardNotice;
    }

    public static void UpdateUserOnlineLocation(string uid, int onlien_location)
    {
        // Scanning goes on after a match, so every entry with this uid gets the new location.
        for (int i = 0; i < listRanking.Count; i++)
        {
            if (listRanking[i].strUID.Equals(uid))
            {
                listRanking[i].online_location = onlien_location;
            }
        }
    }
}
