/*
 * Base popup with a title and a description read from the request message and no buttons. Update
 * drives two timed behaviours: a one-shot scroll-view refresh armed by UpdateScrollView, and an
 * optional auto-close.
 */
using UnityEngine;

public class MBBasicBtn0Popup : MBPopupLayer
{
    public static string StateName = $"{MBResConst.UI_POPUP_PATH}{"Popup_BasicBtn0"}";
    /// <summary>
    /// Indexes into the request message; subclasses repeat these members in the same order, so
    /// Title and Desc keep slots 0 and 1.
    /// </summary>
    public enum Key
    {
        Title,
        Desc,
    };

    public UILabel m_lTitle;
    public UILabel m_lDesc;
    public bool m_blnAutoClose = false;
    public UIScrollView m_ScrollView = null;

    /// <summary>
    /// A negative value turns auto-close off even when m_blnAutoClose is set.
    /// </summary>
    public float m_fCloseTime = -1;
    private float m_fTimer = 0.0f;

    /// <summary>
    /// Countdown for the scroll refresh: negative while idle, and set to 0 after it fires.
    /// </summary>
    private float m_UpdatedScrollView = -1f;

    protected override void Start()
    {
        base.Start();
        if (m_lTitle != null)
        {
            m_lTitle.text = m_msgRequest.GetData((int)Key.Title, string.Empty);
        }
        if (m_lDesc != null)
        {
            m_lDesc.text = m_msgRequest.GetData((int)Key.Desc, string.Empty);
        }

        m_fTimer = 0.0f;
    }

    public override void OnClickedBackKey()
    {
        CloseStart();
    }

    public void ResetExpireTime()
    {
        m_fTimer = 0.0f;
    }

    protected override void Update()
    {
        // When the countdown passes zero, the scrollbar is set near the top, the description
        // collider is resized to the label height, and a description taller than the panel is
        // snapped back to its start.
        if (m_UpdatedScrollView > 0f)
        {
            m_UpdatedScrollView -= Time.deltaTime;
            if (m_UpdatedScrollView <= 0f)
            {
                m_UpdatedScrollView = 0f;
                if (m_ScrollView != null)
                {
                    if (m_ScrollView.verticalScrollBar != null)
                    {
                        m_ScrollView.verticalScrollBar.value = 0.02f;
                        m_ScrollView.UpdateScrollbars();
                    }

                    if (m_lDesc != null && m_lDesc.GetComponent<BoxCollider>())
                    {
                        Vector3 tempVector = m_lDesc.GetComponent<BoxCollider>().size;
                        tempVector.y = m_lDesc.height;
                        m_lDesc.GetComponent<BoxCollider>().size = tempVector;
                    }

                    if (m_ScrollView.panel.GetViewSize().y < m_lDesc.height)
                    {
                        m_ScrollView.UpdatePosition();
                        m_ScrollView.SetDragAmount(0f, 0f, false);
                        m_ScrollView.SetDragAmount(0f, 0f, true);
                    }
                }
            }
        }

        if (m_blnAutoClose == false)
        {
            return;
        }

        if (m_fTimer < 0)
        {
            return;
        }

        if (m_fCloseTime < 0)
        {
            //Closeなしとみなす
            return;
        }

        // With m_fCloseTime at 3, the popup closes on the first frame the timer reaches 3 s;
        // setting the timer to -1 stops CloseStart from running again, and ResetExpireTime
        // restarts the count.
        m_fTimer += Time.deltaTime;
        if (m_fTimer >= m_fCloseTime)
        {
            Debug.Log($"### CloseTime:{m_fCloseTime} Timer:{m_fTimer}");
            m_fTimer = -1;
            CloseStart();
        }
    }

    [ContextMenu("UpdateScrollView")]
    public void UpdateScrollView()
    {
        // Fires after half the pop duration; a zero duration arms nothing, because Update only
        // counts values above zero.
        m_UpdatedScrollView = m_fPopDuration * 0.5f;
    }
}
