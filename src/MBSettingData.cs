/*
 * Holds the user's options and deck sort settings, read from EncryptedPlayerPrefs in the
 * constructor and written back by SaveUserSetting. The sound, vibration and notification keys are
 * prefixed with the current user's UID through GetStringWithUID, so each account keeps its own
 * values. The sort settings, user hash and push token use fixed keys. Missing options default to
 * on (1), and missing sort indices default to 0. The other classes here are plain data holders for
 * notices, emergency messages, broadcasts and free packs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MBSettingData
{
	// opetion
    public Boolean m_bSoundBg;
    public Boolean m_bSoundEffect;
    public Boolean m_bVibrate;
    public Boolean m_bNotification;

    public Boolean m_bIsOpenProfile;         //  true: 프로필 공개, false: 프로필 비공개
    public Boolean m_bIsAllowSearching;      //  true: 검색 허용,   false: 검색 비허용

    public MB_LANGUAGE m_eLanguage;

    public const string localSaveBgSound = "LOCAL_BG_SOUNDOPTION";
    /// <summary>
    /// These statics are shared by all instances, and each construction overwrites them.
    /// </summary>
    public static Boolean m_bLocalSoundOption;
    public static Boolean m_bLocalBGSoundOption;

	public int m_userHash;
    public int m_nCardDeckSortingIdx;
    public int m_nCharacterDeckSortingIdx;
    public int m_nDiceDeckSortingIdx;

    // default를 '가나다' 순 오름차순으로 지정함.
    public int[] m_nCardDeckSortingReverse = new int[] { 1, 1, 1, 1 };      // 카드 배틀 정렬 순서
    /// <summary>
    /// The array length sets how many keys are read and saved: with four slots, the suffixes are 0
    /// to 3.
    /// </summary>
    public int[] m_nCharacterDeckSortingReverse = new int[] { 1, 1, 1, 1 }; // 캐릭터 정렬 순서
    public int[] m_nDiceDeckSortingReverse = new int[] { 1, 1, 1, 1 };      // 주사위 정렬 순서

    public string m_strPushNotificationToken;//푸시 토탄

    public MBSettingData()
    {
        EncryptedPlayerPrefs.KeyInit();

        // The language always starts as KOR here; LANGUAGE_SETTING is written by SaveUserSetting
        // but not read back in this constructor.
        m_eLanguage = MB_LANGUAGE.KOR;
        // The key depends on MBUserInfo.Instance.strUID at the time of construction, so another
        // UID reads another set of values.
        m_bSoundBg = EncryptedPlayerPrefs.GetInt(GetStringWithUID("SOUND_BG"), 1) == 1 ? true : false;
        m_bSoundEffect = EncryptedPlayerPrefs.GetInt(GetStringWithUID("SOUND_EFFECT"), 1) == 1 ? true : false;
        m_bVibrate = EncryptedPlayerPrefs.GetInt(GetStringWithUID("Vibrate"), 1) == 1 ? true : false;
        m_bNotification = EncryptedPlayerPrefs.GetInt(GetStringWithUID("NOTIFICATION"), 1) == 1 ? true : false;
        
        m_bLocalSoundOption = EncryptedPlayerPrefs.GetInt("LOCALSOUNDOPTION", 1) == 1 ? true : false;
        // This value uses plain PlayerPrefs, unlike the others, and SaveUserSetting does not write
        // it.
        m_bLocalBGSoundOption = PlayerPrefs.GetInt("LocalBGSoundOption", 1) == 1 ? true : false;

        m_userHash = EncryptedPlayerPrefs.GetInt("USERHASH", 0);

        m_nCardDeckSortingIdx = EncryptedPlayerPrefs.GetInt("CARD_DECK_SORTING_IDX", 0);
        m_nCharacterDeckSortingIdx = EncryptedPlayerPrefs.GetInt("CHAR_DECK_SORTING_IDX", 0);
        m_nDiceDeckSortingIdx = EncryptedPlayerPrefs.GetInt("DICE_DECK_SORTING_IDX", 0);

        for (int i = 0; i < m_nCardDeckSortingReverse.Length; i++)
        {
            string key = "CARD_DECK_SORTING_TYPE_" + i;
            // A missing key gives 1, the same value as the array initializer.
            m_nCardDeckSortingReverse[i] = EncryptedPlayerPrefs.GetInt(key, 1);
        }

        for (int i = 0; i < m_nCharacterDeckSortingReverse.Length; i++)
        {
            string key = "CHAR_DECK_SORTING_TYPE_" + i;
            m_nCharacterDeckSortingReverse[i] = EncryptedPlayerPrefs.GetInt(key, 1);
        }


        for (int i = 0; i < m_nDiceDeckSortingReverse.Length; i++)
        {
            string key = "DICE_DECK_SORTING_TYPE_" + i;
            m_nDiceDeckSortingReverse[i] = EncryptedPlayerPrefs.GetInt(key, 1);
        }

        m_strPushNotificationToken = EncryptedPlayerPrefs.GetString("PUSH_NOTIFICATION_TOKEN", string.Empty);

       

    }

    // Option
    public void LoadOpeion()
    {
        // Because the keys include the current UID, this reads the values of whichever user is
        // current when it is called. It then has the sound manager apply the volume.
        m_bSoundBg = EncryptedPlayerPrefs.GetInt(GetStringWithUID("SOUND_BG"), 1) == 1 ? true : false;
        m_bVibrate = EncryptedPlayerPrefs.GetInt(GetStringWithUID("Vibrate"), 1) == 1 ? true : false;
        m_bSoundEffect = EncryptedPlayerPrefs.GetInt(GetStringWithUID("SOUND_EFFECT"), 1) == 1 ? true : false;
        m_bNotification = EncryptedPlayerPrefs.GetInt(GetStringWithUID("NOTIFICATION"), 1) == 1 ? true : false;
        MBSoundManager.Instance().SettingVolume();
    }

    public void SaveUserSetting()
    {
        // Writes every value the constructor reads except LocalBGSoundOption, and adds the
        // language.
        EncryptedPlayerPrefs.SetInt("LANGUAGE_SETTING", (int)m_eLanguage);

        //  Save Option
        EncryptedPlayerPrefs.SetInt(GetStringWithUID("SOUND_BG"), m_bSoundBg ? 1 : 0);
        EncryptedPlayerPrefs.SetInt(GetStringWithUID("Vibrate"), m_bVibrate ? 1 : 0);
        EncryptedPlayerPrefs.SetInt(GetStringWithUID("SOUND_EFFECT"), m_bSoundEffect ? 1 : 0);

        EncryptedPlayerPrefs.SetInt("LOCALSOUNDOPTION", m_bLocalSoundOption ? 1 : 0);
        EncryptedPlayerPrefs.SetInt(GetStringWithUID("NOTIFICATION"), m_bNotification ? 1 : 0);

        EncryptedPlayerPrefs.SetInt("USERHASH", m_userHash);

        EncryptedPlayerPrefs.SetInt("CARD_DECK_SORTING_IDX", m_nCardDeckSortingIdx);
        EncryptedPlayerPrefs.SetInt("CHAR_DECK_SORTING_IDX", m_nCharacterDeckSortingIdx);
        EncryptedPlayerPrefs.SetInt("DICE_DECK_SORTING_IDX", m_nDiceDeckSortingIdx);

        for (int i = 0; i < m_nCardDeckSortingReverse.Length; i++)
        {
            string key = "CARD_DECK_SORTING_TYPE_" + i; // 0 1 2 3
            EncryptedPlayerPrefs.SetInt(key, m_nCardDeckSortingReverse[i]);
        }

        for (int i = 0; i < m_nCharacterDeckSortingReverse.Length; i++)
        {
            string key = "CHAR_DECK_SORTING_TYPE_" + i;
            EncryptedPlayerPrefs.SetInt(key, m_nCharacterDeckSortingReverse[i]);
        }

        for (int i = 0; i < m_nDiceDeckSortingReverse.Length; i++)
        {
            string key = "DICE_DECK_SORTING_TYPE_" + i;
            EncryptedPlayerPrefs.SetInt(key, m_nDiceDeckSortingReverse[i]);
        }

        EncryptedPlayerPrefs.SetString("PUSH_NOTIFICATION_TOKEN", m_strPushNotificationToken);
    }

    /// <summary>
    /// Example: UID "abc" and "SOUND_BG" give the key "abcSOUND_BG".
    /// </summary>
    public static string GetStringWithUID(string str)
    {
        string uidString = str;
        uidString = MBUserInfo.Instance.strUID + uidString ;

        return uidString;
    }
}

#region MBNoticeInfo
public class MBNoticeInfo
{
    /// <summary>
    /// This static list is shared by all notices and is separate from each notice's own fields.
    /// </summary>
    public static List<string> listNoticeRead = new List<string>();

    public string id;
    public MB_NOTICE_SHOW_TYPE type;
    public string imageUrl;
    public string url;
    public long timelimit;

    public MB_SCENE_SERVER showScene;
    public int linkAction;
    public MB_SCENE_SERVER sceneLink;

    public int openType;
}
#endregion


#region EmergencyInfo
public class MBEmergencyInfo
{
    public string title;
    public string message;
    public string link_url;
    public MB_NOTICE_TYPE type;
}
#endregion

#region BroadcastInfo
public class MBBroadcastInfo
{
    public MBBroadcastInfo(int index, string message)
    {
        this.index = index;
        this.message = message;
    }

    public int index;
    public string message;
}
#endregion

#region FreePackInfo
public class MBFreePackInfo
{
    public int id;
    public int userCount;
    public int maxCount;
    public long nextAddtime;
    public MB_SHOP_TYPE_ITEM shopType;
    public MB_SHOP_TYPE_PRICE eTypePrice;
    public int nPrice;
};
#endregion
