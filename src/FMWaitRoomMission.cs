/*
 * Fills the wait room's daily-mission panel and slides it in and out. Init picks incomplete
 * missions flagged for use, sorts them by their sort key and writes a title with progress into
 * each icon and label slot. OnclickedLeft moves the panel between an off-screen x of -1200 and its
 * resting x of -717 using iTween.
 */
using UnityEngine;
using System.Collections.Generic;

public class FMWaitRoomMission : MonoBehaviour {

    public List<UISprite> m_listMissionSprIcon;
    public List<UILabel> m_listMissionText;

    /// <summary>
    /// True while the panel is slid out to -1200.
    /// </summary>
    bool bLeft = false;
    float fOriPos = -717.0f;
    public void OnclickedLeft()
    {
        Debug.Log1("OnclickedLeft");

        Vector3 vPos;

        if(bLeft == false)
        {
            vPos = new Vector3(-1200.0f, transform.localPosition.y, 0.0f);
        }
        else
        {
            vPos = new Vector3(fOriPos, transform.localPosition.y, 0.0f);
        }

        // A 0.2 second move in local coordinates. The flag flips at once, so a second tap during
        // the move heads back to the other position.
        iTween.MoveTo(gameObject, iTween.Hash("position", vPos, "time", 0.2f, "islocal", true));
        
        bLeft = !bLeft;
    }

    /// <summary>
    /// Only missions that are not complete and whose m_use is 1 are listed.
    /// </summary>
    public void Init()
    {
        Debug.Log1("init");
        List<MBInfoDailyMission> newList = new List<MBInfoDailyMission>();
        List<MBInfoDailyMission> incompleteList = new List<MBInfoDailyMission>();

        foreach (MBInfoDailyMission mission in MBUserInfo.Instance.listDailyMission)
        {
            if (mission.IsComplete == false && mission.m_objData.m_use == 1)
            {
                incompleteList.Add(mission);
            }
        }
        // Sorts ascending by m_nSort; a pair where either mission has no data compares as 0.
        incompleteList.Sort
                      (
                            delegate(MBInfoDailyMission x, MBInfoDailyMission y)
                            {
                                if (x.GetMissionData() != null && y.GetMissionData() != null)
                                {
                                    if (x.GetMissionData().m_nSort >= y.GetMissionData().m_nSort)
                                    {
                                        return 1;
                                    }
                                    else
                                    {
                                        return -1;
                                    }
                                }
                                return 0;
                            }
                      );

        for (int i = 0; i < incompleteList.Count; i++)
        {
            newList.Add(incompleteList[i]);
        }

        // Runs once per icon slot. Slots beyond the number of listed missions are not touched and
        // keep what they showed before.
        for (int i = 0, nCount = m_listMissionSprIcon.Count; i < nCount; i++)
        {
            MBInfoDailyMission missionListInfo = (i < newList.Count) ? newList[i] : null;

            if (i < newList.Count)
            {
                string m_strTitle = missionListInfo.GetMissionData().m_title;
                // Progress is appended to the title and filled by Format; a count of 1 and a
                // maximum of 3 turns title T into T(1/3).
                m_strTitle += "({0}/{1})";

                string m_strRight = string.Format(m_strTitle, missionListInfo.m_count, missionListInfo.m_maxCount);
                string strSprName = "icon_mission_clear";
                // Complete missions get a green label and the clear icon; the others get a dark
                // gray label and the plain mission icon.
                if (missionListInfo.IsComplete)
                {
                    strSprName = "icon_mission_clear";

                    if (null != m_listMissionText[i])
                    {
                        m_listMissionText[i].color = new Color32(54, 129, 0, 255);
                    }
                }
                else
                {
                    strSprName = "icon_mission";

                    if (null != m_listMissionText[i])
                    {
                        m_listMissionText[i].color = new Color32(37, 39, 45, 255);
                    }
                }


                if (null != m_listMissionSprIcon[i])
                {
                    m_listMissionSprIcon[i].spriteName = strSprName;
                }
                if (null != m_listMissionText)
                {
                    m_listMissionText[i].text = m_strRight;
                }
            }

        }
    }
}
