/*
 * Plain record of one nation skill slot's integer and string fields, with no logic.
 */
using UnityEngine;

public class FMNationSkillSlotSeverData 
{
    public int nation_code;
    public int mission_id;
    public int is_open;
    public string name;
    public int max_count;
    public int user_cnt;
    public int my_nation_item_idx;
    public int order_seq;
    public int is_active;
}
