/*
 * Rolls a column of price labels by tweening m_objGrid vertically. When the last tween finishes,
 * OnComplete hands the final price to the stored land through PriceComplete. PlayPassageSame fills
 * six labels with falling prices and moves the grid up and back. PlayPassageUpDown fills evenly
 * spaced prices between two values and scrolls one way. Both methods stop earlier tweens and store
 * m_TargetLand and m_dEndPrice before starting the tween that calls OnComplete.
 */
using UnityEngine;

public class FMPassagePriceAni : MonoBehaviour
{
    public GameObject   m_objGrid;
    public MBUIBinder   m_binderPrice;

    private MBLand      m_TargetLand = null;
    private double      m_dEndPrice;

    /// <summary>
    /// Called by iTween when a tween ends. It uses m_TargetLand, so the tween must be started by
    /// one of the play methods.
    /// </summary>
    public void OnComplete()
    {
        m_TargetLand.PriceComplete(m_dEndPrice);
    }

    public void PlayPassageSame(double dCurPrice, MBLand curLand)
    {
        m_TargetLand = curLand;
        m_dEndPrice = dCurPrice;

        iTween.Stop(m_objGrid);

        int num = 6;
        // Each label is 1% lower than the one before it. For example, a price of 10000 gives the
        // labels 10000, 9900, 9800, 9700, 9600 and 9500. The binder must hold at least six
        // elements.
        double divideValue = dCurPrice / 100.0f;

        for (int i = 0; i < num; i++)
        {
            double fValue = dCurPrice - (divideValue * i);
            UILabel objLabel = m_binderPrice.m_UIElements[i].obj.GetComponent<UILabel>();
            objLabel.text = MBUtil.GetMoneyStringTwoLayer(fValue);
            objLabel.color = new Color(1, 1, 1, 1);
        }

        var fAniTime = 0.5f;

        m_objGrid.transform.localPosition = Vector3.zero;

        // Moves up by 70 per label step, which is 350 for six labels, over 0.5 s.
        iTween.MoveTo(m_objGrid, iTween.Hash("position",
                                             new Vector3(0, (70 * (num - 1)), 0), "easetype", iTween.EaseType.linear,
                                             "time", fAniTime, "islocal", true));

        // The delay of 0.6 s starts the return 0.1 s after the rise ends. Only this return tween
        // calls OnComplete.
        iTween.MoveTo(m_objGrid, iTween.Hash("position",
                                             new Vector3(0, 0, 0), "time", fAniTime, "delay", fAniTime + 0.1f, "easetype", iTween.EaseType.linear, "islocal", true,
                                                  "oncompletetarget", gameObject, "oncomplete", "OnComplete"));
    }

    public void PlayPassageUpDown(double priceFrom, double priceTo, MBLand curLand, bool bUp)
    {
        StartCoroutine(co_PlayPassageUpDown(priceFrom, priceTo, curLand, bUp));
    }

    private System.Collections.IEnumerator co_PlayPassageUpDown(double priceFrom, double priceTo, MBLand curLand, bool bUp)
    {
        iTween.Stop(m_objGrid);
        yield return new WaitForEndOfFrame();

        m_TargetLand = curLand;
        m_dEndPrice = priceTo;

        // The price range is split into one fewer step than there are labels, so the first and
        // last labels hit the two ends. For example, going from 100 to 200 with six labels gives a
        // step of 20: 100, 120, 140, 160, 180, 200.
        var priceDivide = (priceTo - priceFrom) / (m_binderPrice.m_UIElements.Length - 1);

        if (bUp)
        {
            for (int i = 0; i < m_binderPrice.m_UIElements.Length; i++)
            {
                double fValue = priceFrom + (priceDivide * i);
                if (i == m_binderPrice.m_UIElements.Length - 1)
                {
                    // The last label is forced to the exact end price, so rounding in the step
                    // cannot leave it slightly off.
                    fValue = priceTo;
                }
                UILabel objLabel = m_binderPrice.m_UIElements[i].obj.GetComponent<UILabel>();
                objLabel.text = MBUtil.GetMoneyStringTwoLayer(fValue);
                objLabel.color = new Color(1, 1, 1, 1);
            }
        }
        else
        {
            for (int i = 0; i < m_binderPrice.m_UIElements.Length; i++)
            {
                // Index 0 holds priceTo and the last index holds priceFrom. The step is negative
                // when prices fall, so going from 200 to 100 fills 100, 120 and so on up to 200.
                double fValue = priceTo - (priceDivide * i);
                if (i == m_binderPrice.m_UIElements.Length - 1)
                {
                    fValue = priceFrom;
                }
                UILabel objLabel = m_binderPrice.m_UIElements[i].obj.GetComponent<UILabel>();
                objLabel.text = MBUtil.GetMoneyStringTwoLayer(fValue);
                // Only the falling branch sets a color, and only when the land reports a dark
                // scroll. Otherwise each label keeps whatever color it had before.
                if (curLand.GetScrollDark())
                {
                    objLabel.color = new Color(80.0f / 255.0f, 80.0f / 255.0f, 80.0f / 255.0f, 255.0f / 255.0f);
                }
            }
        }

        var fAniTime = 1.0f;

        Vector3 vPos;
        if (bUp)
        {
            // Going up scrolls the grid from 0 to 700; going down scrolls from 700 back to 0. Both
            // take 1 s and end in OnComplete.
            vPos = new Vector3(0, (700), 0);
            m_objGrid.transform.localPosition = Vector3.zero;
        }
        else
        {
            vPos = new Vector3(0, (0), 0);
            m_objGrid.transform.localPosition = new Vector3(0, (700), 0);
        }

        iTween.MoveTo(m_objGrid, iTween.Hash("position",
                                             vPos, "time", fAniTime, "easetype", iTween.EaseType.linear, "islocal", true,
                                                  "oncompletetarget", gameObject, "oncomplete", "OnComplete"));
    }
}
