/*
 * Jitters the transform in its local X/Y plane with a strength that fades as the remaining time
 * decays, optionally scaling it up by 1.2, then restores position and scale and calls an optional
 * callback. A call made during a shake only changes the shared amount and duration fields that the
 * running Shake loop reads each frame, so it extends that shake rather than starting another.
 */
using UnityEngine;
using System.Collections;

public class MBObjectShake : MonoBehaviour
{
	private Vector3 vOrg = Vector3.zero;
	private Vector3 vPositionAmount = Vector3.zero;
	private Vector3 vScaleOrg = Vector3.one;
	private bool isScalingRun;
	private float shakePercentage;
	private float startAmount;
	private float startDuration;
	private bool isRunning;
	
	private System.Action complet;	// 끝났을때 호출되는 함수.
	
	public float shakeAmount;
	public float shakeDuration;
	
	public bool isRunningShake
	{
		get
		{
			return isRunning;
		}
	}
	
	public void ShakeObject()
	{
		startAmount = shakeAmount;
		startDuration = shakeDuration;
		
		if (!isRunning)
			StartCoroutine(Shake());
	}
	
	public void ShakeObject(float amount, float duration, bool isScaling = true, System.Action onComplet = null)
	{
		shakeAmount += amount;
		startAmount = shakeAmount;
		
		shakeDuration += duration;
		startDuration = shakeDuration;
		
		complet = onComplet;
		
		if (!isRunning) 
			StartCoroutine(Shake(isScaling));

	}
	
	IEnumerator Shake(bool isScaling = true)
	{
		vOrg = transform.localPosition;
		vScaleOrg = transform.localScale;
		isScalingRun = isScaling;
		isRunning = true;
		
		while (shakeDuration > 0.05f)
		{
			vPositionAmount = Random.insideUnitSphere * shakeAmount;
			vPositionAmount.z = 0f; // Dont change the depth
			
			shakePercentage = shakeDuration / startDuration;
			shakeAmount = startAmount * shakePercentage;
			// Duration shrinks by the fraction deltaTime each frame, which is roughly exponential:
			// starting at 1, it falls below the 0.05 cutoff after about 3 seconds.
			shakeDuration = Mathf.Lerp(shakeDuration, 0f, Time.deltaTime);
			
			transform.localPosition = vOrg + vPositionAmount;
			
			if (isScaling)
				transform.localScale = vScaleOrg * 1.2f;
			
			yield return null;
		}
		transform.localPosition = vOrg;
		
		if (isScaling)
			transform.localScale = vScaleOrg;
		
		isRunning = false;
		
		if (complet != null)
			complet();
	}
	
	/// <summary>
	/// Disabling only the component leaves the coroutine running to its own end, so restoring here
	/// happens only when the whole object went inactive.
	/// </summary>
	void OnDisable()
	{
		// Deactivating the GameObject stops the coroutine; put the transform back and clear the flag.
		if (!isRunning || gameObject.activeInHierarchy)
			return;
		
		transform.localPosition = vOrg;
		if (isScalingRun)
			transform.localScale = vScaleOrg;
		
		isRunning = false;
	}
}
