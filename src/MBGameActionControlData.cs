/*
 * Loads global game action control entries from the common JSON array into the static list
 * m_listGameActionControl, replacing any earlier entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class MBGameActionControlData  
{
	public class GameActionControlData
	{
		public string 	game_action_type = string.Empty;
		public float 	delay;
		public bool 	loop;
		public string	complet_func_name = string.Empty;
		public string 	user_type = string.Empty;
	}

	public static List<GameActionControlData> m_listGameActionControl = new List<GameActionControlData>();

	public MBGameActionControlData()
	{
	}

	public static void LoadData(SimpleJSON.JSONNode jsonData)
	{
		// global control
		SimpleJSON.JSONArray arrGameActionControlCommon = jsonData["common"].AsArray;

		// Recreates the list if it was set to null and otherwise clears it, so each load replaces
		// the previous set.
		if( m_listGameActionControl == null ){
			
			m_listGameActionControl = new List<GameActionControlData>();

		}else{
			
			m_listGameActionControl.Clear();
		}

		for( int i = 0; i < arrGameActionControlCommon.Count; i++ )
		{
			SimpleJSON.JSONClass objData = arrGameActionControlCommon[i].AsObject;

			// JSON keys map onto differently named fields: end_delay becomes delay, always becomes
			// loop, and callback_func becomes complet_func_name.
			string game_action_type 	= objData["mb_game_action"];
			float  end_delay 			= objData["end_delay"].AsFloat;
			bool   always 				= objData["always"].AsBool;
			string callback_func 		= objData["callback_func"];
			string user_type 			= objData["user_type"];

			Debug.Log5(string.Format("{0} | {1} | {2} | {3} | {4}",
				game_action_type, end_delay, always, callback_func, user_type));

			GameActionControlData game_action_control_data = new GameActionControlData();
			game_action_control_data.game_action_type 	= game_action_type;
			game_action_control_data.delay 				= end_delay;
			game_action_control_data.loop 				= always;
			game_action_control_data.complet_func_name 	= callback_func;
			game_action_control_data.user_type 			= user_type;

			m_listGameActionControl.Add(game_action_control_data);

		}
	}
}
