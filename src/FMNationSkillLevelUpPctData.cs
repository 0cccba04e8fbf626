/*
 * Plain pair of an interval and a pct integer, with no logic.
 */
using UnityEngine;

public class FMNationSkillLevelUpPctData 
{
    public int interval;
    public int pct;
    public FMNationSkillLevelUpPctData() { }
}
