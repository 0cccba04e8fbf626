/*
 * Keeps the adventure screen's state in static lists built from server JSON: point tables, the
 * full adventure list, a filtered and sorted display list, and the characters free to send.
 * InitAdventureData fills everything at once. The Set... methods each apply one server reply: they
 * update an AdventureInfo, rebuild the display list through SetAdventureList and
 * RefreshAdventureList, then call RefreshCharacterList. RefreshCharacterList reads the display
 * list to find busy characters, so the display list must be current first. Duplicate-type and
 * recommend marks on character data decide which characters appear in CharacterDataList and in
 * what order, while HasNewAdventure and InitAdventureData share m_lResult and a PlayerPrefs key to
 * flag unseen adventures.
 */
using UnityEngine;
using SimpleJSON;
using System;
using System.Collections.Generic;

public class FMAdventureData
{
    /// <summary>
    /// Points per card grade, indexed by (int)MB_CARD_GRADE in GetGradeLevelBonus.
    /// </summary>
    public static List<int> AddPtByCharacterGrade = new List<int>();
    /// <summary>
    /// Points per character level, indexed directly by the level number, so index 0 stands for
    /// level 0.
    /// </summary>
    public static List<int> AddPtByCharacterLevel = new List<int>();
    /// <summary>
    /// Per bonus type, a list of points indexed by card grade; the keys are 1-based enum values
    /// assigned from JSON array position in InitAdventureData.
    /// </summary>
    public static Dictionary<ADVENTURE_BONUS_TYPE, List<int>> AddPtByOption = new Dictionary<ADVENTURE_BONUS_TYPE, List<int>>();
    /// <summary>
    /// Character types marked as duplicates; RefreshCharacterList hides characters of these types
    /// unless their inventory id is in TempInvenIDList, and AddDuplicateType keeps each type here
    /// at most once.
    /// </summary>
    public static List<int> DuplicateTypeList = new List<int>();
    /// <summary>
    /// Inventory ids exempt from duplicate hiding in RefreshCharacterList.
    /// </summary>
    public static List<long> TempInvenIDList = new List<long>();
    /// <summary>
    /// Every adventure from the server, unfiltered; searched by AdventureIdx when a single
    /// adventure changes.
    /// </summary>
    public static List<AdventureInfo> AdventureInfoList = new List<AdventureInfo>();
    /// <summary>
    /// Subset of AdventureInfoList shown to the player, in display order; GetCurCharacterIndex,
    /// GetUsedCharacterIndex, RewardableCount and HasNewAdventure all read from it.
    /// </summary>
    public static List<AdventureInfo> ShowAdventureInfoList = new List<AdventureInfo>();
    /// <summary>
    /// Characters that can be picked for an adventure, rebuilt and sorted by RefreshCharacterList.
    /// </summary>
    public static List<MBInfoCharacterData> CharacterDataList = new List<MBInfoCharacterData>();

