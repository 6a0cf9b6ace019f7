/*
 * Sells shop products through Unity IAP, acting as the store listener. On shopInit it registers
 * every configured chip and ticket product id, offer variants of golden chip packs and three spin
 * packs as consumables, then starts Unity IAP. OnInitialized or OnInitializeFailed later completes
 * or fails shopInit. A purchase stores the product in PendingPurchase and starts the store flow,
 * and ProcessPurchase or OnPurchaseFailed reports the outcome. The chip and ticket lists receive
 * store-localized prices in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class UnityInAppAPIProxy : IAPIProxy, IStoreListener
{
	/// <summary>
	/// Listeners get both the shop product and Unity IAP's event for the purchase.
	/// </summary>
	public delegate void TransactionCompletedDelegate(ShopProduct shopProduct, PurchaseEventArgs e);

	IStoreController controller;
	IExtensionProvider extensions;

	List<string> _interestedActions = new List<string>() {"shopInit", "shopPurchaseProduct"};

	/// <summary>
	/// Every store product keyed by its id, filled in OnInitialized.
	/// </summary>
	public Dictionary<string, Product> _iapProducts;

	private List<ShopProduct> _chipShopProductList;
	private List<ShopProduct> _ticketShopProductList;

	private int _instanceId;
	public List<string> interestedActions {get{return _interestedActions;}}
	public int instanceId { get { return _instanceId;} set { _instanceId = value; } }

	public static TransactionCompletedDelegate OnTransactionCompleted;

	bool _initializingSucceeded;

#pragma warning disable 0414
	WWWForm productCallback;
#pragma warning restore 0414
	
	ShopProduct _pendingPurchase;

	public void ReportAction(string actionName, BuildPlatform platform, params  object[] args)
	{
		switch(actionName)
		{
			case "shopInit" :
				// shopInit expects the chip list then the ticket list as its first two arguments.
				Initialize(args[0] as List<ShopProduct>, args[1] as List<ShopProduct>);
			break;

			case "shopPurchaseProduct" :
				PurchaseProduct(args[0] as ShopProduct);
			break;

		}
	}

	public void Start()
	{
        Debug.Log("********************************"); 
    }

	public void Initialize( List<ShopProduct> chipShopProductList, List<ShopProduct> ticketShopProductList )
	{
		PrivilioDebug.Log("UnityInAppAPIProxy Initialize ");

		_chipShopProductList = chipShopProductList;
		_ticketShopProductList = ticketShopProductList;

		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());		

		List<ShopProductConfig> configList = new List<ShopProductConfig>();
		configList.AddRange(ShopManager.Instance.GetProductConfigList(ShopProductCurrencyType.CHIPS));
		configList.AddRange(ShopManager.Instance.GetProductConfigList(ShopProductCurrencyType.TICKET));

		for (int i=0;i<configList.Count;i++)
		{
			builder.AddProduct (configList[i].id, ProductType.Consumable);
			
			// A golden chip pack also registers an offer variant; for example, golden_chipspack_1
			// becomes golden_offerpack_1.
			if (configList[i].productType == ShopProductType.GOLDEN_CHIP_PACK )
			{
				builder.AddProduct (configList[i].id.Replace ("chipspack", "offerpack"), ProductType.Consumable);
			}		
		}

		builder.AddProduct (ShopProductId.SPINPACK_01, ProductType.Consumable);
		builder.AddProduct (ShopProductId.SPINPACK_05, ProductType.Consumable);
		builder.AddProduct (ShopProductId.SPINPACK_08, ProductType.Consumable);

		// Asynchronous: Unity IAP answers through OnInitialized or OnInitializeFailed on this
		// object.
		UnityPurchasing.Initialize (this, builder);
	}

	public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
	{
		_initializingSucceeded = true;

		// Overall Purchasing system, configured with products for this application.
		this.controller = controller;
		// Store specific subsystem, for accessing device-specific store features.
		this.extensions = extensions;

		_iapProducts = new Dictionary<string, Product> ();

		Dictionary<string, ProductPriceInfo> priceInfoDictionary = new Dictionary<string, ProductPriceInfo> (); // store price and currency code

		// Dictionary.Add throws if two products share an id.
		foreach (Product p in this.controller.products.all)
		{
			this._iapProducts.Add (p.definition.id, p);
			priceInfoDictionary.Add(p.definition.id, GetProductPriceInfo(p));
			UpdateShopProduct(p);
		}

		Singleton<APIManager>.Instance.CompleteAPIAction("shopInit", this, string.Empty, _chipShopProductList, _ticketShopProductList, priceInfoDictionary);
	}

	private ProductPriceInfo GetProductPriceInfo(Product product)
	{
		ProductPriceInfo ret = new ProductPriceInfo();
		// localizedPrice is a decimal; it is narrowed to float here and in UpdateShopProduct.
		ret.price = (float)product.metadata.localizedPrice;
		ret.priceString = product.metadata.localizedPriceString;
		ret.priceCurrencyCode = product.metadata.isoCurrencyCode;
		return ret;
	}

	private void UpdateShopProduct(Product product)
	{
		ShopProduct shopProduct = null;

		// Ids containing chip are matched in the chip list first, so an id with both words never
		// reaches the ticket list; ids with neither are left alone.
		if (product.definition.id.Contains("chip"))
		{
			shopProduct = GetFromList(product.definition.id, _chipShopProductList);
		}
		else
		if (product.definition.id.Contains("ticket"))
		{
			shopProduct = GetFromList(product.definition.id, _ticketShopProductList);
		}
		

		if (shopProduct != null)
		{
			shopProduct.price = (float)product.metadata.localizedPrice;
			shopProduct.priceString = product.metadata.localizedPriceString;
			shopProduct.priceCurrencyCode = product.metadata.isoCurrencyCode;
		}
	}


	/// <summary>
	/// Linear search by exact id; null when nothing matches.
	/// </summary>
	private ShopProduct GetFromList(string id, List<ShopProduct> shopProductList)
	{
		for (int i=0;i<shopProductList.Count;i++)
		{
			if (shopProductList[i].id == id)
			{
				return shopProductList[i];
			}
		}

		return null;
	}

    public void OnInitializeFailed (InitializationFailureReason error)
	{
		_initializingSucceeded = false;
		PrivilioDebug.Log ("IAPManager Initialize Failed " + error.ToString());

		Singleton<APIManager>.Instance.FailAPIAction("shopInit", this, error.ToString());
	}

	public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e)
	{
		PrivilioDebug.Log ("PurchaseProcessingResult success " + this + ", instanceId:" + instanceId);

		ShopProduct shopProduct = PendingPurchase;
		string purchasedId = e.purchasedProduct.definition.id;

		// A product other than the one pending is logged and finished without completing the
		// action, and PendingPurchase stays set.
		if (shopProduct != null && shopProduct.id != purchasedId)
		{
			Debug.LogError ("ProcessPurchase product mismatch: pending " + shopProduct.id + ", purchased " + purchasedId);
			// Returning Complete tells Unity IAP the purchase is consumed, so it is not delivered
			// again.
			return PurchaseProcessingResult.Complete;
		}

		if (shopProduct != null)
		{
			Singleton<APIManager>.Instance.CompleteAPIAction("shopPurchaseProduct", this, string.Empty, shopProduct);

			if (OnTransactionCompleted != null)
			{
				OnTransactionCompleted (shopProduct, e);
			}
		}
		else
		{
			// Reached when no purchase was started through PurchaseProduct; the purchase is still
			// marked Complete.
			Debug.LogError ("ProcessPurchase shopProduct = null:  " + e.purchasedProduct.definition.id);
		}

		PendingPurchase = null;

		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed (Product i, PurchaseFailureReason p)
	{
		PendingPurchase = null;

		if (p == PurchaseFailureReason.UserCancelled) 
		{
			Singleton<APIManager>.Instance.FailAPIAction("shopPurchaseProduct", this, string.Empty, PurchaseFailedReason.USER_CANCELED);
			return;
		}

		// Every other reason, not just lost connectivity, is reported as NO_INTERNET with the
		// reason name as the message.
		Singleton<APIManager>.Instance.FailAPIAction("shopPurchaseProduct", this, p.ToString(), PurchaseFailedReason.NO_INTERNET);
	}

	private void PurchaseProduct(ShopProduct shopProduct)
	{
		PrivilioDebug.Log("PurchaseProduct " + shopProduct.id);

		PendingPurchase = shopProduct;
		// controller is set only in OnInitialized, so this needs a successful shopInit first.
		controller.InitiatePurchase (shopProduct.id);
	}


	ShopProduct PendingPurchase
	{
		get
		{
			return _pendingPurchase;
		}
		set
		{
			_pendingPurchase = value;
		}
	}
}
