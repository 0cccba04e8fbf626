/*
 * Supplies Comparison functions for List.Sort over characters, nation skills, cards and nations.
 * Most private Compare helpers return the difference of one key multiplied by nReverse, so with 1
 * the larger level, grade, stat total or price comes first and -1 flips it. Public comparers chain
 * these helpers and move to the next key only when the previous one returned zero. Several
 * character comparers read their direction from MBGlobal settings, and the character
 * SortByGetTimeNew and SortByGradeNew variants put MBUserInfo's in-use character first. SortCard
 * checks the order with CheckSort before sorting a card list in place.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 객체 정렬 기능을 제공하는 클래스이다.
/// </summary>
public class MBSort
{
    /// <summary>
    /// MBInfoCharacterData 국가를 비교하는 기본 함수
    /// </summary>
    private static int CompareNation(MBInfoCharacterData obj_1, MBInfoCharacterData obj_2, int nReverse)
    {
        // If either argument is null the comparison ends as a tie, before any lookup.
        if (obj_1 == null || obj_2 == null)
            return 0;

        if (obj_1 == null)
            return -1;
        else if (obj_2 == null)
            return 1;

        // Each nation maps to the first MBLandData in MBLandManager's list whose nation matches.
        // Each lookup is a linear Find, repeated on every comparison.
        MBLandData data_1 = MBLandManager.Instance().l_LandData.Find(delegate(MBLandData data)
        { return data.m_objNation.m_eNation == obj_1.m_eNation; });

        MBLandData data_2 = MBLandManager.Instance().l_LandData.Find(delegate (MBLandData data)
        { return data.m_objNation.m_eNation == obj_2.m_eNation; });

        // A nation with no land entry makes the pair compare equal, so those characters fall
        // through to the next key.
        if (data_1 == null || data_2 == null)
            return 0;

        if (data_1 == null)
            return -1;
        else if (data_2 == null)
            return 1;

        // With nReverse 1 the larger land n_ID sorts first. For example, IDs 3 and 7 give (7 - 3)
        // * 1 = 4, which places obj_1 (ID 3) after obj_2.
        return ((data_2.n_ID - data_1.n_ID) * nReverse);
    }

    private static int CompareCharID(MBInfoCharacterData obj_1, MBInfoCharacterData obj_2, int nReverse)
    {
        if (obj_1 == null || obj_2 == null)
            return 0;

        if (obj_1 == null)
            return -1;
        else if (obj_2 == null)
            return 1;

        // This subtracts in the opposite order from most helpers, so with nReverse 1 the smaller
        // m_nId comes first. For example, IDs 12 and 5 give 7, which places 5 before 12.
        return (obj_1.m_objChar.m_nId - obj_2.m_objChar.m_nId) * nReverse;
    }

    private static int CompareGetTime(MBInfoCharacterData obj_1, MBInfoCharacterData obj_2, int nReverse)
    {
        // With nReverse 1 the smaller m_i64InvenId comes first. The difference of the two 64-bit
        // ids is converted to int and then scaled by nReverse.
        return ((int)(obj_1.m_i64InvenId - obj_2.m_i64InvenId) * nReverse);
    }

    private static int CompareLevel(MBInfoCharacterData obj_1, MBInfoCharacterData obj_2, int nReverse)
    {
        // With nReverse 1 the higher level comes first. For example, levels 10 and 4 give 4 - 10 =
        // -6, so the level-10 character precedes.
        return ((obj_2.m_nLevel - obj_1.m_nLevel) * nReverse);
    }

    private static int CompareGrade(MBInfoCharacterData obj_1, MBInfoCharacterData obj_2, int nReverse)
    {
        // Grades are compared as ints taken from GetCharacterData().m_eGrade, and with nReverse 1
        // the higher grade comes first.
        return (((int)obj_2.GetCharacterData().m_eGrade - (int)obj_1.GetCharacterData().m_eGrade) * nReverse);
    }

    private static int ComparePassageStat(MBInfoCharacterData obj_1, MBInfoCharacterData obj_2, int nReverse)
    {
        var nStat_1 = 0;
        var nStat_2 = 0;

        // Each character's m_listStat entries are summed, and an empty list totals 0.
        for (var i = 0; i < obj_1.m_listStat.Count; ++i)
            nStat_1 += obj_1.m_listStat[i];

        for (var i = 0; i < obj_2.m_listStat.Count; ++i)
            nStat_2 += obj_2.m_listStat[i];

        // With nReverse 1 the higher total comes first. For example, [3, 4] totals 7 and [5]
        // totals 5, giving 5 - 7 = -2, so obj_1 precedes.
        return ((nStat_2 - nStat_1) * nReverse);
    }

    /// <summary>
    /// 얻은 시간순으로 오름차순 정렬 함수이다.
    /// </summary>
    public static int SortByGetTimeAscending(MBInfoCharacterData obj_1, MBInfoCharacterData obj_2)
    {
        return SortByGetTimeNew(obj_1, obj_2, 1);
    }

    /// <summary>
    /// 얻은 시간순으로 내림차순 정렬 함수이다.
    /// </summary>
    public static int SortByGetTimeDescending(MBInfoCharacterData obj_1, MBInfoCharacterData obj_2)
    {
        return SortByGetTimeNew(obj_1, obj_2, -1);
    }

    /// <summary>
    /// Orders characters by acquisition, where a smaller m_i64InvenId counts as earlier. Non-null
    /// characters precede nulls, and the in-use character (MBUserInfo.Instance.usingCharacter)
    /// precedes the rest whatever nReverse is. Only the final inventory-id comparison is scaled by
    /// nReverse.
    /// </summary>
    private static int SortByGetTimeNew(MBInfoCharacterData obj_1, MBInfoCharacterData obj_2, int nReverse)
    {
        if (obj_1 == null && obj_2 == null)
            return 0;
        else if (obj_1 != null && obj_2 == null)
            return -1;
        else if (obj_1 == null && obj_2 != null)
            return 1;

        if (MBUserInfo.Instance.usingCharacter.m_i64InvenId == obj_1.m_i64InvenId &&
          MBUserInfo.Instance.usingCharacter.m_i64InvenId == obj_2.m_i64InvenId)
            return 0;

        else if (MBUserInfo.Instance.usingCharacter.m_i64InvenId == obj_1.m_i64InvenId &&
              MBUserInfo.Instance.usingCharacter.m_i64InvenId != obj_2.m_i64InvenId)
            return -1;

        else if (MBUserInfo.Instance.usingCharacter.m_i64InvenId == obj_2.m_i64InvenId &&
              MBUserInfo.Instance.usingCharacter.m_i64InvenId != obj_1.m_i64InvenId)
            return 1;

        // For example, ids 20 and 35 with nReverse -1 take the less-than branch and return 1, so
        // the id-35 character sorts first.
        if (obj_1.m_i64InvenId == obj_2.m_i64InvenId)
            return 0;

        else if (obj_1.m_i64InvenId < obj_2.m_i64InvenId) // 먼저 얻은 데이터가 작다.
            return -1 * nReverse;

        return nReverse;
    }
    /// <summary>
    /// 캐릭터 등급순으로 오름차순 정렬 함수이다.
    /// </summary>
    public static int SortByGradeAscending(MBInfoCharacterData obj_1, MBInfoCharacterData obj_2)
    {
        return SortByGradeNew(obj_1, obj_2, 1);
    }

    /// <summary>
    /// 캐릭터 등급순으로 내림차순 정렬 함수이다.
    /// </summary>
    public static int SortByGradeDescending(MBInfoCharacterData obj_1, MBInfoCharacterData obj_2)
    {
        return SortByGradeNew(obj_1, obj_2, -1);
    }

    /// <summary>
    /// Grade is the only key scaled by nReverse. Every tie-breaker below it, after the null and
    /// in-use checks, keeps a fixed direction.
    /// </summary>
    private static int SortByGradeNew(MBInfoCharacterData obj_1, MBInfoCharacterData obj_2, int nReverse)
    {
        if (obj_1 == null && obj_2 == null)
            return 0;

        else if (obj_1 != null && obj_2 == null)
            return -1;

        else if (obj_1 == null && obj_2 != null)
            return 1;

        if (MBUserInfo.Instance.usingCharacter.m_i64InvenId == obj_1.m_i64InvenId &&
          MBUserInfo.Instance.usingCharacter.m_i64InvenId == obj_2.m_i64InvenId)
            return 0;

        else if (MBUserInfo.Instance.usingCharacter.m_i64InvenId == obj_1.m_i64InvenId &&
              MBUserInfo.Instance.usingCharacter.m_i64InvenId != obj_2.m_i64InvenId)
            return -1;

        else if (MBUserInfo.Instance.usingCharacter.m_i64InvenId == obj_2.m_i64InvenId &&
              MBUserInfo.Instance.usingCharacter.m_i64InvenId != obj_1.m_i64InvenId)
            return 1;

        // Within one grade, a character with IsUsedAdventure false comes before one with it true.
        // When both flags match, the order is higher level, then lower m_eNation value, then
        // ascending inventory id.
        if (obj_1.GetCharacterData().m_eGrade == obj_2.GetCharacterData().m_eGrade)
        {
            if (((obj_1.IsUsedAdventure == false && obj_2.IsUsedAdventure == false)
                || (obj_1.IsUsedAdventure == true && obj_2.IsUsedAdventure == true)))
            {
                if (obj_1.m_nLevel == obj_2.m_nLevel)
                {
                    if (obj_1.m_eNation == obj_2.m_eNation)
                        return SortByGetTimeNew(obj_1, obj_2, 1);

                    else if ((int)obj_1.m_eNation < (int)obj_2.m_eNation)
                        return -1;
                    else
                        return 1;
                }
                else if (obj_1.m_nLevel > obj_2.m_nLevel)
                    return -1;
                else
                    return 1;
            }
            else if ((obj_1.IsUsedAdventure == true && obj_2.IsUsedAdventure == false)) return 1;
            else return -1;
        }
        else if ((int)obj_1.GetCharacterData().m_eGrade > (int)obj_2.GetCharacterData().m_eGrade)
            return -1 * nReverse;
        else
            return nReverse;
    }

    /// <summary>
    /// FMNationSkillServerData 등급으로 정렬(오름차순)
    /// </summary>
    public static int SortByGradeAscending(FMNationSkillServerData obj_1, FMNationSkillServerData obj_2)
    {
        return SortByGradeNew(obj_1, obj_2, 1);
    }

    /// <summary>
    /// FMNationSkillServerData 등급으로 정렬(내림차순)
    /// </summary>
    public static int SortByGradeDescending(FMNationSkillServerData obj_1, FMNationSkillServerData obj_2)
    {
        return SortByGradeNew(obj_1, obj_2, -1);
    }

    /// <summary>
    /// FMNationSkillServerData 레벨로 정렬
    /// </summary>
    public static int SortByLevelAscending(FMNationSkillServerData obj_1, FMNationSkillServerData obj_2)
    {
        return SortByLevelNew(obj_1, obj_2, 1);
    }

    /// <summary>
    /// FMNationSkillServerData 레벨로 정렬
    /// </summary>
    public static int SortByLevelDescending(FMNationSkillServerData obj_1, FMNationSkillServerData obj_2)
    {
        return SortByLevelNew(obj_1, obj_2, -1);
    }


    /// <summary>
    /// FMNationSkillServerData 얻은 시간순으로 오름차순 정렬 함수이다.
    /// </summary>
    public static int SortByGetTimeAscending(FMNationSkillServerData obj_1, FMNationSkillServerData obj_2)
    {
        return SortByGetTimeNew(obj_1, obj_2, 1);
    }

    /// <summary>
    /// FMNationSkillServerData 얻은 시간순으로 내림차순 정렬 함수이다.
    /// </summary>
    public static int SortByGetTimeDescending(FMNationSkillServerData obj_1, FMNationSkillServerData obj_2)
    {
        return SortByGetTimeNew(obj_1, obj_2, -1);
    }

    /// <summary>
    /// Compares nation skills by level, higher first when nReverse is 1. Equal levels fall to
    /// higher grade, then higher deck_nation_code, then ascending my_nation_item_idx, and nReverse
    /// changes none of these tie-breakers.
    /// </summary>
    private static int SortByLevelNew(FMNationSkillServerData obj_1, FMNationSkillServerData obj_2, int nReverse)
    {
        if (obj_1 == null && obj_2 == null)
            return 0;
        else if (obj_1 != null && obj_2 == null)
            return -1;
        else if (obj_1 == null && obj_2 != null)
            return 1;

        if(obj_1.level == obj_2.level)
        {
            if (obj_1.grade == obj_2.grade)
            {
                if (obj_1.deck_nation_code == obj_2.deck_nation_code)
                    return SortByGetTimeNew(obj_1, obj_2, 1);
                else if (obj_1.deck_nation_code > obj_2.deck_nation_code)
                    return -1;
                else
                    return 1;
            }
            else if (obj_1.grade > obj_2.grade)
                return -1;
            else
                return 1;
        }
        else if (obj_1.level > obj_2.level)
            return -1 * nReverse;
        // This is reached when obj_1 has the lower level. With nReverse 1 it returns 1, which
        // moves the lower level after the higher.
        return nReverse;
    }

    /// <summary>
    /// Uses the same ladder as SortByLevelNew with grade and level swapped, so grade is the only
    /// key nReverse flips.
    /// </summary>
    private static int SortByGradeNew(FMNationSkillServerData obj_1, FMNationSkillServerData obj_2, int nReverse)
    {
        if (obj_1 == null && obj_2 == null)
            return 0;
        else if (obj_1 != null && obj_2 == null)
            return -1;
        else if (obj_1 == null && obj_2 != null)
            return 1;

        if (obj_1.grade == obj_2.grade)
        {
            if (obj_1.level == obj_2.level)
            {
                if (obj_1.deck_nation_code == obj_2.deck_nation_code)
                    return SortByGetTimeNew(obj_1, obj_2, 1);
                else if (obj_1.deck_nation_code > obj_2.deck_nation_code) 
                    return -1;
                else
                    return 1;
            }
            else if (obj_1.level > obj_2.level) 
                return -1;
            else
                return 1;
        }
        else if (obj_1.grade > obj_2.grade) 
            return -1 * nReverse;
        else
            return nReverse;
    }

    /// <summary>
    /// With nReverse 1 the smaller my_nation_item_idx sorts first. Equal indices tie, and a null
    /// argument sorts after a non-null one.
    /// </summary>
    private static int SortByGetTimeNew(FMNationSkillServerData obj_1, FMNationSkillServerData obj_2, int nReverse)
    {
        if (obj_1 == null && obj_2 == null)
            return 0;
        else if (obj_1 != null && obj_2 == null)
            return -1;
        else if (obj_1 == null && obj_2 != null)
            return 1;

        if (obj_1.my_nation_item_idx == obj_2.my_nation_item_idx)
            return 0;

        else if (obj_1.my_nation_item_idx < obj_2.my_nation_item_idx) // 먼저 획득한 데이터가 작다.
            return -1 * nReverse;

        return nReverse;
    }

    /// <summary>
    /// 캐릭터 카드덱 분류 등록 순으로 오름차순 정렬 함수이다
    /// </summary>
    public static int SortByGetTime(MBInfoCharacterData obj_1, MBInfoCharacterData obj_2)
    {
        // The stored reverse value for GET_TIME multiplies every helper below, so one setting
        // flips all four keys together. With 1, inventory id runs ascending while grade, level and
        // stat total run highest first.
        var nReverse = MBGlobal.Instance().SettingData.m_nCharacterDeckSortingReverse[(int)MB_DECK_SORT_TYPE.GET_TIME];

        // Null entries go last, and two nulls compare equal.
        if (obj_1 == null || obj_2 == null)
            return (obj_1 == null ? (obj_2 == null ? 0 : 1) : -1);

        var n = 0;

        // 먼저 등록시간, 높은 등급, 레벨, PASSAGE 순으로 정렬
        n = CompareGetTime(obj_1, obj_2, nReverse);
        // Each later key is consulted only when every earlier key tied.
        if (n == 0)
        {
            n = CompareGrade(obj_1, obj_2, nReverse);
            if (n == 0)
            {
                n = CompareLevel(obj_1, obj_2, nReverse);
                if (n == 0)
                {
                    n = ComparePassageStat(obj_1, obj_2, nReverse);
                }
            }
        }

        return n;
    }

    /// <summary>
    /// 캐릭터 카드덱 분류 레벨 오름차순 정렬 함수이다
    /// </summary>
    public static int SortByLevel(MBInfoCharacterData obj_1, MBInfoCharacterData obj_2)
    {
        // Reads the LEVEL entry of the character-deck reverse settings. The keys are level, then
        // acquisition, then grade, then stat total.
        var nReverse = MBGlobal.Instance().SettingData.m_nCharacterDeckSortingReverse[(int)MB_DECK_SORT_TYPE.LEVEL];

        if (obj_1 == null || obj_2 == null)
            return (obj_1 == null ? (obj_2 == null ? 0 : 1) : -1);

        var n = 0;

        // 먼저 레벨, 등록시간, 높은 등급, PASSAGE 순으로 정렬
        n = CompareLevel(obj_1, obj_2, nReverse);
        if (n == 0)
        {
            n = CompareGetTime(obj_1, obj_2, nReverse);
            if (n == 0)
            {
                n = CompareGrade(obj_1, obj_2, nReverse);
                if (n == 0)
                {
                    n = ComparePassageStat(obj_1, obj_2, nReverse);
                }
            }
        }

        return n;
    }

    /// <summary>
    /// 캐릭터 카드덱 분류 등급 오름차순 정렬 함수를 담당한다.
    /// </summary>
    public static int SortByGradeAsc(MBInfoCharacterData obj_1, MBInfoCharacterData obj_2)
    {
        // Fixed at -1 instead of being read from settings, which makes grade, level and stat total
        // ascend and the final inventory-id key run descending.
        var nReverse = -1;

        if (obj_1 == null || obj_2 == null)
            return (obj_1 == null ? (obj_2 == null ? 0 : 1) : -1);

        var n = 0;

        // 먼저 등급, 레벨, PASSAGE, 등록시간 순으로 정렬
        n = CompareGrade(obj_1, obj_2, nReverse);
        if (n == 0)
        {
            n = CompareLevel(obj_1, obj_2, nReverse);
            if (n == 0)
            {
                n = ComparePassageStat(obj_1, obj_2, nReverse);
                if (n == 0)
                {
                    // For example, equal grade, level and stat with inventory ids 8 and 3 give
                    // (int)(8 - 3) * -1 = -5, so id 8 precedes id 3.
                    n = CompareGetTime(obj_1, obj_2, nReverse);
                }
            }
        }

        return n;
    }

    /// <summary>
    /// 캐릭터 카드덱 분류 등급 내림차순 정렬 함수를 담당한다
    /// </summary>
    public static int SortByGradeDesc(MBInfoCharacterData obj_1, MBInfoCharacterData obj_2)
    {
        // Fixed at 1, so the highest grade, level and stat total come first and the smaller
        // inventory id breaks the last tie.
        var nReverse = 1;

        if (obj_1 == null || obj_2 == null)
            return (obj_1 == null ? (obj_2 == null ? 0 : 1) : -1);

        var n = 0;

        // 먼저 등급, 레벨, PASSAGE, 등록시간 순으로 정렬
        n = CompareGrade(obj_1, obj_2, nReverse);
        if (n == 0)
        {
            n = CompareLevel(obj_1, obj_2, nReverse);
            if (n == 0)
            {
                n = ComparePassageStat(obj_1, obj_2, nReverse);
                if (n == 0)
                {
                    n = CompareGetTime(obj_1, obj_2, nReverse);
                }
            }
        }

        return n;
    }

    /// <summary>
    /// 캐릭터 카드덱 분류 등급 순으로 정렬 함수이다.
    /// </summary>
    public static int SortByGradeNew(MBInfoCharacterData obj_1, MBInfoCharacterData obj_2)
    {
        // Callers must pass non-null characters, because the arguments go straight to
        // CompareGrade. Ties fall to level, then land n_ID via CompareNation, then character m_nId
        // via CompareCharID.
        var nReverse = MBGlobal.Instance().SettingData.m_nCharacterDeckSortingReverse[(int)MB_DECK_SORT_TYPE.GRADE];

        var n = 0;

        n = CompareGrade(obj_1, obj_2, nReverse);
        if (n == 0)
        {
            n = CompareLevel(obj_1, obj_2, nReverse);
            if (n == 0)
            {
                // With nReverse 1 the higher land ID comes first but the lower character id comes
                // first, because CompareCharID subtracts in the opposite order.
                n = CompareNation(obj_1, obj_2, nReverse);
                if (n == 0)
                {
                    n = CompareCharID(obj_1, obj_2, nReverse);
                }
            }
        }

        return n;
    }

    /// <summary>
    /// 캐릭터 카드덱 분류 등급 순으로 정렬 함수이다.
    /// </summary>
    public static int SortByGrade(MBInfoCharacterData obj_1, MBInfoCharacterData obj_2)
    {
        // Shares the GRADE reverse setting with SortByGradeNew but breaks grade ties by
        // acquisition, then level, then stat total.
        var nReverse = MBGlobal.Instance().SettingData.m_nCharacterDeckSortingReverse[(int)MB_DECK_SORT_TYPE.GRADE];

        if (obj_1 == null || obj_2 == null)
            return (obj_1 == null ? (obj_2 == null ? 0 : 1) : -1);

        var n = 0;

        // 먼저 높은 등급, 등록시간, 레벨, PASSAGE 순으로 정렬
        n = CompareGrade(obj_1, obj_2, nReverse);
        if (n == 0)
        {
            n = CompareGetTime(obj_1, obj_2, nReverse);
            if (n == 0)
            {
                n = CompareLevel(obj_1, obj_2, nReverse);
                if (n == 0)
                {
                    n = ComparePassageStat(obj_1, obj_2, nReverse);
                }
            }
        }
        return n;
    }

    /// <summary>
    /// 캐릭터 카드덱 분류 PASSAGE 순으로 정렬 함수이다.
    /// </summary>
    public static int SortByStat(MBInfoCharacterData obj_1, MBInfoCharacterData obj_2)
    {
        // The PASSAGE_PRICE setting controls this order. The stat total is the main key, followed
        // by acquisition, grade and level.
        var nReverse = MBGlobal.Instance().SettingData.m_nCharacterDeckSortingReverse[(int)MB_DECK_SORT_TYPE.PASSAGE_PRICE];

        if (obj_1 == null || obj_2 == null)
            return (obj_1 == null ? (obj_2 == null ? 0 : 1) : -1);

        var n = 0;

        // 먼저 PASSAGE, 등록시간, 높은 등급, 레벨 순으로 정렬
        n = ComparePassageStat(obj_1, obj_2, nReverse);
        if (n == 0)
        {
            n = CompareGetTime(obj_1, obj_2, nReverse);
            if (n == 0)
            {
                n = CompareGrade(obj_1, obj_2, nReverse);
                if (n == 0)
                {
                    n = CompareLevel(obj_1, obj_2, nReverse);
                }
            }
        }

        return n;
    }

    // 카드 분류
    /// <summary>
    /// 건물 카드덱 분류 등록 순으로 정렬 함수이다.
    /// </summary>
    public static int SortByGetTime(MBInfoCard obj_1, MBInfoCard obj_2)
    {
        // Sorts ascending by m_i64InvenId with no null handling, and the 64-bit difference is cast
        // to int.
        return ((int)(obj_1.m_i64InvenId - obj_2.m_i64InvenId));
    }

    /// <summary>
    /// Reads the card-deck reverse array, which is separate from the character-deck array used
    /// above, indexed by the sort type's enum value.
    /// </summary>
    static int GetReverseValue(MB_DECK_SORT_TYPE eType)
    {
        return MBGlobal.Instance().SettingData.m_nCardDeckSortingReverse[(int)eType];
    }

    private static int CompareLevel(MBInfoCard obj_1, MBInfoCard obj_2, int nReverse)
    {
        // With nReverse 1 the higher card level comes first.
        return ((obj_2.m_nLevel - obj_1.m_nLevel) * nReverse);
    }

    private static long CompareNew(MBInfoCard obj_1, MBInfoCard obj_2, int nReverse)
    {
        // Returns a long, with the larger m_i64InvenId first when nReverse is 1. Callers cast the
        // result to int.
        return ((obj_2.m_i64InvenId - obj_1.m_i64InvenId) * nReverse);
    }

    private static int CompareNationDeck(MBInfoCard obj_1, MBInfoCard obj_2, int nReverse)
    {
        // With nReverse 1 the larger m_deckNation comes first.
        return ((obj_2.m_deckNation - obj_1.m_deckNation) * nReverse);
    }

    private static int CompareGrade(MBInfoCard obj_1, MBInfoCard obj_2, int nReverse)
    {
        return (((int)obj_2.grade - (int)obj_1.grade) * nReverse);
    }

    private static int ComparePassagePrice(MBInfoCard obj_1, MBInfoCard obj_2, int nReverse)
    {
        // With nReverse 1 the higher GetPriceValue comes first. The price difference is converted
        // to int before scaling.
        return ((int)(obj_2.GetPriceValue() - obj_1.GetPriceValue()) * nReverse);
    }

    /// <summary>
    /// Reports whether the list is already ordered for the given key, returning false at the first
    /// adjacent pair out of order. Equal neighbours count as ordered. Pairs involving a null card,
    /// and for price and grade a card whose GetCard() is null, are skipped. An empty or one-element
    /// list returns true, and any type other than LEVEL or PASSAGE_PRICE is checked by grade.
    /// </summary>
    public static bool CheckSort(MB_DECK_SORT_TYPE type, List<MBInfoCard> list, bool isAscending = true)
    {
        switch(type)
        {
            case MB_DECK_SORT_TYPE.LEVEL:
                if (isAscending)
                {
                    // For example, levels 1, 3, 2 fail at the pair (3, 2) and return false.
                    for (int i = 0; i < list.Count - 1; ++i)
                    {
                        if (list[i] == null) continue;
                        if (list[i + 1] == null) continue;
                        if (list[i].m_nLevel > list[i + 1].m_nLevel)
                            return false;
                    }
                }
                else
                {
                    for (int i = 0; i < list.Count - 1; ++i)
                    {
                        if (list[i] == null) continue;
                        if (list[i + 1] == null) continue;
                        if (list[i].m_nLevel < list[i + 1].m_nLevel)
                            return false;
                    }
                }
                break;
            case MB_DECK_SORT_TYPE.PASSAGE_PRICE:
                if (isAscending)
                {
                    for (int i = 0; i < list.Count - 1; ++i)
                    {
                        if (list[i] == null || list[i].GetCard() == null) continue;
                        if (list[i + 1] == null || list[i + 1].GetCard() == null) continue;
                        if (list[i].GetPriceValue() > list[i + 1].GetPriceValue())
                            return false;
                    }
                }
                else
                {
                    for (int i = 0; i < list.Count - 1; ++i)
                    {
                        if (list[i] == null || list[i].GetCard() == null) continue;
                        if (list[i + 1] == null || list[i + 1].GetCard() == null) continue;
                        if (list[i].GetPriceValue() < list[i + 1].GetPriceValue())
                            return false;
                    }
                }
                break;
            case MB_DECK_SORT_TYPE.GRADE:
            default:
                if (isAscending)
                {
                    for (int i = 0; i < list.Count - 1; ++i)
                    {
                        if (list[i] == null || list[i].GetCard() == null) continue;
                        if (list[i + 1] == null || list[i + 1].GetCard() == null) continue;
                        if ((int)list[i].grade > (int)list[i + 1].grade)
                            return false;
                    }
                }
                else
                {
                    for (int i = 0; i < list.Count - 1; ++i)
                    {
                        if (list[i] == null || list[i].GetCard() == null) continue;
                        if (list[i + 1] == null || list[i + 1].GetCard() == null) continue;
                        if ((int)list[i].grade < (int)list[i + 1].grade)
                            return false;
                    }
                }
                break;
        }
        return true;
    }

    /// <summary>
    /// Sorts the list in place, ascending by the chosen key, then reverses it when descending order
    /// is requested.
    /// </summary>
    public static void SortCard(MB_DECK_SORT_TYPE type, ref List<MBInfoCard> list, bool isAscending = true)
    {
        if (list == null) return;

        // A list that already passes CheckSort is left untouched. List.Sort is not stable, so
        // re-sorting an ordered list could reshuffle equal entries.
        if (CheckSort(type, list, isAscending)) return;

        switch (type)
        {
            case MB_DECK_SORT_TYPE.LEVEL:
                list.Sort((obj_1, obj_2) =>
                {
                    // Nulls sort ahead of every card in the ascending pass, so after the reverse
                    // for descending order they end up last.
                    if (obj_1 == null) return (obj_2 == null) ? 0 : -1;
                    if (obj_2 == null) return 1;
                    return obj_1.m_nLevel.CompareTo(obj_2.m_nLevel);
                });
                
                break;
            case MB_DECK_SORT_TYPE.PASSAGE_PRICE:
                list.Sort((obj_1, obj_2) => 
                {
                    // Invalid entries are placed first and compare equal to each other.
                    if (obj_1 == null || obj_1.GetCard() == null) return (obj_2 == null || obj_2.GetCard() == null) ? 0 : -1;
                    if (obj_2 == null || obj_2.GetCard() == null) return 1;
                    return obj_1.GetPriceValue().CompareTo(obj_2.GetPriceValue());
                });
                break;
            case MB_DECK_SORT_TYPE.GRADE:
            default:
                list.Sort((obj_1, obj_2) =>
                {
                    if (obj_1 == null || obj_1.GetCard() == null) return (obj_2 == null || obj_2.GetCard() == null) ? 0 : -1;
                    if (obj_2 == null || obj_2.GetCard() == null) return 1;
                    // Grades are compared with CompareTo, lowest first before any reversal.
                    return obj_1.grade.CompareTo(obj_2.grade);
                });
                break;
        }

        // For example, grades 2, 5, 3 sort to 2, 3, 5 and reverse to 5, 3, 2. Equal grades also
        // swap their relative order.
        if(isAscending == false)
            list.Reverse();
    }

    public static int CardSortByGradeForTutorial(MBInfoCard obj_1, MBInfoCard obj_2)
    {
        var nReverse = 1;

        // When either card is null this returns -1, which places obj_1 first whichever argument is
        // null.
        if (obj_1 == null || obj_2 == null)
            return (-1 * nReverse);

        // Swapping the arguments to CompareGrade puts the lower grade first, while the level and
        // price tie-breakers stay highest first.
        var n = 0;

        // 먼저 낮은 등급, 레벨, PASSAGE 순으로 정렬
        n = CompareGrade(obj_2, obj_1, nReverse);
        if (n == 0)
        {
            n = CompareLevel(obj_1, obj_2, nReverse);
            if (n == 0)
            {
                n = ComparePassagePrice(obj_1, obj_2, nReverse);
            }
        }
        return n;
    }

    // 등급이 높은 순
    public static int CardSortByGradeIngoreReverse(MBInfoCard obj_1, MBInfoCard obj_2)
    {
        var n = 0;

        // 먼저 높은 등급, PASSAGE, 레벨, 최신 순으로 정렬
        n = CompareGrade(obj_1, obj_2, 1);
        if (n == 0)
        {
            n = ComparePassagePrice(obj_1, obj_2, 1);
            if (n == 0)
            {
                n = CompareLevel(obj_1, obj_2, 1);
                if(n == 0)
                {
                    // CompareNew returns a long that is narrowed to int here. Ties on grade, price
                    // and level go to the larger m_i64InvenId.
                    n = (int)CompareNew(obj_1, obj_2, 1);
                }
            }
        }
        return n;
    }

    // 패시지가 높은 순
    public static int CardSortByPriceIgnoreReverse(MBInfoCard obj_1, MBInfoCard obj_2)
    {
        var n = 0;

        // Price is the main key here, followed by grade and level. All run highest first, with the
        // direction fixed at 1.
        n = ComparePassagePrice(obj_1, obj_2, 1);
        if (n == 0)
        {
            n = CompareGrade(obj_1, obj_2, 1);
            if (n == 0)
            {
                n = CompareLevel(obj_1, obj_2, 1);
            }
        }
        return n;
    }

        // 국가 선택
    public static int CardSortByNationDeck(MBInfoCard obj_1, MBInfoCard obj_2)
    {
        var n = 0;

        // Only m_deckNation is compared, so cards from the same nation tie and keep whatever order
        // List.Sort leaves them in.
        n = CompareNationDeck(obj_1, obj_2, 1);
        return n;
    }

    /*
        priceValue 높은 순
    */ 
    public static int CardSortByPriceIgnoreReverseV2(MBInfoCard obj_1, MBInfoCard obj_2)
    {
        var n = 0;

        // Grade is compared before price here. Price and then level only break grade ties, and all
        // run highest first.
        n = CompareGrade(obj_1, obj_2, 1);
        if (n == 0)
        {
            n = ComparePassagePrice(obj_1, obj_2, 1);
            if (n == 0)
            {
                n = CompareLevel(obj_1, obj_2, 1);
            }
        }
        return n;
    }

    /*
        priceValue 낮은 순
    */
    public static int CardSortByPriceV2(MBInfoCard obj_1, MBInfoCard obj_2)
    {
        var n = 0;

        // Passing -1 reverses all three keys, so the lowest grade, then lowest price, then lowest
        // level come first.
        n = CompareGrade(obj_1, obj_2, -1);
        if (n == 0)
        {
            n = ComparePassagePrice(obj_1, obj_2, -1);
            if (n == 0)
            {
                n = CompareLevel(obj_1, obj_2, -1);
            }
        }
        return n;
    }

    /// <summary>
    /// 건물 카드덱 분류 등급 오름차순 정렬 함수를 담당한다.
    /// </summary>
    public static int BuildingSortByGradeAsc(MBInfoCard obj_1, MBInfoCard obj_2)
    {
        var nReverse = -1;

        // With nReverse -1 a null argument yields 1, which places obj_1 after obj_2. Every key
        // runs lowest first.
        if (obj_1 == null || obj_2 == null)
            return (-1 * nReverse);

        var n = 0;

        // 먼저 등급, 레벨, PASSAGE 순으로 정렬
        n = CompareGrade(obj_1, obj_2, nReverse);
        if (n == 0)
        {
            n = CompareLevel(obj_1, obj_2, nReverse);
            if (n == 0)
            {
                n = ComparePassagePrice(obj_1, obj_2, nReverse);
            }
        }

        return n;
    }

    /// <summary>
    /// 건물 카드덱 분류 등급 내림차순 정렬 함수를 담당한다
    /// </summary>
    public static int BuildingSortByGradeDesc(MBInfoCard obj_1, MBInfoCard obj_2)
    {
        var nReverse = 1;

        // Here a null argument yields -1, which places obj_1 first. Every key runs highest first.
        if (obj_1 == null || obj_2 == null)
            return (-1 * nReverse);

        var n = 0;

        // 먼저 등급, 레벨, PASSAGE 순으로 정렬
        n = CompareGrade(obj_1, obj_2, nReverse);
        if (n == 0)
        {
            n = CompareLevel(obj_1, obj_2, nReverse);
            if (n == 0)
            {
                n = ComparePassagePrice(obj_1, obj_2, nReverse);
            }
        }
        return n;
    }

    /// <summary>
    /// Orders nations by the m_eGroup of their MBNationData, smaller group value first. Within a
    /// group, the smaller MB_NATION value comes first, and both nations are looked up on every
    /// comparison.
    /// </summary>
    public static int SortByNation(MB_NATION obj_1, MB_NATION obj_2)
    {
        var group_1 = (int)(MBNationData.GetNationData(obj_1).m_eGroup);
        var group_2 = (int)(MBNationData.GetNationData(obj_2).m_eGroup);

        if (group_1 == group_2)
        {
            if (obj_1 == obj_2)
                return 0;

            else if ((int)obj_1 > (int)obj_2)
                return 1;

            else
                return -1;
        }
        else if (group_1 > group_2)
            return 1;

        else
            return -1;
    }
}
