/*
 * Sells shop products through Steam microtransactions, using a web backend to price and verify
 * them. On shopInit it stores the chip and ticket product lists, registers for Steam's
 * authorization callback and asks the backend for prices, which it writes into matching products
 * before completing the action. A purchase first checks connectivity, remembers the product in
 * PendingPurchase and asks the backend to start the order. Steam then reports authorization, after
 * which the order is sent for verification and the action completes. The failure, cancel and
 * verification paths hide the loader overlay and clear the pending purchase, and
 * _purchaseAuthorized decides whether Escape may still cancel.
 */
using System.Collections.Generic;
using UnityEngine;
using Steamworks;

/// <summary>
/// Serializable so JsonUtility can fill it from the backend's packages array; field names must
/// match the JSON keys.
/// </summary>
[System.Serializable]
public class SteamProduct
{
	public string priceString;
	public float price;
	public string productId;
	public string currencyCode;
}

public class SteamInAppAPIProxy : IAPIProxy
{
	public delegate void TransactionCompletedDelegate(ShopProduct shopProduct);
	/// <summary>
	/// Static, so handlers are shared by all instances and hear every verified purchase.
	/// </summary>
	public static TransactionCompletedDelegate OnTransactionCompleted;
	public static System.Action<string> OnDebugUpdate;

	List<string> _interestedActions = new List<string>() {"shopPurchaseProduct", "shopInit"};
	
	private string _steamId;

	protected Callback<MicroTxnAuthorizationResponse_t> m_MicroTxnAuthorizationResponse;

	private bool _initializingSucceeded;

	private List<ShopProduct> _chipShopProductList;
	private List<ShopProduct> _ticketShopProductList;

	/// <summary>
	/// True between Steam's authorization and the end of verification; while set, Escape no longer
	/// cancels the pending purchase.
	/// </summary>
	private bool _purchaseAuthorized;
	private int _instanceId;
	public List<string> interestedActions {get{return _interestedActions;}}
	public int instanceId { get { return _instanceId;} set { _instanceId = value; } }

	ShopProduct _pendingPurchase;

	private void ShowDebugLog(string message)
	{
	}

	public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
	{
		switch(actionName)
		{
			case "shopInit" :
				Initialize(args[0] as List<ShopProduct>, args[1] as List<ShopProduct>);
			break;

			case "shopPurchaseProduct" :
				RequestPurchaseProduct(args[0] as ShopProduct);
			break;
		}
	}

	private string ProductListURL
	{
		get
		{
			if (GameManager.Instance.releaseBuild)
			{
				return "https://verify.shop-backend.example/steam";
			}
			else
			{
				return "https://verify.shop-backend.example/steam";
			}
		}
	}

	private string PurchaseURL
	{
		get
		{
			if (GameManager.Instance.releaseBuild)
			{
				return "https://verify.shop-backend.example/steam/init";
			}
			else
			{
				return "https://verify.shop-backend.example/steam/init";

			}
		}
	}

	private string VerifyURL
	{
		get
		{
			if (GameManager.Instance.releaseBuild)
			{
				return "https://verify.shop-backend.example/steam/verify";

			}
			else
			{
				return "https://verify.shop-backend.example/steam/verify";

			}
		}
	}

	public void Start() 
	{
		ShowDebugLog("Start SteamInAppAPIProxy");

		GameEvents.OnEscapeClicked += OnEscapeClicked;
	}

	void Initialize( List<ShopProduct> chipShopProductList, List<ShopProduct> ticketShopProductList ) 
	{
		_chipShopProductList = chipShopProductList;
		_ticketShopProductList = ticketShopProductList;

		if (SteamManager.Initialized)
		{		
			// The 64-bit Steam id as a decimal string, reused in every backend request.
			_steamId = SteamUser.GetSteamID().m_SteamID.ToString() + "";

			m_MicroTxnAuthorizationResponse = Callback<MicroTxnAuthorizationResponse_t>.Create(OnMicroTxnAuthorizationResponse);

			Debug.Log("Initialize _steamId= " + _steamId);

			string dataString = "steamId=" + _steamId;

			SteamRequest request = SteamRequest.Make( ProductListURL, dataString );
			request.OnComplete += ProductListRequest_OnComplete;
			request.OnError += ProductListRequest_OnError;	
		}
		else
		{
			Singleton<APIManager>.Instance.FailAPIAction("shopInit", this, "steamNotInitialized");
		}
		
	}