    /// <summary>
    /// Replaces all adventure state from a full server reply; each table is cleared before filling,
    /// so repeated calls do not accumulate entries.
    /// </summary>
    public static void InitAdventureData(JSONNode _json)
    {
        AddPtByCharacterGrade.Clear();
        JSONArray jsonArrGrade = _json["add_pt_by_character_grade"].AsArray;
        for (int i = 0; i < jsonArrGrade.Count; ++i)
        {
            AddPtByCharacterGrade.Add(jsonArrGrade[i].AsInt);
        }

        AddPtByCharacterLevel.Clear();
        JSONArray jsonArrLevel = _json["add_pt_by_character_lv"].AsArray;
        for (int i = 0; i < jsonArrLevel.Count; ++i)
        {
            AddPtByCharacterLevel.Add(jsonArrLevel[i].AsInt);
        }

        AddPtByOption.Clear();
        JSONArray jsonArrPtByOption = _json["add_pt_by_option"].AsArray;
        // JSON position i becomes enum value i+1, e.g. the first inner array becomes the points
        // for (ADVENTURE_BONUS_TYPE)1; Dictionary.Add cannot hit an existing key here only because
        // the dictionary was just cleared.
        for (int i = 0; i < jsonArrPtByOption.Count; ++i)
        {
            AddPtByOption.Add((ADVENTURE_BONUS_TYPE)(i + 1), new List<int>());
            JSONArray jsonArr = jsonArrPtByOption[i].AsArray;
            for (int j = 0; j < jsonArr.Count; ++j)
            {
                AddPtByOption[(ADVENTURE_BONUS_TYPE)(i + 1)].Add(jsonArr[j].AsInt);
            }
        }

        JSONArray jsonArr2 = _json["advt_list"].AsArray;
        AdventureInfoList.Clear();
        List<AdventureInfo> tempList = new List<AdventureInfo>();

        for (int i = 0; i < jsonArr2.Count; ++i)
        {
            AdventureInfo info = AdventureInfo.ConvertFromJson(jsonArr2[i]);
            AdventureInfoList.Add(info);

            // Exposed adventures stay while their state is below ENDED_REWARD_COMP_SUCCESS in enum
            // order; unexposed ones stay only while running or waiting for reward collection, so
            // the player's own work stays visible after its listing ends.
            if (info.IsListExposed() && info.State < ADVENTURE_STATE.ENDED_REWARD_COMP_SUCCESS)
            {
                tempList.Add(info);
            }
            else if (!info.IsListExposed() && info.State == ADVENTURE_STATE.ADVENTURE ||
                    !info.IsListExposed() && info.State == ADVENTURE_STATE.ENDED_BEFORE_REWARD)
            {
                tempList.Add(info);
            }
        }

        // Orders by state descending, then exposure end time ascending, then difficulty
        // descending; RefreshAdventureList breaks the last tie by AdventureIdx instead, so the two
        // can order equal entries differently.
        tempList.Sort((_ai1, _ai2) =>
        {
            int nCompare = _ai1.State.CompareTo(_ai2.State);
            if (nCompare == 0)
            {
                nCompare = _ai1.ListExposedEndTime.CompareTo(_ai2.ListExposedEndTime);
                if (nCompare == 0)
                {
                    return -_ai1.Difficulty.CompareTo(_ai2.Difficulty);
                }
                else
                {
                    return nCompare;
                }
            }
            else
            {
                return -nCompare;
            }
        });
        ShowAdventureInfoList = tempList;

        // Must follow the assignment above, because RefreshCharacterList reads
        // ShowAdventureInfoList to find characters already out on adventures.
        RefreshCharacterList();

        // Duplicate and recommend marks are cleared after the character list is built, so that
        // build still used the previous DuplicateTypeList.
        DuplicateTypeList.Clear();
        for (int i = 0; i < CharacterDataList.Count; ++i)
        {
            CharacterDataList[i].IsEquipDuplicate = false;
            CharacterDataList[i].RecommendCount = 0;
        }

        //갱신 시점 저장
        if (m_lResult > 0)
            PlayerPrefs.SetString("AdventureRefreshDay", m_lResult.ToString());
    }

    /// <summary>
    /// Rebuilds ShowAdventureInfoList. With _bSortOnly false it refilters AdventureInfoList by the
    /// same rules as InitAdventureData; with true it only re-sorts a copy of the current display
    /// list, so entries keep their membership.
    /// </summary>
    public static void RefreshAdventureList(bool _bSortOnly = false)
    {
        List<AdventureInfo> tempList = new List<AdventureInfo>();

        if (!_bSortOnly)
        {
            for (int i = 0; i < AdventureInfoList.Count; ++i)
            {
                AdventureInfo info = AdventureInfoList[i];
                if (info.IsListExposed() && info.State < ADVENTURE_STATE.ENDED_REWARD_COMP_SUCCESS)
                {
                    tempList.Add(info);
                }
                else if (!info.IsListExposed() && info.State == ADVENTURE_STATE.ADVENTURE || 
                        !info.IsListExposed() && info.State == ADVENTURE_STATE.ENDED_BEFORE_REWARD)
                {
                    tempList.Add(info);
                }
            }
        }
        else
        {
            tempList.AddRange(ShowAdventureInfoList);
        }
        
        tempList.Sort(
            (_ai1, _ai2) =>
            {
                int nCompare = _ai1.State.CompareTo(_ai2.State);
                if (nCompare == 0)
                {
                    nCompare = _ai1.ListExposedEndTime.CompareTo(_ai2.ListExposedEndTime);
                    if (nCompare == 0)
                    {
                        return _ai1.AdventureIdx.CompareTo(_ai2.AdventureIdx);
                    }
                    else
                    {
                        return nCompare;
                    }
                }
                else
                {
                    return -nCompare;
                }
            }
        );

        ShowAdventureInfoList = tempList;
    }

