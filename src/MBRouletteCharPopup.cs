/*
 * Runs a character roulette whose result is the given character. The other slots are random
 * characters from the config list at or above minGrade.
 */
using System.Collections.Generic;
using UnityEngine;

public class MBRouletteCharPopup : MBRoulettePopup
{
	public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_Roulette_Char");

	public void StartRoulette(MBInfoCharacterData objDestInfoCharacter, MB_CARD_GRADE minGrade)
	{
		if (objDestInfoCharacter == null)
			return;
		
		roulette.InitRoulette();
		
		int nCount = 15;

		GameObject objFirst = MonoBehaviour.Instantiate(m_objElementOrg, Vector3.zero, Quaternion.identity);
		MBCardFrame cardFrame = objFirst.GetComponent<MBCardFrame>();
		cardFrame.SetCardCharacter(objDestInfoCharacter);
		roulette.AddElement(cardFrame.gameObject, true);

		GameObject objResult = MonoBehaviour.Instantiate(roulette.m_objResultOrg, Vector3.zero, Quaternion.identity);
		MBCardFrame resultCardFrame = objResult.GetComponent<MBCardFrame>();
		resultCardFrame.SetCardCharacter(objDestInfoCharacter);
		roulette.SetResultObject(resultCardFrame.gameObject);



		// Filters the config list once, so the random picks below draw only from grades at or
		// above minGrade.
		List<MBCharacterData> listCharacterConfig = new List<MBCharacterData>();
		
		for (int i = 0 ; i < MBCharacterData.s_listCharacterConfig.Count ; i++ )
		{
			if (MBCharacterData.s_listCharacterConfig[i].m_eGrade >= minGrade)
				listCharacterConfig.Add(MBCharacterData.s_listCharacterConfig[i]);
		}
		
		// Adds nCount - 1 = 14 random characters after the destination. Each draw is independent,
		// so picks may repeat.
		for (int i = 0; i < nCount - 1; i++)
		{
			int nIndex = UnityEngine.Random.Range(0, listCharacterConfig.Count);
			MBCharacterData objChar = listCharacterConfig[nIndex];
			
			MBInfoCharacterData infoCharacter = new MBInfoCharacterData(objChar.m_nId);
			infoCharacter.m_objChar = objChar;

			GameObject objElement = MonoBehaviour.Instantiate(m_objElementOrg, Vector3.zero, Quaternion.identity);
			MBCardFrame index_cardFrame = objElement.GetComponent<MBCardFrame>();
			index_cardFrame.SetCardCharacter(infoCharacter);

			roulette.AddElement(index_cardFrame.gameObject, false);
		}
		
		listCharacterConfig.Clear();
		
		// Passes the destination's grade to the roulette, where the card and reward roulettes pass
		// NULL.
		roulette.StartRoulette(objDestInfoCharacter.GetCharacterData().m_eGrade, false);
	}
	
}
