/*
 * Plain pairing of a grade with a single integer sell price.
 */
using UnityEngine;

public class FMNationSkillSellPriceData
{
    public int grade;
    public int price;

    public FMNationSkillSellPriceData() { }
}
