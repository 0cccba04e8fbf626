/*
 * Acts as the base for the roulette popups. It finds the MBRoulette on the same object, and its
 * own StartRoulette builds the elements from reward infos through the m_onElementSet callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MBRoulettePopup : MBPopupLayer
{
	public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_Roulette");
	public static string StateName_01 = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_Roulette_High");
	public GameObject m_objElementOrg;
	/// <summary>
	/// Fills an instantiated element or result object from a reward info. It must be assigned
	/// before StartRoulette, which invokes it directly.
	/// </summary>
	public Action<GameObject, MBRewardInfo> m_onElementSet = null;

	private MBRoulette _roulette;

	public MBRoulette roulette
	{
		get 
		{
			// Looked up on first use and cached after that.
			if (_roulette == null)
				_roulette = GetComponent<MBRoulette>();
			return _roulette;
		}
	}

	/// <summary>
	/// The back key only closes the popup once the roulette reports done.
	/// </summary>
	public override void OnClickedBackKey()
	{
		if (roulette.m_isDone)
			base.OnClickedBackKey();
	}

	public void StartRoulette(MBRewardInfo resultInfo, List<MBRewardInfo> randoms)
	{
		if (resultInfo == null || randoms == null)
			return;

		roulette.InitRoulette();

		GameObject objFirst = MonoBehaviour.Instantiate(m_objElementOrg, Vector3.zero, Quaternion.identity);
		m_onElementSet(objFirst, resultInfo);
		
		roulette.AddElement(objFirst, true);

		GameObject objResult = MonoBehaviour.Instantiate(roulette.m_objResultOrg, Vector3.zero, Quaternion.identity);
		m_onElementSet(objResult, resultInfo);
		roulette.SetResultObject(objResult);

		for (int idx = 0; idx < randoms.Count; idx++)
		{
			GameObject obj = MonoBehaviour.Instantiate(m_objElementOrg, Vector3.zero, Quaternion.identity);

			m_onElementSet(obj, randoms[idx]);
			roulette.AddElement(obj, false);
		}

		roulette.StartRoulette(MB_CARD_GRADE.NULL, false);
	}
}
