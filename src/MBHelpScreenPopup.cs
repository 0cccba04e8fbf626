/*
 * Help screen popup that exposes resource paths for each help page; it closes itself when sent to
 * the background and can push the skill book popup.
 */
using UnityEngine;

public class MBHelpScreenPopup : MBPopupLayer
{
    /// <summary>
    /// Each state name is the help screen folder joined with one page's prefab name, and is used to
    /// load that page.
    /// </summary>
    public static string StateName_020_1 = string.Format("{0}{1}", MBResConst.HELP_SCREEN_PATH, "Help_020_1");
    public static string StateName_020_2 = string.Format("{0}{1}", MBResConst.HELP_SCREEN_PATH, "Help_020_2");
    public static string StateName_020_3 = string.Format("{0}{1}", MBResConst.HELP_SCREEN_PATH, "Help_020_3");
    public static string StateName_020_4 = string.Format("{0}{1}", MBResConst.HELP_SCREEN_PATH, "Help_020_4");
    public static string StateName_020_5 = string.Format("{0}{1}", MBResConst.HELP_SCREEN_PATH, "Help_020_5");

    public static string StateName_021_6 = string.Format("{0}{1}", MBResConst.HELP_SCREEN_PATH, "Help_021_6");
    public static string StateName_021_7 = string.Format("{0}{1}", MBResConst.HELP_SCREEN_PATH, "Help_021_7");
    public static string StateName_021_8 = string.Format("{0}{1}", MBResConst.HELP_SCREEN_PATH, "Help_021_8");

    public static string StateName_100_1 = string.Format("{0}{1}", MBResConst.HELP_SCREEN_PATH, "Help_100_1");
    public static string StateName_100_2 = string.Format("{0}{1}", MBResConst.HELP_SCREEN_PATH, "Help_100_2");
    public static string StateName_100_3 = string.Format("{0}{1}", MBResConst.HELP_SCREEN_PATH, "Help_100_3");

    public static string StateName_200_1 = string.Format("{0}{1}", MBResConst.HELP_SCREEN_PATH, "Help_200_1");

    public static string StateName_520_1 = string.Format("{0}{1}", MBResConst.HELP_SCREEN_PATH, "Help_520_1");
    public static string StateName_520_2 = string.Format("{0}{1}", MBResConst.HELP_SCREEN_PATH, "Help_520_2");
    public static string StateName_520_3 = string.Format("{0}{1}", MBResConst.HELP_SCREEN_PATH, "Help_520_3");


    /// <summary>
    /// The base background handling runs first, and then the popup starts closing, so a help page
    /// does not stay open after the app returns from the background.
    /// </summary>
    public override void OnBackground()
    {
        base.OnBackground();
        CloseStart();
    }

    /// <summary>
    /// Opens the skill book by pushing its popup through the shared UI state manager.
    /// </summary>
    public void OpenSkillBook()
    {
        MBUIStateManager.Instance.PushSkillBookPopup();
    }
}
