/*
 * Extends the NGUI button with press, release and long-press event lists. A press resets the timer
 * to 0, and while long press is turned on Update adds frame time to it. After one second it fires
 * onLongPress once and sets a flag, so the click that follows on release is dropped. Release and
 * dragging over or out set the timer back to -1, which stops the counting.
 */
using UnityEngine;
using System.Collections.Generic;

public class MBUIButton : UIButton
{
	public bool			m_blnUseLongPress = false;

	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onLongPress = new List<EventDelegate>();

	bool				m_blnLongPressed = false;
	float				m_fPressedTimer = -1f;

	protected override void OnClick()
	{
		// UIButton.current is set only around each dispatch, and the null check skips events
		// raised while another button's handlers run.
		if(UIButton.current == null && isEnabled && !m_blnLongPressed)
		{
			UIButton.current = this;
			EventDelegate.Execute(onClick);
			UIButton.current = null;
		}
	}

	protected override void OnPress(bool pressed) {

		if(pressed && UIButton.current == null && isEnabled) {
			UIButton.current = this;
			EventDelegate.Execute(onPress);
			UIButton.current = null;
			
			m_fPressedTimer = 0f;
			// The long-press flag is cleared only here, at the next press.
			m_blnLongPressed = false;
		}
		else if(!pressed && UIButton.current == null && isEnabled) {
			UIButton.current = this;
			EventDelegate.Execute(onRelease);
			UIButton.current = null;
			
			m_fPressedTimer = -1f;
		}
	}

	protected override void OnDragOver()
    {
        m_fPressedTimer = -1f;
        if (isEnabled)
        {
            if (dragHighlight || UICamera.currentTouch.pressed == this.gameObject)
                base.OnDragOver();
        }
    }

    protected override void OnDragOut()
    {
        m_fPressedTimer = -1f;
        if (isEnabled)
        {
            if (dragHighlight || UICamera.currentTouch.pressed == this.gameObject)
                base.OnDragOut();
        }
    }

	protected virtual void Update()
	{
		if(!m_blnUseLongPress)
			return;

		if(m_fPressedTimer >= 0)
		{
			m_fPressedTimer += Time.deltaTime;
			if(m_fPressedTimer >= 1.0f)
			{
				m_fPressedTimer = -1f;
				EventDelegate.Execute( onLongPress );
				m_blnLongPressed = true;
			}
		}
	}
}
