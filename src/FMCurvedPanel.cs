/// <summary>
/// iPhone X 개발 가이드 문서 참고.
/// </summary>
using UnityEngine;

/// <summary>
/// Moves a widget's anchors, or a UIAnchor's pixel offset, sideways by m_size pixels when the main
/// frame reports IsIPhoneX. The direction depends on the landscape orientation, the position field
/// and IsAlwaysEnable. The original offsets are read once, and every adjustment is computed from
/// them, so repeated SetNotch calls or rotations do not pile up shifts.
/// </summary>
public class FMCurvedPanel : MonoBehaviour {

	public enum ePosition {
		kLEFT = 0,
		kRight = 1,
	};

	public enum eType {
		kWidget 	= 0,
		kAnchor 	= 1,
	};

	public bool IsAlwaysEnable;
	public ePosition position;
	public eType type;
	/// <summary>
	/// Pixel shift added to or subtracted from the stored baseline. With 60 and a left-anchor
	/// baseline of 10, a shifted widget ends at 70 or at -50.
	/// </summary>
	public int m_size = 60;
	private int m_nWidgetLeft;
	private int m_nWidgetRight;
	private float m_fAnchorX;

	private bool m_bIPhoneX;
	/// <summary>
	/// Stays false whenever Awake returns early, which leaves InitCurvedPanel free to force the
	/// setup later.
	/// </summary>
	private bool m_bInitComplete = false;
	private int m_nOrientation;

	void Awake() {
		if (!m_bInitComplete) {
			// Without a main frame no baseline is captured and initialisation stays incomplete.
			if(MBGlobal.Instance ().m_MainFrame == null) return;

			if (MBGlobal.Instance ().m_MainFrame != null) {
				m_bIPhoneX = MBGlobal.Instance ().m_MainFrame.IsIPhoneX;
			}

			if (!m_bIPhoneX) {
				return;
			}

			m_nOrientation = MBGlobal.Instance ().m_MainFrame.Orientation;

			// The baseline is read before SetNotch changes anything, so it reflects the layout as
			// authored.
			if (type == eType.kWidget) {
				UIWidget widget = gameObject.GetComponent<UIWidget> ();
				m_nWidgetLeft = widget.leftAnchor.absolute;
				m_nWidgetRight = widget.rightAnchor.absolute;
			} else {
				UIAnchor anchor = gameObject.GetComponent<UIAnchor> ();
				m_fAnchorX = anchor.pixelOffset.x;
			}

			SetNotch ();
			m_bInitComplete = true;
		}
	}

	void OnEnable() {
		if (MBGlobal.Instance ().m_MainFrame == null) return;

		// Reapplies the shift only when the orientation changed since the last SetNotch, for
		// example after a rotation while disabled. Without the iPhone X flag the stored
		// orientation is left as it was and nothing moves.
		if (m_nOrientation != MBGlobal.Instance ().m_MainFrame.Orientation) {
			if (!m_bIPhoneX) {
				return;
			}

			m_nOrientation = MBGlobal.Instance ().m_MainFrame.Orientation;
			SetNotch ();
			m_bInitComplete = true;
		}
	}

	public void InitCurvedPanel() {
		if (!m_bInitComplete) {
			// Forces notch handling without a device check. Baselines are captured here because
			// Awake did not complete.
			m_bIPhoneX = true;
			m_nOrientation = MBGlobal.Instance ().m_MainFrame.Orientation;
			if (type == eType.kWidget) {
				UIWidget widget = gameObject.GetComponent<UIWidget> ();
				if (widget != null) {
					m_nWidgetLeft = widget.leftAnchor.absolute;
					m_nWidgetRight = widget.rightAnchor.absolute;
				}
			} else {
				UIAnchor anchor = gameObject.GetComponent<UIAnchor> ();
				if (anchor != null) {
					m_fAnchorX = anchor.pixelOffset.x;
				}
			}
			SetNotch ();
			m_bInitComplete = true;
		}
	}

