/*
 * Fills one adventure's detail panel with icons for the first user's party, and with either the
 * in-progress block (remaining time and success rate) or the awaiting-reward block. InitDetailInfo
 * stores the given AdventureInfo, clears the reused icon slots, creates any missing icon from a
 * prefab under the matching IconParentList entry, and then toggles the two state objects from the
 * adventure state. GetTimeText formats a TimeSpan and also writes it back into the stored info.
 * When an in-progress timer reaches zero, GetTimeText moves the state on and asks the parent
 * FMAdventureListItemInfo to refresh.
 */
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class FMAdventureDetailInfo : MonoBehaviour
{
    // 진행중 정보
    public UILabel SuccessRate;
    public UILabel RewardableRate;
    public UILabel RemainTime;

    public GameObject OnGoingObj;
    public GameObject RewardableObj;

    public List<Transform>  IconParentList = new List<Transform>();
    AdventureInfo m_adventureInfo = new AdventureInfo();
    /// <summary>
    /// Three icon slots are created only when first needed and reused on later InitDetailInfo
    /// calls. A slot's index matches both its IconParentList entry and the character's position in
    /// the party.
    /// </summary>
    List<CharacterIcon> m_equipCharacterIconList = new List<CharacterIcon>() { null , null , null };

    // 상태
    public ADVENTURE_STATE State
    { get { return m_adventureInfo.State; } }

    public List<CharacterIcon> EquipCharacterIconList
    { get { return m_equipCharacterIconList; } }

    public void InitDetailInfo(int _nInfoListIndex, AdventureInfo _info)
    {
        m_adventureInfo = _info;

        // Each existing icon has its click handlers replaced with an empty list, its data reset
        // and its object hidden, so slots a smaller party doesn't fill stay blank.
        for (int i = 0; i < m_equipCharacterIconList.Count; ++i)
        {
            if (m_equipCharacterIconList[i] == null)
                continue;

            m_equipCharacterIconList[i].GetComponent<UIButton>().onClick = new List<EventDelegate>();
            m_equipCharacterIconList[i].ResetCharacterData();
            m_equipCharacterIconList[i].gameObject.SetActive(false);
        }

        if (_info.UserInfoList.Count > 0)
        {
            // Only the first entry of UserInfoList supplies the party. An inventory ID with no
            // character data leaves its slot hidden.
            List<long> charIndexList = _info.UserInfoList[0].CharacterIndexList;
            for (int i = 0; i < charIndexList.Count; ++i)
            {
                MBInfoCharacterData data = MBUserInfo.Instance.GetCharInfoByInvenId(charIndexList[i]);
                if (data != null)
                {
                    if (m_equipCharacterIconList[i] == null)
                    {
                        string prefabPath = string.Format("{0}N_CardCharacter_Small_0518", MBResConst.UI_PREFAB_PATH);
                        CharacterIcon iconObj = MBUtil.LoadPrefabOrigTransform(prefabPath, IconParentList[i].gameObject, true, 1).GetComponent<CharacterIcon>();
                        m_equipCharacterIconList[i] = iconObj;
                    }
                    m_equipCharacterIconList[i].gameObject.SetActive(false);
                    m_equipCharacterIconList[i].SetCharacterInScroll(data, 1f, true, true, false);
                    // The slot number is stored on the icon, so each icon carries its own position
                    // in the party.
                    m_equipCharacterIconList[i].AdventureEquipIndex = i;
                }
            }
        }

        OnGoingObj.SetActive( _info.State == ADVENTURE_STATE.ADVENTURE );
        if (OnGoingObj.activeSelf == true)
        {
            RemainTime.text = GetTimeText( _info.RemainTime );
            // Shown as a percent, for example SuccessPct 75 gives "75%".
            SuccessRate.text = string.Format("{0}%", _info.UserInfoList[0].SuccessPct);
        }

        RewardableObj.SetActive( _info.State == ADVENTURE_STATE.ENDED_BEFORE_REWARD );
        if (RewardableObj.activeSelf == true)
        {
            RewardableRate.text = string.Format("{0}%", _info.UserInfoList[0].SuccessPct);
        }
    }

    //시간텍스트
    public string GetTimeText(System.TimeSpan _ts)
    {
        // Stores the given span in the held info before formatting, so each call keeps RemainTime
        // current.
        m_adventureInfo.RemainTime = _ts;
        // Days fold into hours, so 1 day 3 h 20 min gives hour 27 and minute 20.
        int hour = m_adventureInfo.RemainTime.Days * 24 + m_adventureInfo.RemainTime.Hours;
        int minute = m_adventureInfo.RemainTime.Minutes;
        int second = m_adventureInfo.RemainTime.Seconds;

        StringBuilder sb = new StringBuilder();
        if ( m_adventureInfo.State == ADVENTURE_STATE.ADVENTURE)
        {
            // While in progress, the largest nonzero unit picks the format. For example, 27 h 20 m
            // uses adventure_remaining_time, 0 h 5 m uses adventure_m, and 0 h 0 m 40 s uses
            // adventure_s.
            if (hour > 0)           sb.AppendFormat(MBText.adventure_remaining_time, hour, minute);
            else if(hour == 0 && minute > 0)      sb.AppendFormat(MBText.adventure_m, minute);
            else if(hour == 0 && minute == 0 && second > 0)    sb.AppendFormat(MBText.adventure_s, second);
            else
            {
                // 모험 완료
                m_adventureInfo.State = ADVENTURE_STATE.ENDED_BEFORE_REWARD;
                // When no time remains, the state becomes ENDED_BEFORE_REWARD, the parent list
                // item is refreshed with the updated info, and the returned text is empty.
                gameObject.GetComponentInParent<FMAdventureListItemInfo>().RefreshAdventureItem(m_adventureInfo);
            }
        }
        else if ( m_adventureInfo.State == ADVENTURE_STATE.ENDED_BEFORE_REWARD)
        {
            sb.Append(MBText.adventure_complete);
        }
        else
        {
            // Any state other than in-progress or ended-before-reward formats the hours and
            // minutes with adventure_start_time.
            sb.AppendFormat(MBText.adventure_start_time, hour, minute);
        }

        return sb.ToString();
    }
}
