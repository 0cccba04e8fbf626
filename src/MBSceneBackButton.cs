/*
 * Wires the attached UIButton to back navigation through the main frame, which is ignored while
 * the main menu scene is current.
 */
using UnityEngine;

public class MBSceneBackButton : MonoBehaviour
{
    private void Start()
    {
        MBNGUIUtil.SetButtonCallback(gameObject.GetComponent<UIButton>(), onClickedButtonBack);
    }

    public void onClickedButtonBack()
    {
        // 현재 씬이 메인메뉴면 뒤로가기 방지
        if (MBSceneManager.Instance().GetCurrentScene() != MB_SCENE._010_MAIN_MENU)
        {
            MBGlobal.Instance().m_MainFrame.OnClickedBackKey();
        }
    }
}
