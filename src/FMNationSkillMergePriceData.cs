/*
 * Plain pairing of a grade with a single integer merge price.
 */
using UnityEngine;

public class FMNationSkillMergePriceData
{
    public int grade;
    public int price;

    public FMNationSkillMergePriceData() { }
}
