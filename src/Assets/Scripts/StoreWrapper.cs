/*
 * Wraps OpenIAB in-app billing for the game. Static tables describe each sellable product per
 * store; the first Start turns them into id lists, registers SKU mappings and calls OpenIAB.init,
 * while handlers wired in OnEnable react to billing support, inventory and purchase events. A
 * purchase begins in PurchaseItem, which sets state flags, stores a completion callback and opens
 * a transaction record. A success event leads to CommitPurchase, which grants crystals or
 * characters in UserData and saves, and ClosePurchase then settles the flags, fires the callback
 * and closes the record. ClosePurchase reads the static instance, so a StoreWrapper must have run
 * Start first.
 */
using System;
using System.Collections.Generic;
using OnePF;
using UnityEngine;

public class StoreWrapper : MonoBehaviour
{
	/// <summary>
	/// Set to the most recent StoreWrapper whose Start ran; ClosePurchase and GetProductID read
	/// instance state through it.
	/// </summary>
	public static StoreWrapper instance = null;

	/// <summary>
	/// Static, so it outlives any one instance: only the first Start to run builds the id lists and
	/// calls InitOpenIAB, and later instances just mark themselves initialized.
	/// </summary>
	private static bool isInstantiated = false;

	/// <summary>
	/// Still false while the first Start calls InitOpenIAB, which is what lets the SKU mapping run;
	/// GetProductID returns nothing until it is true.
	/// </summary>
	public bool isInitialized;

	/// <summary>
	/// Set by the billing supported and not supported handlers; PurchaseItem only contacts OpenIAB
	/// while it is true.
	/// </summary>
	public static bool isBillingEnabled;

	/// <summary>
	/// With the two flags below: PurchaseItem sets them to true, false, false; ClosePurchase to
	/// false, true and the outcome; ResetPurchase clears all three.
	/// </summary>
	public bool isPurchasing;

	public bool isPurchaseComplete;

	public bool isPurchaseSuccess;

	/// <summary>
	/// Cleared by ResetPurchase and handed to FailPurchase when a purchase fails.
	/// </summary>
	public string lastPurchaseProductId = string.Empty;

	/// <summary>
	/// These constants match the productSKU values in the catalogs below.
	/// </summary>
	public const string SKU_CRYSTAL_10 = "crystal10";

	public const string SKU_CRYSTAL_50 = "crystal50";

	public const string SKU_CRYSTAL_100 = "crystal100";

	public const string SKU_CRYSTAL_200 = "crystal200";

	public const string SKU_CRYSTAL_500 = "crystal500";

	public const string SKU_CHARA_3 = "chara3";

	public const string SKU_CHARA_6 = "chara6";

	public const string SKU_CHARA_94 = "chara94";

	public const string SKU_TITAN_3 = "titan3";

	public const string SKU_TITAN_6 = "titan6";

	public const string SKU_TITAN_9 = "titan9";

	public const string SKU_TITAN_PACK = "titanpack";

	/// <summary>
	/// Callback given to PurchaseItem; ClosePurchase invokes it with the outcome and then drops it,
	/// so it fires at most once.
	/// </summary>
	private Action<bool> onPurchaseCompleteFunction;

	/// <summary>
	/// Indexed by ProductExchange.priceUnit in the same order as the PriceType enum: 0 gives cent,
	/// 3 gives kred.
	/// </summary>
	public static List<string> PriceTypeString = new List<string>(new [] { "cent", "crystal", "gold", "kred" });

	/// <summary>
	/// Same order as the ProductID enum, so an enum value's int picks its SKU in GetProductID; the
	/// WP catalog keeps this order too, which GetFormattedPrice(int) relies on.
	/// </summary>
	public static string[] ProductSKUString = new [] { "crystal10", "crystal50", "crystal100", "crystal200", "crystal500", "chara3", "chara6", "titan3", "titan6", "titan9", "titanpack", "chara94" };

	/// <summary>
	/// Filled in Start with every productId of WPProductExchange, and the list below with only the
	/// consumable ones; the GP, iOS and Kong list pairs are built the same way.
	/// </summary>
	public static List<string> WPProductIDString = new List<string>();

	public static List<string> WPConsumableProductIDString = new List<string>();

