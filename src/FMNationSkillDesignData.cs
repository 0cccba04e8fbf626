/*
 * Plain record of one nation skill's design fields, such as grade and level limits, image number,
 * name and eight description texts.
 */
using UnityEngine;
using SimpleJSON;

public class FMNationSkillDesignData
{    
    public int id;
    public int skill_type;
    public int start_grade;
    public int basic_max_level;
    public int max_grade;
    public int max_level;
    public int skill_variety;
    public string img_num;
    public string description;
    public string description_1;
    public string description_2;
    public string description_3;
    public string description_4;
    public string description_5;
    public string description_6;
    public string description_7;
    public int deck_limit;
    public string name;
    public string skill_type_name;
    public int is_upgrade_material;
    public int is_open;
    public string map_line_deck;

    public FMNationSkillDesignData() { }

    /// <summary>
    /// Copies every field of data one by one, so the new object has the same values and shares the
    /// same string instances. A null data throws NullReferenceException on the first read. A field
    /// added to the class must also be copied here by hand, or copies will keep its default.
    /// description_6 and is_open are also logged through Debug.Log1 while copying.
    /// </summary>
    public FMNationSkillDesignData(FMNationSkillDesignData data)
    {
        this.id = data.id;
        this.skill_type = data.skill_type;
        this.start_grade = data.start_grade;
        this.basic_max_level = data.basic_max_level;
        this.max_grade = data.max_grade;
        this.max_level = data.max_level;
        this.skill_variety = data.skill_variety;
        this.img_num = data.img_num;
        this.description = data.description;
        this.description_1 = data.description_1;
        this.description_2 = data.description_2;
        this.description_3 = data.description_3;
        this.description_4 = data.description_4;
        this.description_5 = data.description_5;
        this.description_6 = data.description_6;
        this.description_7 = data.description_7;
        this.deck_limit = data.deck_limit;

        Debug.Log1("description_6 : " + description_6);

        this.name = data.name;
        this.skill_type_name = data.skill_type_name;
        this.is_upgrade_material = data.is_upgrade_material;
        this.is_open = data.is_open;

        Debug.Log1("is_open" + is_open);

        this.map_line_deck = data.map_line_deck;
    }
}
