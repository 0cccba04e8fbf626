/*
 * Orders friend entries for a ranking: higher dScore first, then higher nGlobalRanking, then
 * higher nWinRate; entries equal on all three compare as equal.
 */
using System.Collections.Generic;

public class MBRankFriendComparer : IComparer<MBFriendInfo>
{
    public int Compare(MBFriendInfo x, MBFriendInfo y)
    {
        if (x.dScore < y.dScore)
            return 1;
        else if (x.dScore > y.dScore)
            return -1;
        else if (x.nGlobalRanking < y.nGlobalRanking)
            return 1;
        else if (x.nGlobalRanking > y.nGlobalRanking)
            return -1;
        else if (x.nWinRate < y.nWinRate)
            return 1;
        else if (x.nWinRate > y.nWinRate)
            return -1;

        return 0;
    }
}
