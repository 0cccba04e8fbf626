/*
 * Shows the star points earned, multiplied by the current multiple, on a background and color
 * chosen by the star point popup's type.
 */
using UnityEngine;

public class FMStarPointInfo : MonoBehaviour
{
    public UILabel StarPoint;
    public UILabel StarPointMultiply;
    public UISprite Background;
    public GameObject StarPointTagObj;

    public void InitStarPoint()
    {
        // The multiplier tag appears only when the multiple is above 1, and its text is filled
        // only then.
        StarPointTagObj.SetActive(MBGlobal.m_starPointInfo.m_update_multiple > 1);
        if (StarPointTagObj.activeSelf)
        {
            StarPointMultiply.text = string.Format(MBText.event_starpoint_get_point_multi, MBGlobal.m_starPointInfo.m_update_multiple);
        }
        SetBackground();
    }

    private void SetBackground()
    {
        Color32 starPointTagColor = new Color32();

        // Landmark and any unlisted type share the same sprite and green color.
        if (Popup_StarPoint.GetUIType() == Popup_StarPoint.eUIType.eLandmark)
        {
            Background.spriteName = "bg_sp";
            starPointTagColor = MBUtil.ColorBy256(27, 76, 27, 255);
        }
        else if (Popup_StarPoint.GetUIType() == Popup_StarPoint.eUIType.eCharacter)
        {
            Background.spriteName = "bg_sp_1";
            starPointTagColor = MBUtil.ColorBy256(111, 0, 71, 255);
        }
        else if (Popup_StarPoint.GetUIType() == Popup_StarPoint.eUIType.eSkill)
        {
            Background.spriteName = "bg_sp_2";
            starPointTagColor = MBUtil.ColorBy256(128, 24, 0, 255);
        }
        else
        {
            Background.spriteName = "bg_sp";
            starPointTagColor = MBUtil.ColorBy256(27, 76, 27, 255);
        }

        // The shown value is point times multiple; for example, 30 points at a multiple of 2 shows
        // 60. The chosen color is passed to the label together with white.
        MBUtil.SetTextMultiLabel(StarPoint, (MBGlobal.m_starPointInfo.m_update_point * MBGlobal.m_starPointInfo.m_update_multiple).ToString(), Color.white, starPointTagColor);
    }
}
