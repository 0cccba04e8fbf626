/*
 * Holds one owned nation skill as sent by the server. It can be built empty, from a JSON node, or
 * as a copy of another instance.
 */
using UnityEngine;
using SimpleJSON;

public class FMNationSkillServerData
{
    public int my_nation_item_idx;
    public int id;
    public int level;
    public int exp;
    public int grade;
    public int deck_nation_code;
    public int skill_active_pct;
    public int deck_order_seq;
    public bool isNew;

    public bool IsSaleSelect;

    /// <summary>
    /// Sets the eight server fields to 0. isNew and IsSaleSelect keep their default false.
    /// </summary>
    public FMNationSkillServerData() {           
        my_nation_item_idx = 0;
        id = 0;
        level = 0;
        exp = 0;
        grade = 0;
        deck_nation_code = 0;
        skill_active_pct = 0;
        deck_order_seq = 0;
    }

    public FMNationSkillServerData(JSONNode data) {
        my_nation_item_idx = data["my_nation_item_idx"].AsInt;
        id = data["id"].AsInt;
        level = data["level"].AsInt;
        exp = data["exp"].AsInt;
        grade = data["grade"].AsInt;
        deck_nation_code = data["deck_nation_code"].AsInt;
        // skill_active_pct is assigned only when its node is not null. Otherwise it stays at its
        // default 0.
        if (data["skill_active_pct"] != null)
            skill_active_pct = data["skill_active_pct"].AsInt;
        deck_order_seq = data["deck_order_seq"].AsInt;
    }

    /// <summary>
    /// Copies the eight server fields only. isNew and IsSaleSelect are not copied and start false
    /// in the new instance.
    /// </summary>
    public FMNationSkillServerData(FMNationSkillServerData data) {
        my_nation_item_idx = data.my_nation_item_idx;
        id = data.id;
        level = data.level;
        exp = data.exp;
        grade = data.grade;
        deck_nation_code = data.deck_nation_code;
        skill_active_pct = data.skill_active_pct;
        deck_order_seq = data.deck_order_seq;
    }

}