	/// <summary>
	/// iPhone X 이전의 디바이스의 경우, UIFrame이나 UIPanel의 크기는 상하좌우로 일정하다.
	/// 하지만 iPhone X부터는 UIPanel이 좌우로 제한되어있으므로, UIPanel의 크기 조정이 필요함.
	/// 상하는 보이지 않기때문에 상관이 없다.
	/// </summary>
	public void SetNotch() {
		if (!m_bIPhoneX) {
			return;
		}

		// Re-reading the orientation here means OnEnable later compares against the orientation
		// this adjustment was made for.
		m_nOrientation = MBGlobal.Instance ().m_MainFrame.Orientation;

		// 위젯일 경우.
		if (type == eType.kWidget) {
			UIWidget widget = gameObject.GetComponent<UIWidget> ();
			if (widget == null) {
				return;
			}

			//iPhone 방향.
			if (m_nOrientation == (int)DeviceOrientation.LandscapeLeft) { //iPhone left
				// In LandscapeLeft, left panels move right by m_size, right panels that are not
				// always enabled return to the baseline, and always-enabled right elements move
				// left. Orientations other than the two landscape ones leave the offsets as they
				// already are.
				if (position == ePosition.kLEFT) { // left panel (background, chessboard)
					widget.leftAnchor.absolute = m_nWidgetLeft + m_size;
					widget.rightAnchor.absolute = m_nWidgetRight + m_size;
				} else if(position == ePosition.kRight && IsAlwaysEnable == false) { // 사이드뷰.
					widget.leftAnchor.absolute = m_nWidgetLeft;
					widget.rightAnchor.absolute = m_nWidgetRight;
				}else if(position == ePosition.kRight && IsAlwaysEnable == true) { //버튼.
					widget.leftAnchor.absolute = m_nWidgetLeft - m_size;
					widget.rightAnchor.absolute = m_nWidgetRight - m_size;
				}
			} else if (m_nOrientation == (int)DeviceOrientation.LandscapeRight) { //iPhone right
				if (position == ePosition.kLEFT && IsAlwaysEnable == true) {
					widget.leftAnchor.absolute = m_nWidgetLeft + m_size;
					widget.rightAnchor.absolute = m_nWidgetRight + m_size;
				} else if(position == ePosition.kLEFT && IsAlwaysEnable == false) {
					widget.leftAnchor.absolute = m_nWidgetLeft;
					widget.rightAnchor.absolute = m_nWidgetRight;
				} else if(position == ePosition.kRight) {  // right panel (side view)
					widget.leftAnchor.absolute = m_nWidgetLeft - m_size;
					widget.rightAnchor.absolute = m_nWidgetRight - m_size;
				}
			} 
		} else {
			// The anchor branch applies the same rules to pixelOffset.x, using a float baseline
			// instead of the two integer anchor offsets.
			UIAnchor anchor = gameObject.GetComponent<UIAnchor> ();
			if (anchor == null) {
				return;
			}

			//iPhone 방향.
			if (m_nOrientation == (int)DeviceOrientation.LandscapeLeft) { //iPhone left
				if (position == ePosition.kLEFT) { // left panel (background, chessboard)
					anchor.pixelOffset.x = m_fAnchorX + m_size;
				} else if(position == ePosition.kRight && IsAlwaysEnable == false) { // 사이드뷰.
					anchor.pixelOffset.x = m_fAnchorX;
				}else if(position == ePosition.kRight && IsAlwaysEnable == true) { //버튼.
					anchor.pixelOffset.x = m_fAnchorX - m_size;
				}
			} else if (m_nOrientation == (int)DeviceOrientation.LandscapeRight) {	// 아이폰 X 기기 오른쪽.
				if (position == ePosition.kLEFT && IsAlwaysEnable == true) {
					anchor.pixelOffset.x = m_fAnchorX + m_size;
				} else if(position == ePosition.kLEFT && IsAlwaysEnable == false) {
					anchor.pixelOffset.x = m_fAnchorX;
				} else if(position == ePosition.kRight) {  // right panel (side view)
					anchor.pixelOffset.x = m_fAnchorX - m_size;
				}
			}
		}
	}
}
