/*
 * Drives a tutorial overlay made of nine preset speech balloons, a touch pointer, a dimming
 * background and a clock. SetBalloon hides every balloon and plays a sound. Then, inside a
 * DelayFunc callback, it shows the balloon for the chosen type at a local position with its text
 * and prompt, and stores the action for the next click. ChangeParent and SetChangeLayer move a
 * balloon, or outside objects, under other parents for a while. OnclickedBtn undoes both moves
 * through DefaultObj and DefaultParent, guarded by the bChangeObj and m_bParentChagne flags, and
 * then runs the stored action once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class FMTutorialGuide : MonoBehaviour {

	/// <summary>
	/// Selects which balloon set ChangeParent and SetBalloon act on; each value maps to one m_obj
	/// root field and, in SetBalloon, to its labels.
	/// </summary>
	public enum FM_Event_BallonType
	{
		LeftDown,		
		RightDown,		
		Up,
		Title,
		RightUp,
		LeftUp,
		Right,
		Left,
		Con,
	}

	private FM_Event_BallonType m_eType;

	/// <summary>
	/// SetBalloon replaces this only when it is given a non-null action, so passing null keeps the
	/// previous one. OnclickedBtn invokes it once and then clears it.
	/// </summary>
	public Action m_clickAction = null;

	/// <summary>
	/// Pointer object whose active state SetBalloon sets from _bTouch, and which it moves to the
	/// touch position.
	/// </summary>
	public GameObject m_objTouch;

	/// <summary>
	/// Each balloon has a root object, a text label, a prompt label and a prompt object. SetBalloon
	/// fills both labels and toggles the prompt object by _bTouchText; Title has only a root and a
	/// text label.
	/// </summary>
	public GameObject m_objLeftDown;
	public UILabel m_labelLeftDown;
	public UILabel m_labelTouchLeftDown;
	public GameObject m_objTouchLeftDown;
	public GameObject m_objRightDown;
	public UILabel m_labelRightDown;
	public UILabel m_labelTouchRightDown;
	public GameObject m_objTouchRightDown;
	public GameObject m_objUp;
	public UILabel m_labelUp;
	public UILabel m_labelTouchUp;
	public GameObject m_objTouchUp;
	public GameObject m_objTitle;
	public UILabel m_labelTitle;
	public GameObject m_objRightUp;
	public UILabel m_labelRightUp;
	public UILabel m_labelTouchRightUp;
	public GameObject m_objTouchRightUp;
	public GameObject m_objLeftUp;
	public UILabel m_labelLeftUp;
	public UILabel m_labelTouchLeftUp;
	public GameObject m_objTouchLeftUp;
	public GameObject m_objRight;
	public UILabel m_labelRight;
	public UILabel m_labelTouchRight;
	public GameObject m_objTouchRight;
	public GameObject m_objLeft;
	public UILabel m_labelLeft;
	public UILabel m_labelTouchLeft;
	public GameObject m_objTouchLeft;
	public GameObject m_objCon;
	public UILabel m_labelCon;
	public UILabel m_labelTouchCon;
	public GameObject m_objTouchCon;

	public GameObject m_objBg;
	public UITexture m_BackgroundTexture;

	public UIPanel m_panel;

	/// <summary>
	/// Set by ChangeParent and cleared by DefaultObj; m_objChange is the balloon currently moved
	/// under another parent.
	/// </summary>
	bool bChangeObj;
	GameObject m_objChange;

	/// <summary>
	/// Records that ChangeParent attached a UIPanel to m_objChange, which DefaultObj must then
	/// destroy.
	/// </summary>
	bool m_bAddPanel;

	/// <summary>
	/// Parallel lists filled by SetChangeLayer: entry i of m_listObjBeforeParent is the parent that
	/// entry i of m_listObjChangeParent had before it was moved.
	/// </summary>
	List<GameObject> m_listObjChangeParent;
	List<Transform> m_listObjBeforeParent;

	/// <summary>
	/// True from SetChangeLayer until DefaultParent, so OnclickedBtn only walks the lists after
	/// SetChangeLayer has created them.
	/// </summary>
	bool m_bParentChagne;

	public void OnclickedBtn()
	{
		// Both restores run before the stored action, so the action sees the balloon and the moved
		// objects back under their earlier parents.
		if(bChangeObj)
		{
			DefaultObj ();
		}

		if(m_bParentChagne)
		{
			DefaultParent ();
		}
		if(m_clickAction != null)
			m_clickAction();

		// Cleared after the call, so a second click without a new SetBalloon runs nothing.
		m_clickAction = null;
	}

	public void SetSortOrder(int _nSortOrder)
	{
		if(m_panel != null)
			m_panel.sortingOrder = _nSortOrder;
	}

	// Use this for initialization
	void Start () {
		// The clock starts hidden; SetClockVisible shows it and SetClockText fills it.
		SetClockVisible(false);
	}


	public void SetClockVisible(bool _bVisible)
	{
		if(m_objClock != null)
			m_objClock.SetActive(_bVisible);
	}

	public void SetClockText(string _strText)
	{
		if(m_labelClock != null)
			m_labelClock.text = _strText;
	}

	/// <summary>
	/// Hides the nine balloon roots and the touch pointer; labels and prompt objects keep their
	/// state until a balloon is shown again.
	/// </summary>
	void AllOffObj()
	{
		if(m_objLeftDown != null)
			m_objLeftDown.SetActive(false);
		if(m_objRightDown != null)
			m_objRightDown.SetActive(false);
		if(m_objUp != null)
			m_objUp.SetActive(false);
		if(m_objTitle != null)
			m_objTitle.SetActive(false);
		if(m_objRightUp != null)
			m_objRightUp.SetActive(false);
		if(m_objCon != null)
			m_objCon.SetActive(false);
		if(m_objLeftUp != null)
			m_objLeftUp.SetActive(false);
		if(m_objRight != null)
			m_objRight.SetActive(false);
		if(m_objLeft != null)
			m_objLeft.SetActive(false);
		if(m_objTouch != null)
			m_objTouch.SetActive(false);
	}

	public void SetBackgroundColor(bool _bBlack)
	{
		if(_bBlack)
		{
			if(m_BackgroundTexture != null)
			{
				// Black at alpha 200/255 (about 0.78) dims the screen; the other branch uses alpha
				// 10/255, which is nearly transparent.
				m_BackgroundTexture.color = new Color(0f, 0f, 0f , 200f/255f);
			}			
		}
		else
		{
			if(m_BackgroundTexture != null)
			{
				m_BackgroundTexture.color = new Color(255f, 255f, 255f , 10f/255f);
			}			
		}
	}

	public void SetBackgroundDepth(int _nDepth)
	{
		if(m_BackgroundTexture != null)
		{
			// Depth orders the texture among the widgets drawn by the same NGUI panel.
			m_BackgroundTexture.depth = _nDepth;
		}	
	}

	// 배경 온오프
	public void SetBg(bool _bVisible)
	{
		if(m_objBg != null)
		{
			m_objBg.SetActive(_bVisible);

			if(_bVisible)
			{
				if(m_BackgroundTexture != null)
				{
					// When shown, the texture is disabled and then re-enabled in a DelayFunc
					// callback, so the widget runs its disable and enable handling again after the
					// background object is active.
					m_BackgroundTexture.enabled = false;
					MBGlobal.Instance().DelayFunc(0.01f,()=>{
						m_BackgroundTexture.enabled = true;
					});
				}
			}
		}
	}

	void DefaultParent()
	{
		// Restores each recorded object to its saved parent by matching index, then empties both
		// lists.
		for(int i= 0;i < m_listObjChangeParent.Count ; i++)
		{
			m_listObjChangeParent[i].transform.parent = m_listObjBeforeParent[i];
			// Toggling active off and on makes the NGUI widgets beneath re-run their enable
			// handling under the restored parent.
			m_listObjChangeParent[i].SetActive(false);
			m_listObjChangeParent[i].SetActive(true);
		}		
		m_listObjChangeParent.Clear ();
		m_listObjBeforeParent.Clear ();
		m_bParentChagne = false;
	}

	/// <summary>
	/// Hides the moved balloon, drops any UIPanel that ChangeParent added, and puts the balloon
	/// back under this object.
	/// </summary>
	public void DefaultObj()
	{
		if(m_objChange != null)
		{
			m_objChange.gameObject.SetActive(false);
		}

		if(m_bAddPanel)
		{
			// Unity's Destroy on a component takes effect at the end of the frame, after the
			// balloon has already been hidden.
			Destroy (m_objChange.GetComponent<UIPanel>());
			m_bAddPanel = false;
		}
		m_objChange.transform.parent = this.transform;

		bChangeObj = false;
	}

	public void ChangeParent(FM_Event_BallonType _eType, GameObject _parent, bool bAddPanel = false)
	{
		// A null parent returns before m_objChange or any flag changes.
		if(_parent == null)
			return;

		switch(_eType)
		{
		case FM_Event_BallonType.LeftDown:
			if(m_objLeftDown != null)
			{
				m_objChange = m_objLeftDown;
			}
			break;
		case FM_Event_BallonType.RightDown:
			if(m_objRightDown != null)
			{
				m_objChange = m_objRightDown;
			}
			break;
		case FM_Event_BallonType.Up:
			if(m_objUp != null)
			{
				m_objChange = m_objUp;
			}
			break;
		case FM_Event_BallonType.Title:
			if(m_objTitle != null)
			{
				m_objChange = m_objTitle;
			}
			break;
		case FM_Event_BallonType.RightUp:
			if(m_objRightUp != null)
			{
				m_objChange = m_objRightUp;
			}
			break;
		case FM_Event_BallonType.Con:
			if(m_objCon != null)
			{
				m_objChange = m_objCon;
			}
			break;
		case FM_Event_BallonType.LeftUp:
			if(m_objLeftUp != null)
			{
				m_objChange = m_objLeftUp;
			}
			break;
		case FM_Event_BallonType.Right:
			if(m_objRight != null)
			{
				m_objChange = m_objRight;
			}
			break;
		case FM_Event_BallonType.Left:
			if(m_objLeft != null)
			{
				m_objChange = m_objLeft;
			}
			break;
		}

		m_bAddPanel = bAddPanel;

		if(bAddPanel)
		{
			// The balloon gets its own UIPanel at depth 550. It is then cycled inactive and active
			// so that its widgets register with the new panel.
			UIPanel tempPanel = m_objChange.AddComponent<UIPanel>();
			tempPanel.depth = 550;

			m_objChange.SetActive(false);
			m_objChange.SetActive(true);
		}

		// The Transform.parent setter keeps world position, so the balloon stays where it was on
		// screen.
		m_objChange.transform.parent = _parent.transform;
		bChangeObj = true;
	}

	/// <summary>
	/// Stores every object's current parent before moving any of them, then moves all of them under
	/// this object. Older entries are cleared without being restored, so a pending set should be
	/// restored through OnclickedBtn before the next call.
	/// </summary>
	public void SetChangeLayer(List<GameObject> _listObj)
	{
		if(m_listObjChangeParent == null)
		{
			m_listObjChangeParent = new List<GameObject> ();
		}
		m_listObjChangeParent.Clear ();

		if(m_listObjBeforeParent == null)
		{
			m_listObjBeforeParent = new List<Transform> ();
		}
		m_listObjBeforeParent.Clear ();

		for(int i= 0; i < _listObj.Count; i++)
		{
			m_listObjChangeParent.Add (_listObj [i]);

			Transform temptrans = _listObj [i].transform.parent;
			m_listObjBeforeParent.Add (temptrans);
		}

		m_bParentChagne = true;

		for(int i= 0;i < m_listObjChangeParent.Count ; i++)
		{
			// Cycling active state lets the moved objects' widgets pick up this object's panel.
			m_listObjChangeParent[i].transform.parent = this.transform;
			m_listObjChangeParent[i].SetActive(false);
			m_listObjChangeParent[i].SetActive(true);
		}	

	}


	/// <summary>
	/// Hiding and the sound happen at once, and the rest runs later inside the DelayFunc callback,
	/// so m_clickAction and the balloon are not yet set when this returns. For example,
	/// SetBalloon(Up, pos, false, v, text, act) hides all balloons and plays the small-talk sound.
	/// It then shows m_objUp at pos with text, hides m_objTouch and stores act.
	/// </summary>
	public void SetBalloon(FM_Event_BallonType _eType, Vector3 vPos, bool _bTouch , Vector3 vTouchvPos, string strText, Action _clickAction, bool _bTouchText = true, bool _bLast = false)
	{
		AllOffObj ();
		if(_eType == FM_Event_BallonType.Title)
			MBSoundManager.Instance().PlayOneShot("tuto_big_title", 1f);
		else
			MBSoundManager.Instance().PlayOneShot("tuto_small_talk", 1f);


		MBGlobal.Instance ().DelayFunc (0.1f, () => 
			{
				string strTouch = string.Empty;

				// _bLast chooses between the end prompt and the next prompt; every balloon except
				// Title uses it.
				if(_bLast)
				{	
					strTouch = MBText.tutorial_talkpopup_touch_end_new2;
				}
				else
				{
					strTouch = MBText.tutorial_talkpopup_touch_next_new2;
				}

				switch(_eType)
				{
				case FM_Event_BallonType.LeftDown:				
					if(m_objLeftDown != null)
					{
						m_objLeftDown.gameObject.SetActive(true);
						m_objLeftDown.transform.localPosition = vPos;				
					}

					if(m_labelLeftDown != null)
					{
						m_labelLeftDown.gameObject.SetActive(true);
						m_labelLeftDown.text = strText;
						m_labelTouchLeftDown.text = strTouch;

						if(m_objTouchLeftDown != null)
						{
							m_objTouchLeftDown.SetActive(_bTouchText);
						}
					}				
					break;
				case FM_Event_BallonType.RightDown:
					if(m_objRightDown != null)
					{
						m_objRightDown.gameObject.SetActive(true);
						m_objRightDown.transform.localPosition = vPos;				
					}
					
					if(m_labelRightDown != null)
					{
						m_labelRightDown.gameObject.SetActive(true);
						m_labelRightDown.text = strText;
						m_labelTouchRightDown.text = strTouch;

						if(m_objTouchRightDown != null)
						{
							m_objTouchRightDown.SetActive(_bTouchText);
						}
					}
					break;
				case FM_Event_BallonType.Up:
					if(m_objUp != null)
					{
						m_objUp.gameObject.SetActive(true);
						m_objUp.transform.localPosition = vPos;				
					}
					
					if(m_labelUp != null)
					{
						m_labelUp.gameObject.SetActive(true);
						m_labelUp.text = strText;
						m_labelTouchUp.text = strTouch;

						if(m_objTouchUp != null)
						{
							m_objTouchUp.SetActive(_bTouchText);
						}
					}
					break;
				// Title sets only its text, with no prompt label or prompt object.
				case FM_Event_BallonType.Title:
					if(m_objTitle != null)
					{
						m_objTitle.gameObject.SetActive(true);
						m_objTitle.transform.localPosition = vPos;				
					}
					
					if(m_labelTitle != null)
					{
						m_labelTitle.gameObject.SetActive(true);
						m_labelTitle.text = strText;
					}				
					break;
				case FM_Event_BallonType.RightUp:
					if(m_objRightUp != null)
					{
						m_objRightUp.gameObject.SetActive(true);
						m_objRightUp.transform.localPosition = vPos;				
					}
					
					if(m_labelRightUp != null)
					{
						m_labelRightUp.gameObject.SetActive(true);
						m_labelRightUp.text = strText;
						m_labelTouchRightUp.text = strTouch;

						if(m_objTouchRightUp != null)
						{
							m_objTouchRightUp.SetActive(_bTouchText);
						}
					}
					break;
				case FM_Event_BallonType.Con:
					if(m_objCon != null)
					{
						m_objCon.gameObject.SetActive(true);
						m_objCon.transform.localPosition = vPos;				
					}
					
					if(m_labelCon != null)
					{
						m_labelCon.gameObject.SetActive(true);
						m_labelCon.text = strText;
						m_labelTouchCon.text = strTouch;

						if(m_objTouchCon != null)
						{
							m_objTouchCon.SetActive(_bTouchText);
						}
					}
					break;
				case FM_Event_BallonType.LeftUp:
					if(m_objLeftUp != null)
					{
						m_objLeftUp.gameObject.SetActive(true);
						m_objLeftUp.transform.localPosition = vPos;				
					}
					
					if(m_labelLeftUp != null)
					{
						m_labelLeftUp.gameObject.SetActive(true);
						m_labelLeftUp.text = strText;
						m_labelTouchLeftUp.text = strTouch;

						if(m_objTouchLeftUp != null)
						{
							m_objTouchLeftUp.SetActive(_bTouchText);
						}
					}
					break;
				case FM_Event_BallonType.Right:
					if(m_objRight != null)
					{
						m_objRight.gameObject.SetActive(true);
						m_objRight.transform.localPosition = vPos;				
					}
					
					if(m_labelRight != null)
					{
						m_labelRight.gameObject.SetActive(true);
						m_labelRight.text = strText;
						m_labelTouchRight.text = strTouch;

						if(m_objTouchRight != null)
						{
							m_objTouchRight.SetActive(_bTouchText);
						}
					}
					break;
				case FM_Event_BallonType.Left:
					if(m_objLeft != null)
					{
						m_objLeft.gameObject.SetActive(true);
						m_objLeft.transform.localPosition = vPos;				
					}
					
					if(m_labelLeft != null)
					{
						m_labelLeft.gameObject.SetActive(true);
						m_labelLeft.text = strText;
						m_labelTouchLeft.text = strTouch;

						if(m_objTouchLeft != null)
						{
							m_objTouchLeft.SetActive(_bTouchText);
						}
					}
					break;
				}

				// The pointer moves only when _bTouch is true, but its active state follows
				// _bTouch in both cases.
				if(_bTouch)
				{
					if(m_objTouch != null)
					{
						m_objTouch.transform.localPosition = vTouchvPos;
					}
				}

				if(m_objTouch != null)
				{
					m_objTouch.gameObject.SetActive(_bTouch);
				}

				if(_clickAction != null)
				{
					m_clickAction = _clickAction;
				}
			});
	}

	/// <summary>
	/// Clock object and label driven by SetClockVisible and SetClockText.
	/// </summary>
	public GameObject m_objClock;
	public UILabel m_labelClock;


}