    /// <summary>
    /// Rebuilds CharacterDataList from the user's roster, leaving out characters in use elsewhere,
    /// material characters, characters on a running or unrewarded adventure, and hidden duplicates,
    /// then sorts the result. As a side effect it rewrites the adventure fields of every roster
    /// entry that passes the first two checks.
    /// </summary>
    public static void RefreshCharacterList()
    {
        CharacterDataList.Clear();
        // Both busy maps come from ShowAdventureInfoList, so an adventure filtered out of the
        // display list does not mark its characters as busy.
        Dictionary<long, int> curAdventureinfo = GetCurCharacterIndex();
        Dictionary<long, List<int>> usedAdventureinfo = GetUsedCharacterIndex();
        for (int i = 0; i < MBUserInfo.Instance.listCharacter.Count; ++i)
        {
            // Characters skipped here and by the material check keep whatever adventure fields
            // they had before.
            if (MBUserInfo.Instance.isUsingCharacter(MBUserInfo.Instance.listCharacter[i]))
            {
                continue;
            }
            if (MBUserInfo.Instance.listCharacter[i].MaterialType > 0) //필살기 강화, 진화소재로는 모험 안됨
            {
                continue;
            }
            // Fields are cleared before the lookups so that a character freed since the last
            // refresh does not keep its old adventure data.
            MBUserInfo.Instance.listCharacter[i].IsUsedAdventure = false;
            MBUserInfo.Instance.listCharacter[i].CurAdventureIndex = 0;
            MBUserInfo.Instance.listCharacter[i].UsedAdventureIndexList.Clear();
            if (curAdventureinfo.ContainsKey(MBUserInfo.Instance.listCharacter[i].m_i64InvenId))
            {
                MBUserInfo.Instance.listCharacter[i].IsUsedAdventure = true;
                MBUserInfo.Instance.listCharacter[i].CurAdventureIndex = curAdventureinfo[MBUserInfo.Instance.listCharacter[i].m_i64InvenId];
            }
            // A character found in both maps keeps the running adventure's index in
            // CurAdventureIndex and also gets the unrewarded list.
            if (usedAdventureinfo.ContainsKey(MBUserInfo.Instance.listCharacter[i].m_i64InvenId))
            {
                MBUserInfo.Instance.listCharacter[i].IsUsedAdventure = true;
                MBUserInfo.Instance.listCharacter[i].UsedAdventureIndexList = usedAdventureinfo[MBUserInfo.Instance.listCharacter[i].m_i64InvenId];
            }
            if (MBUserInfo.Instance.listCharacter[i].IsUsedAdventure)
            {
                continue;
            }

            MBInfoCharacterData char_data = MBUserInfo.Instance.listCharacter[i];
            char_data.IsUsedAdventure = false;

            // A character whose type is in DuplicateTypeList is hidden unless its inventory id is
            // in TempInvenIDList, and removing a type unhides its characters. A character that is
            // already marked and whose type is listed matches no branch and stays hidden.
            if (DuplicateTypeList.Contains(char_data.m_objChar.m_nType) && 
                !char_data.IsEquipDuplicate && !TempInvenIDList.Contains(char_data.m_i64InvenId))
            {
                char_data.IsEquipDuplicate = true;
            }
            else if (DuplicateTypeList.Contains(char_data.m_objChar.m_nType) && TempInvenIDList.Contains(char_data.m_i64InvenId))
            {
                char_data.IsEquipDuplicate = false;
            }
            else if (!DuplicateTypeList.Contains(char_data.m_objChar.m_nType) && 
                     char_data.IsEquipDuplicate && !TempInvenIDList.Contains(char_data.m_i64InvenId))
            {
                char_data.IsEquipDuplicate = false;
            }

            // IsUsedAdventure is always false at this point, so only the duplicate flag decides.
            if (char_data.IsEquipDuplicate && !char_data.IsUsedAdventure)
            {
                continue;
            }
            
            CharacterDataList.Add(char_data);
        }

        // Sorts descending by RecommendCount, then grade, then level, then type, so the most
        // recommended high-grade, high-level characters come first.
        CharacterDataList.Sort(
            (_cd1, _cd2) =>
            {
                int nCompare = _cd1.RecommendCount.CompareTo(_cd2.RecommendCount);
                if (nCompare == 0)
                {
                    nCompare = _cd1.m_objChar.m_eGrade.CompareTo(_cd2.m_objChar.m_eGrade);
                    if (nCompare == 0)
                    {
                        nCompare = _cd1.m_nLevel.CompareTo(_cd2.m_nLevel);
                        if (nCompare == 0)
                        {
                            return -_cd1.m_objChar.m_nType.CompareTo(_cd2.m_objChar.m_nType);
                        }
                        else
                        {
                            return -nCompare;
                        }
                    }
                    else
                    {
                        return -nCompare;
                    }
                }
                else
                {
                    return -nCompare;
                }

            }
        );
    }

