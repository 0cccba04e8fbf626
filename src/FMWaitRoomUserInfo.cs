/*
 * Fills in one player slot of the wait room. init hides every part of the slot, and setData then
 * shows the name, the money, the owner and ready marks and, in ranked matches, the rating. The
 * slot uses a default blue colour set, and a per-seat colour set replaces it only in a normal
 * match whose network player count is 4.
 */
using UnityEngine;

public class FMWaitRoomUserInfo : MonoBehaviour
{
    public UISprite m_sprBg = null;
    public UILabel m_labelName = null;
    public UILabel m_labelMoney = null;
    public UILabel m_labelRating = null;

    public UISprite m_sprBorder = null;

    public GameObject m_objReady = null;
    public GameObject m_objOwner = null;
    public GameObject m_objRating = null;

    public FMWaitRoomUserInfo()
    {
    }

    /// <summary>
    /// Resets the slot to empty; each part is checked for null, so unassigned parts are passed
    /// over.
    /// </summary>
    public void init()
    {
        if (m_sprBg != null)
            m_sprBg.gameObject.SetActive(false);

        if (m_labelName != null)
            m_labelName.gameObject.SetActive(false);

        if (m_labelMoney != null)
            m_labelMoney.gameObject.SetActive(false);

        if (m_labelRating != null)
            m_labelRating.gameObject.SetActive(false);

        if (m_objReady != null)
            m_objReady.SetActive(false);

        if (m_objOwner != null)
            m_objOwner.SetActive(false);

        if (m_objRating != null)
            m_objRating.SetActive(false);
    }

    public void setData(string _strName, double _dMoney, int _nRating, bool _bOwner, bool _bReady, int nWaitPos)
    {
        bool bFriendly = false;   
        int nMyNumber = FMGamePlayInfoFriendly.Instance().PlayerIdx;
        // Stays 1 while the TCP link is down, so an offline slot never takes the per-seat colours.
        int nMaxPersonel = 1;

        if (MBNetworkTcpManager.Instance().IsConnected())
        {
            nMaxPersonel = MBGamePlayManager.Instance().m_nNetworkPlayerNumber;
        }
        // Example: a normal match with m_nNetworkPlayerNumber 4 turns on the seat colours; a count
        // of 3, or a ranked match, keeps the defaults.
        if (FMMatchingInfo.Instance().m_eMatchType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Normal && nMaxPersonel == 4)
        {
            bFriendly = true;
        }

        // These default text, background and border colours also stay in use for any seat number
        // outside 0 to 3.
        Color32 pColorLog = new Color32(34, 81, 132, 255);
        Color32 pColorBg = new Color32(188, 233, 255, 255);
        Color32 pColorLine = new Color32(74, 138, 202, 255);

        if( bFriendly )
        {
            // Each seat from 0 to 3 has its own background and border colour, and all four use
            // white text.
            switch( nWaitPos )
            {
                case 0:
                    pColorLog = new Color32(255, 255, 255, 255);    
                    pColorBg = new Color32(188, 48, 33, 255);    
                    pColorLine = new Color32(139, 23, 10, 255);    
                    break;

                case 1:
                    pColorLog = new Color32(255, 255, 255, 255);    
                    pColorBg = new Color32(25, 108, 180, 255);    
                    pColorLine = new Color32(8, 81, 145, 255);    
                    break;

                case 2:
                    pColorLog = new Color32(255, 255, 255, 255);    
                    pColorBg = new Color32(204, 15, 100, 255);    
                    pColorLine = new Color32(158, 0, 82, 255);    
                    break;

                case 3:
                    pColorLog = new Color32(255, 255, 255, 255);    
                    pColorBg = new Color32(0, 131, 169, 255);    
                    pColorLine = new Color32(0, 104, 134, 255);    
                    break;

                default:
                    break; 
            }
        }

        if (m_sprBg != null)
        {
            m_sprBg.gameObject.SetActive(true);
            m_sprBg.color = pColorBg;
        }

        if (m_sprBorder != null)
        {
            m_sprBorder.gameObject.SetActive(true);
            m_sprBorder.color = pColorLine;
        }

        if (m_labelName != null)
        {
            m_labelName.gameObject.SetActive(true);
            m_labelName.text = _strName;
            m_labelName.color = pColorLog;
        }
        // The money label keeps its own colour; only the name label takes pColorLog.
        if (m_labelMoney != null)
        {
            m_labelMoney.gameObject.SetActive(true);
            m_labelMoney.text = MBUtil.GetMoneyStringTwoLayer(_dMoney, false);
        }

        // Outside ranked matches the rating frame is hidden, and the rating label is left as it
        // was.
        if (FMMatchingInfo.Instance().m_eMatchType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Rank)
        {
            if (m_objRating != null)
            {
                m_objRating.SetActive(true);
            }
            if (m_labelRating != null)
            {
                m_labelRating.text = _nRating.ToString();
                m_labelRating.gameObject.SetActive(true);
            }
        }
        else
        {
            if (m_objRating != null)
            {
                m_objRating.SetActive(false);
            }
        }

        // The owner and ready marks follow the flags directly, so a false flag hides a mark shown
        // by an earlier call.
        if (m_objOwner != null)
        {
            m_objOwner.SetActive(_bOwner);
        }
        if (m_objReady != null)
        {
            m_objReady.SetActive(_bReady);
        }
    }
}