	/// <summary>
	/// Catalog mapped to the OpenIAB_WP8 store. productSKU is the name code buys by, productId the
	/// id this store uses, price is in cents under priceUnit 0. Type 0 adds crystal crystals, type
	/// 1 unlocks charaId and type 2 unlocks every id in charaPack; only the crystal packs are
	/// consumable.
	/// </summary>
	public static List<StoreWrapper.ProductExchange> WPProductExchange = new List<StoreWrapper.ProductExchange>(new [] { new StoreWrapper.ProductExchange
	{
		productSKU = "crystal10",
		productId = "PrivaDor.EpicWarVI.crystal10",
		type = 0,
		price = 99,
		priceUnit = 0,
		priceFormatted = "$0.99*",
		consumable = true,
		crystal = 10
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "crystal50",
		productId = "PrivaDor.EpicWarVI.crystal50",
		type = 0,
		price = 499,
		priceUnit = 0,
		priceFormatted = "$4.99*",
		consumable = true,
		crystal = 60
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "crystal100",
		productId = "PrivaDor.EpicWarVI.crystal100",
		type = 0,
		price = 999,
		priceUnit = 0,
		priceFormatted = "$9.99*",
		consumable = true,
		crystal = 130
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "crystal200",
		productId = "PrivaDor.EpicWarVI.crystal200",
		type = 0,
		price = 1999,
		priceUnit = 0,
		priceFormatted = "$19.99*",
		consumable = true,
		crystal = 280
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "crystal500",
		productId = "PrivaDor.EpicWarVI.crystal500",
		type = 0,
		price = 4999,
		priceUnit = 0,
		priceFormatted = "$49.99*",
		consumable = true,
		crystal = 750
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "chara3",
		productId = "PrivaDor.EpicWarVI.chara3",
		type = 1,
		price = 299,
		priceUnit = 0,
		priceFormatted = "$2.99*",
		consumable = false,
		charaId = 3
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "chara6",
		productId = "PrivaDor.EpicWarVI.chara6",
		type = 1,
		price = 299,
		priceUnit = 0,
		priceFormatted = "$2.99*",
		consumable = false,
		charaId = 6
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "titan3",
		productId = "PrivaDor.EpicWarVI.titan3",
		type = 1,
		price = 199,
		priceUnit = 0,
		priceFormatted = "$1.99*",
		consumable = false,
		charaId = 9
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "titan6",
		productId = "PrivaDor.EpicWarVI.titan6",
		type = 1,
		price = 199,
		priceUnit = 0,
		priceFormatted = "$1.99*",
		consumable = false,
		charaId = 12
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "titan9",
		productId = "PrivaDor.EpicWarVI.titan9",
		type = 1,
		price = 299,
		priceUnit = 0,
		priceFormatted = "$2.99*",
		consumable = false,
		charaId = 15
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "titanpack",
		productId = "PrivaDor.EpicWarVI.titanpack",
		type = 2,
		price = 999,
		priceUnit = 0,
		priceFormatted = "$9.99*",
		consumable = false,
		charaPack = new [] { 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 }
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "chara94",
		productId = "PrivaDor.EpicWarVI.chara94",
		type = 1,
		price = 499,
		priceUnit = 0,
		priceFormatted = "$4.99*",
		consumable = false,
		charaId = 94
	} });

	public static List<string> GPProductIDString = new List<string>();

	public static List<string> GPConsumableProductIDString = new List<string>();

