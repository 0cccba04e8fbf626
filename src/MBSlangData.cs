/*
 * Keeps two word lists from a JSON node in one shared instance, created on first request: one from
 * its "nickname" array and one from its "chat" array. LoadData creates the lists if they are
 * missing, empties them, then appends each entry's "word" value in array order, so each load
 * replaces the earlier contents.
 */
using UnityEngine;

using System.Xml.Serialization;
using System.Collections.Generic;

using SimpleJSON;



public class MBSlangData {
		private static MBSlangData _instance;

		public List<string> l_Slang;
		public List<string> l_SlangChat;

		public MBSlangData() {
			
		}

		public static MBSlangData Instance() {

			if (_instance == null)
			{
				_instance = new MBSlangData ();
			}

			return _instance;
		}


		private void DataInit() {
			if(l_Slang == null) {
				l_Slang = new List<string> ();
			}
			if(l_SlangChat == null) {
				l_SlangChat = new List<string> ();
			}
		}



		public static void LoadData(JSONNode jsonData) {
			// DataInit runs first so that both lists exist before they are cleared and filled.
			MBSlangData.Instance ().DataInit ();
			JSONArray data = jsonData ["nickname"].AsArray;
			JSONArray data2 = jsonData ["chat"].AsArray;
			if (MBSlangData.Instance ().l_Slang != null) {
				MBSlangData.Instance ().l_Slang.Clear ();
			}
			if (MBSlangData.Instance ().l_SlangChat != null) {
				MBSlangData.Instance ().l_SlangChat.Clear ();
			}

			for (int i = 0; i < data.Count; i++) {
				JSONClass dataClass = data [i].AsObject;
				string word = dataClass ["word"];
				MBSlangData.Instance ().l_Slang.Add (word);
			}

			for (int i = 0; i < data2.Count; i++) {
				JSONClass dataClass = data2 [i].AsObject;
				string word = dataClass ["word"];
				MBSlangData.Instance ().l_SlangChat.Add (word);
			}
		}



}