    /// <summary>
    /// Stores one changed adventure. With _bSortOnly false it only swaps matching entries in
    /// ShowAdventureInfoList, leaving AdventureInfoList and the order alone; with true (the
    /// default) it updates or appends in AdventureInfoList and then refilters and re-sorts
    /// everything through RefreshAdventureList.
    /// </summary>
    public static void SetAdventureList(AdventureInfo _info, bool _bSortOnly = true)
    {
        // Null or empty input changes nothing.
        if (_info.IsNullOrEmpty())
        {
            return;
        }

        if (!_bSortOnly)
        {
            for (int i = 0; i < ShowAdventureInfoList.Count; ++i)
            {
                if (ShowAdventureInfoList[i].AdventureIdx == _info.AdventureIdx)
                {
                    ShowAdventureInfoList[i] = _info;
                }
            }
        }
        else
        {
            bool bNewAdv = true;

            // Every entry with the same AdventureIdx is replaced, not just the first one.
            for (int i = 0; i < AdventureInfoList.Count; ++i)
            {
                if (AdventureInfoList[i].AdventureIdx == _info.AdventureIdx)
                {
                    AdventureInfoList[i] = _info;
                    bNewAdv = false;
                }
            }

            if (bNewAdv)
            {
                AdventureInfoList.Add(_info);
            }

            RefreshAdventureList();
        }
    }

    /// <summary>
    /// Applies the server reply for starting an adventure: builds the party record, marks the
    /// adventure running, then rebuilds the display and character lists so the sent characters
    /// leave the pick list.
    /// </summary>
    public static AdventureInfo SetAdvntureStartInfo(JSONNode _json, bool _bSortOnly)
    {
        int nAdvIndex = _json["advt_index"].AsInt;
        int nSuccessPct = _json["success_pct"].AsInt;
        DateTime startTime = MBUtil.ConvertDateToKoreaTime(_json["advt_start_time"].AsLong);
        DateTime endTime = MBUtil.ConvertDateToKoreaTime(_json["advt_end_time"].AsLong);

        AdventureUserInfo userInfo = AdventureUserInfo.CreateFromData(_json["deck_list"].AsArray,
                                                                    startTime, endTime, nSuccessPct);
        AdventureInfo info = GetAdventureInfoByAdvIndex(nAdvIndex);

        // Only one party record is kept: the first start adds it, and later starts overwrite slot
        // 0.
        if (info.UserInfoList.Count == 0)
        {
            info.UserInfoList.Add(userInfo);
        }
        else
        {
            info.UserInfoList[0] = userInfo;
        }
        // Remaining time starts one second short of the full duration, e.g. a FinishedTime of 3600
        // s gives 3599 s, which RefreshRemainTime then counts down.
        info.RemainTime = TimeSpan.FromSeconds(info.FinishedTime.TotalSeconds - 1);
        info.State = ADVENTURE_STATE.ADVENTURE;
        info.TempEquipDic.Clear();

        // Runs before RefreshCharacterList so the display list already shows this adventure in
        // ADVENTURE state and its characters count as busy.
        SetAdventureList(info, _bSortOnly);

        // Clears the duplicate and recommend marks from the party-picking step before the pick
        // list is rebuilt.
        DuplicateTypeList.Clear();
        for (int i = 0; i < CharacterDataList.Count; ++i)
        {
            CharacterDataList[i].IsEquipDuplicate = false;
            CharacterDataList[i].RecommendCount = 0;
        }

        RefreshCharacterList();
        return info;
    }