	/// <summary>
	/// Google Play catalog, where productId equals productSKU. CommitPurchase,
	/// GetFormattedPrice(string) and the consume checks after a purchase all read this table or its
	/// lists, whichever store reported the purchase.
	/// </summary>
	public static List<StoreWrapper.ProductExchange> GPProductExchange = new List<StoreWrapper.ProductExchange>(new [] { new StoreWrapper.ProductExchange
	{
		productSKU = "crystal10",
		productId = "crystal10",
		type = 0,
		price = 99,
		priceUnit = 0,
		priceFormatted = "$0.99*",
		consumable = true,
		crystal = 10
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "crystal50",
		productId = "crystal50",
		type = 0,
		price = 499,
		priceUnit = 0,
		priceFormatted = "$4.99*",
		consumable = true,
		crystal = 60
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "crystal100",
		productId = "crystal100",
		type = 0,
		price = 999,
		priceUnit = 0,
		priceFormatted = "$9.99*",
		consumable = true,
		crystal = 130
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "crystal200",
		productId = "crystal200",
		type = 0,
		price = 1999,
		priceUnit = 0,
		priceFormatted = "$19.99*",
		consumable = true,
		crystal = 280
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "crystal500",
		productId = "crystal500",
		type = 0,
		price = 4999,
		priceUnit = 0,
		priceFormatted = "$49.99*",
		consumable = true,
		crystal = 750
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "chara3",
		productId = "chara3",
		type = 1,
		price = 299,
		priceUnit = 0,
		priceFormatted = "$2.99*",
		consumable = false,
		charaId = 3
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "chara6",
		productId = "chara6",
		type = 1,
		price = 299,
		priceUnit = 0,
		priceFormatted = "$2.99*",
		consumable = false,
		charaId = 6
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "titan3",
		productId = "titan3",
		type = 1,
		price = 199,
		priceUnit = 0,
		priceFormatted = "$1.99*",
		consumable = false,
		charaId = 9
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "titan6",
		productId = "titan6",
		type = 1,
		price = 199,
		priceUnit = 0,
		priceFormatted = "$1.99*",
		consumable = false,
		charaId = 12
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "titan9",
		productId = "titan9",
		type = 1,
		price = 299,
		priceUnit = 0,
		priceFormatted = "$2.99*",
		consumable = false,
		charaId = 15
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "titanpack",
		productId = "titanpack",
		type = 2,
		price = 999,
		priceUnit = 0,
		priceFormatted = "$9.99*",
		consumable = false,
		charaPack = new [] { 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 }
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "chara94",
		productId = "chara94",
		type = 1,
		price = 499,
		priceUnit = 0,
		priceFormatted = "$4.99*",
		consumable = false,
		charaId = 94
	} });

	public static List<string> iOSProductIDString = new List<string>();

	public static List<string> iOSConsumableProductIDString = new List<string>();

	/// <summary>
	/// Same entries as the Google Play catalog; InitOpenIAB maps these ids to OpenIAB_iOS.STORE.
	/// </summary>
	public static List<StoreWrapper.ProductExchange> iOSProductExchange = new List<StoreWrapper.ProductExchange>(new [] { new StoreWrapper.ProductExchange
	{
		productSKU = "crystal10",
		productId = "crystal10",
		type = 0,
		price = 99,
		priceUnit = 0,
		priceFormatted = "$0.99*",
		consumable = true,
		crystal = 10
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "crystal50",
		productId = "crystal50",
		type = 0,
		price = 499,
		priceUnit = 0,
		priceFormatted = "$4.99*",
		consumable = true,
		crystal = 60
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "crystal100",
		productId = "crystal100",
		type = 0,
		price = 999,
		priceUnit = 0,
		priceFormatted = "$9.99*",
		consumable = true,
		crystal = 130
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "crystal200",
		productId = "crystal200",
		type = 0,
		price = 1999,
		priceUnit = 0,
		priceFormatted = "$19.99*",
		consumable = true,
		crystal = 280
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "crystal500",
		productId = "crystal500",
		type = 0,
		price = 4999,
		priceUnit = 0,
		priceFormatted = "$49.99*",
		consumable = true,
		crystal = 750
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "chara3",
		productId = "chara3",
		type = 1,
		price = 299,
		priceUnit = 0,
		priceFormatted = "$2.99*",
		consumable = false,
		charaId = 3
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "chara6",
		productId = "chara6",
		type = 1,
		price = 299,
		priceUnit = 0,
		priceFormatted = "$2.99*",
		consumable = false,
		charaId = 6
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "titan3",
		productId = "titan3",
		type = 1,
		price = 199,
		priceUnit = 0,
		priceFormatted = "$1.99*",
		consumable = false,
		charaId = 9
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "titan6",
		productId = "titan6",
		type = 1,
		price = 199,
		priceUnit = 0,
		priceFormatted = "$1.99*",
		consumable = false,
		charaId = 12
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "titan9",
		productId = "titan9",
		type = 1,
		price = 299,
		priceUnit = 0,
		priceFormatted = "$2.99*",
		consumable = false,
		charaId = 15
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "titanpack",
		productId = "titanpack",
		type = 2,
		price = 999,
		priceUnit = 0,
		priceFormatted = "$9.99*",
		consumable = false,
		charaPack = new [] { 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 }
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "chara94",
		productId = "chara94",
		type = 1,
		price = 499,
		priceUnit = 0,
		priceFormatted = "$4.99*",
		consumable = false,
		charaId = 94
	} });

