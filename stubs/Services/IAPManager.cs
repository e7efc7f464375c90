// Stand-in for the maker's IAPManager, the layer over the app store: initializes at once and answers unpaid.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;

public static class IAPManager
{
	public enum ePurchaseError
	{
		None,
		PurchaseFailed,
	}

	public class ProductInfo
	{
		public string _ProductNameInApp;

		public ProductInfo(ProductType productType, string productNameInApp, string productIdGooglePlay, string productIdAppStore)
		{
			_ProductNameInApp = productNameInApp;
		}
	}

	public class LocalizedProductInfo
	{
		public string _PriceString;
		public string _Description;
	}

	private static Dictionary<string, LocalizedProductInfo> _products = new Dictionary<string, LocalizedProductInfo>();
	// Only a test's own call records a receipt; nothing else does.
	private static HashSet<string> _receipts = new HashSet<string>();

	public static bool IsInitialized { get; private set; }

	public static void Initialize(ProductInfo[] products)
	{
		foreach(var product in products) {
			_products[product._ProductNameInApp] = new LocalizedProductInfo { _PriceString = "-", _Description = product._ProductNameInApp };
		}
		IsInitialized = true;
	}

	public static LocalizedProductInfo GetLocalizedProductInfo(string productNameInApp)
	{
		LocalizedProductInfo info;
		_products.TryGetValue(productNameInApp, out info);
		return info;
	}

	public static bool HasReceipt(string productNameInApp)
	{
		return _receipts.Contains(productNameInApp);
	}

	// The purchase starts and fails: nothing is paid here.
	public static ePurchaseError PurchaseProduct(string productNameInApp, Action<string> onSuccess, Action<ePurchaseError> onFailure)
	{
		onFailure(ePurchaseError.PurchaseFailed);
		return ePurchaseError.None;
	}

	// The restore succeeds with nothing restored.
	public static ePurchaseError Restore(Action<bool> onRestored)
	{
		onRestored(true);
		return ePurchaseError.None;
	}

	public static void recordReceiptForTest(string productNameInApp)
	{
		_receipts.Add(productNameInApp);
	}

	public static void clearReceiptsForTest()
	{
		_receipts.Clear();
	}
}
