/*
 * Applies per-language letter and line spacing, taken from inspector vectors, to the UILabel on
 * the same object. Each instance adds itself to a static list on Awake and removes itself on
 * OnDestroy. This lets BindAllText reapply spacing to every live label after the language changes.
 */
using System.Collections.Generic;
using UnityEngine;


public class MBLabelSpacing : MonoBehaviour
{
	public Vector2 SpacingKor;	
	public Vector2 SpacingEng;	
	public Vector2 SpacingDue;	
	public Vector2 SpacingFra;
	public Vector2 SpacingSpa;	
	public Vector2 SpacingIta;
	public Vector2 SpacingJpn;	
	public Vector2 SpacingZHO;	
	public Vector2 SpacingVie;	
	public Vector2 SpacingTha;	

	private static List<MBLabelSpacing> s_listTextBinders = new List<MBLabelSpacing>();

	/// <summary>
	/// Looked up with GetComponent on each access rather than cached.
	/// </summary>
	private UILabel label
	{
		get { return GetComponent<UILabel>(); }
	}

	void Awake()
	{ 
		s_listTextBinders.Add(this);
		BindText();
	}

	void OnDestroy()
	{
		s_listTextBinders.Remove(this);
	}
	
	public static void BindAllText()
	{
		foreach (MBLabelSpacing textBinder in s_listTextBinders)
		{
			textBinder.BindText();
		}
	}

	public void BindText()
	{
		BindText(MBGlobal.Instance().SettingData.m_eLanguage);
	}

	/// <summary>
	/// Vector components are truncated to int, so 2.7 becomes 2. Both Chinese variants share
	/// SpacingZHO, and a language without a case leaves the label's spacing unchanged.
	/// </summary>
	public void BindText(MB_LANGUAGE lang)
	{
		switch(lang)
		{
		case MB_LANGUAGE.KOR:
			label.spacingX = (int)SpacingKor.x;
			label.spacingY = (int)SpacingKor.y;
			break;
		case MB_LANGUAGE.ENG:
			label.spacingX = (int)SpacingEng.x;
			label.spacingY = (int)SpacingEng.y;
			break;
		case MB_LANGUAGE.DEU:
			label.spacingX = (int)SpacingDue.x;
			label.spacingY = (int)SpacingDue.y;
			break;
		case MB_LANGUAGE.FRA:
			label.spacingX = (int)SpacingFra.x;
			label.spacingY = (int)SpacingFra.y;
			break;
		case MB_LANGUAGE.JPN:
			label.spacingX = (int)SpacingJpn.x;
			label.spacingY = (int)SpacingJpn.y;
			break;
		case MB_LANGUAGE.ZHO_S:
			label.spacingX = (int)SpacingZHO.x;
			label.spacingY = (int)SpacingZHO.y;
			break;
		case MB_LANGUAGE.ZHO_T:
			label.spacingX = (int)SpacingZHO.x;
			label.spacingY = (int)SpacingZHO.y;
			break;
		case MB_LANGUAGE.SPA:
			label.spacingX = (int)SpacingSpa.x;
			label.spacingY = (int)SpacingSpa.y;
			break;
		case MB_LANGUAGE.ITA:
			label.spacingX = (int)SpacingIta.x;
			label.spacingY = (int)SpacingIta.y;
			break;
		case MB_LANGUAGE.VIE:
			label.spacingX = (int)SpacingVie.x;
			label.spacingY = (int)SpacingVie.y;
			break;
		case MB_LANGUAGE.THA:
			label.spacingX = (int)SpacingTha.x;
			label.spacingY = (int)SpacingTha.y;
			break;
		}
	}
}