	public static List<string> KongProductIDString = new List<string>();

	public static List<string> KongConsumableProductIDString = new List<string>();

	/// <summary>
	/// Catalog whose price holds the number shown in priceFormatted; Start turns it into id lists,
	/// but InitOpenIAB does not map it to any store.
	/// </summary>
	public static List<StoreWrapper.ProductExchange> KongProductExchange = new List<StoreWrapper.ProductExchange>(new [] { new StoreWrapper.ProductExchange
	{
		productSKU = "crystal10",
		productId = "crystal10",
		type = 0,
		price = 10,
		priceUnit = 3,
		priceFormatted = "10 KRED",
		consumable = true,
		crystal = 10
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "crystal50",
		productId = "crystal50",
		type = 0,
		price = 50,
		priceUnit = 3,
		priceFormatted = "50 KRED",
		consumable = true,
		crystal = 60
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "crystal100",
		productId = "crystal100",
		type = 0,
		price = 100,
		priceUnit = 3,
		priceFormatted = "100 KRED",
		consumable = true,
		crystal = 130
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "crystal200",
		productId = "crystal200",
		type = 0,
		price = 200,
		priceUnit = 3,
		priceFormatted = "200 KRED",
		consumable = true,
		crystal = 280
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "crystal500",
		productId = "crystal500",
		type = 0,
		price = 500,
		priceUnit = 3,
		priceFormatted = "500 KRED",
		consumable = true,
		crystal = 750
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "chara3",
		productId = "chara3",
		type = 1,
		price = 30,
		priceUnit = 3,
		priceFormatted = "30 KRED",
		consumable = false,
		charaId = 3
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "chara6",
		productId = "chara6",
		type = 1,
		price = 40,
		priceUnit = 3,
		priceFormatted = "40 KRED",
		consumable = false,
		charaId = 6
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "titan3",
		productId = "titan3",
		type = 1,
		price = 20,
		priceUnit = 3,
		priceFormatted = "20 KRED",
		consumable = false,
		charaId = 9
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "titan6",
		productId = "titan6",
		type = 1,
		price = 40,
		priceUnit = 3,
		priceFormatted = "40 KRED",
		consumable = false,
		charaId = 12
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "titan9",
		productId = "titan9",
		type = 1,
		price = 60,
		priceUnit = 3,
		priceFormatted = "60 KRED",
		consumable = false,
		charaId = 15
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "titanpack",
		productId = "titanpack",
		type = 2,
		price = 100,
		priceUnit = 3,
		priceFormatted = "100 KRED",
		consumable = false,
		charaPack = new [] { 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 }
	}, new StoreWrapper.ProductExchange
	{
		productSKU = "chara94",
		productId = "chara94",
		type = 1,
		price = 50,
		priceUnit = 0,
		priceFormatted = "50 KRED",
		consumable = false,
		charaId = 94
	} });

	private const string GOOGLE_STORE_PUB_KEY = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

	/// <summary>
	/// Record of the purchase in progress; PurchaseItem and the inventory handler replace it, and
	/// ClosePurchase stamps its status and sets it to null.
	/// </summary>
	private static Dictionary<string, string> transaction;

