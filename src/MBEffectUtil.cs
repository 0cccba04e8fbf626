/*
 * Runs a timed effect after each enable. For the COLOR type it pulses a UITexture's alpha between
 * zero and the alpha it had at enable time. Once fTime seconds have passed, the effect stops and
 * the object is destroyed if bDestory is set. An fTime of zero means no time limit.
 */
using UnityEngine;

public class MBEffectUtil : MonoBehaviour
{
	public MB_EFFECT_TYPE curType;
	public bool bDestory = false;
	private bool bEffectStart = false;

	public GameObject m_objTarget;
	float fDuration = 0.0f;
	public float fTime = 0.0f;
	public float fSpiteTime = 0.0f;
	float nMaxAlpha = 0.0f;
	float fCurAlpha = 0.0f;

	public Color baseColor;
	public UITexture m_targetSprite;
	public bool bDivision = false;
	public float fColorAddValue = 0.005f;
	public int nDivision = 1;

	void Start()
	{

	}

	void PlayEffect()
	{
		if(curType == MB_EFFECT_TYPE.COLOR)
		{
			// Steps at most once per frame, whenever more than 0.01 s has built up; the
			// accumulator then resets to zero.
			fSpiteTime += Time.deltaTime;
			if(fSpiteTime > 0.01f)
			{
				fSpiteTime = 0;
				// The direction flips at the ends: reaching the ceiling turns it downward and
				// reaching zero turns it upward. With bDivision false at enable, the alpha first
				// fades down. Example: a ceiling of 0.5 with a step of 0.005 takes 100 steps each
				// way.
				if(nMaxAlpha <= fCurAlpha && bDivision)
				{
					bDivision = false;
				}
				else if(0 >= fCurAlpha && bDivision == false)
				{
					bDivision = true;
				}
				
				if(bDivision)
				{
					nDivision = 1;
				}
				else
				{
					nDivision = -1;
				}
				
				fCurAlpha += fColorAddValue*nDivision;				
				
				// Clamps to the range from zero to the ceiling so that an overshooting step lands
				// exactly on an end and triggers the flip next time.
				if(fCurAlpha > nMaxAlpha)
				{
					fCurAlpha = nMaxAlpha;
				}
				else if(fCurAlpha < 0.0f)
				{
					fCurAlpha = 0.0f;
				}
				
				baseColor.a = fCurAlpha;
				m_targetSprite.color = baseColor;
			}
		}
	}

	void Update()
	{
		fDuration += Time.deltaTime;
		
		if(bEffectStart)
		{
			PlayEffect();
		}
		
		// The timer keeps counting after stopping, but nothing further happens until the next
		// enable resets it.
		if(fTime != 0 && fDuration >= fTime)
		{
			bEffectStart = false;
			if(bDestory == true)
			{
				MBUtil.DestroyObject(gameObject);
			}
		}
	}

	void OnEnable()
	{
		bEffectStart = true;
		fDuration = 0.0f;
		if(curType == MB_EFFECT_TYPE.COLOR)
		{
			// m_objTarget must carry a UITexture; its current alpha becomes both the starting
			// value and the ceiling of the pulse.
			m_targetSprite = m_objTarget.transform.GetComponent<UITexture>();
			baseColor = m_objTarget.transform.GetComponent<UITexture>().color;
			nMaxAlpha = baseColor.a;
			fCurAlpha = baseColor.a;
		}
	}

	void SetColor()
	{
	}

	public void SetScaleEffect(GameObject eObj, float _fMaxScale, float _fDurationTime)
	{
		curType = MB_EFFECT_TYPE.imageUp;
	}
}
