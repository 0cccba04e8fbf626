/*
 * Drives a swinging dice power gauge by rotating m_eraseObject about Z between 94 and -63 degrees.
 * SetGageValue2 is the per-frame driver: it moves the angle at a speed taken from the frame time,
 * bounces at each end with a sound, and speeds up near the end it is heading for. SetGageValue
 * instead maps an outside value straight to an angle. GetCurDiceGauge turns the current angle into
 * a score from 1 to 99. InitGage and ResetState return the gauge to the start angle with a fresh
 * random speed.
 */
using UnityEngine;
using System.Collections.Generic;

public class MBDiceGage : MonoBehaviour {

    /// <summary>
    /// Current gauge angle in degrees; every write is logged.
    /// </summary>
    public float m_fRotate
    {
        get { return m_fRotateValue; }
        set
        {
            m_fRotateValue = value;
            Debug.LogRed(string.Format("# DiceRotate: {0}", m_fRotateValue));
        }
    }

	public GameObject m_eraseObject;
	public GameObject m_effectObject;

	private float m_fRotateValue;

	private List<MeshFilter> m_listEffectMeshFilter = new List<MeshFilter>();

    public float m_fAddForceSpeed = 1.8f;
    public float m_fNormalSpeed = 1.2f;
    /// <summary>
    /// Kept base value, so each random draw starts from the configured speed and not from an
    /// earlier draw.
    /// </summary>
    private float m_fAddForceSpeedCopy = 1.8f;

	/// <summary>
	/// Sets how many zones the gauge length is split into; with the default 2.85 the boost zone is
	/// 157 / 2.85, about 55.1 degrees. Start recomputes the zone from m_fAddForceBlock, so a value
	/// set before Start still applies.
	/// </summary>
	public float AddForceBlock
	{ 
		get { return m_fAddForceBlock; }
		set 
		{
			m_fAddForceBlock = value;
			m_fAddForceLength = m_fGaugeLength / m_fAddForceBlock;
		}
	}
	public float m_fAddForceBlock = 2.85f;

	private float	m_fStart		= 94.0f;
	private float	m_fEnd			= -63.0f;

	private float	m_fGaugeLength;
	private float	m_fCurrentValue;
	private float	m_fOldValue;

	private float	m_fAddForceLength;

	/// <summary>
	/// True while the angle decreases toward m_fEnd, false while it increases toward m_fStart.
	/// </summary>
	private bool	m_bCurrentUP	= true;

    public float m_fRandomAddForceSpeed = 0.0f;

	void Start() {

		//-----------------------------------------------------//
		// effect object 관리.
		//-----------------------------------------------------//
		for (int i = 0; i < m_effectObject.transform.childCount; ++i)
		{
			MeshFilter fil = m_effectObject.transform.GetChild(i).gameObject.GetComponent<MeshFilter>();

			if (fil != null)
				m_listEffectMeshFilter.Add(fil);


		}
		//-----------------------------------------------------//

		m_fGaugeLength 			= Mathf.Abs( m_fStart ) + Mathf.Abs( m_fEnd );
		m_fAddForceLength 		= m_fGaugeLength / m_fAddForceBlock;
		m_bCurrentUP			= true;
		m_fOldValue				= m_fStart;

        m_fRotate = m_fStart;

		m_eraseObject.transform.localRotation = Quaternion.Euler( 0, 0, m_fRotate );

        m_fAddForceSpeedCopy = m_fAddForceSpeed;
        // In speed mode the boost multiplier is drawn between the base and m_fRandomAddForceSpeed,
        // but only when that upper bound is larger.
        if(MBGlobal.Instance().IsSpeed)
        {
            if (m_fRandomAddForceSpeed > 0.0f && m_fRandomAddForceSpeed > m_fAddForceSpeedCopy)
            {
                m_fAddForceSpeed = Random.Range(m_fAddForceSpeedCopy, m_fRandomAddForceSpeed);
            }
        }
	}

    public void ResetState()
    {
        m_bCurrentUP = true;
        m_fOldValue = m_fStart;

        m_fRotate = m_fStart;

        if (MBGlobal.Instance().IsSpeed)
        {
            if (m_fRandomAddForceSpeed > 0.0f && m_fRandomAddForceSpeed > m_fAddForceSpeedCopy)
            {
                m_fAddForceSpeed = Random.Range(m_fAddForceSpeedCopy, m_fRandomAddForceSpeed);
            }
        }
    }

	public void InitGage()
	{
        ResetState();
		m_eraseObject.transform.localRotation = Quaternion.Euler( 0, 0, m_fRotate );
	}
	
	public void SetEffectObj(bool blnSrc)
	{
		m_effectObject.SetActive(blnSrc);
	}