	private void Start()
	{
		if (!isInstantiated)
		{
			Logger.Log("StoreWrapper: initializing Store Test Bed", null);
			// Lists are recreated rather than appended to, so each id appears once per catalog
			// entry.
			WPProductIDString = new List<string>();
			WPConsumableProductIDString = new List<string>();
			foreach (ProductExchange product in WPProductExchange)
			{
				WPProductIDString.Add(product.productId);
				if (product.consumable)
				{
					WPConsumableProductIDString.Add(product.productId);
				}
			}
			GPProductIDString = new List<string>();
			GPConsumableProductIDString = new List<string>();
			foreach (ProductExchange product in GPProductExchange)
			{
				GPProductIDString.Add(product.productId);
				if (product.consumable)
				{
					GPConsumableProductIDString.Add(product.productId);
				}
			}
			iOSProductIDString = new List<string>();
			iOSConsumableProductIDString = new List<string>();
			foreach (ProductExchange product in iOSProductExchange)
			{
				iOSProductIDString.Add(product.productId);
				if (product.consumable)
				{
					iOSConsumableProductIDString.Add(product.productId);
				}
			}
			KongProductIDString = new List<string>();
			KongConsumableProductIDString = new List<string>();
			foreach (ProductExchange product in KongProductExchange)
			{
				KongProductIDString.Add(product.productId);
				if (product.consumable)
				{
					KongConsumableProductIDString.Add(product.productId);
				}
			}
			// Runs while isInitialized is still false, so InitOpenIAB performs its SKU mapping.
			InitOpenIAB();
			isInitialized = true;
			isInstantiated = true;
		}
		else
		{
			isInitialized = true;
		}
		// Assigned on every Start, so the newest instance replaces any earlier one.
		instance = this;
	}

	private void Update()
	{
	}

	/// <summary>
	/// Subscribes the eight OpenIAB event handlers; OnDestroy removes the same eight.
	/// </summary>
	private void OnEnable()
	{
		OpenIABEventManager.billingSupportedEvent += OpenIABOnBillingSupported;
		OpenIABEventManager.billingNotSupportedEvent += OpenIABOnBillingNotSupported;
		OpenIABEventManager.queryInventorySucceededEvent += OpenIABOnQueryInventorySucceed;
		OpenIABEventManager.queryInventoryFailedEvent += OpenIABOnQueryInventoryFailed;
		OpenIABEventManager.purchaseSucceededEvent += OpenIABOnPurchaseSucceed;
		OpenIABEventManager.purchaseFailedEvent += OpenIABOnPurchaseFailed;
		OpenIABEventManager.consumePurchaseSucceededEvent += OpenIABOnConsumeSucceed;
		OpenIABEventManager.consumePurchaseFailedEvent += OpenIABOnConsumeFailed;
	}

	private void OnDestroy()
	{
		OpenIABEventManager.billingSupportedEvent -= OpenIABOnBillingSupported;
		OpenIABEventManager.billingNotSupportedEvent -= OpenIABOnBillingNotSupported;
		OpenIABEventManager.queryInventorySucceededEvent -= OpenIABOnQueryInventorySucceed;
		OpenIABEventManager.queryInventoryFailedEvent -= OpenIABOnQueryInventoryFailed;
		OpenIABEventManager.purchaseSucceededEvent -= OpenIABOnPurchaseSucceed;
		OpenIABEventManager.purchaseFailedEvent -= OpenIABOnPurchaseFailed;
		OpenIABEventManager.consumePurchaseSucceededEvent -= OpenIABOnConsumeSucceed;
		OpenIABEventManager.consumePurchaseFailedEvent -= OpenIABOnConsumeFailed;
	}

	/// <summary>
	/// mapSku ties each SKU to one store's own id so purchases can be made by SKU. The Google Play
	/// and iOS ids equal their SKUs, while the WP ids carry a prefix.
	/// </summary>
	private void InitOpenIAB()
	{
		if (!isInitialized)
		{
			foreach (ProductExchange product in WPProductExchange)
			{
				OpenIAB.mapSku(product.productSKU, OpenIAB_WP8.STORE, product.productId);
			}
			foreach (ProductExchange product in GPProductExchange)
			{
				OpenIAB.mapSku(product.productSKU, OpenIAB_Android.STORE_GOOGLE, product.productId);
			}
			foreach (ProductExchange product in iOSProductExchange)
			{
				OpenIAB.mapSku(product.productSKU, OpenIAB_iOS.STORE, product.productId);
			}
		}
		// Inventory is not checked at init, Google Play is the preferred store, and purchases are
		// verified with the key placed in storeKeys.
		Options options = new Options();
		options.checkInventory = false;
		options.prefferedStoreNames = new string[] { OpenIAB_Android.STORE_GOOGLE };
		options.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
		options.storeKeys.Add(OpenIAB_Android.STORE_GOOGLE, GOOGLE_STORE_PUB_KEY);
		OpenIAB.init(options);
		Logger.Log("OpenIAB initialized", null);
	}

