/*
 * Shows one friend's avatar, nickname and a caller-given subtitle in a row, with a button that
 * opens an enlarged avatar panel and another that closes it. The OK and Cancel buttons are exposed
 * for the caller to wire.
 */
using UnityEngine;

public class InviteFriendElement : MonoBehaviour
{
	[SerializeField]
	private UITexture m_profileTexture = null;
	[SerializeField]
	private UILabel m_descSub = null;
	[SerializeField]
	private UILabel m_descMain = null;

	[SerializeField]
	private GameObject m_profileObjBig = null;
	[SerializeField]
	private UITexture m_profileTextureBig = null;
	[SerializeField]
	private UIButton m_openBig = null;
	[SerializeField]
	private UIButton m_closeBig = null;

	[SerializeField]
	private UIButton m_ok = null;
	[SerializeField]
	private UIButton m_cancel = null;

	[SerializeField]
	private ImageDownloader m_downLoader = null;

	/// <summary>
	/// The big panel starts hidden on every call. openCB runs before the panel is shown, and the
	/// 262 by 262 avatar is requested only when the panel is opened, not here.
	/// </summary>
	public void SetData(MBFriendInfo friendInfo, string subDesc = "", System.Action openCB = null)
	{
		m_profileObjBig.SetActive(false);
		m_downLoader.RequestProfileFromURLOrCache(m_profileTexture, 128, 128, TextureFormat.RGB565, friendInfo.ProfileURL, MBImageDownload.Instance.GetDefaultProfile(), true);
		m_descMain.text = friendInfo.strNickname;
		string lastPlayStr = (friendInfo.lLastLoginTimeStamp == 0L ? "-" : MBUtil.TimestampToLangStr(MBUtil.UnixTimeNow() - friendInfo.lLastLoginTimeStamp, false, true, false));
		m_descSub.text = subDesc;

		MBNGUIUtil.SetButtonCallback(m_openBig, () =>
		{
			if (openCB != null)
				openCB();

			m_profileObjBig.gameObject.SetActive(true);
			// Moves the panel and all its children to layer 15, and skips that walk when the root
			// is already on it.
			if (m_profileObjBig.layer != 15)
			{
				MBUtil.SetLayerIncludeChild(m_profileObjBig, 15);
			}
			m_downLoader.RequestProfileFromURLOrCache(m_profileTextureBig, 262, 262, TextureFormat.RGB565, friendInfo.ProfileURL, MBImageDownload.Instance.GetDefaultProfile(), true);
			m_profileTextureBig.width = 262;
			m_profileTextureBig.height = 262;
		});
		MBNGUIUtil.SetButtonCallback(m_closeBig, () =>
		{
			CloseBigProfile();
		});
	}

	public void CloseBigProfile()
	{
		m_profileObjBig.gameObject.SetActive(false);
	}

	public UIButton OkBtn { get { return m_ok; } }
	public UIButton CancelBtn { get { return m_cancel; } }
}
