// Stand-in for OnePF OpenIAB (in-app billing): billing is there but nobody pays. purchaseProduct ends in
// purchaseFailedEvent and the inventory is empty, unless a test itself records a purchase with RecordPurchaseForTest.
// As the native plugin does, every answer arrives on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace OnePF
{
	public enum OptionsVerifyMode { VERIFY_EVERYTHING, VERIFY_SKIP, VERIFY_ONLY_KNOWN }

	public class Options
	{
		public bool checkInventory;
		public string[] prefferedStoreNames = new string[0];
		public OptionsVerifyMode verifyMode;
		public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
	}

	public class Purchase
	{
		public string Sku { get; internal set; }
		public string AppstoreName { get; internal set; }
		public string Receipt { get; internal set; }
	}

	public class Inventory
	{
		readonly List<Purchase> purchases;
		internal Inventory(IEnumerable<Purchase> purchases) { this.purchases = purchases.ToList(); }
		public List<Purchase> GetAllPurchases() { return purchases.ToList(); }
	}

	public static class OpenIAB_Android { public const string STORE_GOOGLE = "com.google.play"; }
	public static class OpenIAB_iOS { public const string STORE = "appstore"; }
	public static class OpenIAB_WP8 { public const string STORE = "wp8"; }

	public static class OpenIABEventManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<Inventory> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<Purchase> purchaseSucceededEvent;
		public static event Action<int, string> purchaseFailedEvent;
		public static event Action<Purchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		internal static void BillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
		internal static void InventoryLoaded(Inventory i) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(i); }
		internal static void PurchaseSucceeded(Purchase p) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }
		internal static void PurchaseFailed(int code, string message) { if (purchaseFailedEvent != null) purchaseFailedEvent(code, message); }
		internal static void ConsumeSucceeded(Purchase p) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }
		internal static void ConsumeFailed(string message) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(message); }
	}

	public static class OpenIAB
	{
		const string Store = OpenIAB_Android.STORE_GOOGLE;
		static readonly Dictionary<string, string> skus = new Dictionary<string, string>();
		static readonly List<Purchase> owned = new List<Purchase>();
		static readonly HashSet<string> paid = new HashSet<string>();

		/// <summary>For a test only: the next purchase of this product is paid.</summary>
		public static void RecordPurchaseForTest(string sku) { paid.Add(sku); }

		public static void mapSku(string sku, string storeName, string storeSku) { if (storeName == Store) skus[sku] = storeSku; }
		/// <summary>
		/// The options are ignored here, so no store key or verify mode is checked, and billing is
		/// always reported as supported on the next frame.
		/// </summary>
		public static void init(Options options) { UnityEngine.Engine.later.Add(OpenIABEventManager.BillingSupported); }
		public static void queryInventory() { UnityEngine.Engine.later.Add(() => OpenIABEventManager.InventoryLoaded(new Inventory(owned))); }
		/// <summary>
		/// The developer payload is dropped here and never reaches the purchase or its receipt.
		/// </summary>
		public static void purchaseProduct(string sku, string developerPayload) { UnityEngine.Engine.later.Add(() => Purchase(sku)); }
		public static void consumeProduct(Purchase purchase) { UnityEngine.Engine.later.Add(() => Consume(purchase)); }

		static void Purchase(string sku)
		{
			if (!paid.Remove(sku)) { OpenIABEventManager.PurchaseFailed(6, "Unpaid: the billing stand-in takes no payment"); return; }
			string storeSku;
			var purchase = new Purchase { Sku = sku, AppstoreName = Store, Receipt = "test:" + (skus.TryGetValue(sku, out storeSku) ? storeSku : sku) };
			owned.Add(purchase);
			OpenIABEventManager.PurchaseSucceeded(purchase);
		}

		static void Consume(Purchase purchase)
		{
			if (owned.Remove(purchase)) OpenIABEventManager.ConsumeSucceeded(purchase);
			else OpenIABEventManager.ConsumeFailed("Not owned: " + purchase.Sku);
		}
	}
}