	/// <summary>
	/// Starts buying productId, which OpenIAB treats as a SKU. It returns true only when billing is
	/// enabled and the request was sent; the outcome comes later through the purchase events, which
	/// end in ClosePurchase and the callback. With billing off, the state is reset and the callback
	/// is not stored, so it does not fire for this call. Either way a new transaction record
	/// replaces the old one.
	/// </summary>
	public bool PurchaseItem(string productId, Action<bool> onPurchaseComplete = null)
	{
		bool started;
		string storeId = "GooglePlayStore";
		if (isBillingEnabled)
		{
			Logger.Log("OpenIAB purchasing:" + productId, null);
			// The second argument is the developer payload, sent empty.
			OpenIAB.purchaseProduct(productId, string.Empty);
			isPurchasing = true;
			isPurchaseComplete = false;
			isPurchaseSuccess = false;
			onPurchaseCompleteFunction = onPurchaseComplete;
			started = true;
		}
		else
		{
			ResetPurchase();
			started = false;
		}
		// Price comes from the WP catalog by productId; the last match wins, and with no match
		// price stays 0 and priceUnit empty.
		int price = 0;
		string priceUnit = string.Empty;
		foreach (ProductExchange product in WPProductExchange)
		{
			if (product.productId == productId)
			{
				price = product.price;
				priceUnit = PriceTypeString[product.priceUnit];
			}
		}
		string nickname = UserData.nickname;
		// A missing nickname is recorded as an empty string.
		if (string.IsNullOrEmpty(nickname))
		{
			nickname = string.Empty;
		}
		transaction = new Dictionary<string, string>();
		// transactId joins the device id, the letter U and the current UTC time as file-time ticks
		// of 100 ns, so repeat purchases on one device get distinct ids.
		transaction.Add("transactId", SystemInfo.deviceUniqueIdentifier + "U" + DateTime.UtcNow.ToFileTime().ToString());
		transaction.Add("username", nickname);
		transaction.Add("nickname", nickname);
		transaction.Add("storeId", storeId);
		transaction.Add("status", "Open");
		transaction.Add("productId", productId);
		transaction.Add("receipt", string.Empty);
		transaction.Add("priceUnit", priceUnit);
		transaction.Add("price", price.ToString());
		return started;
	}

	/// <summary>
	/// Returns the flags, the product id and the callback to their idle values without touching the
	/// transaction record.
	/// </summary>
	public void ResetPurchase()
	{
		lastPurchaseProductId = string.Empty;
		isPurchasing = false;
		isPurchaseComplete = false;
		isPurchaseSuccess = false;
		onPurchaseCompleteFunction = null;
	}

	/// <summary>
	/// productId is not read; this just closes the purchase as failed.
	/// </summary>
	public static void FailPurchase(string productId)
	{
		ClosePurchase(false);
	}

	private static void ExchangeCrystal(int crystalCount)
	{
		UserData.crystalPoint += crystalCount;
	}

	/// <summary>
	/// Grants one character. Its level is raised to at least 1. A titan sets its slot in
	/// titanLocked, found by its position in CHARA_TITAN, while any other character gets
	/// characterLock 1. A hero additionally unlocks its first member unit and first skill.
	/// </summary>
	private static void ExchangeChara(int charaId)
	{
		// Values above 1 are kept, so a character that already has a higher level keeps it.
		if (UserData.characterLevel[charaId] <= 1)
		{
			UserData.characterLevel[charaId] = 1;
		}
		if (PresetData.IsTitan(charaId))
		{
			UserData.titanLocked[PresetDefault.CHARA_TITAN.IndexOf(charaId)] = 1;
		}
		else if (UserData.characterLock[charaId] <= 1)
		{
			UserData.characterLock[charaId] = 1;
		}
		if (PresetData.IsHero(charaId))
		{
			// with his first unit and first skill, as a hero bought with crystals (UnitHeroBuy)
			int skillId = PresetDefault.UNIT_SKILL[charaId][0];
			UserData.characterLock[PresetDefault.CHARA_HERO_MEMBER[PresetDefault.CHARA_HERO.IndexOf(charaId)][0]] = 1;
			UserData.characterSkillLock[skillId] = 1;
			UserData.characterSkillLevel[PresetDefault.SKILL_LEVEL_SEQUENCE[skillId]] = 1;
		}
	}

