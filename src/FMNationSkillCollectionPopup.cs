/*
 * Popup that hosts the nation skill collection. SetData sets its title and then builds the list,
 * which feeds the view panel through ViewControl.
 */
using UnityEngine;

public class FMNationSkillCollectionPopup : MBPopupLayer
{
    [Header("[FMNationSkillCollectionPopup]")]
    public UILabel Title;

    public FMNationSkillCollectionListControl ListControl;
    public FMNationSkillCollectionViewControl ViewControl;

    public static string StateName = MBResConst.UI_POPUP_PATH + "Popup_skill_collection";

    public void SetData()
    {
        SetString();

        ListControl.InitSkillList();
    }

    private void SetString()
    {
        Title.text = MBText.menu_skill_popup_guidebook_title;
    }
}
