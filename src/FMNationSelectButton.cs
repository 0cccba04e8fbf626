/*
 * Shows the chosen nation on a button. MB_NATION.NULL shows a prompt and hides the flag, and any
 * other nation shows its name and flag sprite. The flag sprite is optional and skipped when
 * unassigned.
 */
using UnityEngine;

public class FMNationSelectButton : MonoBehaviour
{
    public MB_NATION m_eSelectNation;
    public UILabel m_lbText;
    public UISprite m_sprFlag;

    public void SelectNation(MB_NATION eNation)
    {
        m_eSelectNation = eNation;

        switch (m_eSelectNation)
        {
            case MB_NATION.NULL:
                m_lbText.text = "국가를 선택해 주세요.";
                if (m_sprFlag != null)
                    m_sprFlag.gameObject.SetActive(false);
                break;

            default:
                m_lbText.text = MBNationData.GetNationName(m_eSelectNation);
                if (m_sprFlag != null)
                {
                    m_sprFlag.spriteName = MBNationData.GetNationSpriteName(m_eSelectNation);
                    m_sprFlag.gameObject.SetActive(true);
                }
                break;
        }
    }
}
