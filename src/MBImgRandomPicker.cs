/*
 * Runs a slot-reveal animation. After StartAni, Update advances a tick counter every m_fTickDelay
 * seconds, keeps unopened slots cycling through random sprite names and labels, and opens one slot
 * at a time with its result. A slot with an empty result plays the fail sound and effect, and a
 * non-empty one plays the success sound and effect. Once every slot is open, End hides the
 * background, shows the selection effect and calls m_onEnd. A negative m_fCurTickTime means the
 * picker is idle.
 */
using UnityEngine;
using System.Collections.Generic;

public class MBImgRandomPicker : MonoBehaviour
{
	public UISprite[] m_imgs;
	public UILabel[] m_texts;
	public GameObject m_objEffectOpen;
	public GameObject m_objEffectFail;
	public GameObject m_objAniBg;
	public GameObject m_objSlotSelectionEffect;

	public string m_strSoundSuccess = string.Empty;
	public string m_strSoundFail = string.Empty;

	public float m_fTotalDuration = 2.0f;
	public float m_fTickDelay = 0.05f;
	public float m_iDelayOpen = 0.5f;

	private float m_fCurTickTime = -1.0f;
	private int m_iCurTick = -1;
	private int m_iTickTotalToOpen;
	private int m_iTickDelayOpen;

	private int m_slotNum = 5;
	
	private List<string>	m_strRandomLists;
	private List<string>	m_strResultLists;

	private List<string>	m_strLabelRandomLists;
	private List<string>	m_strLabelResultLists;

	private int				m_iRandomCount;

	public System.Action	m_onEnd;

	public bool				m_isResultOrderBack;
	public bool				m_isResultOrderRandom;

	public void StartAni(int slotNum, List<string> randomList, List<string> resultList, List<string> labelRandomList, List<string> labelResultList, System.Action onEnd)
	{
		m_slotNum = slotNum;

		if (null != m_objAniBg)
			m_objAniBg.SetActive(true);

		if (null != m_objSlotSelectionEffect)
			m_objSlotSelectionEffect.SetActive(false);

		m_fCurTickTime = 0.0f;
		m_iCurTick = -1;
		// With the defaults, 2.0/0.05 gives 40 ticks before the first slot opens, and 0.5/0.05
		// gives 10 ticks between openings.
		m_iTickTotalToOpen = (int)(m_fTotalDuration / m_fTickDelay);
		m_iTickDelayOpen = (int)(m_iDelayOpen / m_fTickDelay);

		if (null == randomList || null == resultList || randomList.Count == 0)
			return;

		foreach (UISprite img in m_imgs)
			img.gameObject.SetActive(true);

		foreach (UILabel texts in m_texts)
			texts.gameObject.SetActive(true);

		m_strRandomLists		= randomList;
		m_strResultLists		= resultList;
		m_strLabelRandomLists	= labelRandomList;
		m_strLabelResultLists	= labelResultList;

		// The stored lists are the caller's own List objects, so padding them with empty strings
		// and shuffling them changes them in place. Padded slots later open as failures. Padding
		// stops at the smaller of the widget count and slotNum.
		if(m_isResultOrderRandom == true)
		{
			while(m_strResultLists.Count < m_imgs.Length && m_strResultLists.Count < slotNum)
				m_strResultLists.Add(string.Empty);						

			while(m_strLabelResultLists.Count < m_texts.Length && m_strLabelResultLists.Count < slotNum)
				m_strLabelResultLists.Add(string.Empty);	
			ShuffleResults();
		}

		m_onEnd		= onEnd;
	}

