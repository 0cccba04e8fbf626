/*
 * Animator state behaviour that, when its state exits, stops the character start animation on the
 * loaded adventure result popup.
 */
using UnityEngine;

public class FMAdventureStartAnimEnd : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        string uiName = MBResConst.UI_POPUP_PATH + "popup_Adventure_result";
        FMAdventureRewardPopup popup = MBUIStateManager.Instance.GetLoadedPopup(uiName) as FMAdventureRewardPopup;
        popup.StopCharStartAnim();
    }
}
