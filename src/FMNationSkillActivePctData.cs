/*
 * Plain holder pairing a skill variety id and grade with a list of integers.
 */
using UnityEngine;
using System.Collections.Generic;

public class FMNationSkillActivePctData 
{
    public int skill_variety_id;
    public int grade;
    public List<int> listVar = new List<int>();
    public FMNationSkillActivePctData() { }
}
