using UnityEngine;
using SimpleJSON;

/// <summary>
/// Season effect over the background of the title, main menu and wait room. The app option
/// "season_effect" ({"active":"on", ...}) turns it on for every scene that carries this component.
/// </summary>
public class FMBGEffect : MonoBehaviour
{
	public GameObject m_objEffect;			// 폰 배경용
	public GameObject m_objEffectPad;		// 패드 배경용

	static JSONClass s_jsonData = null;

	public static bool IsActive
	{
		get { return s_jsonData != null && (string)s_jsonData["active"] == "on"; }
	}

	public static void SetJsonData(JSONClass jsonData)
	{
		s_jsonData = jsonData;
	}

	/// <summary>
	/// Hides the effects until the option is known.
	/// </summary>
	public void Init()
	{
		SetVisible(m_objEffect, false);
		SetVisible(m_objEffectPad, false);
	}

	/// <summary>
	/// The title shows the effect made for its background (pad or phone) at the background's scale.
	/// </summary>
	public void SetInTitle(bool isPad, Vector3 bgScale)
	{
		GameObject objShow = isPad && m_objEffectPad != null ? m_objEffectPad : m_objEffect;
		GameObject objHide = objShow == m_objEffect ? m_objEffectPad : m_objEffect;

		SetVisible(objHide, false);
		SetVisible(objShow, IsActive);
		if (objShow != null)
		{
			objShow.transform.localScale = bgScale;
		}
	}

	public void AddinMainMenu()
	{
		SetVisible(m_objEffectPad, false);
		SetVisible(m_objEffect, IsActive);
	}

	public void AddinWaitRoom()
	{
		SetVisible(m_objEffectPad, false);
		SetVisible(m_objEffect, IsActive);
	}

	void SetVisible(GameObject obj, bool bVisible)
	{
		if (obj != null)
		{
			obj.SetActive(bVisible);
		}
	}
}
