/*
 * Holds one invitation to join a multiplayer room in game, built either from a SimpleJSON node or
 * from explicit values. The JSON path reads the room and origin fields but resets the couple flag
 * and every sender profile field to fixed defaults. The explicit constructor can fill those same
 * fields, and both paths start is_reject as false.
 */
using UnityEngine;
using SimpleJSON;

/// <summary>
/// 멀티방 인겜 초대 메시지 데이터 클래스 
/// </summary>
public class MBIngameInviteData
{
    public string uid;
    public int index;
    public int lv;
    public int max;
    public int type;
    public string nick;
    public string from_servername;
    public string from_ip;
    public string from_port;
    public string from_uid;

    public int is_couple_game;
    public int is_recommend;	
    public int game_mode;
    public string sender_pic_url;
    public int sender_age_type;
    public int sender_open_age;
    public double sender_game_money;
    public string sender_text_message;
    public int sender_gender;
    public int sender_user_lv;
    public string sender_kakao_playerid;

    /// <summary>
    /// Starts false in both construction paths; nothing in this class sets it to true.
    /// </summary>
    public bool is_reject;

    /// <summary>
    /// Delegates to SetData, so JSON-built invites get the same defaults as a re-filled instance.
    /// </summary>
    public MBIngameInviteData(JSONNode data)
    {
        SetData(data);
    }

    /// <summary>
    /// Only the first eleven arguments are required; the optional defaults equal the values SetData
    /// assigns, so both paths agree when sender details are omitted.
    /// </summary>
    public MBIngameInviteData(string _uid, int _index, int _lv, int _max, int _type, string _nick, string _from_servername, string _from_ip, string _from_port, string _from_uid, int _is_couple_game, int _game_mode = 0, int _is_recommend = 0, string _sender_pic_url = "", int _sender_age_type = 0, int _sender_open_age = 1, double _sender_game_money = 0, string _sender_text_message = "", int _sender_gender = 0, int _sender_user_lv = 0, string _sender_kakao_playerid = "")
    {
        uid = _uid;
        index = _index;
        lv = _lv;
        max = _max;
        type = _type;
        nick = _nick;
        from_servername = _from_servername;
        from_ip = _from_ip;
        from_port = _from_port;
        from_uid = _from_uid;
        is_couple_game = _is_couple_game;

        game_mode = _game_mode;
        is_recommend = _is_recommend;	
        sender_pic_url = _sender_pic_url;
        sender_age_type = _sender_age_type;
        sender_open_age = _sender_open_age;
        sender_game_money = _sender_game_money;
        sender_text_message = _sender_text_message;
        sender_gender = _sender_gender;
        sender_user_lv = _sender_user_lv;
        sender_kakao_playerid = _sender_kakao_playerid;
        is_reject = false;
    }

    /// <summary>
    /// Can be called again on an existing instance; every field except game_mode is overwritten,
    /// with JSON-sourced ones replaced and the rest reset.
    /// </summary>
    public void SetData(JSONNode data)
    {
        uid = (string)data["uid"];
        index = data["index"].AsInt;
        lv = data["lv"].AsInt;
        max = data["max"].AsInt;
        type = data["type"].AsInt;
        nick = (string)data["nick"];
        from_servername = (string)data["from_servername"];
        from_ip = (string)data["from_ip"];
        from_port = (string)data["from_port"];
        from_uid = (string)data["from_uid"];
        // The couple flag and the sender profile fields below are not read from the JSON at all.
        is_couple_game = 0;
        // When the key is absent, game_mode keeps its current value, which is 0 for a newly
        // constructed object.
        if(data["game_mode"] != null)
        {
            game_mode = data["game_mode"].AsInt;
        }
        is_recommend = 0;
        sender_pic_url = string.Empty;
        sender_age_type = 0;
        // Reset to 1 rather than 0, matching the constructor's default.
        sender_open_age = 1;
        sender_game_money = 0;
        sender_text_message = string.Empty;
        sender_gender = 0;
        sender_user_lv = 0;
        sender_kakao_playerid = string.Empty;

        is_reject = false;
    }
}
