/*
 * Shows the speed-mode fever gauge as a percentage label and a texture whose height grows with the
 * gauge, and swaps it for an animated ready button once the stored gauge reaches 1000 (shown as
 * 100%). SettingTotalGauge_NoAction redraws from a new total, stores it in m_nGauge and then lets
 * TriggerButtonOrGauge choose which animator is visible. OnClickedFeverAction reads the same
 * m_nGauge. If turn and dice checks pass, it spends the gauge by resetting it to 0, hides both
 * views and sends the fever action over the network.
 */
using UnityEngine;

public class FMGameDiceFeverMini : MonoBehaviour
{
	public GameObject			m_ObjFever;
	public Animator				m_AnimFeverButton;
	public Animator				m_AnimFeverGauge;
	public UILabel				m_lbTotalGauge;
	public UITexture			m_txtWaterGauge;

	public Vector3				m_vDiceRollPosition;
	private int m_nGauge = 0;

	public int m_nWaterGauge_Y_MIN = 22;
	public int m_nWaterGauge_Y_MAX = 142;
	public int m_nWaterGauge_X = 142;

	void Start()
	{
		InitFever();

		// The reset comes after InitFever, so the first SettingTotalGauge_NoAction(0) hits the
		// unchanged-value shortcut and only refreshes visibility.
		m_nGauge		= 0;
	}

	public void InitFever()
	{
		// The whole widget stays hidden outside speed mode.
		this.gameObject.SetActive(MBGlobal.Instance().IsSpeed);

		if (m_AnimFeverButton != null)
		{
			m_AnimFeverButton.gameObject.SetActive(false);
		}

		if (m_AnimFeverGauge != null)
		{
			m_AnimFeverGauge.gameObject.SetActive(false);
		}

		if (m_lbTotalGauge != null)
		{
			m_lbTotalGauge.text = "0%";
		}

		if (m_txtWaterGauge != null)
		{
			// A height of 0 leaves the water texture empty.
			MBWidgetUtil.SetDimensionSize(m_txtWaterGauge.gameObject, m_nWaterGauge_X, 0);
		}
	}

	public bool TriggerButtonOrGauge()
	{
		bool bReady = false;
		// 1000 is the full gauge, matching 100% after the division by 10 below.
		if (m_nGauge >= 1000)
			bReady = true;

		// Exactly one of gauge or button is shown; unlike InitFever these references are not
		// null-checked.
		m_AnimFeverGauge.gameObject.SetActive(bReady == false);
		m_AnimFeverButton.gameObject.SetActive(bReady);

		if (bReady)
			m_AnimFeverButton.SetTrigger("ready");

		return bReady;
	}

	public void HideFeverUI()
	{
		Debug.Log("@@@ FeverMini - HideFeverUI");
		m_AnimFeverGauge.gameObject.SetActive(false);
		m_AnimFeverButton.gameObject.SetActive(false);
	}

	public void SettingTotalGauge_NoAction(int totalGauge)
	{
		// An unchanged total skips the redraw but still refreshes which view is shown.
		if (m_nGauge == totalGauge)
		{
			TriggerButtonOrGauge();
			return;
		}

		float fPercentage = totalGauge / 10.0f;
		// Convert.ToInt32 rounds half to even: 455 gives 45.5, then 46, while 445 gives 44.5, then
		// 44.
		int nPercentage = System.Convert.ToInt32(fPercentage);

		if (m_AnimFeverButton != null)
		{
			m_AnimFeverButton.gameObject.SetActive(false);
		}

		if (m_AnimFeverGauge != null)
		{
			m_AnimFeverGauge.gameObject.SetActive(true);
		}

		if (m_lbTotalGauge != null)
		{
			m_lbTotalGauge.text = string.Format("{0}%", nPercentage);
		}

		if (m_txtWaterGauge != null)
		{
			// With the defaults, (142 - 22) / 100 = 1.2 units per percent, so 50% gives 60 and a
			// height of 22 + 60 = 82, and 100% gives 142.
			float fHeightMax = (m_nWaterGauge_Y_MAX - m_nWaterGauge_Y_MIN) / 100.0f;
			float fResult = fHeightMax * nPercentage;
			int nResult = System.Convert.ToInt32(fResult);

			// Zero stays 0 rather than the minimum, so an empty gauge draws nothing.
			MBWidgetUtil.SetDimensionSize(m_txtWaterGauge.gameObject, m_nWaterGauge_X, nResult == 0 ? 0 : m_nWaterGauge_Y_MIN + nResult);
		}

		m_nGauge = totalGauge;

		TriggerButtonOrGauge();
	}

	public void SetClickAble(bool enable)
	{
		// Assumes a BoxCollider sits on the button's object.
		m_AnimFeverButton.GetComponent<BoxCollider>().enabled = enable;
	}

	public void OnClickedFeverAction()
	{
		// Each guard logs and returns early, so the gauge is spent only on the local player's
		// manual turn while the dice button is idle.
		if (MBGlobal.Instance().IsSpeed == false)
		{
			Debug.Log("스피드전 아님.");
			return;
		}
		if (MBGamePlayManager.Instance().IsMyTurn() == false)
		{
			Debug.Log("내턴 아님.");
			return;
		}
		if (MBChessManManager.Instance().GetLocalUser() != null)
		{
			if (MBChessManManager.Instance().GetLocalUser().IsAutoPlay == true)
			{
				Debug.Log("자동 진행중.");
				return;
			}
		}
		if (MBGamePlayManager.Instance().obj_GameDiceButton != null)
		{
			if (MBGamePlayManager.Instance().obj_GameDiceButton.IsEnable() == false)
			{
				Debug.Log("주사위 버튼 없음.");
				return;
			}
			if (MBGamePlayManager.Instance().obj_GameDiceButton.m_bPressing == true || MBGamePlayManager.Instance().obj_GameDiceButton.IsPressed == true)
			{
				Debug.Log("주사위 이미 누르는중.");
				return;
			}
		}

		if (m_nGauge >= 1000)
		{
			Debug.Log(string.Format("피버 사용해도 됨?!"));

			// Resetting first makes TriggerButtonOrGauge show the gauge, so HideFeverUI must
			// follow to hide both before the network send.
			SettingTotalGauge_NoAction(0);
			HideFeverUI();

			MBNetworkTCP.Send_RoomEcho_FeverAction();
		}
	}
}
