/*
 * Drives one player's frame in the order-select competition: name, colours, win, loss and score
 * labels, and an eight-second turn timer. SetGaugeStart sets a wall-clock deadline, Update drains
 * the gauge toward it, and a coroutine flashes a side light with three warning sounds over the
 * last three seconds. When time runs out on the local user's frame, a pick of 0 is sent for that
 * user.
 */
using UnityEngine;
using System.Collections;

public class FMOrderSelectCompetition : MonoBehaviour {

	public UILabel m_labelWinText;
	public UILabel m_labelLoseText;
	public UILabel m_labelScoreText;

	public UISprite 	nameBg;
	public UILabel 		nameText;
	public Transform	movePath;

	public UISprite		gaugeBg;
	public UIProgressBar	timeGauge;

	public GameObject	m_objWin;
	public GameObject	m_objLose;

	public UILabel m_labelScoreInfoText;

	public GameObject m_objSideLight;
	public UITexture m_textureSideLight; 

	/// <summary>
	/// fGoalTime sets when the warning starts and fAddSec sets the deadline and the gauge scale;
	/// both are 8, so the last warning sound falls on the deadline.
	/// </summary>
	bool bGaugeStart = false;
	float fGoalTime = 8f;
	float fAddSec = 8f;
	bool bLocaluser = false;
	float fTime = 0f;
	private float m_fTimeOutBuffer = 0;

	System.DateTime LastTime;

	void Awake()
	{
		if (m_objSideLight != null)
			m_objSideLight.SetActive (false);

		// Stretches the side light for aspect ratios away from 0.56: narrower screens widen it by
		// 37 units per 0.01 below, wider screens heighten it by 19 per 0.01 above. Example: 0.50
		// adds about 6 × 37 = 222 to the width, and the int cast drops any fraction.
		if (m_textureSideLight != null) {
			if (MBCameraScale.AspectRatio <= 0.56f) {
				float fAdd = ((0.56f - MBCameraScale.AspectRatio) / 0.01f)*37f;
				m_textureSideLight.width = m_textureSideLight.width + (int)fAdd;
			} else {
				float fAdd = ((MBCameraScale.AspectRatio - 0.56f) / 0.01f)*19f;
				m_textureSideLight.height = m_textureSideLight.height + (int)fAdd;
			}
		}
	}

	void StartTurnTimeOutWarningSound(float fTimeOutBuffer)
	{
		// Stopping first keeps only one warning run alive; StopCoroutine by name matches the name
		// StartCoroutine used.
		StopTurnTimeOutWarningSound ();

		m_fTimeOutBuffer = fTimeOutBuffer;
		StartCoroutine("co_TurnTimeOutWarningSound");
	}

	void StopTurnTimeOutWarningSound()
	{
		if (m_objSideLight != null)
			m_objSideLight.SetActive (false);

		StopCoroutine("co_TurnTimeOutWarningSound");
	}

	IEnumerator co_TurnTimeOutWarningSound()
	{
		// With a buffer of 8, the light comes on at 5 s, the three sounds play at 5, 6 and 7 s,
		// and the light goes off at 8 s.
		yield return new WaitForSeconds(m_fTimeOutBuffer - 3f);

		if (m_objSideLight != null)
			m_objSideLight.SetActive (true);

		MBSoundManager.Instance().PlayOneShot("dice_timeout");

		yield return new WaitForSeconds(1f);

		MBSoundManager.Instance().PlayOneShot("dice_timeout");

		yield return new WaitForSeconds(1f);

		MBSoundManager.Instance().PlayOneShot("dice_timeout");
		yield return new WaitForSeconds(1f);

		if (m_objSideLight != null)
			m_objSideLight.SetActive (false);
	}

	public void SetGaugeStart(bool bStart, bool _bLocaluser = false)
	{
		bGaugeStart = bStart;
		if (bStart) {
			// The deadline is fAddSec seconds from now; only a frame started for the local user
			// sends the timeout pick.
			LastTime = System.DateTime.Now.AddSeconds (fAddSec);

			StartTurnTimeOutWarningSound(fGoalTime);
			bLocaluser = _bLocaluser;
			timeGauge.value = 1f;
		} else {
			StopTurnTimeOutWarningSound();

			if (gaugeBg != null)
				gaugeBg.gameObject.SetActive (false);
		}
	}

