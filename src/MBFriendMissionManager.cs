/*
 * Persists which friend missions the player has seen to a JSON file under the app's persistent
 * data path, and drives syncing with the server. The file records the player uid, the friend uid,
 * a completion flag and a read count for each mission id. Loading restores read counts onto
 * MBUserInfo.Instance.listFriendMission only when both uids still match; otherwise it clears the
 * file and marks every completed mission as read. Saving and clearing both truncate the file, and
 * an empty file counts as no saved data.
 */
using SimpleJSON;
using System.Collections;
using System.IO;
using UnityEngine;
using System;

public static class MBFriendMissionManager
{
	public static string filename = Application.persistentDataPath + "/FriendMissionReadData.dat";

	/// <summary>
	/// When set, CoSyncFriendMission sends a friend mission request; that method resets the flag
	/// when there is no mission friend.
	/// </summary>
	public static bool needToSync = false;

	public static bool tagCompleteAllPlayerA = false;
	public static bool tagCompleteAllPlayerB = false;

	public static bool isCompleteAllPlayerA = false;

	#region Data Read and Save

	public static void LoadProgressData()
	{
		if (MBUserInfo.Instance.missionFriend == null)
			return ;

		string dataStr = string.Empty;

		// OpenOrCreate makes an empty file when none exists, so a first run returns here without
		// parsing.
		FileStream fs = new FileStream(filename, FileMode.OpenOrCreate ,FileAccess.Read);
		
		if (fs.Length <= 0)
		{
			fs.Close();
			return;
		}

		StreamReader sr = new StreamReader(fs);
		dataStr = sr.ReadToEnd();
		sr.Close();
		fs.Close();


		JSONNode obj = SimpleJSON.JSONNode.Parse(dataStr);
		
		if (obj == null)
		{
			return;
		}

		string uid = (string)obj ["uid"];
		string friend_uid = (string)obj ["friend_uid"];

		// A file written for another player or another friend is discarded, and completed missions
		// are treated as already seen so they are not reported as new.
		if (!uid.Equals(MBUserInfo.Instance.strUID)) {

			ClearProgressData();
			SetCompleteReadCount();
			return;
		}

		if (!friend_uid.Equals (MBUserInfo.Instance.missionFriend.strUID)) {

			ClearProgressData();
			SetCompleteReadCount();
			return;
		}

		isCompleteAllPlayerA = obj["is_complete_all_player_a"].AsBool;

		JSONArray arrDataDiceList = obj ["friend_mission_list"].AsArray;

		if (arrDataDiceList != null) {

			foreach (JSONNode dataUnit in arrDataDiceList) {

				int id 			= dataUnit ["id"].AsInt;
				int readCount 	= dataUnit ["read_count"].AsInt;

				// Each saved read count goes to the first mission with that id whose count is
				// still zero, so duplicate ids are filled in list order.
				for (int i = 0; i < MBUserInfo.Instance.listFriendMission.Count; i++) {
					
					if (MBUserInfo.Instance.listFriendMission[i].m_dataId == id
					    && MBUserInfo.Instance.listFriendMission[i].readCount == 0) {
							
						MBUserInfo.Instance.listFriendMission[i].readCount = readCount;
						break;
					}
				}
			}
		}
	}

	public static void SaveProgressData()
	{
		if (MBUserInfo.Instance.missionFriend == null)
			return ;
		
		JsonWriterWrapper writer = new JsonWriterWrapper ();
		
		writer.WriteObjectStart ();

		writer.WritePair("uid", MBUserInfo.Instance.strUID);
		writer.WritePair("friend_uid", MBUserInfo.Instance.missionFriend.strUID);
		writer.WritePair("is_complete_all_player_a", isCompleteAllPlayerA);
		
		writer.WritePropertyName ("friend_mission_list");
		writer.WriteArrayStart ();

		for (int i=0; i<MBUserInfo.Instance.listFriendMission.Count; i++){
		
			writer.WriteObjectStart();
			writer.WritePair ("id", MBUserInfo.Instance.listFriendMission [i].m_dataId);
			writer.WritePair ("read_count", MBUserInfo.Instance.listFriendMission [i].readCount);
			writer.WriteObjectEnd();
		}
		
		writer.WriteArrayEnd ();
		writer.WriteObjectEnd();

		
		// FileMode.Create truncates any previous content before the new JSON is written.
		FileStream fs = new FileStream(filename, FileMode.Create  ,FileAccess.Write);
		StreamWriter sw = new StreamWriter(fs);
		
		sw.Flush();
		sw.Write(writer.ToString());
		sw.Close();
		fs.Close();
	}
	