	/// <summary>
	/// Grants each id in turn, for the titan pack ids 7 through 16.
	/// </summary>
	private static void ExchangeCharaPackage(int[] charaPack)
	{
		foreach (int charaId in charaPack)
		{
			ExchangeChara(charaId);
		}
	}

	/// <summary>
	/// Grants the goods for a SKU by matching productSKU in the Google Play catalog; storeId and
	/// receipt are not read. With no match nothing is granted or saved, and ClosePurchase(true)
	/// still runs.
	/// </summary>
	public static void CommitPurchase(string productId, string storeId = "", string receipt = "")
	{
		foreach (ProductExchange product in GPProductExchange)
		{
			if (product.productSKU == productId)
			{
				// The type code picks the grant: for crystal50, type 0 adds 60 crystals; for
				// titan3, type 1 unlocks character 9.
				switch (product.type)
				{
				case 0:
					ExchangeCrystal(product.crystal);
					break;
				case 1:
					ExchangeChara(product.charaId);
					break;
				case 2:
					ExchangeCharaPackage(product.charaPack);
					break;
				}
				UserData.SaveUserData();
			}
		}
		// Also reached once per restored purchase from the inventory handler, so a callback
		// pending from PurchaseItem is fired by the first of them.
		ClosePurchase(true);
	}

	/// <summary>
	/// Marks the purchase finished with its outcome and invokes the stored callback, nulling it
	/// right after so it cannot fire twice. It sets the open record's status to Complete or
	/// Canceled before dropping it; with no open record it only logs.
	/// </summary>
	public static void ClosePurchase(bool isSuccess)
	{
		instance.isPurchasing = false;
		instance.isPurchaseComplete = true;
		instance.isPurchaseSuccess = isSuccess;
		if (instance.onPurchaseCompleteFunction != null)
		{
			instance.onPurchaseCompleteFunction(instance.isPurchaseSuccess);
		}
		instance.onPurchaseCompleteFunction = null;
		if (transaction != null)
		{
			transaction["status"] = isSuccess ? "Complete" : "Canceled";
			transaction = null;
		}
		else
		{
			Logger.Log("No open transaction", null);
		}
	}

	/// <summary>
	/// With billing confirmed, purchases are allowed and owned items are queried, so unfinished
	/// purchases reach OpenIABOnQueryInventorySucceed.
	/// </summary>
	private void OpenIABOnBillingSupported()
	{
		isBillingEnabled = true;
		OpenIAB.queryInventory();
		Logger.Log("OpenIABOnBillingSupported", null);
	}

	private void OpenIABOnBillingNotSupported(string result)
	{
		isBillingEnabled = false;
		Logger.Log("OpenIABOnBillingNotSupported", null);
	}

	/// <summary>
	/// Each purchase the store still reports gets its own fresh transaction record, is granted
	/// through CommitPurchase, and is consumed if its SKU is in the Google Play consumable list.
	/// </summary>
	private void OpenIABOnQueryInventorySucceed(Inventory result)
	{
		List<Purchase> purchases = result.GetAllPurchases();
		foreach (Purchase purchase in purchases)
		{
			// Replaces the record from PurchaseItem, so the ClosePurchase inside CommitPurchase
			// closes this one instead.
			transaction = new Dictionary<string, string>();
			transaction.Add("transactId", SystemInfo.deviceUniqueIdentifier + "U" + DateTime.UtcNow.ToFileTime().ToString());
			transaction.Add("username", UserData.nickname);
			transaction.Add("nickname", UserData.nickname);
			transaction.Add("storeId", purchase.AppstoreName);
			transaction.Add("status", "Open");
			transaction.Add("productId", purchase.Sku);
			transaction.Add("receipt", string.Empty);
			transaction.Add("priceUnit", "$");
			transaction.Add("price", "0");
			CommitPurchase(purchase.Sku, purchase.AppstoreName, purchase.Receipt);
			if (GPConsumableProductIDString.Contains(purchase.Sku))
			{
				OpenIAB.consumeProduct(purchase);
			}
		}
		Logger.Log("OpenIABOnQueryInventorySucceed", null);
	}

