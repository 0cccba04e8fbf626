/*
 * Shows a dice-mission popup with the dice's name, a fixed description and its thumbnail sprite.
 * Closing calls the optional callback after the close starts. OK leaves for the dice management
 * scene, first disconnecting the TCP connection when the player is in the wait room and connected.
 */
using UnityEngine;
public class Popup_DiceMission : MBPopupLayer
{

    #region # Public Properties ########################################################
    public UISprite m_diceRes; //주사위 리소스
    public UILabel m_contentsTitle; //주사위 이름
    public UILabel m_contentsInfo; //설명1
    public static string StateName = $"{MBResConst.UI_POPUP_PATH}Popup_DiceMission";
    #endregion ########################################################################

    #region # Private Properties #######################################################
    private MBDiceData m_diceData;
    private System.Action m_callback;
    #endregion ########################################################################

    #region # Public Methods ##########################################################
    //뒤로가기 버튼 누르면 강제 종료되는문제 회피
    public override void OnBackground()
    {
        base.OnBackground();
        // Going to the background closes the popup after the base handling runs.
        CloseStart();
    }

    protected override void Start()
    {
        base.Start();
    }

    public void SetData(MBDiceData diceData, System.Action callback = null)
    {
        m_contentsTitle.text = string.Format(MBText.dice_mission_popup_text, diceData.m_strName);
        m_contentsInfo.text = MBText.dice_mission_success; //미션을 연속으로 성공하면 특별한 랜덤주사위를 얻을수 있어요!
        // The sprite name comes from the dice data's thumbnail file field.
        m_diceRes.spriteName = diceData.m_strThumbFile;

        m_callback = callback;
    }
    public void OnClickClose()
    {
        // The close is started before the callback runs, the reverse of the order used in the
        // channel-restore popup.
        CloseStart();

        if (null != m_callback)
            m_callback();
    }

    public void OnClickOK()
    {
        // The TCP connection is reset and dropped only when the player is in the wait room and
        // connected; from any other scene the change goes ahead directly.
        if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._012_WAIT_ROOM && MBNetworkTcpManager.Instance().IsConnected())
        {
            MBNetworkTcpManager.Instance().Init();
            MBNetworkTcpManager.Instance().Disconnect();
        }

        MBSceneManager.Instance().ChangeSceneBySceneServer(MB_SCENE_SERVER._200_DICE_MANAGE);          
    }
    #endregion ##########################################################################
}
