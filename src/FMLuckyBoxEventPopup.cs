/*
 * Holds the lucky box event popup's two panels, the event info and the friend list, and shows one
 * at a time. It also keeps the set of friends chosen for a wake-up, which the friend list reads,
 * sends from and clears. Both the back key and the close handler end in CloseStart.
 */
using UnityEngine;
using System.Collections.Generic;

public class FMLuckyBoxEventPopup : MBPopupLayer
{
    [Header("FMLuckyBoxEventPopup")]
    public FMLuckyBoxEventInfo EventInfo;
    public FMLuckyBoxFriendList FriendList;
    public UIButton CloseButton;

    /// <summary>
    /// Keyed by UID. SelectFriend ignores adding a UID that is already present and removing one
    /// that is absent.
    /// </summary>
    private Dictionary<string, SocialUser> m_selectedUserDic = new Dictionary<string, SocialUser>();

    public Dictionary<string, SocialUser> SelectedUserDic { get { return m_selectedUserDic; } }

    /// <summary>
    /// The info panel always opens first, with the friend list hidden.
    /// </summary>
    public void InitLuckyBox()
    {
        EventInfo.gameObject.SetActive(true);
        EventInfo.InitEventInfo();
        FriendList.gameObject.SetActive(false);
    }

    public void SelectFriend(bool _bAdd, SocialUser _userData)
    {
        if (_bAdd)
        {
            if (!m_selectedUserDic.ContainsKey(_userData.UID))
            {
                m_selectedUserDic.Add(_userData.UID, _userData);
            }
        }
        else
        {
            if (m_selectedUserDic.ContainsKey(_userData.UID))
            {
                m_selectedUserDic.Remove(_userData.UID);
            }
        }
    }

    public bool IsFriendContains(string _strUserUID)
    {
        return m_selectedUserDic.ContainsKey(_strUserUID);
    }

    public override void OnClickedBackKey()
    {
        OnClickClose();
    }

    public void OnClickClose()
    {
        base.CloseStart();
    }
}