	/// <summary>
	/// Resets the completion flag and leaves an empty file, which later loads treat as no saved
	/// progress.
	/// </summary>
	public static void ClearProgressData()
	{
		if (MBUserInfo.Instance.missionFriend == null)
			return ;

		isCompleteAllPlayerA = false;
		
		FileStream fs = new FileStream(filename, FileMode.Create  ,FileAccess.Write);
		StreamWriter sw = new StreamWriter(fs);
		
		sw.Write(string.Empty);
		sw.Close();
		fs.Close();
	}

	/// <summary>
	/// Reports whether the file holds progress for the current player and friend. It reads
	/// MBUserInfo.Instance.missionFriend.strUID directly, so callers need a mission friend set.
	/// </summary>
	public static bool IsExistProgressData()
	{
		string dataStr = string.Empty;

		FileStream fs = new FileStream(filename, FileMode.OpenOrCreate ,FileAccess.Read);
		
		if (fs.Length <= 0)
		{
			fs.Close();
			return false;
		}

		StreamReader sr = new StreamReader(fs);
		dataStr = sr.ReadToEnd();
		sr.Close();
		fs.Close();
		
		JSONNode obj = SimpleJSON.JSONNode.Parse(dataStr);
		
		if (obj == null) {

			return false;
		}

		string uid = (string)obj ["uid"];
		string friend_uid = (string)obj ["friend_uid"];

		if (!uid.Equals(MBUserInfo.Instance.strUID))
			return false;
		
		if (!friend_uid.Equals (MBUserInfo.Instance.missionFriend.strUID))
			return false;
		
		return true;
	}
	#endregion

	#region Public Methods

	/// <summary>
	/// Counts missions that are complete but not yet read; for example, two completed missions with
	/// readCount 0 and 1 give 1.
	/// </summary>
	public static int GetNewCount()
	{
		int count = 0;
		
		foreach (MBInfoFriendMission mission in MBUserInfo.Instance.listFriendMission)
		{
			if (mission.IsComplete)
			{
				if (mission.readCount == 0)
					count++;
			}
		}
		
		return count;
	}

	public static void SetCompleteReadCount()
	{
		foreach(MBInfoFriendMission objData in MBUserInfo.Instance.listFriendMission)
		{
			if( objData.IsComplete )
			{
				objData.readCount = 1;
			}
		}
	}

	/// <summary>
	/// Marks every mission as read, complete or not, while SetCompleteReadCount touches only
	/// completed ones.
	/// </summary>
	public static void ClearReadCount()
	{
		foreach(MBInfoFriendMission objData in MBUserInfo.Instance.listFriendMission)
		{
			objData.readCount = 1;
		}
	}
	#endregion

	#region Network Methods
	/// <summary>
	/// Waits for the request coroutine to finish before calling onDone; onDone runs whether or not
	/// a request was made.
	/// </summary>
	public static IEnumerator CoSyncFriendMission(MonoBehaviour behaviour, System.Action onDone = null)
	{
		if (needToSync)
		{
			if (MBUserInfo.Instance.missionFriend != null)
				yield return behaviour.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncFriendMission(null));
			else
				needToSync = false;
		}

		if (onDone != null)
			onDone();
	}
	
	/// <summary>
	/// Runs on the given behaviour, so the sync stops if that behaviour's coroutines are stopped,
	/// as when it is destroyed.
	/// </summary>
	public static void SyncFriendMission(MonoBehaviour behaviour, System.Action onDone = null)
	{
		behaviour.StartCoroutine(CoSyncFriendMission(behaviour, onDone));
	}
	#endregion
}
