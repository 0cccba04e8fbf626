/*
 * Draws one stat as NGUI sliders and labels that animate from a shown value toward a target.
 * Callers run Init, then one of the SetValue overloads or SetRandom; these only store state.
 * Update moves m_fTempAniValue toward m_fCompareValue each frame and redraws the bars from it.
 * When the animated value is above the real value, a plus bar and label show the gain; when it is
 * below, a minus bar and label show the loss. Random mode instead cycles the animation between 1
 * and a range and shows "?".
 */
using UnityEngine;
using System;

public class MBStatusBar : MonoBehaviour
{
	public UISlider m_barPlus;
	public UISlider m_barVal;
	public UISlider m_barMinus;
    public UISlider m_barDiceVal;
	public UILabel m_labelPlus;
	public UILabel m_labelVal;
	public UILabel m_labelMinus;
    public UILabel m_labelDiceVal;
	public UILabel m_labelName;

	public MB_CHARACTER_STAT m_eStat;

	private float m_fValue;
	private float m_fCompareValue;
	private float m_fTempAniValue;
	private float m_fMax;
	private float m_fDiceVal;

	private bool m_isRandom;
	private int m_fRandomRange;

	/// <summary>
	/// When false, Update hides both the plus and minus labels as its last step, overriding every
	/// other label choice, including the random "?".
	/// </summary>
	private bool m_isLabelAni = true;

	public void Init()
	{
		m_fValue = 0f;
		m_fCompareValue = 0f;
		m_fTempAniValue = 0f;
		m_fMax = 100f;
		m_fDiceVal = 0f;

		m_barPlus.value = 0f;
		m_barVal.value = 0f;
		m_barMinus.value = 0f;
        if( m_barDiceVal != null )
        {
            m_barDiceVal.value = 0f;
        }
		
		m_labelPlus.text = "0";
		m_labelMinus.text = "0";
		m_labelVal.text = "0";
        if( m_labelDiceVal != null )
        {
            m_labelDiceVal.gameObject.SetActive( false );
            m_labelDiceVal.text = string.Empty;
        }

		m_eStat = MB_CHARACTER_STAT.NULL;
		m_isRandom = false;
	}

	public void SetName( string name )
    {
		m_labelName.text = name;
	}

	/// <summary>
	/// 일반 설정.
	/// </summary>
	public void SetValue( int iVal, int iMax )
	{
		SetValue( iVal, iVal, iMax );
	}

	/// <summary>
	/// 랜덤 설정.
	/// </summary>
	public void SetRandom( int iVal, int randomRange, int iMax )
	{
		SetValue( iVal, randomRange, iMax );
		// Set after SetValue because SetValue clears m_isRandom; reversing the order would leave
		// random mode off.
		m_fRandomRange = randomRange;

		m_isRandom = true;
	}

	/// <summary>
	/// 수치 변화.
	/// </summary>
	public void SetValue( int iVal, int iCompare, int iMax, bool resetAni = false )
	{
		// Value and target are both capped at iMax. Unless resetAni is set, the animation
		// continues from wherever it was, so the bar slides from the old value to the new one.
		m_isRandom = false;

		iVal = Math.Min( iVal, iMax );

		m_fValue = iVal;
		m_fCompareValue = Math.Min( iCompare, iMax );
		if ( resetAni == true )
			m_fTempAniValue = m_fValue;

		m_fMax = iMax;

		m_labelVal.text = MBUtil.NumberFormat( iVal );
	}

    public void SetValue( int iVal, int iCompare, int iMax, int iDiceVal, bool labelAni = true )
    {
		m_isLabelAni = labelAni;
		SetValue( iVal, iCompare, iMax );
		// The dice bonus is capped at iMax and drawn as an extra bar stacked past the main or
		// plus/minus bar.
		m_fDiceVal = Convert.ToSingle( Math.Min( iDiceVal, iMax ) );
        if( m_labelDiceVal != null )
        {
            m_labelDiceVal.gameObject.SetActive( m_fDiceVal > 0f );
            m_labelDiceVal.text = string.Format( "+{0}", m_fDiceVal );
        }
    }