    /// <summary>
    /// Applies a reward claim result: sets the success or fail state and the matching reward table
    /// for display, refilters the lists, frees characters, and deducts any rubies the server
    /// reports as spent.
    /// </summary>
    public static AdventureInfo SetAdventureResult(int _nAdventureIndex, JSONNode _json)
    {
        AdventureInfo info = GetAdventureInfoByAdvIndex(_nAdventureIndex);
        // Only the value 1 counts as success; any other value sets the fail state.
        bool bSuccess = _json["is_success_reward"].AsInt == 1;
        info.State = bSuccess ? ADVENTURE_STATE.ENDED_REWARD_COMP_SUCCESS : ADVENTURE_STATE.ENDED_REWARD_COMP_FAIL;
        info.ShowingRewardDic = bSuccess ? info.SuccessRewardDic : info.FailRewardDic;
        // Uses the default full refilter, so the new state decides whether the entry stays listed.
        SetAdventureList(info);

        RefreshCharacterList();

        int nUsedRuby = _json["used_ruby_amount"].AsInt;

        // The diamond balance is reduced locally by the server-reported amount and the top bar is
        // redrawn; a zero or negative amount changes nothing.
        if (nUsedRuby > 0)
        {
            MBUserInfo.Instance.nDiamond.Val -= nUsedRuby;
            MBTopInfomation.Instance.UpdateUI();
        }
        return info;
    }

    /// <summary>
    /// Applies a cancel reply: it frees the party's characters and, when the server confirms the
    /// cancel, returns the adventure to READY with its full duration and no party.
    /// </summary>
    public static AdventureInfo SetAdventureCancel(int _nAdventureIndex, JSONNode _json, bool _bSortOnly = false)
    {
        AdventureInfo info = GetAdventureInfoByAdvIndex(_nAdventureIndex);
        bool bCancel = _json["is_cancle"].AsInt == 1;
        // Characters are unmarked even when is_cancle is not 1; the RefreshCharacterList below
        // recomputes the marks from the display list for every character it does not skip.
        for (int i = 0; i < MBUserInfo.Instance.listCharacter.Count; i++)
        {
            MBInfoCharacterData userchar = MBUserInfo.Instance.listCharacter[i];
            if (info.UserInfoList[0].CharacterIndexList.Contains(userchar.m_i64InvenId))
            {
                userchar.IsUsedAdventure = false;
                MBUserInfo.Instance.listCharacter[i] = userchar;
            }
        }
        
        if (bCancel)
        {
            info.State = ADVENTURE_STATE.READY;
            // Unlike a start, the full FinishedTime is restored without the one-second offset.
            info.RemainTime = info.FinishedTime;
            info.UserInfoList = new List<AdventureUserInfo>();
        }

        SetAdventureList(info);
        RefreshCharacterList();
        return info;
    }

