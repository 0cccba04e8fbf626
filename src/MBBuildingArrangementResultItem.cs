/*
 * Fills one row of a building arrangement result: the nation flag and name come from the current
 * card's deck nation, and grade texts come from the current and previous cards. Every UI reference
 * is optional. A missing card or nation blanks the matching label instead of failing.
 */
using UnityEngine;

public class MBBuildingArrangementResultItem : MonoBehaviour
{
    public UILabel labelGradeBefore;
    public UILabel labelGradeCurrent;
    public UILabel labelNationName;
    public UnityEngine.GameObject objArrow;
    public UISprite spriteNationFlag;

    public void UpdateInfo(MBInfoCard currentBuildingInfo, MBInfoCard beforeBuildingInfo)
    {
        // The nation is looked up once and shared by the flag and the name; it is null when there
        // is no current card or the lookup finds nothing.
        MBNationData nationData = (currentBuildingInfo != null) ? MBNationData.GetNationData(currentBuildingInfo.deckNationCode) : null;
        // Unlike the labels, the flag is not reset when data is missing and keeps its previous
        // sprite.
        if ((this.spriteNationFlag && (currentBuildingInfo != null)) && (nationData != null))
        {
            this.spriteNationFlag.spriteName = nationData.m_strSpriteName;
        }
        if (this.labelNationName)
        {
            if ((currentBuildingInfo != null) && (nationData != null))
            {
                this.labelNationName.text = nationData.m_strName;
            }
            else
            {
                this.labelNationName.text = string.Empty;
            }
        }
        if (this.labelGradeCurrent)
        {
            if (currentBuildingInfo != null)
            {
                // The card's GradeString is inserted into the shared format string from MBText.
                this.labelGradeCurrent.text = string.Format(MBText.building_grade_format, currentBuildingInfo.GradeString);
            }
            else
            {
                this.labelGradeCurrent.text = string.Empty;
            }
        }
        if (this.labelGradeBefore)
        {
            if (beforeBuildingInfo != null)
            {
                this.labelGradeBefore.text = string.Format(MBText.building_grade_format, beforeBuildingInfo.GradeString);
            }
            else
            {
                this.labelGradeBefore.text = string.Empty;
            }
        }
        if (this.objArrow != null)
        {
            // The arrow is shown only when there is a previous grade to compare against.
            this.objArrow.SetActive(beforeBuildingInfo != null);
        }
    }
}
