/*
 * A Unity component that drives the visuals of one roulette slot, which shows a card, a
 * gold-amount frame or a multiplier frame, plus an optional special-grade badge. Inspector fields
 * hold the child widgets. SetSpecialCard swaps the normal grade badge for the special one and
 * colors its circle. The three select-effect methods turn whichever variant child is active into
 * an index into m_objSelectEffct, and SelectEffectOff clears every effect. SetData stores a line
 * index that GetLine returns.
 */
using UnityEngine;
using System.Collections.Generic;

public class MBSimpleCard : MonoBehaviour
{
    [Header("[Card]")]
    public GameObject goCardFrame = null;
    public UITexture texCard_Image = null;
    public UISprite sprCard_Frame = null;
    public UITexture texCard_Back = null;
    public UISprite sprCard_GradeBg = null;
    public UILabel lbCard_GradeText = null;
    public UILabel lbCard_BuildName = null;
    public UISprite sprCard_BuffIcon = null;

    [Header("[Gold]")]
    public GameObject goGoldFrame = null;
    public GameObject goGoldFrame_10 = null;
    public GameObject goGoldFrame_30 = null;
    public GameObject goGoldFrame_50 = null;
    public GameObject goGoldFrame_100 = null;
    public GameObject goGoldFrame_Money = null;
    public GameObject goGoldFrame_Money_Str = null;
    public UILabel lbGoldFrame_Cost = null;
    public UILabel lbGoldFrame_Amount = null;

    [Header("[Multy]")]
    public GameObject goMultyFrame = null;
    public GameObject goMultyFrame_X2 = null;
    public GameObject goMultyFrame_X3 = null;
    public GameObject goMultyFrame_X5 = null;
    public UILabel lbMultyFrame_X = null;

    [Header("[Dot]")]
    public GameObject objDot = null;

    [Header("[Select_Effect]")]
    public List<GameObject> m_objSelectEffct = null;

    [Header("[SpecialCardFrame]")]
    public GameObject m_objSpecailcardFrame = null;
    public UISprite m_objSpecialCircle = null;

    public GameObject m_objSpecialGrade = null;
    public UILabel m_labelSpecialGrade = null;

    private int m_nRouletteLineIdx = 0;

    /// <summary>
    /// Showing the special badge hides the normal grade background and text, and hiding it does the
    /// reverse. Any widget left unassigned is skipped.
    /// </summary>
    public void SetSpecialCard(bool bVisible, MB_CARD_GRADE nLev = MB_CARD_GRADE.LV_1)
    {
        if (m_objSpecailcardFrame != null)
        {
            m_objSpecailcardFrame.SetActive(bVisible);
        }

        if (sprCard_GradeBg != null)
        {
            sprCard_GradeBg.gameObject.SetActive(!bVisible);
        }

        if (lbCard_GradeText != null)
        {
            lbCard_GradeText.gameObject.SetActive(!bVisible);
        }


        if(m_objSpecialGrade != null)
        {
            m_objSpecialGrade.gameObject.SetActive(bVisible);
        }

        if(bVisible)
        {
            // The grade is shown one-based: an enum value of 0 displays "1".
            string strText = ((int)nLev + 1).ToString();
            if (m_labelSpecialGrade != null)
            {
                MBUtil.SetTextMultiLabel(m_labelSpecialGrade, strText);
            }

            if ( m_objSpecialCircle != null)
            {
                m_objSpecialCircle.color = MBUtil.GetGradeSpecialCircleColor(nLev);
            }
        }
    }

    public void SetData(int lineIdx)
    {
        m_nRouletteLineIdx = lineIdx;
    }

    public int GetLine()
    {
        return m_nRouletteLineIdx;
    }

    public void OnCardFrame_SelectEffect()
    {
        OnSelectEffect(0);
    }

    public void OnGoldFrame_SelectEffect()
    {
        // Only the first active frame, checked in the order 10, 30, 50, 100, lights an effect; if
        // none is active, nothing is shown.
        if(goGoldFrame_10.activeInHierarchy)
        {
            OnSelectEffect(1);
        }
        else if (goGoldFrame_30.activeInHierarchy)
        {
            OnSelectEffect(2);
        }
        else if (goGoldFrame_50.activeInHierarchy)
        {
            OnSelectEffect(3);
        }
        else if (goGoldFrame_100.activeInHierarchy)
        {
            OnSelectEffect(4);
        }
    }

    public void OnMultyFrame_SelectEffect()
    {
        if (goMultyFrame_X2.activeInHierarchy)
        {
            OnSelectEffect(5);
        }
        else if (goMultyFrame_X3.activeInHierarchy)
        {
            OnSelectEffect(6);
        }
        else if (goMultyFrame_X5.activeInHierarchy)
        {
            OnSelectEffect(7);
        }
    }

    /// <summary>
    /// An index at or beyond the list's count is ignored, so a shorter list shows no effect for the
    /// later variants.
    /// </summary>
    void OnSelectEffect(int idx)
    {
        if (m_objSelectEffct.Count > idx)
        {
            m_objSelectEffct[idx].SetActive(true);
        }
    }

    public void SelectEffectOff()
    {
        // Clears every effect, not only the one that was last lit.
        for (int i = 0; i < m_objSelectEffct.Count; i++)
        {
            m_objSelectEffct[i].SetActive(false);
        }
    }

    /// <summary>
    /// Hides each direct child except those named the same as objDot, so any child sharing the
    /// dot's name also stays visible.
    /// </summary>
    public void ChildObjOffWithOutDot()
    {
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            if (gameObject.transform.GetChild(i).gameObject.name != objDot.name)
            {
                gameObject.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

}
