/*
 * Shows one card in a building deck list. UpdateInfo stores the card and switches the selector to
 * UI 0 when a card is given and to UI 1 when it is null; for a card it also sets the grade text
 * and colour from the building config. Select replays the TweenScale forward or in reverse.
 */
using UnityEngine;

public class MBUIBuildingDeckCard : MonoBehaviour {
    public MBUISelector selector;
    public UILabel labelGrade;

    TweenScale tweenScale;
    MBInfoCard buildingInfo;

    public MBInfoCard BuildingInfo
    {
        get
        {
            return this.buildingInfo;
        }
    }

    void Awake()
    {
        tweenScale = GetComponent<TweenScale>();
    }

    public void Select(bool value)
    {
        if (tweenScale != null)
        {
            tweenScale.enabled = false;
            // Resetting first makes each call restart from the tween's beginning.
            tweenScale.ResetToBeginning();
            if (value)
            {
                tweenScale.PlayForward();
            }
            else
            {
                tweenScale.PlayReverse();
            }
        }
    }

    public void UpdateInfo(MBInfoCard buildingInfo)
    {
        this.buildingInfo = buildingInfo;
        if (selector != null)
        {
            if (buildingInfo != null)
            {
                selector.SetActiveUI(0);
            }
            else
            {
                selector.SetActiveUI(1);
            }
        }
        // With a null card the grade label keeps its current text and colour.
        if(labelGrade != null && buildingInfo != null)
        {
            labelGrade.text = buildingInfo.GradeString;
            labelGrade.color = MBGlobal.Instance().config.configBuilding.GetColorGradeText(buildingInfo.grade);
        }
        
    }
}
