/*
 * One button in the owner's pop-out list for another seat. SetIcon, called on each clone, stores
 * the action and the target seat and styles the button. OnClicked runs the action: a TCP kick,
 * host change or user-info request, or a position change started locally on the scene. It then
 * asks the scene to close the open lists.
 */
using UnityEngine;

public class FMWaitRoomFunctionIcon : MonoBehaviour {

    public UISprite m_sprImg;
	public UILabel m_labelText;
    public int m_nWaitPos;
    /// <summary>
    /// Defaults to Profile until SetIcon assigns the real type.
    /// </summary>
    FM_Btn_Type m_eBtnType = FM_Btn_Type.Profile;

    public enum FM_Btn_Type
    {
        Kick,
        PosChange,
        OwnerChange,
        Profile,   
    }

    /// <summary>
    /// All four action types go on to close every open function list, provided the scene was found.
    /// </summary>
    public void OnClicked()
    {
        Scene040WaitRoom scene = MBUtil.GetScene040WaitRoom();
        switch(m_eBtnType)
        {
            case FM_Btn_Type.Kick:
                {
				MBNetworkTCP.SendKickUser(m_nWaitPos);
                }
                break;
            case FM_Btn_Type.PosChange:
                {
                    if(null != scene)
					{
						scene.StartChangePos(m_nWaitPos);
					}
                }
                break;
            case FM_Btn_Type.OwnerChange:
                {
                    MBNetworkTCP.SendChangeHost(m_nWaitPos);
                }
                break;
            case FM_Btn_Type.Profile:
                {
                    MBNetworkTCP.SendUserInfoInWaitRoom(m_nWaitPos);
                }
                break;
        }

        if(null != scene)
        {
            scene.AllDestoryfucnBtn();
        }
    }
	/// <summary>
	/// Activates the sprite and label child objects.
	/// </summary>
	void Start()
	{
		if (m_sprImg != null)
		{
            m_sprImg.gameObject.SetActive(true);			
		}

		if (m_labelText != null)
		{
            m_labelText.gameObject.SetActive(true);		
		}
	}

    /// <summary>
    /// Kick is styled with the orange sprite and a brown outline, and the other three types use
    /// blue. The label's effect color tints its outline. The initial values only apply to a type
    /// outside these four cases.
    /// </summary>
    public void SetIcon(FM_Btn_Type _btnType, int _nWaitPos)
    {
        m_eBtnType = _btnType;
        m_nWaitPos = _nWaitPos;

        string strName = string.Empty;
		string strSprite = "btn_02_orange";
        Color32 clrName = new Color32(106,57,6,255);
        switch(_btnType)
        {
            case FM_Btn_Type.Kick:
                {
					strName = MBText.waitroom_master_kick_out;
					clrName = new Color32(106, 57, 6, 255); // #6A3906
					strSprite = "btn_02_orange";
                }
                break;
            case FM_Btn_Type.PosChange:
                {
                    strName = "팀변경";
					clrName = new Color32(34, 81, 132, 255); // #225184
					strSprite = "btn_02_blue";

				}
                break;
            case FM_Btn_Type.OwnerChange:
                {
					strName = MBText.waitroom_master_taking_over;
					clrName = new Color32(34, 81, 132, 255); // #225184
					strSprite = "btn_02_blue";
                }
                break;
            case FM_Btn_Type.Profile:
                {
					strName = MBText.waitroom_master_info_view;
					clrName = new Color32(34, 81, 132, 255); // #225184
					strSprite = "btn_02_blue";
                }
                break;
        }

		if (m_labelText != null)
		{
			m_labelText.text = strName;
			m_labelText.effectColor = clrName;
		}

		if (m_sprImg != null)
		{
			m_sprImg.spriteName = strSprite;
		}

    }
}