	public void SetTimeGauge(float _value)
	{
		if (_value < 0)
			_value = 0;
		if (_value > 1f)
			_value = 1f;
		timeGauge.value = _value;
	}

	void Update()
	{
		if (bGaugeStart) {
			fTime += Time.deltaTime;
			// Remaining seconds over 8 gives the fill; e.g. 2 s left shows 0.25.
			if (System.DateTime.Now < LastTime) {
				System.TimeSpan timeInterval = LastTime- System.DateTime.Now;
				float fCalTime = (float)timeInterval.TotalSeconds;
				float fRemainTimePer = fCalTime / fAddSec;
				SetTimeGauge (fRemainTimePer);
			} else {
				// Turning the gauge off clears bGaugeStart, so the send below happens only once.
				SetGaugeStart (false, false);
				SetTimeGauge (0f);
				if (bLocaluser) {
					MBNetworkTCP.SendSelectOrderSelect (0);
				}
			}
		}
	}

	public void SetUpColorBright(float bright)
	{
		// Multiplies each RGB channel by bright; the three-argument Color sets alpha to 1, and
		// each call scales the current values, so two calls at 0.5 leave a quarter.
		nameBg.color = new Color (nameBg.color.r * bright, nameBg.color.g * bright, nameBg.color.b * bright);
		nameText.color = new Color(nameText.color.r * bright, nameText.color.g * bright, nameText.color.b * bright);
		nameText.effectColor = new Color(nameText.effectColor.r * bright, nameText.effectColor.g * bright, nameText.effectColor.b * bright);

		m_labelWinText.color = new Color(m_labelWinText.color.r * bright, 
			m_labelWinText.color.g * bright, m_labelWinText.color.b * bright);
		m_labelLoseText.color = new Color(m_labelLoseText.color.r * bright, 
			m_labelLoseText.color.g * bright, m_labelLoseText.color.b * bright);
		m_labelScoreText.color = new Color(m_labelScoreText.color.r * bright, 
			m_labelScoreText.color.g * bright, m_labelScoreText.color.b * bright);

		m_labelScoreInfoText.color = new Color(m_labelScoreInfoText.color.r * bright, 
			m_labelScoreInfoText.color.g * bright, m_labelScoreInfoText.color.b * bright);

		if (m_objWin != null) {
			MBWidgetUtil.SetMultiColorbyOrder (m_objWin, bright);
		}

		if (m_objLose != null) {
			MBWidgetUtil.SetMultiColorbyOrder (m_objLose, bright);
		}
	}

	public void SetUpFrame(Color color, string name, MBChessMan curChessman, float alpha = 1.0f) {
		string colorChangeSpriteName = "img_cha_select_1_";

		// Team games choose the name background by team colour and other modes by the user's
		// colour; the gauge below always uses the user's colour.
		if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM) {
			colorChangeSpriteName += string.Format("{0}", MBUtil.GetUserTeamColorName(curChessman.e_Team));
		} else {
			colorChangeSpriteName += string.Format("{0}", MBUtil.GetUserColorName(curChessman.nUserInfoIndex));
		}

		if (nameBg != null)
		{
			nameBg.spriteName = colorChangeSpriteName;
			MBNGUIUtil.SetOutlineColor (nameText.gameObject, (Color32)color);
		}

		if (gaugeBg != null)
		{
			colorChangeSpriteName = string.Format ("user_gauge_{0}", MBUtil.GetUserColorName (curChessman.nUserInfoIndex));
			gaugeBg.spriteName = colorChangeSpriteName;
		}

		if (nameText != null)
		{
			nameText.text = name;
			MBNGUIUtil.SetTextColor (nameText.gameObject, (Color32)Color.white);		//player name font color default single setting 
		}

		gameObject.SetActive (true);

		if (m_labelScoreText != null) {
			m_labelScoreText.text = curChessman.CompetitionWinpoint.ToString();
		}

		if (m_labelWinText != null) {
			m_labelWinText.text = string.Format ("{0}", curChessman.ComMatchWinPoint.ToString());
		}

		if (m_labelLoseText != null) {
			// Defeat points are shown as a positive count.
			int nLoseScore = Mathf.Abs (curChessman.ComMatchDefeatPoint);
			m_labelLoseText.text = string.Format ("{0}", nLoseScore.ToString());
		}
	}
}
