using System;

/// <summary>
/// IAPDelegate made of callbacks, for callers that buy from a coroutine.
/// </summary>
public class IAPCallback : IAPDelegate
{
	public Action<IAPReceipt> onInAppSuccess;
	public Action onInAppFail;
	public Action onInAppCancel;

	public void OnInAppSuccess(IAPReceipt receipt)
	{
		if (onInAppSuccess != null)
			onInAppSuccess(receipt);
	}

	public void OnInAppFail()
	{
		if (onInAppFail != null)
			onInAppFail();
	}

	public void OnInAppCancel()
	{
		if (onInAppCancel != null)
			onInAppCancel();
	}
}
