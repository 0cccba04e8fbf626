/*
 * A pop-up that looks up its MBUIPackageInfo component once in Awake and leaves all per-frame work
 * to its base class.
 */
using UnityEngine;

public class MBPackagePopup : MBBasicBtn2Popup
{
	[HideInInspector]
	public MBUIPackageInfo	uiPackageInfo;

	public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_Package");

	protected void Awake ()
	{
		uiPackageInfo = GetComponent<MBUIPackageInfo>();
	}

	protected override void Update ()
	{
		base.Update ();
	}
}
