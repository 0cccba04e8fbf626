/*
 * Couple-mode guide popup, shown once per user. IsPossible requires gender type 0, a tutorial past
 * Ready, the current time inside m_start..m_end, an unset per-user PlayerPrefs flag and a wait
 * room mode other than eWaitRoom. Start places the highlight on the wait room's couple button,
 * clears the match button and sets the flag, so later IsPossible calls fail. When disabled, the
 * popup triggers the wait room's couple click.
 */
using System;
using UnityEngine;

public class FMCoupleGuide : MBPopupLayer
{
    public const string SaveDataName = "coupleGuideViewCnt";
    public static DateTime m_start;
    public static DateTime m_end;
    [SerializeField]
    Transform m_coupleBT;

    Scene012WaitRoom m_waitRoomScene;

    public static string StateName = MBResConst.UI_POPUP_PATH + "Popup_Couple";

    private DateTime m_startTime;

    public double m_aniTime = 4;

    protected override void Start()
    {
        base.Start();

        m_waitRoomScene = MBSceneManager.Instance().GetCurrentSceneState() as Scene012WaitRoom;
        if (m_waitRoomScene != null)
        {
            m_coupleBT.transform.position = (m_waitRoomScene.CoupleBT).transform.position;
            m_waitRoomScene.m_objChannel.SetMatchBtn(Scene011MakeRoom.FM_MATCH_BTN_TYPE.Null);

        }


        PlayerPrefs.SetInt(MBSettingData.GetStringWithUID(SaveDataName), 1);

        m_startTime = MBUtil.ToDateTimeFromNow();
    }
    private void OnDisable()
    {
        if (m_waitRoomScene != null)
        {
            m_waitRoomScene.m_objChannel.OnClickedCouple();
        }
    }

    public static bool IsPossible()
    {
        DateTime now = MBUtil.ToDateTimeFromNow();
        if (MBUserInfo.Instance.nGenderType != 0)
            return false;

        if(FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Ready)
            return false;

        // If never assigned, both bounds are DateTime.MinValue, so now is past m_end and this
        // returns false.
        if (now < m_start || now > m_end)
            return false;

        if (PlayerPrefs.GetInt(MBSettingData.GetStringWithUID(SaveDataName), 0) != 0)
            return false;

        if (Scene012WaitRoom.OpenState == WAIT_ROOM_MODE.eWaitRoom)
            return false;

        return true;
    }

    public override void CloseStart()
    {
        // Close requests are ignored until m_aniTime seconds after Start. With the default of 4, a
        // close at 2.5 seconds does nothing.
        if ((MBUtil.ToDateTimeFromNow() - m_startTime).TotalSeconds < m_aniTime)
            return;
        base.CloseStart();
    }
}