	void OnEscapeClicked()
	{
		// Cancels only before authorization: once Steam has authorized, the order is being
		// verified and Escape is ignored.
		if (_purchaseAuthorized == false)
		{
			if (PendingPurchase != null)
			{
				HandlePurchaseCanceled();
			}
		}
	}

	private ProductPriceInfo GetProductPriceInfo(SteamProduct product)
	{
		ProductPriceInfo ret = new ProductPriceInfo();

		ret.price = product.price;
		ret.priceString = product.priceString;
		ret.priceCurrencyCode = product.currencyCode;
		
		return ret;
	}

	void ProductListRequest_OnComplete(string jsonStringResponse)
	{
		Debug.Log("ProductListRequest_OnComplete ");

		_initializingSucceeded = true;

		ProductListResponse response = JsonUtility.FromJson<ProductListResponse> (jsonStringResponse);
		
		Dictionary<string, ProductPriceInfo> priceInfoDictionary = new Dictionary<string, ProductPriceInfo> ();

		// An id containing chip is looked up in the chip list, otherwise one containing ticket in
		// the ticket list, by exact id match; for example, chipspack_01 updates the chip product
		// with that id. Unmatched ids still get a price entry.
		for (int i = 0; i < response.packages.Length; i++)
		{
			SteamProduct item = response.packages [i];
			
			ShopProduct shopProduct = null;

			if (item.productId.Contains("chip"))
			{
				shopProduct = GetFromList(item.productId, _chipShopProductList);
			}
			else
			if (item.productId.Contains("ticket"))
			{
				shopProduct = GetFromList(item.productId, _ticketShopProductList);
			}

			if (shopProduct != null)
			{
				shopProduct.price = (float)item.price;
				shopProduct.priceString = item.priceString;
				shopProduct.priceCurrencyCode = item.currencyCode;
			}

			// Dictionary.Add throws ArgumentException if the response lists the same productId
			// twice.
			priceInfoDictionary.Add(item.productId,  GetProductPriceInfo(item));	
		}

		// The lists passed on are the same objects stored in Initialize, now carrying the prices
		// written above.
		Singleton<APIManager>.Instance.CompleteAPIAction("shopInit", this, string.Empty, _chipShopProductList, _ticketShopProductList, priceInfoDictionary);
	}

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

	void ProductListRequest_OnError(string jsonStringResponse)
	{
		Debug.Log("ProductListRequest_OnError " + jsonStringResponse);
		// Fails shopInit with an empty message; the error text is only logged.
		Singleton<APIManager>.Instance.FailAPIAction("shopInit", this, string.Empty);		
	}
	
	public void RequestPurchaseProduct(ShopProduct shopProduct)
	{
		MenuManager.Instance.Show("LoaderOverlay");

		// The first callback handles a failed check by hiding the overlay and failing with
		// NO_INTERNET; the second continues with the purchase request.
		Singleton<InternetConnection>.Instance.CheckConnection( ()=> 
		{
			MenuManager.Instance.Hide("LoaderOverlay");
			Singleton<APIManager>.Instance.FailAPIAction("shopPurchaseProduct", this, "NoInternet", PurchaseFailedReason.NO_INTERNET);
		}, ()=>
		{
			MakePurchaseProductRequest(shopProduct);
		});
		
	}

	void MakePurchaseProductRequest(ShopProduct shopProduct)
	{
		// Set before the request so a later cancel, failure or verification knows which product is
		// in flight.
		PendingPurchase = shopProduct;
		ShowDebugLog("RequestPurchaseProduct steam_id= " + _steamId + ", package_id= " + shopProduct.id);

		// Produces a form string such as steamId=123&productId=chipspack_01&language=en.
		string dataString = "steamId=" + _steamId + "&productId=" + shopProduct.id + "&language=" + "en"; // languages are not currently handled so we define them as english always

		SteamRequest request = SteamRequest.Make( PurchaseURL, dataString );
		request.OnComplete += PurchaseProductRequest_OnComplete;
		request.OnError += PurchaseProductRequest_OnError;	
	}

