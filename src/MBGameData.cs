/*
 * Holds game-wide tuning values as static, read-only properties and fills them from server JSON.
 * LoadData walks the "gamedata" array, where each entry is a key/value pair, and a switch copies
 * each value into the matching private field. The getters only return those fields, so LoadData is
 * the only writer. Values read before LoadData runs are the field defaults: 0 or false, except
 * FACEBOOK_TIMEOUT, which starts at 15.
 */
using UnityEngine;

public class MBGameData
{    
	static public int FACEBOOK_TIMEOUT
	{
		get
		{
			return _FACEBOOK_TIMEOUT;
		}
	}
	/// <summary>
	/// Starts at 15 so the timeout has a value even when LoadData never runs or the data lacks this
	/// key.
	/// </summary>
	static private int	_FACEBOOK_TIMEOUT = 15;	

	static int _ENERGY_REFRESH_DELAY_SEC;
	static int _ENERGY_REFRESH_MAX;
	static int _ENERGY_MAX;
	static public int ENERGY_REFRESH_DELAY_SEC
	{
		get
		{
			return _ENERGY_REFRESH_DELAY_SEC;
		}
	}	
	static public int ENERGY_REFRESH_MAX
	{
		get
		{
			return _ENERGY_REFRESH_MAX;
		}
	}	
	static public int ENERGY_MAX
	{
		get
		{
			return _ENERGY_MAX;
		}
	}	

	
	static int _FRIEND_POINT_MAX;
	static public int FRIEND_POINT_MAX
	{
		get
		{
			return _FRIEND_POINT_MAX;
		}
	}		
	
	static bool _FRIEND_MISSION_ON;
	static public bool FRIEND_MISSION_ON
	{
		get
		{
			return _FRIEND_MISSION_ON;
		}
	}	

	static int _BUILDING_INVEN_MAX;
	static public int BUILDING_INVEN_MAX
	{
		get
		{
			return _BUILDING_INVEN_MAX;
		}
	}	

	static int _CHARACTER_INVEN_MAX;
	static public int CHARACTER_INVEN_MAX
	{
		get
		{
			return _CHARACTER_INVEN_MAX;
		}
	}	

	static int _PACKAGE_SHOW_TIME;
	static public int PACKAGE_SHOW_TIME
	{
		get
		{
			return _PACKAGE_SHOW_TIME;
		}
	}	

	static int _PACKAGE_RESET_TIME;
	static public int PACKAGE_RESET_TIME
	{
		get
		{
			return _PACKAGE_RESET_TIME;
		}
	}

	static int _PACKAGE_DISCOUNT_RATE;
	static public int PACKAGE_DISCOUNT_RATE
	{
		get
		{
			return _PACKAGE_DISCOUNT_RATE;
		}
	}

	/// <summary>
	/// Reward type and amount come in four numbered pairs. Each TYPE and its AMOUNT are separate
	/// keys in the data, so one can be set while its partner keeps an older or default value.
	/// </summary>
	static MB_SHOP_TYPE_ITEM _PACKAGE_REWARD_1_TYPE;
	static public MB_SHOP_TYPE_ITEM PACKAGE_REWARD_1_TYPE
	{
		get
		{
			return _PACKAGE_REWARD_1_TYPE;
		}
	}
	static int _PACKAGE_REWARD_1_AMOUNT;
	static public int PACKAGE_REWARD_1_AMOUNT
	{
		get
		{
			return _PACKAGE_REWARD_1_AMOUNT;
		}
	}

	
	static MB_SHOP_TYPE_ITEM _PACKAGE_REWARD_2_TYPE;
	static public MB_SHOP_TYPE_ITEM PACKAGE_REWARD_2_TYPE
	{
		get
		{
			return _PACKAGE_REWARD_2_TYPE;
		}
	}	
	static int _PACKAGE_REWARD_2_AMOUNT;
	static public int PACKAGE_REWARD_2_AMOUNT
	{
		get
		{
			return _PACKAGE_REWARD_2_AMOUNT;
		}
	}


	
	static MB_SHOP_TYPE_ITEM _PACKAGE_REWARD_3_TYPE;
	static public MB_SHOP_TYPE_ITEM PACKAGE_REWARD_3_TYPE
	{
		get
		{
			return _PACKAGE_REWARD_3_TYPE;
		}
	}	
	static int _PACKAGE_REWARD_3_AMOUNT;
	static public int PACKAGE_REWARD_3_AMOUNT
	{
		get
		{
			return _PACKAGE_REWARD_3_AMOUNT;
		}
	}


