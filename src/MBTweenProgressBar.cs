using UnityEngine;

/// <summary>
/// Tweens the value of the progress bar on this object from 'from' to 'to'.
/// </summary>
public class MBTweenProgressBar : UITweener
{
	public float from = 0f;
	public float to = 1f;

	UIProgressBar mBar;

	public UIProgressBar cachedProgressBar
	{
		get
		{
			if (mBar == null)
				mBar = GetComponent<UIProgressBar>();
			return mBar;
		}
	}

	public float value
	{
		get { return (cachedProgressBar != null) ? cachedProgressBar.value : 0f; }
		set
		{
			if (cachedProgressBar != null)
				cachedProgressBar.value = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}
}
