/*
 * Shows a simple popup whose title and description come from the request message data, with an
 * optional timer that closes it by itself. The scroll reset is not done when asked:
 * UpdateScrollView only sets a flag, and the next Update clears it, moves the scroll bar, resizes
 * the description's collider and resets the drag position. The back key is ignored.
 */
using UnityEngine;

public class MBBasicBtn6Popup : MBPopupLayer
{
	/// <summary>
	/// Three prefab paths under the popup resource path all use this class.
	/// </summary>
	public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_BasicBtn7");
	public static string StateName_01 = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_BasicBtn7_Ingame");
	public static string StateName_02 = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_NoSkillSelect");

	public enum Key
	{
		Title,
		Desc,
	}

	public UILabel m_lTitle;
	public UILabel m_lDesc;

	// 일정 시간 이후, 팝업이 자동으로 닫힙니다.
	public bool m_blnAutoClose = false;
	public float m_fCloseTime;
	public UIScrollView m_ScrollView;
	public GameObject[] m_touchAndBG;

	private float m_fTimer = 0;
	private bool m_UpdatedScrollView = false;

	protected override void Start()
	{
		base.Start();

		if (m_lTitle != null)
		{
			// Key.Title and Key.Desc are used as int indexes into the request data, and the text
			// falls back to an empty string.
			m_lTitle.text = m_msgRequest.GetData((int)Key.Title, string.Empty);
		}
		if (m_lDesc != null)
		{
			m_lDesc.text = m_msgRequest.GetData((int)Key.Desc, string.Empty);
		}

		m_fTimer = 0.0f;
		// Start sets the close time to one second, replacing any value given before Start runs.
		m_fCloseTime = 1.0f;
	}

	/// <summary>
	/// The empty override means the back key never closes this popup.
	/// </summary>
	public override void OnClickedBackKey()
	{
	}

	protected override void Update()
	{
		if(m_UpdatedScrollView)
		{
			// The flag is cleared first, so the reset runs once for each UpdateScrollView call.
			m_UpdatedScrollView = false;
			if(m_ScrollView != null)
			{
				if(m_ScrollView.verticalScrollBar != null)
				{
					m_ScrollView.verticalScrollBar.value = 0.01f;
					m_ScrollView.UpdateScrollbars();
				}
				
				if(m_lDesc != null && m_lDesc.GetComponent<BoxCollider>())
				{
					// The collider's height is set to the label's height so the drag area matches
					// the text as it is now sized.
					Vector3 v = m_lDesc.GetComponent<BoxCollider>().size;
					v.y = m_lDesc.height;
					m_lDesc.GetComponent<BoxCollider>().size = v;
				}

				m_ScrollView.SetDragAmount(0, 0, false);
				m_ScrollView.SetDragAmount(0, 0, true);
			}
		}

		if (m_blnAutoClose == false)
		{
			return;
		}

		// A negative timer means CloseStart has already been called; setting it to -1 below stops
		// a second call.
		if (m_fTimer < 0)
		{
			return;
		}

		m_fTimer += Time.deltaTime;
		// For example, at 60 frames per second and a close time of 1.0, the popup closes after
		// about 60 frames.
		if (m_fTimer >= m_fCloseTime)
		{
			m_fTimer = -1;
			CloseStart();
		}
	}

	public void UpdateScrollView()
	{
		m_UpdatedScrollView = true;
	}
}