	static MB_SHOP_TYPE_ITEM _PACKAGE_REWARD_4_TYPE;
	static public MB_SHOP_TYPE_ITEM PACKAGE_REWARD_4_TYPE
	{
		get
		{
			return _PACKAGE_REWARD_4_TYPE;
		}
	}	
	static int _PACKAGE_REWARD_4_AMOUNT;
	static public int PACKAGE_REWARD_4_AMOUNT
	{
		get
		{
			return _PACKAGE_REWARD_4_AMOUNT;
		}
	}

	/// <summary>
	/// Fields are overwritten only for keys present in the data and are never reset first, so a
	/// second call keeps earlier values for keys the new data omits. When a key appears twice, the
	/// later entry wins. Keys with no matching case are skipped.
	/// </summary>
	static public void LoadData(SimpleJSON.JSONNode jsonData)
	{
		SimpleJSON.JSONArray cardDatas = jsonData["gamedata"].AsArray;
		for( int i=0; i<cardDatas.Count; i++ )
		{ 
			SimpleJSON.JSONClass newData = cardDatas[i].AsObject;

			// Matching is exact and case-sensitive on the key text, so "energy_max" matches no
			// case.
			switch ( newData["key"] )
			{
			case "FRIEND_POINT_MAX":
				_FRIEND_POINT_MAX = newData["value"].AsInt;
				break;
			case "ENERGY_REFRESH_MAX":
				_ENERGY_REFRESH_MAX = newData["value"].AsInt;
				break;
			case "ENERGY_REFRESH_DELAY_SEC":
				_ENERGY_REFRESH_DELAY_SEC = newData["value"].AsInt;
				break;
			case "ENERGY_MAX":
				_ENERGY_MAX = newData["value"].AsInt;
				break;
			case "FRIEND_MISSION_ON":
				// This key is read with AsBool, while every other key is read with AsInt.
				_FRIEND_MISSION_ON = newData["value"].AsBool;
				break;
			case "FACEBOOK_TIMEOUT":
				_FACEBOOK_TIMEOUT = newData["value"].AsInt;
				break;
			case "BUILDING_INVEN_MAX":
				_BUILDING_INVEN_MAX = newData["value"].AsInt;
				break;
			case "CHARACTER_INVEN_MAX":
				_CHARACTER_INVEN_MAX = newData["value"].AsInt;
				break;
			case "PACKAGE_RESET_TIME":
				_PACKAGE_RESET_TIME = newData["value"].AsInt;
				break;
			case "PACKAGE_SHOW_TIME":
				_PACKAGE_SHOW_TIME = newData["value"].AsInt;
				break;
			case "PACKAGE_DISCOUNT_RATE":
				_PACKAGE_DISCOUNT_RATE = newData["value"].AsInt;
				break;
			case "PACKAGE_REWARD_1_TYPE":
				// The integer is cast straight to MB_SHOP_TYPE_ITEM, so the field holds exactly
				// the number sent; for example, 3 becomes (MB_SHOP_TYPE_ITEM)3, whether or not
				// that is a named member.
				_PACKAGE_REWARD_1_TYPE = (MB_SHOP_TYPE_ITEM)newData["value"].AsInt;
				break;
			case "PACKAGE_REWARD_1_AMOUNT":
				_PACKAGE_REWARD_1_AMOUNT = newData["value"].AsInt;
				break;
			case "PACKAGE_REWARD_2_TYPE":
				_PACKAGE_REWARD_2_TYPE = (MB_SHOP_TYPE_ITEM)newData["value"].AsInt;
				break;
			case "PACKAGE_REWARD_2_AMOUNT":
				_PACKAGE_REWARD_2_AMOUNT = newData["value"].AsInt;
				break;
			case "PACKAGE_REWARD_3_TYPE":
				_PACKAGE_REWARD_3_TYPE = (MB_SHOP_TYPE_ITEM)newData["value"].AsInt;
				break;
			case "PACKAGE_REWARD_3_AMOUNT":
				_PACKAGE_REWARD_3_AMOUNT = newData["value"].AsInt;
				break;
			case "PACKAGE_REWARD_4_TYPE":
				_PACKAGE_REWARD_4_TYPE = (MB_SHOP_TYPE_ITEM)newData["value"].AsInt;
				break;
			case "PACKAGE_REWARD_4_AMOUNT":
				_PACKAGE_REWARD_4_AMOUNT = newData["value"].AsInt;
				break;
			}
		}
	}
}
