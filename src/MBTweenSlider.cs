using UnityEngine;

/// <summary>
/// Tweens the value of the slider on this object from 'from' to 'to'.
/// </summary>
public class MBTweenSlider : UITweener
{
	public float from = 0f;
	public float to = 1f;

	UISlider mSlider;

	public UISlider cachedSlider
	{
		get
		{
			if (mSlider == null)
				mSlider = GetComponent<UISlider>();
			return mSlider;
		}
	}

	public float value
	{
		get { return (cachedSlider != null) ? cachedSlider.value : 0f; }
		set
		{
			if (cachedSlider != null)
				cachedSlider.value = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}
}