	private void Update()
	{
		// Animation speed in stat units per second; random mode halves it to 15.
		float fAniValue = 30f;
		if (m_isRandom == true)
		{
			// Each time the animation reaches its target, the target flips: at 1 it becomes
			// m_fRandomRange, otherwise it becomes 1. With a range of 6, the value climbs to 6,
			// drops to 1 and climbs again.
			if (m_fCompareValue == m_fTempAniValue)
			{
				if (m_fTempAniValue == 1f)
				{
					m_fValue = (int)m_fValue;
					m_fCompareValue = m_fRandomRange;
				}
				else
				{
					m_fValue = (int)m_fValue;
					m_fCompareValue = 1f;
				}
			}

			fAniValue = 15f;
		}

		if (m_fTempAniValue > m_fCompareValue)
		{
			m_fTempAniValue -= Time.deltaTime * fAniValue;
			// Clamping to the target lets the exact equality checks below, and in the random
			// cycle, succeed.
			m_fTempAniValue = Mathf.Max(m_fTempAniValue, m_fCompareValue);
		}
		else if (m_fTempAniValue < m_fCompareValue)
		{
			m_fTempAniValue += Time.deltaTime * fAniValue;
			m_fTempAniValue = Mathf.Min(m_fTempAniValue, m_fCompareValue);
		}

        if( m_barDiceVal != null )
        {
            m_barDiceVal.gameObject.SetActive( m_fDiceVal > 0f );
        }

		if (m_fTempAniValue == m_fValue)
		{
			// The visibility test reads m_barVal.value before the next lines reassign it, so it
			// reflects the ratio from the previous frame.
			m_barVal.gameObject.SetActive(m_barVal.value != 0f);

			m_barPlus.gameObject.SetActive(false);
            m_barMinus.gameObject.SetActive(false);

			m_barVal.value = m_fValue / m_fMax;
            if( m_barDiceVal != null )
            {
                m_barDiceVal.value = m_barVal.value + ( m_fDiceVal / m_fMax );
            }
            if (m_isRandom == false)
            {
                m_labelPlus.gameObject.SetActive(false);
                m_labelMinus.gameObject.SetActive(false);
            }
		}
		else if (m_fTempAniValue > m_fValue)
		{
			m_barVal.gameObject.SetActive((m_fValue == 0) ? (false) : (m_barVal.value != 0f));

			m_barPlus.gameObject.SetActive(true);
			m_barMinus.gameObject.SetActive(false);

			m_barVal.value = m_fValue / m_fMax;
			// Example: value 40, animated 55.5 and max 100 give a 0.4 main bar, a 0.555 plus bar
			// and the label "+15", since the difference is truncated to int.
			m_barPlus.value = m_fTempAniValue / m_fMax;
            if( m_barDiceVal != null )
            {
                m_barDiceVal.value = m_barPlus.value + ( m_fDiceVal / m_fMax );
            }

            if (m_isRandom == false)
            {
                m_labelPlus.gameObject.SetActive(true);
                m_labelMinus.gameObject.SetActive(false);

				m_labelPlus.text = "+" + MBUtil.NumberFormat((int)(m_fTempAniValue - m_fValue));
            }
		}
		else if (m_fTempAniValue < m_fValue)
		{
			m_barVal.gameObject.SetActive((m_fTempAniValue == 0) ? (false) : (m_barVal.value != 0f));

			m_barPlus.gameObject.SetActive(false);
			m_barMinus.gameObject.SetActive(true);

			// Here the main bar shrinks to the animated value, while the minus bar keeps the full
			// value behind it.
			m_barVal.value = m_fTempAniValue / m_fMax;
			m_barMinus.value = m_fValue / m_fMax;
            if( m_barDiceVal != null )
            {
                m_barDiceVal.value = m_barMinus.value + ( m_fDiceVal / m_fMax );
            }

            if (m_isRandom == false)
            {
                m_labelPlus.gameObject.SetActive(false);
                m_labelMinus.gameObject.SetActive(true);

				// The difference is negative and truncated toward zero: animated 30.2 against
				// value 50 passes -19.
				m_labelMinus.text = MBUtil.NumberFormat((int)(m_fTempAniValue - m_fValue));
            }
		}

		if (m_isRandom == true)
		{
			m_labelPlus.gameObject.SetActive(true);
			m_labelMinus.gameObject.SetActive(false);
			m_labelPlus.text = "?";
		}

		if(m_isLabelAni == false)
		{
			m_labelPlus.gameObject.SetActive(false);
			m_labelMinus.gameObject.SetActive(false);
		}
    }
}
