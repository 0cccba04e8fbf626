using System;

/// <summary>
/// 인앱 결제 영수증. The store's order id, product id, signature and purchase data, which the
/// server validates.
/// </summary>
public class IAPReceipt
{
	public string orderId;
	public string pid;
	public string signature;
	public string data;

	public IAPReceipt(string orderId, string pid, string signature, string data)
	{
		this.orderId = orderId;
		this.pid = pid;
		this.signature = signature;
		this.data = data;
	}

	// 스토어에 보내는 구매 데이터 원문
	public string transactionData
	{
		get { return data; }
	}

	public int ToItemId()
	{
		return ToItemId(pid);
	}

	/// <summary>
	/// The item id is the last part of the product id (InApp.ItemToProductId); -1 when it is not a
	/// number.
	/// </summary>
	public static int ToItemId(string productId)
	{
		if (string.IsNullOrEmpty(productId))
			return -1;

		string strId = productId.Substring(productId.LastIndexOf('.') + 1);

		int nItemId;
		if (int.TryParse(strId, out nItemId) == false)
			return -1;

		return nItemId;
	}
}