    /// <summary>
    /// Marks or unmarks every pickable character of one type as a duplicate and keeps
    /// DuplicateTypeList in step, so the next RefreshCharacterList hides or unhides that type.
    /// </summary>
    public static void SetEquipDuplicate(int _nType, bool _bEquip)
    {
        for (int i = 0; i < CharacterDataList.Count; ++i)
        {
            MBInfoCharacterData char_data = CharacterDataList[i];
            if (char_data.m_objChar.m_nType == _nType)
            {
                char_data.IsEquipDuplicate = _bEquip;
            }
            CharacterDataList[i] = char_data;
        }
        
        if (_bEquip)
        {
            AddDuplicateType(_nType);
        }
        else
        {
            RemoveDuplicateType(_nType);
        }
    }

    /// <summary>
    /// Membership is checked first, so each type appears at most once and a single Remove in
    /// RemoveDuplicateType clears it fully.
    /// </summary>
    public static void AddDuplicateType(int _nType)
    {
        if (!DuplicateTypeList.Contains(_nType))
        {
            DuplicateTypeList.Add(_nType);
        }
    }

    /// <summary>
    /// Removing a type that is not present does nothing.
    /// </summary>
    public static void RemoveDuplicateType(int _nType)
    {
        if (DuplicateTypeList.Contains(_nType))
        {
            DuplicateTypeList.Remove(_nType);
        }
    }

    /// <summary>
    /// Adds recommend points to pickable characters that match one adventure bonus condition, then
    /// rebuilds and re-sorts the pick list. Points accumulate over calls until ResetRecommend or
    /// the resets in InitAdventureData and SetAdvntureStartInfo set them back to zero.
    /// </summary>
    public static void CheckRecommend(ADVENTURE_BONUS_TYPE _eType, int _nInfo)
    {
        for (int i = 0; i < CharacterDataList.Count; ++i)
        {
            MBInfoCharacterData char_data = CharacterDataList[i];
            if (char_data.m_objChar.m_eGrade < MB_CARD_GRADE.LV_5)
            {
                //상급 이상만 체크 추천 체크
                continue;
            }

            // A designated match by variety adds 2, while a group match by parent or a nation
            // match adds 1; e.g. a character that meets a designated bonus and a nation bonus over
            // two calls reaches 3. Any other bonus type adds nothing.
            if (_eType == ADVENTURE_BONUS_TYPE.DESIGNATED_FRIENDS)
            {
                if (char_data.m_objChar.m_nVariety == _nInfo)
                {
                    char_data.RecommendCount += 2;
                }
            }
            else if (_eType == ADVENTURE_BONUS_TYPE.FRIENDS_GROUP)
            {
                if (char_data.m_objChar.m_nParent == _nInfo)
                {
                    char_data.RecommendCount++;
                }
            }
            else if (_eType == ADVENTURE_BONUS_TYPE.NATION)
            {
                if ((int)char_data.m_eNation == _nInfo)
                {
                    char_data.RecommendCount++;
                }
            }
            CharacterDataList[i] = char_data;
        }
        RefreshCharacterList();
    }

    /// <summary>
    /// Clears duplicate marks on the whole roster rather than only on CharacterDataList, so
    /// characters hidden as duplicates are reset too.
    /// </summary>
    public static void ResetDuplicate()
    {
        DuplicateTypeList.Clear();
        for (int i = 0; i < MBUserInfo.Instance.listCharacter.Count; ++i)
        {
            MBInfoCharacterData _data = MBUserInfo.Instance.listCharacter[i];
            _data.IsEquipDuplicate = false;
            MBUserInfo.Instance.listCharacter[i] = _data;
        }
    }

    /// <summary>
    /// Zeroes recommend points on the whole roster; CharacterDataList keeps its current order until
    /// the next RefreshCharacterList.
    /// </summary>
    public static void ResetRecommend()
    {
        for (int i = 0; i < MBUserInfo.Instance.listCharacter.Count; ++i)
        {
            MBInfoCharacterData _data = MBUserInfo.Instance.listCharacter[i];
            _data.RecommendCount = 0;
            MBUserInfo.Instance.listCharacter[i] = _data;
        }
    }