	private void OpenIABOnQueryInventoryFailed(string result)
	{
		Logger.Log("OpenIABOnQueryInventoryFailed", null);
	}

	/// <summary>
	/// Grants the item, then consumes it only if its SKU is in the Google Play consumable list, so
	/// crystal packs can be bought again while characters stay owned.
	/// </summary>
	private void OpenIABOnPurchaseSucceed(Purchase result)
	{
		CommitPurchase(result.Sku, result.AppstoreName, result.Receipt);
		if (GPConsumableProductIDString.Contains(result.Sku))
		{
			OpenIAB.consumeProduct(result);
		}
	}

	/// <summary>
	/// code and message are not read; the pending purchase is closed as failed.
	/// </summary>
	private void OpenIABOnPurchaseFailed(int code, string message)
	{
		FailPurchase(lastPurchaseProductId);
	}

	/// <summary>
	/// Consume results need no further handling, since goods were granted before consuming.
	/// </summary>
	private void OpenIABOnConsumeSucceed(Purchase result)
	{
	}

	private void OpenIABOnConsumeFailed(string result)
	{
	}

	/// <summary>
	/// Maps a ProductID value's int to its SKU, e.g. 5 gives chara3. Returns an empty string before
	/// any instance has started, or when id is past the end.
	/// </summary>
	public static string GetProductID(int id)
	{
		string sku = string.Empty;
		if (instance != null && instance.isInitialized && ProductSKUString.Length > id)
		{
			sku = ProductSKUString[id];
		}
		return sku;
	}

	/// <summary>
	/// Display price by Google Play productId; the last match wins, and an unknown id gives an
	/// empty string.
	/// </summary>
	public static string GetFormattedPrice(string id)
	{
		string formatted = string.Empty;
		foreach (ProductExchange product in GPProductExchange)
		{
			if (product.productId == id)
			{
				formatted = product.priceFormatted;
			}
		}
		return formatted;
	}

	/// <summary>
	/// Display price by position in the WP catalog, whose order matches ProductSKUString; n past
	/// the end gives an empty string.
	/// </summary>
	public static string GetFormattedPrice(int n)
	{
		string formatted = string.Empty;
		if (WPProductExchange.Count > n)
		{
			formatted = WPProductExchange[n].priceFormatted;
		}
		return formatted;
	}

	/// <summary>
	/// Order matches PriceTypeString, which priceUnit indexes.
	/// </summary>
	private enum PriceType
	{
		cent,
		crystal,
		gold,
		kred
	}

	/// <summary>
	/// An int cast of these values indexes ProductSKUString through GetProductID.
	/// </summary>
	public enum ProductID
	{
		crystal10,
		crystal50,
		crystal100,
		crystal200,
		crystal500,
		chara3,
		chara6,
		titan3,
		titan6,
		titan9,
		titanpack,
		chara94
	}

	/// <summary>
	/// Order matches the type codes CommitPurchase switches on: 0 crystal, 1 character, 2 package.
	/// </summary>
	private enum ProductType
	{
		crystal,
		character,
		package
	}
	/// <summary>
	/// One catalog entry; crystal, charaId and charaPack are read only for type 0, 1 and 2
	/// respectively.
	/// </summary>
	public class ProductExchange
	{
		public string productSKU
		{
			get; set;
		}
		public string productId
		{
			get; set;
		}
		public int type
		{
			get; set;
		}
		public int price
		{
			get; set;
		}
		public int priceUnit
		{
			get; set;
		}
		public string priceFormatted
		{
			get; set;
		}
		public bool consumable
		{
			get; set;
		}
		public int crystal
		{
			get; set;
		}
		public int charaId
		{
			get; set;
		}
		public int[] charaPack
		{
			get; set;
		}
	}
}
