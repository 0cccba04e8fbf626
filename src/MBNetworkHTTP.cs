/*
 * Wraps a set of game-server calls as Unity coroutines on MBNetworkHTTP. Each one builds a JSON
 * request with an outer object, a header from WriteRequestHeder naming the server function, and an
 * inner object of parameters. It encodes the text with MBUtil.StrToByteArray, fills in
 * ignoreRetcodes where needed, and yields on NetCall. It then copies retdata into shared
 * singletons such as FMMatchingInfo, MBUserInfo, MBDesignData, MBTopInfomation and
 * SocialExtension, but only when isSuccess() holds. Callers may pass their own NetResponse and a
 * Container<int> to read the outcome, and every path that reaches NetCall ends with
 * result.OnDone().
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class MBNetworkHTTP : MonoBehaviour
{
  /// <summary>
  /// Sends FuncRoomServerChk with an empty parameter object and, on success, rebuilds the matching
  /// design data held by FMMatchingInfo: room entries from "list", plus the member-button,
  /// mode-button and unlimit_info lists, each added in server order.
  /// </summary>
  public IEnumerator RequestFuncServerDesignDataV2(NetResponse result = null)
  {
    // The writer nesting is always outer object, header, inner parameter object, close inner,
    // close outer; every request in this class keeps that order, and an unbalanced Start/End pair
    // would produce malformed JSON.
    JsonWriterWrapper jsonWriter = new JsonWriterWrapper();
    jsonWriter.WriteObjectStart();
    WriteRequestHeder(jsonWriter, "FuncRoomServerChk");
    jsonWriter.WriteObjectStart();
    jsonWriter.WriteObjectEnd();
    jsonWriter.WriteObjectEnd();

    // A default NetResponse is created when the caller gives none, so the code below can read
    // retcode and retdata without null checks; the caller then cannot see the response.
    if (result == null)
      result = new NetResponse();

    // Yielding on the nested coroutine suspends this method until NetCall has filled result, so
    // every read of result below sees the finished response.
    yield return StartCoroutine(this.NetCall(MBUtil.StrToByteArray(jsonWriter.ToString()), result));

    if (result.isSuccess() == true)
    {
      var total_game_money = result.retdata["total_game_money"];
      // The design list is cleared before anything is added, so each successful call replaces the
      // previous data instead of appending to it; a failed call leaves the old data in place.
      FMMatchingInfo.Instance().ClearDesignDataList();

      var list = result.retdata["list"].AsArray;
      // The member, mode and unlimit lists are read only inside this check, so a response with no
      // "list" array leaves those three sections untouched as well.
      if (list != null)
      {
        for (int i = 0; i < list.Count; ++i)
        {
          var is_enter = list[i]["is_enter"].AsInt;
          var mode = list[i]["mode"].AsInt;
          var id = list[i]["id"].AsInt;
          var show_seq = list[i]["show_seq"].AsInt;
          var title = (string)list[i]["title"];
          var seq_flg = list[i]["seq_flg"].AsInt;

          var gmoney_type = (string)list[i]["s_gmoney_type"];
          // Starts at ALLIN, so a missing or unrecognised s_gmoney_type falls through every case
          // and stays ALLIN; for example "FIX" gives FIX while "ABC" gives ALLIN.
          FMMatchingInfo.FM_ROOM_MONEY_TYPE fM_ROOM_MONEY_TYPE = FMMatchingInfo.FM_ROOM_MONEY_TYPE.ALLIN;
          switch (gmoney_type)
          {
            case "ALLIN":
              fM_ROOM_MONEY_TYPE = FMMatchingInfo.FM_ROOM_MONEY_TYPE.ALLIN;
              break;
            case "FIX":
              fM_ROOM_MONEY_TYPE = FMMatchingInfo.FM_ROOM_MONEY_TYPE.FIX;
              break;
            case "MIN":
              fM_ROOM_MONEY_TYPE = FMMatchingInfo.FM_ROOM_MONEY_TYPE.MIN;
              break;
            case "INF":
              fM_ROOM_MONEY_TYPE = FMMatchingInfo.FM_ROOM_MONEY_TYPE.INF;
              break;
          }

          var gmoney_owner = (string)list[i]["s_gmoney_owner"];
          // Any owner string other than "USER", including a missing one, leaves the owner as SYS.
          FMMatchingInfo.FM_ROOM_MONEY_OWNER_TYPE fM_ROOM_MONEY_OWNER = FMMatchingInfo.FM_ROOM_MONEY_OWNER_TYPE.SYS;
          switch (gmoney_owner)
          {
            case "USER":
              fM_ROOM_MONEY_OWNER = FMMatchingInfo.FM_ROOM_MONEY_OWNER_TYPE.USER;
              break;
            case "SYS":
              fM_ROOM_MONEY_OWNER = FMMatchingInfo.FM_ROOM_MONEY_OWNER_TYPE.SYS;
              break;
          }

          var s_gmoney = list[i]["s_gmoney"].AsDouble;
          var mieg = list[i]["mieg"].AsDouble;

          // mxeg is optional in the response; when the key is absent the value passed on is 0.
          double mxeg = 0;
          if (list[i]["mxeg"] != null)
          {
            mxeg = list[i]["mxeg"].AsDouble;
          }

          // Both UI labels default to the empty string when their keys are absent, and the empty
          // string matches no case below, so the amount stays NONE.
          var ui_gm_front_str = String.Empty;
          var ui_gm_rear_str = String.Empty;
          if (list[i]["ui_gm_front"] != null)
          {
            ui_gm_front_str = (string)list[i]["ui_gm_front"];
          }
          if (list[i]["ui_gm_rear"] != null)
          {
            ui_gm_rear_str = (string)list[i]["ui_gm_rear"];
          }

          // Front and rear labels map through the same five names; anything else keeps NONE, so
          // "MORE" gives MORE while "more" gives NONE because the match is case-sensitive.
          FMMatchingInfo.FM_ROOM_MONEY_AMOUNT fM_ROOM_MONEY_FRONT_AMOUNT = FMMatchingInfo.FM_ROOM_MONEY_AMOUNT.NONE;
          switch (ui_gm_front_str)
          {
            case "NONE":
              fM_ROOM_MONEY_FRONT_AMOUNT = FMMatchingInfo.FM_ROOM_MONEY_AMOUNT.NONE;
              break;
            case "MORE":
              fM_ROOM_MONEY_FRONT_AMOUNT = FMMatchingInfo.FM_ROOM_MONEY_AMOUNT.MORE;
              break;
            case "BELOW":
              fM_ROOM_MONEY_FRONT_AMOUNT = FMMatchingInfo.FM_ROOM_MONEY_AMOUNT.BELOW;
              break;
            case "EXCESS":
              fM_ROOM_MONEY_FRONT_AMOUNT = FMMatchingInfo.FM_ROOM_MONEY_AMOUNT.EXCESS;
              break;
            case "UNDER":
              fM_ROOM_MONEY_FRONT_AMOUNT = FMMatchingInfo.FM_ROOM_MONEY_AMOUNT.UNDER;
              break;
          }

          FMMatchingInfo.FM_ROOM_MONEY_AMOUNT fM_ROOM_MONEY_REAR_AMOUNT = FMMatchingInfo.FM_ROOM_MONEY_AMOUNT.NONE;
          switch (ui_gm_rear_str)
          {
            case "NONE":
              fM_ROOM_MONEY_REAR_AMOUNT = FMMatchingInfo.FM_ROOM_MONEY_AMOUNT.NONE;
              break;
            case "MORE":
              fM_ROOM_MONEY_REAR_AMOUNT = FMMatchingInfo.FM_ROOM_MONEY_AMOUNT.MORE;
              break;
            case "BELOW":
              fM_ROOM_MONEY_REAR_AMOUNT = FMMatchingInfo.FM_ROOM_MONEY_AMOUNT.BELOW;
              break;
            case "EXCESS":
              fM_ROOM_MONEY_REAR_AMOUNT = FMMatchingInfo.FM_ROOM_MONEY_AMOUNT.EXCESS;
              break;
            case "UNDER":
              fM_ROOM_MONEY_REAR_AMOUNT = FMMatchingInfo.FM_ROOM_MONEY_AMOUNT.UNDER;
              break;
          }

          var min = list[i]["tran"].AsInt;
          var arr_evt_tran = list[i]["evt_tran"].AsArray;
          // evt_tran is always a three-slot array, and slots the server does not send stay 0; for
          // example [5, 7] becomes {5, 7, 0} and a missing array becomes {0, 0, 0}.
          int[] evt_tran = new int[3];
          if (arr_evt_tran != null)
          {
            for (int j = 0; j < arr_evt_tran.Count; j++)
            {
              evt_tran[j] = arr_evt_tran[j].AsInt;
            }
          }
          // The "tran" value read into min is passed in the position between mieg and mxeg, so the
          // argument order here must follow AddMatchDesignData's parameter list.
          FMMatchingInfo.Instance().AddMatchDesignData(is_enter, mode, id, show_seq, title, seq_flg, fM_ROOM_MONEY_TYPE, fM_ROOM_MONEY_OWNER, s_gmoney, mieg, min, mxeg, fM_ROOM_MONEY_FRONT_AMOUNT, fM_ROOM_MONEY_REAR_AMOUNT, evt_tran);
        }

        var member_btn_list = result.retdata["member_btn_list"].AsArray;
        if (member_btn_list != null)
        {
          for (int i = 0; i < member_btn_list.Count; ++i)
          {
            var title = (string)member_btn_list[i]["title"];
            var cnt = member_btn_list[i]["cnt"].AsInt;
            var enable = member_btn_list[i]["enable"].AsInt;
            var recommend = member_btn_list[i]["recommend"].AsInt;

            FMMatchingInfo.Instance().AddMemberDesignData(title, cnt, enable, recommend);
          }
        }

        var mode_btn_list = result.retdata["mode_btn_list"].AsArray;
        if (mode_btn_list != null)
        {
          for (int i = 0; i < mode_btn_list.Count; ++i)
          {
            var title = (string)mode_btn_list[i]["title"];
            var mode = mode_btn_list[i]["mode"].AsInt;
            var enable = mode_btn_list[i]["enable"].AsInt;
            var recommend = mode_btn_list[i]["recommend"].AsInt;

            FMMatchingInfo.Instance().AddModeDesignData(title, mode, enable, recommend);
          }
        }

        // Unlike the button lists, every field of an unlimit_info entry is optional, so a bare {}
        // entry still adds a row with an empty title, isOn false and isUse -1.
        var unlimit_info = result.retdata["unlimit_info"].AsArray;
        if (unlimit_info != null)
        {
          for (int i = 0; i < unlimit_info.Count; ++i)
          {
            var title = String.Empty;
            var isOn = false;
            var isUse = -1;
            if (unlimit_info[i]["title"] != null)
            {
              title = (string)unlimit_info[i]["title"];
            }
            if (unlimit_info[i]["on"] != null)
            {
              // Only the integer 1 counts as on; 0, 2 or any other value gives false.
              isOn = (unlimit_info[i]["on"].AsInt == 1);
            }
            if (unlimit_info[i]["is_use"] != null)
            {
              isUse = unlimit_info[i]["is_use"].AsInt;
            }
            FMMatchingInfo.Instance().AddInfinityDesignData(title, isOn, isUse);
          }
        }
      }
    }
    // Called whether or not the request succeeded, so code waiting on result is always released
    // once NetCall has returned.
    result.OnDone();
  }

  /// <summary>
  /// Sends FuncChangeNickNameByItem with the fixed parameter type "HISTORY" and reads nothing back,
  /// so the caller has to inspect the NetResponse it passed in.
  /// </summary>
  public IEnumerator RequestFuncChangeNicknameByItem(NetResponse result = null)
  {
    JsonWriterWrapper jsonWriter = new JsonWriterWrapper();
    jsonWriter.WriteObjectStart();
    WriteRequestHeder(jsonWriter, "FuncChangeNickNameByItem");
    jsonWriter.WriteObjectStart();

    jsonWriter.WritePair("type", "HISTORY");

    jsonWriter.WriteObjectEnd();
    jsonWriter.WriteObjectEnd();

    if (result == null)
      result = new NetResponse();

    yield return StartCoroutine(this.NetCall(MBUtil.StrToByteArray(jsonWriter.ToString()), result));

    result.OnDone();
  }

  // 닉네임 변경하기
  public IEnumerator RequestFuncChangeNickname(string strNickname, Container<int> errorCode = null, NetResponse result = null, int nCharId = 0)
  {
    JsonWriterWrapper jsonWriter = new JsonWriterWrapper();
    jsonWriter.WriteObjectStart();
    WriteRequestHeder(jsonWriter, "FuncChangeNickname");
    jsonWriter.WriteObjectStart();

    jsonWriter.WritePair("nickname", strNickname);
    jsonWriter.WritePair("selected_character", nCharId);

    jsonWriter.WriteObjectEnd();
    jsonWriter.WriteObjectEnd();

    if (result == null)
      result = new NetResponse();

    // These four retcodes are listed in ignoreRetcodes, so the caller can react to them through
    // errorCode.
    result.ignoreRetcodes = new int[] { (int)NetwriteRetCode.TYPO, (int)NetwriteRetCode.LEGTH, (int)NetwriteRetCode.BLACK, (int)NetwriteRetCode.NULL };

    yield return StartCoroutine(this.NetCall(MBUtil.StrToByteArray(jsonWriter.ToString()), result));

    // errorCode takes the raw retcode first; the empty-nickname check further down may overwrite
    // it with NULL.
    if (errorCode != null)
      errorCode.contents = result.retcode;

    if (result.isSuccess() == true)
    {
      var myInfo = MBUserInfo.Instance;
      var charList = result.retdata["character_list"].AsArray;
      // The list is cleared and then refilled from character_list, but usingCharacter is not reset
      // here, so when no returned id equals nCharId it keeps its earlier value.
      myInfo.listCharacter.Clear();

      if (charList.Count == 0)
      {
        Debug.LogError("No Have Character");
      }

      for (int i = 0; i < charList.Count; ++i)
      {
        MBInfoCharacterData characterData = new MBInfoCharacterData(charList[i]);

        // The using-character match runs before the GetCharacterData check, so a character that is
        // skipped below can still become usingCharacter while being left out of listCharacter.
        if (characterData != null && characterData.m_nId == nCharId)
        {
          myInfo.usingCharacter = characterData;
        }

        // CheckTagsTime runs on every returned character, including ones skipped afterwards.
        characterData.CheckTagsTime();
        if (characterData.GetCharacterData() == null)
        {
          continue;
        }
        else
        {
          myInfo.listCharacter.Add(characterData);
        }
      }

      if (myInfo.usingCharacter == null)
      {
        Debug.LogError("사용 캐릭터가 없습니다.");
      }

      MBUserInfo.Instance.strNickname = (string)result.retdata["nickname"];

      // A success reply with an empty nickname is reported to the caller as NULL rather than as a
      // success code.
      if (String.IsNullOrEmpty(MBUserInfo.Instance.strNickname) && errorCode != null)
      {
        errorCode.contents = (int)NetwriteRetCode.NULL;
      }
    }
    result.OnDone();
  }

  /// <summary>
  /// Loads the player's nation items and deck size. deck_size is stored unconditionally, while the
  /// item list is handed to SetNationSkillServerData only when the array is present.
  /// </summary>
  public IEnumerator RequestFuncNationItemList(NetResponse result = null)
  {
    JsonWriterWrapper jsonWriter = new JsonWriterWrapper();
    jsonWriter.WriteObjectStart();
    WriteRequestHeder(jsonWriter, "FuncNationItemList");
    jsonWriter.WriteObjectStart();
    jsonWriter.WriteObjectEnd();
    jsonWriter.WriteObjectEnd();

    if (result == null)
      result = new NetResponse();

    yield return StartCoroutine(this.NetCall(MBUtil.StrToByteArray(jsonWriter.ToString()), result));

    if (result.isSuccess() == true)
    {
      MBUserInfo.Instance.m_nationskill_deck_size = result.retdata["deck_size"].AsInt;

      var arr_nation_item_list = result.retdata["nation_item_list"].AsArray;
      if (arr_nation_item_list != null)
      {
        MBUserInfo.Instance.SetNationSkillServerData(arr_nation_item_list);
      }
    }
    result.OnDone();
  }

  /// <summary>
  /// Requests the nation-item design tables and passes the whole retdata object to
  /// MBDesignData.SetNationSkillData, which does all of the parsing.
  /// </summary>
  public IEnumerator RequestFuncNationItemDesignData(NetResponse result = null)
  {
    JsonWriterWrapper jsonWriter = new JsonWriterWrapper();
    jsonWriter.WriteObjectStart();
    WriteRequestHeder(jsonWriter, "FuncNationItemDesignData");
    jsonWriter.WriteObjectStart();
    jsonWriter.WriteObjectEnd();
    jsonWriter.WriteObjectEnd();

    if (result == null)
      result = new NetResponse();

    yield return StartCoroutine(this.NetCall(MBUtil.StrToByteArray(jsonWriter.ToString()), result));

    if (result.isSuccess() == true)
    {
      MBDesignData.SetNationSkillData(result.retdata);
    }
    result.OnDone();
  }

  /// <summary>
  /// Loads the nation-item slot layout and stores it through SetNationSkillSlotData; a reply
  /// without nation_item_slot_list leaves the stored slots unchanged.
  /// </summary>
  public IEnumerator RequestFuncNationItemSlotInfo(NetResponse result = null)
  {
    JsonWriterWrapper jsonWriter = new JsonWriterWrapper();
    jsonWriter.WriteObjectStart();
    WriteRequestHeder(jsonWriter, "FuncNationItemSlotInfo");
    jsonWriter.WriteObjectStart();
    jsonWriter.WriteObjectEnd();
    jsonWriter.WriteObjectEnd();

    if (result == null)
      result = new NetResponse();

    yield return StartCoroutine(this.NetCall(MBUtil.StrToByteArray(jsonWriter.ToString()), result));

    if (result.isSuccess() == true)
    {
      var arr_nation_item_list = result.retdata["nation_item_slot_list"].AsArray;
      if (arr_nation_item_list != null)
      {
        MBUserInfo.Instance.SetNationSkillSlotData(arr_nation_item_list);
      }
    }
    result.OnDone();
  }

  /// <summary>
  /// Places one owned nation item, identified by my_nation_item_idx, into the deck at order_seq for
  /// nation_code. On success it applies only the changed items and slots that the server returns,
  /// through the _Update setters, rather than reloading everything.
  /// </summary>
  public IEnumerator RequestFuncNationItemSaveDeck(int my_nation_item_idx, int nation_code, int order_seq, Container<int> errorCode = null, NetResponse result = null)
  {
    JsonWriterWrapper jsonWriter = new JsonWriterWrapper();
    jsonWriter.WriteObjectStart();
    WriteRequestHeder(jsonWriter, "FuncNationItemSaveDeck");
    jsonWriter.WriteObjectStart();

    jsonWriter.WritePair("my_nation_item_idx", my_nation_item_idx);
    jsonWriter.WritePair("nation_code", nation_code);
    jsonWriter.WritePair("order_seq", order_seq);

    jsonWriter.WriteObjectEnd();
    jsonWriter.WriteObjectEnd();

    if (result == null)
      result = new NetResponse();

    // Six rejection codes are listed in ignoreRetcodes here, so the caller should check errorCode
    // after the call.
    result.ignoreRetcodes = new int[] { (int)NetwriteRetCode.FIND_MINE_NATION_ITEM, (int)NetwriteRetCode.UPDATE_MINE_NATION_ITEM, (int)NetwriteRetCode.OVER_EQUIPPED_COUNT, (int)NetwriteRetCode.ALREADY_EQUIP_S01_NATIONITEM, (int)NetwriteRetCode.NATION_ITEM_CODE_NOT_MATCH, (int)NetwriteRetCode.NO_SK161 };

    yield return StartCoroutine(this.NetCall(MBUtil.StrToByteArray(jsonWriter.ToString()), result));

    if (errorCode != null)
      errorCode.contents = result.retcode;

    if (result.isSuccess() == true)
    {
      var arr_req_deck_nation_item_list = result.retdata["req_deck_nation_item_list"].AsArray;
      if (arr_req_deck_nation_item_list != null)
      {
        MBUserInfo.Instance.SetNationSkillServerData_Update(arr_req_deck_nation_item_list);
      }
      var arr_req_nation_item_slot_list = result.retdata["req_nation_item_slot_list"].AsArray;
      if (arr_req_nation_item_slot_list != null)
      {
        MBUserInfo.Instance.SetNationSkillSlotData_Update(arr_req_nation_item_slot_list);
      }
    }
    result.OnDone();
  }

  /// <summary>
  /// Levels up one item by sending its idx and a JSON array of material idxs; for example
  /// levelup_item_idx 12 and materials [3, 4] send object_nation_item_idx 12 and
  /// arr_material_nation_item_idx [3, 4].
  /// </summary>
  public IEnumerator RequestFuncNationItemLevelUp(int levelup_item_idx, List<int> material_item_idx, Container<int> errorCode = null, NetResponse result = null)
  {
    JsonWriterWrapper jsonWriter = new JsonWriterWrapper();
    jsonWriter.WriteObjectStart();
    WriteRequestHeder(jsonWriter, "FuncNationItemLevelUp");
    jsonWriter.WriteObjectStart();

    jsonWriter.WritePair("object_nation_item_idx", levelup_item_idx);
    jsonWriter.WritePropertyName("arr_material_nation_item_idx");
    jsonWriter.WriteArrayStart();
    // An empty material list still writes an empty array, so the key is always present in the
    // request.
    for (int i = 0; i < material_item_idx.Count; i++)
    {
      jsonWriter.Write(material_item_idx[i]);
    }
    jsonWriter.WriteArrayEnd();

    jsonWriter.WriteObjectEnd();
    jsonWriter.WriteObjectEnd();

    if (result == null)
      result = new NetResponse();

    result.ignoreRetcodes = new int[] { (int)NetwriteRetCode.UPDATE_MINE_NATION_ITEM, (int)NetwriteRetCode.NOT_ENOUGH_MONEY, (int)NetwriteRetCode.ALREADY_IS_FINAL_LEVEL };

    yield return StartCoroutine(this.NetCall(MBUtil.StrToByteArray(jsonWriter.ToString()), result));

    if (errorCode != null)
      errorCode.contents = result.retcode;

    if (result.isSuccess() == true)
    {
      var is_level_up = result.retdata["is_level_up"].AsInt;

      // The upgraded item is updated before the consumed materials are removed, and the removal is
      // called with true, unlike the grade-up and sell paths.
      var arr_object_nation_item = result.retdata["object_nation_item"].AsArray;
      if (arr_object_nation_item != null)
      {
        MBUserInfo.Instance.SetNationSkillServerData_Update(arr_object_nation_item);
      }
      var arr_delete_idx_list = result.retdata["delete_idx_list"].AsArray;
      if (arr_delete_idx_list != null)
      {
        MBUserInfo.Instance.SetNationSkillServerData_Remove(arr_delete_idx_list, true);
      }
    }
    result.OnDone();
  }

  /// <summary>
  /// Grade-up sends only material idxs and no target idx; the server returns the resulting item in
  /// new_nation_item.
  /// </summary>
  public IEnumerator RequestFuncNationItemGradelUp(List<int> material_item_idx, Container<int> errorCode = null, NetResponse result = null)
  {
    JsonWriterWrapper jsonWriter = new JsonWriterWrapper();
    jsonWriter.WriteObjectStart();
    WriteRequestHeder(jsonWriter, "FuncNationItemGradeUp");
    jsonWriter.WriteObjectStart();
    jsonWriter.WritePropertyName("arr_material_nation_item_idx");
    jsonWriter.WriteArrayStart();
    for (int i = 0; i < material_item_idx.Count; i++)
    {
      jsonWriter.Write(material_item_idx[i]);
    }
    jsonWriter.WriteArrayEnd();

    jsonWriter.WriteObjectEnd();
    jsonWriter.WriteObjectEnd();

    if (result == null)
      result = new NetResponse();

    result.ignoreRetcodes = new int[] { (int)NetwriteRetCode.UPDATE_MINE_NATION_ITEM, (int)NetwriteRetCode.NOT_ENOUGH_MATERIAL, (int)NetwriteRetCode.IS_MAX_GRADE, (int)NetwriteRetCode.VALUE_NOT_MAX };

    yield return StartCoroutine(this.NetCall(MBUtil.StrToByteArray(jsonWriter.ToString()), result));

    if (errorCode != null)
      errorCode.contents = result.retcode;

    if (result.isSuccess() == true)
    {
      var arr_new_nation_item = result.retdata["new_nation_item"].AsArray;
      if (arr_new_nation_item != null)
      {
        // New items are merged with the flag true, and the consumed materials in delete_idx_list
        // are then removed with the default flag.
        MBUserInfo.Instance.SetNationSkillServerData_Update(arr_new_nation_item, true);
      }
      var arr_delete_idx_list = result.retdata["delete_idx_list"].AsArray;
      if (arr_delete_idx_list != null)
      {
        MBUserInfo.Instance.SetNationSkillServerData_Remove(arr_delete_idx_list);
      }
    }
    result.OnDone();
  }

  /// <summary>
  /// Sells the listed nation items. The reward returned for them is applied to local currency, and
  /// the sold idxs returned in delete_idx_list are dropped from local data.
  /// </summary>
  public IEnumerator RequestFuncNationItemSell(List<int> arr_sell_idx, NetResponse result = null)
  {
    JsonWriterWrapper jsonWriter = new JsonWriterWrapper();
    jsonWriter.WriteObjectStart();
    WriteRequestHeder(jsonWriter, "FuncNationItemSell");
    jsonWriter.WriteObjectStart();
    jsonWriter.WritePropertyName("arr_sell_idx");
    jsonWriter.WriteArrayStart();
    for (int i = 0; i < arr_sell_idx.Count; i++)
    {
      jsonWriter.Write(arr_sell_idx[i]);
    }
    jsonWriter.WriteArrayEnd();
    jsonWriter.WriteObjectEnd();
    jsonWriter.WriteObjectEnd();
    if (result == null)
      result = new NetResponse();

    // EMPTY_SELL_ARRAY is the only retcode listed in ignoreRetcodes here, and this method takes no
    // errorCode container, so the caller has to read result.retcode directly.
    result.ignoreRetcodes = new int[] { (int)NetwriteRetCode.EMPTY_SELL_ARRAY };

    yield return StartCoroutine(this.NetCall(MBUtil.StrToByteArray(jsonWriter.ToString()), result));
    if (result.isSuccess() == true)
    {
      var reward_type = result.retdata["reward_type"].AsInt;
      var reward_price = result.retdata["reward_price"].AsInt;
      Debug.Log(String.Format("## reward_type:{0} reward_price:{1}", reward_type, reward_price));

      /// 재화의 차감 및 적립은 서버에서 수행한다. 로컬의 정보는 변경만 해준다.
      /// 넘어온 보상 type과 price에 따라서 재화변경 실시
      MBTopInfomation.Instance.RefreshCashes(reward_type, reward_price);

      var arr_delete_idx_list = result.retdata["delete_idx_list"].AsArray;
      if (arr_delete_idx_list != null)
      {
        MBUserInfo.Instance.SetNationSkillServerData_Remove(arr_delete_idx_list);
      }
    }
    result.OnDone();
  }

  /// <summary>
  /// Buys one more deck slot; on success the local deck size is replaced with the server's
  /// deck_size instead of being incremented locally.
  /// </summary>
  public IEnumerator RequestFuncNationItemAddDeckSize(Container<int> errorCode = null, NetResponse result = null)
  {
    JsonWriterWrapper jsonWriter = new JsonWriterWrapper();
    jsonWriter.WriteObjectStart();
    WriteRequestHeder(jsonWriter, "FuncNationItemAddDeckSize");
    jsonWriter.WriteObjectStart();
    jsonWriter.WriteObjectEnd();
    jsonWriter.WriteObjectEnd();

    if (result == null)
      result = new NetResponse();

    result.ignoreRetcodes = new int[]
    {
        (int)NetwriteRetCode.OVER_EXPAND_COUNT
    };

    yield return StartCoroutine(this.NetCall(MBUtil.StrToByteArray(jsonWriter.ToString()), result));

    if (errorCode != null)
      errorCode.contents = result.retcode;

    if (result != null && result.isSuccess())
    {
      MBUserInfo.Instance.m_nationskill_deck_size = result.retdata["deck_size"].AsInt;
    }
    result.OnDone();
  }

  /// <summary>
  /// Sends the player's app friends' user ids and rebuilds MBUserInfo.listGameFriends from the
  /// returned friendlist. Each returned friend is linked back to the matching SocialUser where one
  /// exists.
  /// </summary>
  public IEnumerator RequestFuncSNSFriend(List<SocialUser> appFriends, List<SocialUser> SocialUsers, NetResponse result = null)
  {
    Debug.Log1("RequestFuncSNSFriend");

    JsonWriterWrapper jsonWriter = new JsonWriterWrapper();
    MBUserInfo myInfo = MBUserInfo.Instance;

    jsonWriter.WriteObjectStart();
    WriteRequestHeder(jsonWriter, "FuncSNSFriend");
    jsonWriter.WriteObjectStart();

    // With no socialInfo, sns_type falls back to MB_SNS_TYPE.NONE, and the four account fields
    // below are left out of the request entirely.
    if (MBUserInfo.Instance.socialInfo != null)
    {
      jsonWriter.WritePair("sns_type", (int)MBUserInfo.Instance.socialInfo.socialType);
    }
    else
    {
      jsonWriter.WritePair("sns_type", (int)MB_SNS_TYPE.NONE);
    }

    if (myInfo.socialInfo != null)
    {
      jsonWriter.WritePair("kUuid", myInfo.socialInfo.kUuid);
      jsonWriter.WritePair("kServiceId", myInfo.socialInfo.kserviceUserId);
      jsonWriter.WritePair("kAccessToken", myInfo.socialInfo.kAccessToken);
      jsonWriter.WritePair("nzPlayerId", myInfo.socialInfo.NzPlayerId);
    }

    jsonWriter.WritePropertyName("app_friends");
    jsonWriter.WriteArrayStart();
    // Friends whose UserID is null or empty are left out of app_friends, so the array can be
    // shorter than appFriends.
    for (int i = 0; i < appFriends.Count; ++i)
    {
      SocialUser friend = appFriends[i];
      if (String.IsNullOrEmpty(friend.UserID) == false)
      {
        jsonWriter.Write(friend.UserID);
      }
    }
    jsonWriter.WriteArrayEnd();

    jsonWriter.WritePropertyName("social_friends");
    jsonWriter.WriteArrayStart();
    jsonWriter.WriteArrayEnd();

    jsonWriter.WriteObjectEnd();
    jsonWriter.WriteObjectEnd();

    if (result == null)
      result = new NetResponse();

    yield return StartCoroutine(this.NetCall(MBUtil.StrToByteArray(jsonWriter.ToString()), result));

    if (result.isSuccess() == true)
    {
      var myGameFriends = MBUserInfo.Instance.listGameFriends;
      // The game-friend list is cleared only after a successful reply, so a failed call keeps the
      // previous list.
      myGameFriends.Clear();
      var friendArray = result.retdata["friendlist"].AsArray;
      for (int i = 0; i < friendArray.Count; ++i)
      {
        // Skips entries that are null, the literal "null", or that have a missing or empty uid,
        // because strUID is the key used for the duplicate check below.
        if (friendArray[i] == null
          || friendArray[i].Value == null
          || friendArray[i] == "null"
          || friendArray[i]["uid"] == null
          || friendArray[i]["uid"].Value.Length == 0)
          continue;


        MBFriendInfo userInfo = new MBFriendInfo();
        var snsuid = ((string)friendArray[i]["sns_uid"]);
        // Links the entry to the first app friend whose UserID equals sns_uid; with no match the
        // friend info has no social user set.
        foreach (var friend in appFriends)
        {
          if (friend == null || friend.UserID == null)
            continue;

          if (friend.UserID.Equals(snsuid))
          {
            userInfo.SetSocialUser(friend);
            break;
          }
        }

        userInfo.strUID = (string)friendArray[i]["uid"];

        // The pending request-time record for this uid is removed before the empty and duplicate
        // checks, so it is removed even for entries that are later skipped as duplicates.
        MBUserInfo.Instance.friendRequestTimeRecord.Remove(userInfo.strUID);

        if (String.IsNullOrEmpty(userInfo.strUID) == true)
          continue;

        // A uid already in the list is skipped, so when the server repeats a friend only the first
        // occurrence is kept.
        MBFriendInfo friend_init = myGameFriends.Find(delegate (MBFriendInfo obj) { return obj.strUID.Equals(userInfo.strUID); });
        if (friend_init != null) continue;

        userInfo.strNickname = (string)friendArray[i]["nickname"];
        userInfo.dScore = friendArray[i]["score"].AsDouble;
        userInfo.strProfileUrl = ((string)friendArray[i]["profile_url"]);

        // TryParse leaves a timestamp at 0 when the string is missing or not a number, so a friend
        // with no send time reads as 0.
        Int64.TryParse(((string)friendArray[i]["energy_send_time"]), out userInfo.lSendEnergyTimeStamp);
        Int64.TryParse(((string)friendArray[i]["help_send_time"]), out userInfo.lSendHelpTimeStamp);
        Int64.TryParse(((string)friendArray[i]["wake_send_time"]), out userInfo.lSendWakeTimeStamp);

        userInfo.bDormant = friendArray[i]["dormant"].AsBool;

        myGameFriends.Add(userInfo);
      }
    }

    result.OnDone();
  }

  /// <summary>
  /// Wraps a single SocialUser in a new MBFriendInfo with strUID "-1" and runs
  /// RequestFuncSNSMessageLog on it as a nested coroutine, so the caller resumes only after that
  /// call finishes.
  /// </summary>
  public IEnumerator RequestFuncSNSMessageLog(SocialUser receiver, MB_SNS_MESSAGE_TYPE msgType, int push_onoff, NetResponse result = null)
  {
    MBFriendInfo info = new MBFriendInfo();
    info.SetSocialUser(receiver);
    info.strUID = "-1";

    yield return StartCoroutine(RequestFuncSNSMessageLog(info, msgType, push_onoff, result));
  }

  /// <summary>
  /// Sends INVITE message logs for a list of SocialUsers. On success it updates the total invite
  /// count, records the invitees through AddExpireInfo, and may set the emoticon flag.
  /// </summary>
  public IEnumerator RequestFuncSNSMessageLogForInvite(List<SocialUser> receivers, NetResponse result = null)
  {
    JsonWriterWrapper jsonWriter = new JsonWriterWrapper();

    jsonWriter.WriteObjectStart();
    WriteRequestHeder(jsonWriter, "FuncSNSMessageLog");
    jsonWriter.WriteObjectStart();

    if (MBUserInfo.Instance.socialInfo != null)
    {
      jsonWriter.WritePair("sns_uid", MBUserInfo.Instance.socialInfo.UserID);
      jsonWriter.WritePair("sns_type", (int)MBUserInfo.Instance.socialInfo.socialType);
    }
    else
    {
      // With no socialInfo, sns_uid is written as the number 0 instead of a string, alongside the
      // NONE type.
      jsonWriter.WritePair("sns_uid", 0);
      jsonWriter.WritePair("sns_type", (int)MB_SNS_TYPE.NONE);
    }

    jsonWriter.WritePropertyName("invite_list");
    jsonWriter.WriteArrayStart();
    foreach (var info in receivers)
    {
      if (info == null)
        continue;

      jsonWriter.WriteObjectStart();
      // The receiver key depends on the build's base social type: Facebook sends InviteToken, and
      // every other type sends kUuid under the same sns_uid name.
      if (SocialExtension.BASE_SOCIAL_TYPE == SocialType.Facebook)
      {
        jsonWriter.WritePair("sns_uid", info.InviteToken);
      }
      else
      {
        jsonWriter.WritePair("sns_uid", info.kUuid);
      }
      jsonWriter.WritePair("sns_name", info.NickName);
      jsonWriter.WriteObjectEnd();
    }
    jsonWriter.WriteArrayEnd();

    jsonWriter.WritePair("message_type", (int)MB_SNS_MESSAGE_TYPE.INVITE);
    jsonWriter.WriteObjectEnd();
    jsonWriter.WriteObjectEnd();

    if (result == null)
      result = new NetResponse();

    yield return StartCoroutine(this.NetCall(MBUtil.StrToByteArray(jsonWriter.ToString()), result));

    if (result.isSuccess() == true)
    {
      // The server's running total replaces the local count; when it lands exactly on 10, 20 or 30
      // a mail-count refresh is started without waiting for it, so 15 or 31 starts nothing.
      MBUserInfo.Instance.iCountInvite.Val = System.Convert.ToInt32((string)result.retdata["total_invite_count"]);
      switch (MBUserInfo.Instance.iCountInvite.Val)
      {
        case 10:
        case 20:
        case 30:
          StartCoroutine(RequestFuncTotalMailCount());
          break;
      }

      foreach (var info in receivers)
      {
        if (info == null)
          continue;

        // Expiry records use UserID, even though the request itself sent InviteToken or kUuid.
        SocialExtension.Instance.m_SocialLogInfo.AddExpireInfo(info.UserID, info.NickName);
      }

      // is_send_emoticon is read only while the emoticon event is active; otherwise IsSendEmiticon
      // is left unchanged.
      if (SocialExtension.Instance.IsEmoticonEvent)
      {
        SocialExtension.Instance.IsSendEmiticon = (result.retdata["is_send_emoticon"].AsInt == 1);
      }
    }
    result.OnDone();
  }

  /// <summary>
  /// Handles the REQUEST and INVITE message types for a list of friends. It writes request_list or
  /// invite_list, then applies the returned send time, invite count and rewards.
  /// </summary>
  public IEnumerator RequestFuncSNSMessageLog(List<MBFriendInfo> receivers, MB_SNS_MESSAGE_TYPE msgType, int push_onoff = 0, NetResponse result = null)
  {
    // Any other message type ends the coroutine right away without a request and without calling
    // result.OnDone().
    if (msgType != MB_SNS_MESSAGE_TYPE.REQUEST && msgType != MB_SNS_MESSAGE_TYPE.INVITE) yield break;

    JsonWriterWrapper jsonWriter = new JsonWriterWrapper();

    jsonWriter.WriteObjectStart();
    WriteRequestHeder(jsonWriter, "FuncSNSMessageLog");
    jsonWriter.WriteObjectStart();

    if (MBUserInfo.Instance.socialInfo != null)
    {
      jsonWriter.WritePair("sns_uid", MBUserInfo.Instance.socialInfo.UserID);
      jsonWriter.WritePair("sns_type", (int)MBUserInfo.Instance.socialInfo.socialType);
    }
    else
    {
      jsonWriter.WritePair("sns_uid", 0);
      jsonWriter.WritePair("sns_type", (int)MB_SNS_TYPE.NONE);
    }

    // INVITE lists only receivers that have socialInfo, sending their UserID and NickName; REQUEST
    // lists every receiver's strUID.
    if (msgType == MB_SNS_MESSAGE_TYPE.INVITE)
    {
      jsonWriter.WritePropertyName("invite_list");
      jsonWriter.WriteArrayStart();
      foreach (var receiver in receivers)
      {
        if (receiver.socialInfo == null)
          continue;

        jsonWriter.WriteObjectStart();
        jsonWriter.WritePair("sns_uid", receiver.socialInfo.UserID);
        jsonWriter.WritePair("sns_name", receiver.socialInfo.NickName);
        jsonWriter.WriteObjectEnd();
      }
      jsonWriter.WriteArrayEnd();
    }
    else if (msgType == MB_SNS_MESSAGE_TYPE.REQUEST)
    {
      jsonWriter.WritePropertyName("request_list");
      jsonWriter.WriteArrayStart();
      foreach (var receiver in receivers)
      {
        if (msgType == MB_SNS_MESSAGE_TYPE.REQUEST)
        {
          jsonWriter.Write(receiver.strUID);
        }
        else
        {
          if (receiver.socialInfo == null)
            continue;
          jsonWriter.Write(receiver.socialInfo.UserID);
        }
      }
      jsonWriter.WriteArrayEnd();
    }

    // push_onoff is passed through unchanged, with 0 when the caller omits it.
    jsonWriter.WritePair("message_type", (int)msgType);
    jsonWriter.WritePair("push_onoff", push_onoff);
    jsonWriter.WriteObjectEnd();
    jsonWriter.WriteObjectEnd();

    if (result == null)
      result = new NetResponse();

    yield return StartCoroutine(this.NetCall(MBUtil.StrToByteArray(jsonWriter.ToString()), result));
    if (result.isSuccess() == true)
    {

      // msgtime is parsed for both message types but is used only on the REQUEST branch below.
      var msg_send_time = System.Convert.ToInt64((string)result.retdata["msgtime"]);
      if (msgType == MB_SNS_MESSAGE_TYPE.INVITE)
      {
        MBUserInfo.Instance.iCountInvite.Val = System.Convert.ToInt32((string)result.retdata["total_invite_count"]);
        switch (MBUserInfo.Instance.iCountInvite.Val)
        {
          case 10:
          case 20:
          case 30:
            StartCoroutine(RequestFuncTotalMailCount());
            break;
        }

        foreach (var receiver in receivers)
        {
          if (receiver.socialInfo == null)
            continue;

          SocialExtension.Instance.m_SocialLogInfo.AddExpireInfo(receiver.socialInfo.UserID, receiver.socialInfo.NickName);
        }
      }
      else if (msgType == MB_SNS_MESSAGE_TYPE.REQUEST)
      {
        // Every receiver gets the same server send time, including entries with strUID "-1" built
        // by the single-user overload.
        for (int i = 0; i < receivers.Count; ++i)
        {
          receivers[i].lSendHelpTimeStamp = msg_send_time;
        }
      }

      // The reward array is handed to MBRewardInfo.RewardArray after either message type.
      var arr_reward = result.retdata["reward"].AsArray;
      MBRewardInfo.RewardArray(arr_reward);
    }
    result.OnDone();
  }
}
