/*
 * Coordinates two MBCharacterInfoWin panels, one for the character in use and one for the selected
 * character, along with a max-stat toggle and a 3D preview toggle. The two toggles are kept
 * mutually exclusive: turning one on switches the other off through the _ToggleOff helpers. A
 * tooltip is shown at most once per user, tracked by a PlayerPrefs flag. Awake hides both tooltips
 * and widens the dot sprite on larger screens.
 */
using UnityEngine;

public class MBCharacterInfoTapNew : MonoBehaviour
{
	[SerializeField]
	private MBCharacterInfoWin m_useCharNew;

	[SerializeField]
	private MBCharacterInfoWin m_selectCharNew;

	[SerializeField]
	private UIToggle m_maxToggle;

	[SerializeField]
	private UIToggle m_previewToggle;

	private MBInfoCharacterData m_select;

	[SerializeField]
	private GameObject m_tooltip;

	[SerializeField]
	private GameObject m_tooltip_select;

	public UISprite m_dot;

	public MBCharacterInfoWin UseCharNew
	{
		get
		{
			return this.m_useCharNew;
		}
	}

	public MBCharacterInfoWin SelectCharNew
	{
		get
		{
			return this.m_selectCharNew;
		}
	}

	private void Awake()
	{
		this.m_tooltip.SetActive(false);
		this.m_tooltip_select.SetActive(false);
		if (MBCameraScale.GetSize(1f) > 1f)
		{
			// The dot's width is scaled by AspectRatio / 0.5625. With a width of 100 and an
			// AspectRatio of 0.75 it becomes 133, and it gains 30 more when Gap is above 0.15.
			int num = (int)((float)this.m_dot.width * (MBCameraScale.AspectRatio / 0.5625f));
			this.m_dot.width = num;
			if (MBCameraScale.Gap > 0.15f)
			{
				this.m_dot.width += 30;
			}
		}
	}

	public void ShowToolTip(bool use = true)
	{
		// The flag is keyed per user ID. A value of 0 means this user has not yet seen the
		// tooltip.
		int @int = PlayerPrefs.GetInt(MBUtil.GetTutorialKey(MBUserInfo.Instance.strUID, FM_TOOL_TIP.FriendsLock), 0);
		if (@int == 0 && MBConst.EVENT_TOOLTIP_ENABLE)
		{
			// Only one of the two tooltips is shown, and its alpha tweens restart from the
			// beginning.
			if (use)
			{
				TweenAlpha[] componentsInChildren = this.m_tooltip.GetComponentsInChildren<TweenAlpha>();
				for (int i = 0; i < componentsInChildren.Length; i++)
				{
					componentsInChildren[i].ResetToBeginning();
					componentsInChildren[i].PlayForward();
				}
				this.m_tooltip.SetActive(true);
			}
			else
			{
				TweenAlpha[] componentsInChildren2 = this.m_tooltip_select.GetComponentsInChildren<TweenAlpha>();
				for (int j = 0; j < componentsInChildren2.Length; j++)
				{
					componentsInChildren2[j].ResetToBeginning();
					componentsInChildren2[j].PlayForward();
				}
				this.m_tooltip_select.SetActive(true);
			}
			// The flag is stored right after the first display, so later calls for this user only
			// hide the tooltips.
			PlayerPrefs.SetInt(MBUtil.GetTutorialKey(MBUserInfo.Instance.strUID, FM_TOOL_TIP.FriendsLock), 1);
		}
		else
		{
			this.m_tooltip.SetActive(false);
			this.m_tooltip_select.SetActive(false);
		}
	}

	public void Init()
	{
		this.m_maxToggle.value = false;
		this.m_previewToggle.value = false;
		// The selection panel is cleared but still previews the character in use in 3D.
		this.m_useCharNew.SetCharacter(MBUserInfo.Instance.usingCharacter, false);
		this.m_select = null;
		this.m_selectCharNew.SetCharacter(null, false);
		this.m_selectCharNew.Set3DCharacter(MBUserInfo.Instance.usingCharacter, true);
	}

	public void SetCharacter(MBInfoCharacterData info)
	{
		this.m_select = info;
		// A null selection resets both panels and toggles.
		if (this.m_select == null)
		{
			this.Init();
			return;
		}
		this.m_useCharNew.SetPreviewBT(true);
		this.m_useCharNew.OffPreview();
		this.m_selectCharNew.SetCharacter(info, true);
	}

	public void Set3DCharacter(MBInfoCharacterData info)
	{
		this.m_selectCharNew.Set3DCharacter(info, false);
	}

	public void SetMax()
	{
		// Turning max on forces the preview toggle off first.
		if (this.m_maxToggle.value)
		{
			this._ToggleOff_Right();
		}
		this.m_useCharNew.SetGauge(true, this.m_maxToggle.value, true);
		this.m_selectCharNew.SetGauge(true, this.m_maxToggle.value, true);
	}

	public void OffMax()
	{
		this.m_useCharNew.SetGauge(false, this.m_maxToggle.value, false);
		this.m_selectCharNew.SetGauge(false, this.m_maxToggle.value, false);
	}

	public void SetPreview()
	{
		// Turning the preview on forces max off first. Both panels then show 3D models: the
		// character in use on one side and the selection on the other.
		if (this.m_previewToggle.value)
		{
			this._ToggleOff_Left();
			this.m_useCharNew.Set3DCharacter(MBUserInfo.Instance.usingCharacter, false);
			this.m_selectCharNew.Set3DCharacter(this.m_select, false);
		}
		else
		{
			this.m_useCharNew.OffPreview();
			this.m_selectCharNew.OffPreview();
		}
	}

	private void _ToggleOff_Left()
	{
		if (this.m_maxToggle.value)
		{
			this.m_maxToggle.value = false;
			this.OffMax();
			UIToggledObjects component = this.m_maxToggle.GetComponent<UIToggledObjects>();
			if (component)
			{
				component.SetToggle(false);
			}
		}
	}

	private void _ToggleOff_Right()
	{
		if (this.m_previewToggle.value)
		{
			// The value is cleared before SetPreview is called, so SetPreview takes its off branch
			// and does not call back into this method.
			this.m_previewToggle.value = false;
			this.SetPreview();
			UIToggledObjects component = this.m_previewToggle.GetComponent<UIToggledObjects>();
			if (component)
			{
				component.SetToggle(false);
			}
		}
	}

	public void Init_Toggle()
	{
		this._ToggleOff_Left();
		this._ToggleOff_Right();
	}
}
