/*
 * Keeps the user's building grade, grade experience bar and total building price on screen. It
 * subscribes to the grade and experience change delegates while enabled and pushes the current
 * values once on enable. The price refreshes only on enable or on an explicit UpdatePriceInfo
 * call.
 */
using UnityEngine;

public class MBUIBuildingTotalInfo : MonoBehaviour
{
    public MBUIBinder uiBinder = null;

    public UILabel labelBuildingGrade = null;
    public MBUISelector buildingGradeSelector = null;
    public MBProgressBar buildingGradeExpBar = null;

    public MBUIBuildingTotalInfo()
    {
    }

    void OnEnable()
    {
        MBUserInfo.Instance.nBuildingGrade.m_onChangeDelegate += UpdateBuildingGrade;
        MBUserInfo.Instance.nBuildingGradeExp.m_onChangeDelegate += UpdateBuildingGradeExp;
        UpdateBuildingGrade(MBUserInfo.Instance.nBuildingGrade.Val);
        UpdateBuildingGradeExp(MBUserInfo.Instance.nBuildingGradeExp.Val);
        UpdatePriceInfo();
    }

    void OnDisable()
    {
        MBUserInfo.Instance.nBuildingGrade.m_onChangeDelegate -= UpdateBuildingGrade;
        MBUserInfo.Instance.nBuildingGradeExp.m_onChangeDelegate -= UpdateBuildingGradeExp;        
    }

    void UpdateBuildingGrade(int n)
    {
        if (buildingGradeSelector != null)
        {
            // Selector slots are zero-based, so grade 1 shows slot 0.
            buildingGradeSelector.SetActiveUI(n - 1);
        }

        if (labelBuildingGrade != null)
        {
            labelBuildingGrade.text = n.ToString();
        }
    }

    void UpdateBuildingGradeExp(int n)
    {
        if (buildingGradeExpBar != null)
        {
            // The parameter is unused; the ratio is read fresh, for example 30 of 120 gives 0.25.
            buildingGradeExpBar.value = (float)MBUserInfo.Instance.GetBuldingGradeExp() / (float)MBUserInfo.Instance.GetBuldingGradeMaxExp();
        }
    }

    public void UpdatePriceInfo()
    {
        int buildingPrice = (int)MBUserInfo.Instance.GetBuildingTotalPrice();
        // Splits the price in two: 123450000 gives price1 1 and price2 2345. Below 100000000 only
        // the first root, holding price2, is shown.
        int price1 = buildingPrice / 100000000;
        int price2 = (buildingPrice % 100000000) / 10000;

        if (uiBinder != null)
        {
            uiBinder.SetActive("price_root1", price1 == 0);
            uiBinder.SetActive("price_root2", price1 > 0);

            uiBinder.SetLabelText("price_root1_price2", price2.ToString());
            uiBinder.SetLabelText("price_root2_price1", price1.ToString());
            uiBinder.SetLabelText("price_root2_price2", price2.ToString());
        }
    }
}