    /// <summary>
    /// Each call subtracts exactly one second from every running adventure in the display list, so
    /// the shown time follows the number of calls, not the clock.
    /// </summary>
    public static void RefreshRemainTime()
    {
        for (int i = 0; i < ShowAdventureInfoList.Count; ++i)
        {
            if (ShowAdventureInfoList[i].State == ADVENTURE_STATE.ADVENTURE)
            {
                AdventureInfo _info = ShowAdventureInfoList[i];
                _info.RemainTime = TimeSpan.FromSeconds(_info.RemainTime.TotalSeconds - 1);
                ShowAdventureInfoList[i] = _info;
            }
        }
    }

    /// <summary>
    /// Linear search of the full list that returns the first match, or the type's default when no
    /// adventure has that index.
    /// </summary>
    public static AdventureInfo GetAdventureInfoByAdvIndex(int _nIndex)
    {
        for (int i = 0; i < AdventureInfoList.Count; ++i)
        {
            if (AdventureInfoList[i].AdventureIdx == _nIndex)
            {
                return AdventureInfoList[i];
            }
        }
        return default(AdventureInfo);
    }

    /// <summary>
    /// Maps each inventory id in a running adventure's first party record to that adventure's
    /// index; if an id appears in two running adventures, the one earlier in the display list wins.
    /// </summary>
    public static Dictionary<long, int> GetCurCharacterIndex()
    {
        Dictionary<long, int> curAdventureInfoList = new Dictionary<long, int>();
        for (int i = 0; i < ShowAdventureInfoList.Count; i++)
        {
            bool IsCurAdventure = ShowAdventureInfoList[i].State == ADVENTURE_STATE.ADVENTURE;
            if (ShowAdventureInfoList[i].UserInfoList.Count > 0 && IsCurAdventure)
            {
                List<long> idxList = ShowAdventureInfoList[i].UserInfoList[0].CharacterIndexList;
                for (int j = 0; j < idxList.Count; j++)
                {
                    if (!curAdventureInfoList.ContainsKey(idxList[j]))
                    {
                        curAdventureInfoList.Add(idxList[j], ShowAdventureInfoList[i].AdventureIdx);
                    }
                }
            }
        }

        return curAdventureInfoList;
    }

    /// <summary>
    /// Maps each inventory id to every finished-but-unrewarded adventure it was sent on, in display
    /// order, because one character can have several rewards waiting for collection.
    /// </summary>
    public static Dictionary<long, List<int>> GetUsedCharacterIndex()
    {
        Dictionary<long, List<int>> curAdventureInfoList = new Dictionary<long, List<int>>();
        for (int i = 0; i < ShowAdventureInfoList.Count; i++)
        {
            bool IsUsedAdventure = ShowAdventureInfoList[i].State == ADVENTURE_STATE.ENDED_BEFORE_REWARD;
            if (ShowAdventureInfoList[i].UserInfoList.Count > 0 && IsUsedAdventure)
            {
                List<long> idxList = ShowAdventureInfoList[i].UserInfoList[0].CharacterIndexList;
                for (int j = 0; j < idxList.Count; j++)
                {
                    if (!curAdventureInfoList.ContainsKey(idxList[j]))
                    {
                        curAdventureInfoList.Add(idxList[j], new List<int>() { ShowAdventureInfoList[i].AdventureIdx });
                    }
                    else
                    {
                        curAdventureInfoList[idxList[j]].Add(ShowAdventureInfoList[i].AdventureIdx);
                    }
                }
            }
        }

        return curAdventureInfoList;
    }

