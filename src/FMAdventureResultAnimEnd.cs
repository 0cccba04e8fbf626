/*
 * Animator state behaviour that, when its state exits, stops the ground animation on the loaded
 * adventure result popup, if that popup is loaded.
 */
using UnityEngine;

public class FMAdventureResultAnimEnd : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        string uiName = MBResConst.UI_POPUP_PATH + "popup_Adventure_result";
        FMAdventureRewardPopup popup = MBUIStateManager.Instance.GetLoadedPopup(uiName) as FMAdventureRewardPopup;
        if (popup != null)
        {
            popup.StopGroundAnim();
        }
    }
}
