/*
 * Loads the game's JSON tables at startup and hands each parsed tree to the static loader of the
 * data class that owns it. loadInitialAsset reads a small text table straight from Resources.
 * loadAssetProcess then loads the menu table, the localized tables named "Name@suffix" and some
 * numeric tables; where a loader takes two trees, a text table is paired with a numeric one.
 * loadDataAsset loads tables that carry no language suffix. Both coroutines stop at the first
 * required table that fails to load: tables loaded earlier stay loaded and later ones are never
 * read. Optional tables are skipped when missing.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class MBCommonData
{
	/// <summary>
	/// Parses a TextAsset found under Resources by name and returns null when no such asset exists.
	/// </summary>
	static JSONNode JsonParseResource(string resourceName)
	{
		TextAsset jsonFile = Resources.Load(resourceName, typeof(TextAsset)) as TextAsset;

		if (jsonFile == null)
			return null;

		JSONNode data = JSONNode.Parse(jsonFile.ToString());

		// The parsed JSONNode tree holds its own data, so the text asset can be released right
		// after parsing.
		Resources.UnloadAsset(jsonFile);

		return data;
	}

	//산재되어있던 번들로드들을 하나로 묶음.
	public static TextAsset GetTextBundle(string bundleName, string assetName, string ext = ".json")
	{
		// Loading goes through MBUtil.LoadTextAssetBundleOrPath. A missing asset is logged here,
		// so callers only need to check for null.
		TextAsset target = MBUtil.LoadTextAssetBundleOrPath(bundleName, assetName);

		if (target == null)
		{
			Debug.LogError(bundleName + " : " + assetName + " is not exist!");
			return null;
		}

		return target;
	}

	public static JSONNode JsonParseBundle(string bundleName, string assetName)
	{
		TextAsset textasset = GetTextBundle(bundleName, assetName);

		if (textasset == null)
			return null;

		string strjson = textasset.ToString();
		// Tables write the at-sign as the token "{a}", which is restored before parsing. For
		// example, "x{a}y" becomes "x@y".
		strjson = strjson.Replace("{a}", "@");
		JSONNode data = JSONNode.Parse(strjson);

		Resources.UnloadAsset(textasset);

		return data;
	}

	/// <summary>
	/// Any language other than KOR and ENG falls back to "kor". For ENG, a table named "UIText" is
	/// looked up as "UIText@eng".
	/// </summary>
	public static string getSuffix(MB_LANGUAGE selectedLang)
	{
		switch (selectedLang)
		{
			case MB_LANGUAGE.KOR:
				return "kor";
			case MB_LANGUAGE.ENG:
				return "eng";
		}
		return "kor";
	}

	/// <summary>
	/// The Windows editor is treated as Android and the macOS editor as iOS. Every other platform
	/// also yields "and".
	/// </summary>
	public static string GetPlatform()
	{
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
		{
			return "and";
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor)
		{
			return "ios";
		}
		return "and";
	}

	/// <summary>
	/// Reads the "uitext" array of Text/InitialText@suffix from Resources into MBText, so some text
	/// is available before the bundle tables are loaded.
	/// </summary>
	public static void loadInitialAsset(MB_LANGUAGE selectedLang)
	{
		//언어선택.
		string suffix = getSuffix(selectedLang);

		//이니셜텍스트 로드.
		TextAsset jsonInitialText = Resources.Load("Text/InitialText" + "@" + suffix, typeof(TextAsset)) as TextAsset;
		{
			//TextAsset에서 JSON파일을 가져옵니다.
			JSONNode _jsonnode = JSONNode.Parse(jsonInitialText.ToString().Replace("{a}", "@"));
			//그걸 텍스트에 적재합니다.
			MBText.readJson(_jsonnode["uitext"].AsArray);
			//다 읽었으니 TextAsset을 해제합니다.
			Resources.UnloadAsset(jsonInitialText);
		}
	}

	//라우팅작업 루틴.
	public static IEnumerator loadDataAsset()
	{
		//언어행.
		JSONNode jsonLanguage = JsonParseBundle(MBResConst.textassets, "Language");
		// Each table in this routine is required. A null result ends the coroutine with yield
		// break, so every table after it stays unloaded.
		if (jsonLanguage == null) yield break;
		MBLanguage.LoadData(jsonLanguage);

		//게임전반정보.
		JSONNode jsonGameData = JsonParseBundle(MBResConst.data, "gamedata");
		if (jsonGameData == null) yield break;
		MBGameData.LoadData(jsonGameData);

		//출석보상정보.
		JSONNode jsonAttendData = JsonParseBundle(MBResConst.data, "attendlist");
		if (jsonAttendData == null) yield break;
		MBAttendData.LoadData(jsonAttendData, MBAttendData.DataType.Default);

		//선물보상정보.
		JSONNode jsonGiftData = JsonParseBundle(MBResConst.data, "giftboxdata");
		if (jsonGiftData == null) yield break;
		MBGiftRewardData.LoadData(jsonGiftData);

		//초기데이타조각. 이상태에서 겜할 경우에 잡아내기 위해 미리 읽음.
		string introTutLayer = string.Empty;
		// The intro tutorial is read from the table named "introtutorial_new".
		introTutLayer = "introtutorial_new";

		JSONNode jsonIntroTutorial = JsonParseBundle(MBResConst.data, introTutLayer);
		if (jsonIntroTutorial == null) yield break;
		MBIntroTutorialData.LoadData(jsonIntroTutorial);

		//채팅이모티콘.
		JSONNode jsonEmoticonData = JsonParseBundle(MBResConst.data, "emoticon");
		if (jsonEmoticonData == null) yield break;
		MBEmoticonData.LoadData(jsonEmoticonData);

		//채팅금지어.
		JSONNode jsonSlangWords = JsonParseBundle(MBResConst.data, "slang");
		if (jsonSlangWords == null) yield break;
		MBSlangData.LoadData(jsonSlangWords);

		//팁행.
		JSONNode jsonTutorialTip = JsonParseBundle(MBResConst.data, "tutorial");
		if (jsonTutorialTip == null) yield break;
		MBTutorialData.LoadData(jsonTutorialTip);

		//광고정보.
		JSONNode jsonGameAction = JsonParseBundle(MBResConst.data, "gameactioncontrol");
		if (jsonGameAction == null) yield break;
		MBGameActionControlData.LoadData(jsonGameAction);

		//랭킹.
		JSONNode jsonRank = JsonParseBundle(MBResConst.data, "rankinglist");
		if (jsonRank == null) yield break;
		MBRankRewardData.LoadData(jsonRank);

		//친구랭킹.
		JSONNode jsonFriendRank = JsonParseBundle(MBResConst.data, "friendrankinglist");
		if (jsonFriendRank == null) yield break;
		MBRankRewardData.LoadDataForFriendRank(jsonFriendRank);

		//펫친밀도보상.
		JSONNode jsonFpReward = JsonParseBundle(MBResConst.data, "fpreward");
		if (jsonFpReward == null) yield break;
		MBFriendPointRewardData.LoadData(jsonFpReward);

		//유저레벨.
		JSONNode jsonUserLv = JsonParseBundle(MBResConst.data, "userlevel");
		if (jsonUserLv == null) yield break;
		MBUserLevelData.LoadData(jsonUserLv);
		// The maximum user level is the number of entries in the userlevel table, so it must be
		// read after MBUserLevelData.LoadData.
		MBMainFrame.s_nUserMaxLevel = MBUserLevelData.dicUserLevelData.Count;

		//패키지 아이콘 정보
		JSONNode jsonPackageInfo = JsonParseBundle(MBResConst.data, "Packageiconlist");
		if (jsonPackageInfo == null) yield break;
		FMPackageIconData.LoadData(jsonPackageInfo);
	}

	//라우팅작업 루틴.
	public static IEnumerator loadAssetProcess(MB_LANGUAGE selectedLang, Container<bool> isSuccess = null)
	{
		// The flag is false while loading runs and becomes true only after the last step. A caller
		// that waits on this coroutine can read it afterwards to tell whether loading finished or
		// stopped at a missing table.
		if (isSuccess != null)
			isSuccess.contents = false;

		string suffix = getSuffix(selectedLang);

		//간단만 초기설정.
		loadInitialAsset(selectedLang);

		// The menu slot table has no language suffix, but it is still required.
		JSONNode JsonmenuSlotData = JsonParseBundle(MBResConst.textassets, "menu_slot_item");
		if (JsonmenuSlotData == null)
			yield break;
		FMMenuSlotData.LoadData(JsonmenuSlotData);

		//에러코드.
		JSONNode jsonErrorCode = JsonParseBundle(MBResConst.textassets, "ErrorCode" + "@" + suffix);
		// Error codes are optional: when the table is missing, loading carries on.
		if (jsonErrorCode != null)
			MBErrorCode.LoadData(jsonErrorCode);

		//문자열정보.
		JSONNode jsonText = JsonParseBundle(MBResConst.textassets, "UIText" + "@" + suffix);
		if (jsonText == null) yield break;
		{
			//TextAsset에서 JSON파일을 가져옵니다.
			MBText.readJson(jsonText["uitext"].AsArray);
		}

		//국가행.
		JSONNode jsonNation = JsonParseBundle(MBResConst.textassets, "Nation" + "@" + suffix);
		if (jsonNation == null) yield break;
		MBNationData.LoadData(jsonNation);

		// Each yield return null hands control back for a frame, which spreads the parsing over
		// several frames.
		yield return null;
		//스탯설정.
		JSONNode jsonStat = JsonParseBundle(MBResConst.textassets, "Stat" + "@" + suffix);
		if (jsonStat == null) yield break;
		MBStatData.LoadData(jsonStat);

		yield return null;
		//황금열쇠.
		JSONNode jsonGoldkey = JsonParseBundle(MBResConst.textassets, "Goldkey" + "@" + suffix);
		if (jsonGoldkey == null) yield break;
		MBGoldKey.LoadData(jsonGoldkey);

		yield return null;
		//카드종류.
		yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncCardConfig(null));

		//건물레벨테이블.
		JSONNode jsonBuilding = JsonParseBundle(MBResConst.textassets, "Building" + "@" + suffix);
		// The building text table and the bdcardlist numeric table are both required before
		// MBCard.LoadData can combine them.
		if (jsonBuilding == null) yield break;

		//건물 숫자정보.
		JSONNode jsonbdData = JsonParseBundle(MBResConst.data, "bdcardlist");
		if (jsonbdData == null) yield break;

		// MBCard gets the localized building table and the numeric table together.
		MBCard.LoadData(jsonBuilding, jsonbdData);

		//이 한줄 때문에, 카드쪽에서 블루프린트가 꼬인다. 언로드가 오동작해서 그런거같으니 일단 살려놓음.
		yield return null;

		//카드도감.
		JSONNode jsonCollection = JsonParseBundle(MBResConst.textassets, "Collection" + "@" + suffix);
		if (jsonCollection == null) yield break;

		//카드도감 숫자정보.
		JSONNode jsonCollectionData = JsonParseBundle(MBResConst.data, "collectionlist");
		if (jsonCollectionData == null) yield break;

		MBCardCollection.LoadData(jsonCollection, jsonCollectionData);

		yield return null;

		yield return null;

		//주사위.
		JSONNode jsonDice = JsonParseBundle(MBResConst.textassets, "Dice" + "@" + suffix);
		if (jsonDice == null) yield break;

		//주사위 숫자정보.
		JSONNode jsonDiceData = JsonParseBundle(MBResConst.data, "dicelist");
		if (jsonDiceData == null) yield break;

		MBDiceData.LoadData(jsonDice, jsonDiceData);

		yield return null;
		//스킬.
		JSONNode jsonSkill = JsonParseBundle(MBResConst.textassets, "CardSkill" + "@" + suffix);
		if (jsonSkill == null) yield break;
		MBSkillData.LoadData(jsonSkill);

		yield return null;

		//땅미션설정.
		JSONNode jsonLandMission = JsonParseBundle(MBResConst.textassets, "LandMission" + "@" + suffix);
		if (jsonLandMission == null) yield break;
		MBLandMissionData.LoadData(jsonLandMission);

		//일일미션.
		JSONNode jsonMissionData = JsonParseBundle(MBResConst.data, "dayilymissionlist");
		if (jsonMissionData == null) yield break;

		// "Mission@suffix" is parsed again for the weekly missions at the weekly step, so the
		// daily and weekly loaders each get their own tree.
		JSONNode jsonMission = JsonParseBundle(MBResConst.textassets, "Mission" + "@" + suffix);
		if (jsonMission == null) yield break;
		MBDailyMissionData.LoadData(jsonMission, jsonMissionData);

		//업적.
		JSONNode jsonAchieveData = JsonParseBundle(MBResConst.data, "achivemissionlist");
		if (jsonAchieveData == null) yield break;
		JSONNode jsonAchievement = JsonParseBundle(MBResConst.textassets, "Achievement" + "@" + suffix);
		if (jsonAchievement == null) yield break;
		MBAchievementData.LoadData(jsonAchievement, jsonAchieveData);

		//주간미션.
		JSONNode jsonWeeklyMissionData = JsonParseBundle(MBResConst.data, "weeklymissionlist");
		if (jsonWeeklyMissionData == null) yield break;

		JSONNode jsonWeeklyMission = JsonParseBundle(MBResConst.textassets, "Mission" + "@" + suffix);
		if (jsonWeeklyMission == null) yield break;
		MBWeeklyMissionData.LoadData(jsonWeeklyMission, jsonWeeklyMissionData);

		//친구미션.
		JSONNode jsonFriendMissionData = JsonParseBundle(MBResConst.data, "friendmissionlist");
		if (jsonFriendMissionData == null) yield break;

		JSONNode jsonFriendMission = JsonParseBundle(MBResConst.textassets, "FriendMission" + "@" + suffix);
		if (jsonFriendMission == null) yield break;
		MBFriendMissionData.LoadData(jsonFriendMission, jsonFriendMissionData);

		//땅이름.
		JSONNode jsonLandName = JsonParseBundle(MBResConst.textassets, "LandName" + "@" + suffix);
		if (jsonLandName == null) yield break;
		MBLandData.LoadNameData(jsonLandName);

		//칭호.
		JSONNode jsonUserTitle = JsonParseBundle(MBResConst.textassets, "UserTitle" + "@" + suffix);
		if (jsonUserTitle == null) yield break;
		MBUserTitle.LoadData(jsonUserTitle);

		//로딩팁.
		JSONNode jsonLoadingTip = JsonParseBundle(MBResConst.textassets, "LoadingTip" + "@" + suffix);
		// From here on each table is optional: a null result only skips its loader and does not
		// stop the coroutine.
		if (jsonLoadingTip != null)
			MBLoadingTipDataList.clientLoadingTips.LoadData(jsonLoadingTip);

		//43차 - 데이터준설
		JSONNode jsonDayEvent = JsonParseBundle(MBResConst.textassets, "DayEvent" + "@" + suffix);
		if (jsonDayEvent != null)
			MBDayEventData.LoadData(jsonDayEvent);

		JSONNode JsonLandInfo = JsonParseBundle(MBResConst.data, "ingame_land");
		if (JsonLandInfo != null)
			FMLandInfoData.LoadData(JsonLandInfo);

		// 스페셜 미션 정보
		JSONNode SPMissionData = JsonParseBundle(MBResConst.textassets, "Special_Mission_Info" + "@" + suffix);

		if (SPMissionData != null)
			FMSPMissiondata.LoadData(SPMissionData);

		// 계급 미션 정보
		JSONNode ComMissionData = JsonParseBundle(MBResConst.textassets, "Challenge_Mission_Info" + "@" + suffix);

		if (ComMissionData != null)
			FMComMissionData.LoadData(ComMissionData);

		// Success is reported only when every required table above has loaded.
		if (isSuccess != null)
			isSuccess.contents = true;

		yield return null;
	}
}
