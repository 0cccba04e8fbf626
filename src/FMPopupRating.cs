/*
 * Shows the user's basic and matching rating points in a popup that is placed under a given
 * parent. StateName is built once in the static constructor from the prefab path.
 */
using UnityEngine;

public class FMPopupRating : MBPopupLayer
{
	public UILabel m_labelBasicPt;

	public UILabel m_labelMatchPt;

	public static string StateName;

	public FMPopupRating()
	{
	}

	protected override void Start()
	{
		base.Start();
	}

	public void Setdata(Transform _parent)
	{
		// Reparents the popup and resets its local position and scale so it sits at the parent's
		// origin at unit size.
		base.transform.parent = _parent;
		base.transform.localPosition = Vector3.zero;
		base.transform.localScale = Vector3.one;
		if (this.m_labelBasicPt != null)
		{
			this.m_labelBasicPt.text = MBUserInfo.Instance.ratingbasicpt.ToString();
		}
		if (this.m_labelMatchPt != null)
		{
			this.m_labelMatchPt.text = MBUserInfo.Instance.ratingmatchingpt.ToString();
		}
	}

	public void OnClickClose()
	{
		CloseStart();
	}

	static FMPopupRating()
	{
		FMPopupRating.StateName = string.Format("{0}{1}", MBResConst.UI_PREFAB_PATH, "Popup_Rating");
	}
}