	public void ShowGageActiveEffect()
	{
		GameObject obj = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "GageEff2", m_effectObject.transform.parent.gameObject, true, 1);
		obj.transform.parent = MBGamePlayManager.Instance().m_SceneGame.m_objGameUI.transform;
	}

	/// <summary>
	/// Folds any value into a 0 to 1 triangle wave and sets the angle to that fraction of m_fStart,
	/// so only 0 to 94 degrees are reached; m_fRotate is left unchanged. Example: 1.5 folds to 0.5
	/// and gives 47 degrees, and -0.3 gives 0.3 and 28.2 degrees.
	/// </summary>
	public void SetGageValue(float fValue)
	{
		fValue = Mathf.Abs( fValue % 2.0f );
		
		if ( fValue > 1.0f )
		{
			fValue = 2.0f - fValue;
		}
		
		m_fCurrentValue = fValue;

		if ( m_fCurrentValue != m_fOldValue )
		{
			if ( m_fCurrentValue > m_fOldValue && !m_bCurrentUP )
			{
				m_bCurrentUP = true;
			}
			else if ( m_fCurrentValue < m_fOldValue && m_bCurrentUP )
			{
				m_bCurrentUP = false;
			}
		}

		m_fOldValue = m_fCurrentValue;

		float fResult = fValue * m_fStart;

		m_eraseObject.transform.localRotation = Quaternion.Euler( 0, 0, fResult );
	}

	// 게이지 흐르는 속도도 보이게, 위치도 보이게 수정
	public void SetGageValue2(float fValue, float fDeltaTime, bool bFever = false)
	{
		fValue = Mathf.Abs( fValue % 2.0f );
		
		if ( fValue > 1.0f )
		{
			fValue = 2.0f - fValue;
		}
		
		m_fCurrentValue = fValue;

		// One plain sweep of 157 degrees takes USER_DICE_GAGE_TIME / m_fNormalSpeed seconds before
		// boosting.
		float fSpeed = (fDeltaTime * m_fGaugeLength) / MBConst.USER_DICE_GAGE_TIME;
        fSpeed *= m_fNormalSpeed;
		if ( m_bCurrentUP )
		{
			// Inside the boost zone next to m_fEnd, below about -7.9 degrees with the defaults,
			// each step is multiplied by m_fAddForceSpeed.
			if ( m_fRotate - fSpeed < m_fEnd + m_fAddForceLength )
			{
				m_fRotate -= fSpeed * m_fAddForceSpeed;
			}
			else
			{
				m_fRotate -= fSpeed;
			}
			
			// An overshoot is clamped to the end, the direction flips and one bounce sound plays.
			if ( m_fRotate < m_fEnd )
			{
				m_fRotate = m_fEnd;

				m_bCurrentUP = false;

                if(bFever && MBGlobal.Instance().IsSpeed)
                {
				    MBSoundManager.Instance().PlayOneEffect( "fever_gauge_down", false, null, 1f );
                }
                else
                {
                    MBSoundManager.Instance().PlayOneShot( "dice_gauge_down", 1.0f );
                }
				
			}
		}
		else
		{
			// Mirror case: with the defaults, the boost zone next to m_fStart begins above about
			// 38.9 degrees.
			if ( m_fRotate + fSpeed > m_fStart - m_fAddForceLength )
			{
				m_fRotate += fSpeed * m_fAddForceSpeed;
			}
			else
			{
				m_fRotate += fSpeed;
			}
			
			if ( m_fRotate > m_fStart )
			{
				m_fRotate = m_fStart;

				m_bCurrentUP = true;

                if(bFever && MBGlobal.Instance().IsSpeed)
                {
				    MBSoundManager.Instance().PlayOneEffect( "fever_gauge_up", false, null, 1f );
                }
                else
                {
                    MBSoundManager.Instance().PlayOneShot( "dice_gauge_up", 1.0f );
                }

			}
		}

		m_eraseObject.transform.localRotation = Quaternion.Euler( 0, 0, m_fRotate );
	}

	public float GetGageRotate()
	{
		return m_fRotate;
	}

	/// <summary>
	/// Converts the angle into the distance travelled from m_fStart and scales it into 1 to 99.
	/// With the defaults, -63 gives 157 and 99, 0 gives 94 and 59, 30 gives 64 and 40, and 94 gives
	/// 0, which is raised to a length of 1 and a result of 1.
	/// </summary>
	public int GetCurDiceGauge()
	{
		float fCurLength = m_fRotate;

		if ( fCurLength <= 0 )
		{
			fCurLength = m_fStart + Mathf.Abs( fCurLength );
		}
		else
		{
			fCurLength = m_fStart - fCurLength;

            if (fCurLength <= 0)
            {
                fCurLength = 1;
            }
		}

		int iValue = (int)( (fCurLength * 99) / m_fGaugeLength );
        iValue = (iValue <= 0) ? 1 : iValue;

        if(iValue >= 100)
        {
            iValue = 99;
        }

        Debug.LogRed(string.Format("# Dice Gauge - fCurLength:{0} m_fGaugeLength:{1} Result:{2}", fCurLength, m_fGaugeLength, iValue));

        return iValue;
	}
}
