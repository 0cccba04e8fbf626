/*
 * Runs a card roulette whose result is a given card. The other slots are random cards of the
 * target grade, with skills rolled from the base and material cards. Each enabled instance
 * registers in a static list, so currentPopup returns the most recently enabled one that is still
 * enabled. When the bonus point is above 1, finishing the roulette spawns a copy of a bonus effect
 * template.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class MBRouletteCardPopup : MBRoulettePopup
{
	public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_Roulette_Card");

	public static List<MBRouletteCardPopup> listPopup = new List<MBRouletteCardPopup>();
	public static MBRouletteCardPopup currentPopup
	{
		get
		{
			if (listPopup.Count > 0)
				return listPopup[listPopup.Count - 1];
			return null;
		}
	}

	public GameObject[] m_originLVUPBonus = null;
	public Transform m_bonusEffectParent;

	/// <summary>
	/// Works with OnDisable so that listPopup holds only enabled popups, in the order they were
	/// enabled.
	/// </summary>
	void OnEnable()
	{
		listPopup.Add(this);
	}
	
	void OnDisable()
	{		
		listPopup.Remove(this);
	}


	/// <summary>
	/// The destination card becomes the first element and also the result object. Fifteen random
	/// cards follow, drawn at baseCard.grade + 1 when a base card is given, and otherwise at the
	/// destination's grade.
	/// </summary>
	public void StartRoulette(MBInfoCard objDestInfoCard, MBInfoCard baseCard = null, List<MBInfoCard> materialCards = null, int bonusPoint = 0, bool nationOnly = false)
	{
		if (objDestInfoCard == null)
			return;
		
		roulette.InitRoulette();
		
		int nCount = 15;
		
		GameObject objFirst = MonoBehaviour.Instantiate(m_objElementOrg, Vector3.zero, Quaternion.identity);
		objFirst.GetComponent<MBCardFrame>().SetCard(objDestInfoCard);
		roulette.AddElement(objFirst, true);
		
		GameObject objResult = MonoBehaviour.Instantiate(roulette.m_objResultOrg, Vector3.zero, Quaternion.identity);
		objResult.GetComponent<MBCardFrame>().SetCard(objDestInfoCard);
		roulette.SetResultObject(objResult);

		MB_NATION nation = MB_NATION.NULL;
		if (nationOnly)
			nation = objDestInfoCard.nationCode;

		// An odd bonusPoint selects the bonus draw, and a bonusPoint above 1 adds the finish
		// effect. So 3 gets both, 1 gets only the draw and 2 gets only the effect.
		bool isReallyBonus = bonusPoint % 2 == 1;
		
		List<MBCard> randomCardList = MBCard.GetRandomCardsForGradeUp(nCount, baseCard != null ? baseCard.grade + 1 : objDestInfoCard.grade, objDestInfoCard.nationCode, isReallyBonus);
		
		List<MBCardSkill[]> listMaterialsSkills = new List<MBCardSkill[]>();
		
		if (baseCard != null)
		{
			listMaterialsSkills.Add(baseCard.m_cardSkill);
		}
		
		if (materialCards != null)
		{
			foreach(MBInfoCard subC in materialCards)
			{
				listMaterialsSkills.Add(subC.m_cardSkill);
			}
		}
		
		
		for (int idx = 0; idx < randomCardList.Count; idx++)
		{
			GameObject obj = MonoBehaviour.Instantiate(m_objElementOrg, Vector3.zero, Quaternion.identity);
			
			MBCard oc = randomCardList[idx];
			
			MBInfoCard infoCard = new MBInfoCard(oc.m_nId);
			infoCard.m_objCard = oc;

			infoCard.SetRandomPrice();

			// The base card and the first material card each add at most 2 slots. For example, a
			// base with 3 slots and a material with 1 give 3, so the index is 0, 1 or 2. With
			// neither card, Random.Range(0, 0) returns 0.
			int availableSlot = 0;
			if (baseCard != null)
				availableSlot += Math.Min(baseCard.m_nSlotNum, 2);

			if (materialCards != null && materialCards.Count > 0)
				availableSlot += Math.Min(materialCards[0].m_nSlotNum, 2);

			int slotOptionIndex = UnityEngine.Random.Range(0, availableSlot);

			infoCard.SetRandomSkill(slotOptionIndex, listMaterialsSkills);
			obj.GetComponent<MBCardFrame>().SetCard(infoCard);
			roulette.AddElement(obj, false);
		}
		
		randomCardList.Clear();

		if (bonusPoint > 1)
			roulette.StartRoulette(MB_CARD_GRADE.NULL, false, OnDoneRoulette);
		else
			roulette.StartRoulette(MB_CARD_GRADE.NULL, false);
	}

	private void OnDoneRoulette()
	{
		GradeupBonusEffect();
	}

	private void GradeupBonusEffect()
	{
		if (m_originLVUPBonus == null)
			return;

		if (m_bonusEffectParent == null)
			return;

		if (m_originLVUPBonus.Length > 0)
		{
			GameObject originBonusEffect = m_originLVUPBonus[0];
			GameObject effect = Instantiate(originBonusEffect);
			// Setting the parent keeps the world pose, so the template's local position and scale
			// are copied afterwards to match its layout.
			effect.transform.parent = m_bonusEffectParent;
			effect.transform.localPosition = originBonusEffect.transform.localPosition;
			effect.transform.localScale = originBonusEffect.transform.localScale;
		}
	}
}
