using System.Collections.Generic;

public class StarPointReward
{
    public int m_targetPoint;       //별사탕 Point
    public string m_desc;           //상품 내용
    public int m_step = 1;          //step

    /// <summary>
    /// Key is the currency type and the value is its count.
    /// </summary>
    public Dictionary<int, double> m_rewardItem = new Dictionary<int, double>();   //상품 재화 type, Count
}
