/*
 * Plain holder of a grade and its list of integer values.
 */
using UnityEngine;
using System.Collections.Generic;

public class FMNationSkillLevelUpPriceData
{
    public int grade;
    public List<int> listVar = new List<int>();

    public FMNationSkillLevelUpPriceData() { }
}
