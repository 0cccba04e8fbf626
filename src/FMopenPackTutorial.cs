/*
 * Runs the reward-pack tutorial screen. SetCardFrame fills the grid with one card frame per result
 * card, or several for stacked ones, and starts the balloon steps. Each next-button press advances
 * a step counter, and SetTutoStep redraws the balloons for that step. The confirm button is
 * ignored until step 2 has been shown; after that it records the tutorial as finished and returns
 * to the main menu.
 */
using UnityEngine;

public class FMopenPackTutorial : MonoBehaviour {

    public UIGrid m_gridCard;
    /// <summary>
    /// Current tutorial step. Only 1 and 2 show anything; any later value leaves every balloon and
    /// the button effect hidden.
    /// </summary>
    int nTutoIdx = 1;
    /// <summary>
    /// Blocks OnclickedConfirm while true. It is set by SetCardFrame and cleared only when step 2
    /// is displayed.
    /// </summary>
    bool bTutoStart = false;

    public GameObject m_objtutoBtnEffect;
    public GameObject m_objUpTutoBalloon;
    public UILabel m_labelUpTutoBalloon;
    public GameObject m_objDownTutoBalloon;
    public UILabel m_labelDownTutoBalloon;

    public void SetTutoStep() //튜토리얼 UI 셋팅
    {
        // All three tutorial widgets are hidden first, so only the current step's widgets stay
        // visible.
        if (m_objUpTutoBalloon != null)
        {
            m_objUpTutoBalloon.gameObject.SetActive(false);
        }
        if (m_objDownTutoBalloon != null)
        {
            m_objDownTutoBalloon.gameObject.SetActive(false);
        }
        if (m_objtutoBtnEffect != null)
        {
            m_objtutoBtnEffect.SetActive(false);
        }
        switch (nTutoIdx)
        {
            case 1:
                {
                    MBSoundManager.Instance().PlayOneShot("tuto_small_talk",1.0f);

                    if (m_objUpTutoBalloon != null)
                    {
                        m_objUpTutoBalloon.gameObject.SetActive(true);
                    }
                    if (m_labelUpTutoBalloon != null)
                    {
                        m_labelUpTutoBalloon.text = MBText.tutorial_start_reward_step1_tch;
                    }
                }
                break;
            case 2:
                {
                    MBSoundManager.Instance().PlayOneShot("tuto_small_talk", 1.0f);
                    
                    if (m_objtutoBtnEffect != null)
                    {
                        m_objtutoBtnEffect.SetActive(true);
                    }
                    if (m_objDownTutoBalloon != null)
                    {
                        m_objDownTutoBalloon.gameObject.SetActive(true);
                    }
                    if (m_labelDownTutoBalloon != null)
                    {
                        m_labelDownTutoBalloon.text = MBText.tutorial_start_reward_step3_btn;
                    }
                    // From this step on, the confirm button is accepted.
                    bTutoStart = false;
                }
                break;
        }
    }
    public void OnClickedTutoNextBtn() //튜토리얼 UI 다음버튼 누르면
    {
        nTutoIdx++;
        SetTutoStep();
    }

    public void SetCardFrame()
    {
        bTutoStart = true;
        // Restarting at step 1 also re-blocks the confirm button before any cards are spawned.
        nTutoIdx = 1;
        SetTutoStep();

        MBSoundManager.Instance().PlayOneShot("BGM_result_win", 1.0f);

        string strPathPrefab = string.Format("{0}Building_Card_01_reward", MBResConst.UI_PREFAB_PATH);

        for (int i = 0; i < MBGamePlayManager.Instance().listResultCard.Count; ++i)
        {
            MBInfoCard infoCard = MBGamePlayManager.Instance().listResultCard[i];

            infoCard.isNewTag = true; 

            // A card whose m_nExp is above 1 spawns that many identical frames, so 3 gives three
            // frames. A value of 1, 0 or negative spawns one frame.
            if (infoCard.m_nExp > 1)
            {
				int nCnt = infoCard.m_nExp;
                for (int j = 0; j < nCnt; j++)
                {
                    FMResultCardFrame FrameCard = MBUtil.LoadPrefabOrigTransform(strPathPrefab, m_gridCard.gameObject, true, 1).GetComponent<FMResultCardFrame>();


                    FrameCard.GetComponentInChildren<Animator>().enabled = true;
                    // The collider is turned off so the frames cannot be clicked. Every frame is
                    // scaled to 0.55 with its animator enabled and its progress shown.
                    FrameCard.GetComponent<BoxCollider>().enabled = false;
                    FrameCard.transform.localScale = new Vector3(0.55f, 0.55f);
                    FrameCard.SetCard(infoCard, 20, false, MBCardFrame2.eFrameType.Normal, false, 1, true, 0.0f, false);
                    FrameCard.ActiveProgress(true, true);
                }
            }
            else
            {
                FMResultCardFrame FrameCard = MBUtil.LoadPrefabOrigTransform(strPathPrefab, m_gridCard.gameObject, true, 1).GetComponent<FMResultCardFrame>();
                FrameCard.GetComponentInChildren<Animator>().enabled = true;
                FrameCard.GetComponent<BoxCollider>().enabled = false;

                FrameCard.transform.localScale = new Vector3(0.55f, 0.55f);
                FrameCard.SetCard(infoCard, 20, false, MBCardFrame2.eFrameType.Normal, false, 1, true, 0.0f, false);
                FrameCard.ActiveProgress(true, true);
            }
        }
    }

    public void OnclickedConfirm()
    {
        if(bTutoStart)
        {
            return;
        }
        // Saves the main tutorial step as Ready, ends the tutorial state and resets the game state
        // before leaving for the main menu scene.
        FMMenuTutorialData.Instance().SaveToTuto(FM_Main_Tuto_Step.Ready, false);

        MBTutorialManager.Instance().SetTutorialState(TutorialType.END);
        MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NULL, MB_GAME_ACTION.NONE);

        MBSceneManager.Instance().ChangeScene(MB_SCENE._010_MAIN_MENU);
    }
}