    /// <summary>
    /// Sums the bonus points one character earns toward adventure _nIndex, looking up points by
    /// bonus type and the character's grade. It also sets each bonus's ConditionCheck to whether
    /// this character met it.
    /// </summary>
    public static int GetConditionBonus(int _nIndex, MBInfoCharacterData _charData)
    {
        int nBonusPt = 0;
        List<AdventureBonusInfo> bonusList = FMAdventureData.GetAdventureInfoByAdvIndex(_nIndex).BonusInfoCheckList;
        for (int i = 0; i < bonusList.Count; ++i)
        {
            AdventureBonusInfo bonus = bonusList[i];
            bool bBonus = bonus.GetConditionCount(_charData);
            if (bBonus)
            {
                // Points are indexed by grade, e.g. a character whose grade casts to 5 and meets a
                // NATION bonus adds AddPtByOption[NATION][5].
                nBonusPt += FMAdventureData.AddPtByOption[bonus.BonusType][(int)_charData.m_objChar.m_eGrade];
                bonus.ConditionCheck = true;
            }
            else if (!bBonus && bonus.ConditionCheck)
            {
                bonus.ConditionCheck = false;
            }

            // A missed designated bonus still pays the FRIENDS_GROUP rate when the character
            // shares a parent with the designated variety, and the bonus then counts as met.
            if (bonus.BonusType == ADVENTURE_BONUS_TYPE.DESIGNATED_FRIENDS && !bBonus)
            {
                //지정 조각상일 경우 추가 조건으로 조각상 무리 체크
                MBCharacterData charData = MBCharacterData.GetCharacterDataByVariety(bonus.BonusInfo);
                if (charData.m_nParent == _charData.m_objChar.m_nParent)
                {
                    nBonusPt += FMAdventureData.AddPtByOption[ADVENTURE_BONUS_TYPE.FRIENDS_GROUP][(int)_charData.m_objChar.m_eGrade];
                    bonus.ConditionCheck = true;
                }
            }
        }
        return nBonusPt;
    }

    /// <summary>
    /// Adds the grade entry and the level entry, e.g. grade index 3 and level 10 give
    /// AddPtByCharacterGrade[3] + AddPtByCharacterLevel[10], so the level table needs an entry at
    /// every level passed in.
    /// </summary>
    public static int GetGradeLevelBonus(MB_CARD_GRADE _eGrade, int _nLevel)
    {
        int nCount = 0;
        nCount = FMAdventureData.AddPtByCharacterGrade[(int)_eGrade];
        nCount += FMAdventureData.AddPtByCharacterLevel[_nLevel];
        return nCount;
    }

    /// <summary>
    /// Counts displayed adventures that are waiting for reward collection.
    /// </summary>
    public static int RewardableCount()
    {
        int n = 0;
        for (int i = 0; i < ShowAdventureInfoList.Count; ++i)
        {
            if (ShowAdventureInfoList[i].State == ADVENTURE_STATE.ENDED_BEFORE_REWARD)
            {
                ++n;
            }
        }
        return n;
    }

    /// <summary>
    /// Largest exposure end time, as a Unix timestamp, seen among READY adventures; HasNewAdventure
    /// raises it, and InitAdventureData saves it to PlayerPrefs when it is positive.
    /// </summary>
    static long m_lResult = 0;

    /// <summary>
    /// Reports whether a READY adventure's listing ends later than the saved stamp, e.g. stamp 1000
    /// with READY end times 900 and 1200 gives m_lResult 1200 and true. Once InitAdventureData
    /// saves 1200, a later call finds 1200 not greater than 1200, returns false and resets
    /// m_lResult to 0.
    /// </summary>
    public static bool HasNewAdventure()
    {
        //이전 갱신 시간 로드
        string loadtTimeStr = PlayerPrefs.GetString("AdventureRefreshDay", "0");
        // long.Parse throws if the stored string is not a number; the default "0" makes the first
        // check treat any positive end time as new.
        long lLoadTime = long.Parse(loadtTimeStr);

        //갱신된 모험 리스트에서 가장 종료시간이 큰 값을 선정
        for (int i = 0; i < ShowAdventureInfoList.Count; i++)
        {
            // m_lResult is not reset before this loop, so a value kept from an earlier true result
            // still counts, and only READY entries can raise it.
            long lListExposeEndTime = (long)MBUtil.ConvertToUnixTimestamp(ShowAdventureInfoList[i].ListExposedEndTime);
            if (ShowAdventureInfoList[i].State == ADVENTURE_STATE.READY)
            {
                m_lResult = System.Math.Max(lListExposeEndTime, m_lResult);
            }
        }

        //모험 갱신
        if (m_lResult > lLoadTime)
        {
            //스탬프 확인하지 않음
            return true;
        }
        else
        {
            //모두 갱신 확인함
            m_lResult = 0;
            return false;
        }
    }
}