	/// <summary>
	/// Both lists are padded to equal length first. A Fisher–Yates shuffle then swaps the same
	/// positions in each list, so every sprite name stays paired with its label.
	/// </summary>
	private void ShuffleResults()
	{
		while(m_strLabelResultLists.Count < m_strResultLists.Count)
			m_strLabelResultLists.Add(string.Empty);
		while(m_strResultLists.Count < m_strLabelResultLists.Count)
			m_strResultLists.Add(string.Empty);

		for(int i = m_strResultLists.Count - 1; i > 0; --i)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			string tmp = m_strResultLists[i];
			m_strResultLists[i] = m_strResultLists[j];
			m_strResultLists[j] = tmp;
			tmp = m_strLabelResultLists[i];
			m_strLabelResultLists[i] = m_strLabelResultLists[j];
			m_strLabelResultLists[j] = tmp;
		}
	}

	private string GetResult(int index)
	{
		if(null == m_strResultLists || index >= m_strResultLists.Count) return string.Empty;
		return m_strResultLists[index];
	}

	private string GetLabelResult(int index)
	{
		if(null == m_strLabelResultLists || index >= m_strLabelResultLists.Count) return string.Empty;
		return m_strLabelResultLists[index];
	}

	/// <summary>
	/// m_iRandomCount is shared with GetLabelRandom and advanced by Update once per rolling slot.
	/// When it reaches the end of the list it wraps to 0 and the list is re-sorted with a comparer
	/// that returns random values.
	/// </summary>
	private string GetRandom()
	{
		if(null == m_strResultLists) return string.Empty;

		if(m_iRandomCount >= m_strRandomLists.Count)
		{
			m_iRandomCount = 0;

			m_strRandomLists.Sort( (a,b) => 
				{
					return a == b? 0 : UnityEngine.Random.Range(-1, 1);
				});	
		}
		return m_strRandomLists[m_iRandomCount];
	}

	private string GetLabelRandom()
	{
		if(null == m_strLabelResultLists) return string.Empty;
		
		if(m_iRandomCount >= m_strLabelRandomLists.Count)
		{
			m_iRandomCount = 0;
			
			m_strLabelRandomLists.Sort( (a,b) => 
			                           {
				return a == b? 0 : UnityEngine.Random.Range(-1, 1);
			});	
		}
		return m_strLabelRandomLists[m_iRandomCount];
	}

	private void Update()
	{
		if (m_fCurTickTime < 0.0f)
			return;

		m_fCurTickTime += Time.deltaTime;

		int iCurTick = m_iCurTick;
		m_iCurTick = (int)(m_fCurTickTime / m_fTickDelay);

		// Slot work runs only when the tick number changes, not on every frame.
		if (iCurTick != m_iCurTick)
		{
			// Trace with the defaults: tick 40 gives 10000 and index 0, tick 50 gives index 1, and
			// tick 35 gives 9995/10-1000 = -1. The 1000 offset keeps the dividend positive so the
			// division floors. Without it, tick 35 would give -5/10 = 0 and open slot 0 early.
			int iRealCurTick = m_iCurTick - m_iTickTotalToOpen + m_iTickDelayOpen * 1000; // To fast open item
			int iTickOpenIndex = iRealCurTick / m_iTickDelayOpen - 1000; // Fastopening index

			int slotNum = iTickOpenIndex;
			// Reverse order maps opening index 0 to the last slot. Before any slot opens, index -1
			// makes slotNum equal m_slotNum.
			if(m_isResultOrderBack)
			{
				slotNum = m_slotNum - iTickOpenIndex - 1;
			}

			// A slot opens only on a tick that falls exactly on an interval boundary and inside
			// the slot range.
			if (iRealCurTick % m_iTickDelayOpen == 0 && iTickOpenIndex >= 0 && iTickOpenIndex < m_slotNum)
			{
				string strResult = GetResult(slotNum);
				string strLabelResult = GetLabelResult(slotNum);

				if (null == strLabelResult || strLabelResult.Length == 0)
				{
					m_texts[slotNum].gameObject.SetActive(false);
				}
				else
				{
					m_texts[slotNum].text = strLabelResult;
				}

				// An empty result counts as a failure: the image is hidden and the fail effect is
				// spawned at the image's position.
				if (null == strResult || strResult.Length == 0)
				{
					if (null != m_strSoundFail && m_strSoundFail.Length > 0)
						MBSoundManager.Instance().PlayOneShot(m_strSoundFail, 1.0f);

					if (null != m_objEffectFail)
					{
						m_imgs[slotNum].gameObject.SetActive(false);
						GameObject tmpObj = GameObject.Instantiate(m_objEffectFail) as GameObject;
						tmpObj.transform.parent = this.transform;
						tmpObj.transform.position = m_imgs[slotNum].transform.position;
						tmpObj.transform.localScale = m_objEffectFail.transform.localScale;
						tmpObj.SetActive(true);
					}
				}
				else
				{
					if (null != m_strSoundSuccess && m_strSoundSuccess.Length > 0)
						MBSoundManager.Instance().PlayOneShot(m_strSoundSuccess, 1.0f);

					if (null != m_objEffectOpen)
					{
						m_imgs[slotNum].spriteName = strResult;

						GameObject tmpObj = GameObject.Instantiate(m_objEffectOpen) as GameObject;
						tmpObj.transform.parent = this.transform;
						tmpObj.transform.position = m_imgs[slotNum].transform.position;
						tmpObj.transform.localScale = m_objEffectOpen.transform.localScale;
						tmpObj.SetActive(true);
					}
				}
			}

			// Plays the roll sound on every third tick, judged by the previous tick value, until
			// the last slot is about to open.
			if (iCurTick % 3 == 0 && iTickOpenIndex < m_slotNum -1)
			{
				MBSoundManager.Instance().PlayOneShot("skill_roulette", 1.0f);
			}

			// Slots not yet opened (after slotNum going forward, before it in reverse) get a fresh
			// random sprite and label each tick, while opened slots keep their result.
			for (int i = 0; i < m_slotNum && i < m_texts.Length; ++i)
			{
				UISprite crntImage = m_imgs[i];
				UILabel crntLabel = m_texts[i];

				if ((!m_isResultOrderBack && i > slotNum) || (m_isResultOrderBack && i < slotNum))
				{
					crntImage.spriteName = GetRandom();
					crntLabel.text = GetLabelRandom();

					++m_iRandomCount;
				}
			}

			// With 5 slots and the defaults, tick 90 gives index 5 and ends the run.
			if (iTickOpenIndex >= m_slotNum)
				End();
		}
	}

	/// <summary>
	/// Sets the timer back to -1 so Update goes idle before m_onEnd runs.
	/// </summary>
	private void End()
	{
		if (null != m_objAniBg)
			m_objAniBg.SetActive(false);

		if (null != m_objSlotSelectionEffect)
			m_objSlotSelectionEffect.SetActive(true);
		
		m_fCurTickTime = -1.0f;
		m_iCurTick = -1;

		if (null != m_onEnd)
			m_onEnd();
	}
}
