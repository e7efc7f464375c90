/// <summary>
/// 課金エラーのユーティリティ
/// </summary>
public static class IAPErrorTypeUtil
{
	/// <summary>
	/// Null when there is no error (the request started); otherwise the Error locale text for it.
	/// </summary>
	public static string toMessage(IAPManager.ePurchaseError error)
	{
		switch(error)
		{
			case IAPManager.ePurchaseError.None:
				return null;

			default:
				return SingletonGameObject<DataManager>.instance.locale.error.getTextOrEmpty("iap_purchase_failed");
		}
	}
}