	void PurchaseProductRequest_OnError(string obj)
	{
		HandlePurchaseRequestFailed();
	}

	void PurchaseProductRequest_OnComplete (string obj)
	{
		PurchaseProductResponse response = JsonUtility.FromJson<PurchaseProductResponse>(obj);

		// Only an explicit failed status ends the purchase here; any other status leaves the
		// loader shown until Steam's authorization callback arrives.
		if (response.status == "failed")
		{
			HandlePurchaseRequestFailed();
		}

		// otherwise wait for OnMicroTxnAuthorizationResponse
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
	
	void OnMicroTxnAuthorizationResponse(MicroTxnAuthorizationResponse_t pCallBack) 
	{
		MenuManager.Instance.Hide("LoaderOverlay");

		ShowDebugLog("OnMicroTxnAuthorizationResponse " + pCallBack.m_bAuthorized);

		// m_bAuthorized is a byte: 1 starts verification with Steam's order and app ids, 0
		// cancels, and any other value leaves the purchase pending.
		if (pCallBack.m_bAuthorized == 1)
		{
			_purchaseAuthorized = true;

			ulong orderId = pCallBack.m_ulOrderID;
			uint appId = pCallBack.m_unAppID;
			VerifyPurchase( orderId, appId );
		}
		else
		if (pCallBack.m_bAuthorized == 0)
		{
			_purchaseAuthorized = false;

			HandlePurchaseCanceled();
		}
	}

	void VerifyPurchase( ulong orderId, uint appId )
	{
		string dataString = "steamId=" + _steamId + "&orderId=" + orderId + "&appId=" + appId;

		SteamRequest request = SteamRequest.Make( VerifyURL, dataString );
		request.OnComplete += VerifyPurchaseRequest_OnComplete;
		request.OnError += VerifyPurchaseRequest_OnError;	
	}

	void VerifyPurchaseRequest_OnComplete (string request)
	{
		PurchaseProductResponse response = JsonUtility.FromJson<PurchaseProductResponse>(request);

		if (response.status == "failed")
		{
			HandlePurchaseRequestFailed();
		}
		else
		{
			// PendingPurchase is passed on before the reset below; clearing it first would hand
			// null to the APIManager and listeners.
			Singleton<APIManager>.Instance.CompleteAPIAction("shopPurchaseProduct", this, string.Empty, PendingPurchase);

			if (OnTransactionCompleted != null)
			{
				OnTransactionCompleted(PendingPurchase);
			}
		}

		PendingPurchase = null;
		_purchaseAuthorized = false;
	}

	void VerifyPurchaseRequest_OnError (string request)
	{
		ShowDebugLog("VerifyPurchaseRequest_OnError ");
		HandlePurchaseRequestFailed();
		
		_purchaseAuthorized = false;
	}

	/// <summary>
	/// Shared by every backend failure path: hides the overlay, fails shopPurchaseProduct with
	/// ERROR and drops the pending product.
	/// </summary>
	void HandlePurchaseRequestFailed()
	{
		MenuManager.Instance.Hide("LoaderOverlay");
		Singleton<APIManager>.Instance.FailAPIAction("shopPurchaseProduct", this, "PurchaseRequestFailed", PurchaseFailedReason.ERROR);

        PendingPurchase = null;
	}

	/// <summary>
	/// Reached from Escape or a denied Steam authorization; reports USER_CANCELED.
	/// </summary>
	void HandlePurchaseCanceled()
	{
		MenuManager.Instance.Hide("LoaderOverlay");
		Singleton<APIManager>.Instance.FailAPIAction("shopPurchaseProduct", this, "UserCanceled", PurchaseFailedReason.USER_CANCELED);
	
		PendingPurchase = null;
	}
}
