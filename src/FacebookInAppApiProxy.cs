/*
 * Handles Facebook canvas in-app purchases for the shop. The shopInit action stores the chip and
 * ticket product lists. The catalog is fetched from Graph once Facebook is authenticated or a
 * scene other than StartScreen loads, and its prices are written into the matching ShopProduct
 * objects. A purchase first checks the connection, then remembers the product as pending while the
 * SDK payment dialog runs. OnPurchaseResult reports success, error or cancel, raises the static
 * transaction event on success and clears the pending product.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Facebook.Unity;
using UnityEngine.Purchasing;

public class FacebookInAppApiProxy : IAPIProxy
{
    /// <summary>
    /// Raised only for completed Facebook payments, with the product that was pending.
    /// </summary>
    public static TransactionCompletedDelegate OnTransactionCompleted;

    /// <summary>
    /// Set only after a successful catalog response, so a failed fetch is tried again on the next
    /// authentication or scene load.
    /// </summary>
    private bool _initializingSucceeded = false;
    /// <summary>
    /// Set by the shopInit action; must be filled before the catalog returns, because GetFromList
    /// reads Count on these lists.
    /// </summary>
    private List<ShopProduct> _chipShopProductList;
    private List<ShopProduct> _ticketShopProductList;

    private int _instanceId = 0;
    /// <summary>
    /// Holds one product at a time; a second purchase request before the result arrives replaces
    /// it.
    /// </summary>
    private ShopProduct _pendingPurchase;
    private List<string> _interestedActions = new List<string>() { "shopPurchaseProduct", "shopInit"};

    public delegate void TransactionCompletedDelegate(ShopProduct shopProduct);

    public FacebookInAppApiProxy()
    {
    }

    public List<string> interestedActions
    {
        get
        {
            return _interestedActions;
        }
    }

    public int instanceId
    {
        get
        {
            return _instanceId;
        }
        set
        {
            _instanceId = value;
        }
    }

    public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
    {
        switch (actionName)
        {
            case "shopInit":
                // args must contain two lists, chips then tickets; anything else throws on the
                // cast or the index.
                Initialize((List<ShopProduct>)args[0], (List<ShopProduct>)args[1]);
                break;
            case "shopPurchaseProduct":
                RequestPurchaseProduct((ShopProduct)args[0]);
                break;
        }
    }

    void IAPIProxy.Start()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
        SocialManager.OnFacebookAuthenticated += OnFacebookAuthenticated;
    }

    private void OnFacebookAuthenticated()
    {
        GetProducts();
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode arg1)
    {
        //At first time when Social Manger is initializing facebook is not authenticated so we could not GetProducts so we get here.
        if (scene.name != "StartScreen")
        {
            GetProducts();
        }
    }

    private void GetProducts()
    {
        // Runs only until one fetch succeeds, and only when the player is authenticated with
        // Facebook.
        if (!_initializingSucceeded && Singleton<SocialManager>.Instance.HasFacebookAuthentication)
        {
            FB.API("app/products", HttpMethod.GET, OnGetProductsResult);
        }
    }

    private void OnGetProductsResult(IGraphResult result)
    {
        // On error nothing is reported, and shopInit stays unanswered until a later fetch
        // succeeds.
        if (string.IsNullOrEmpty(result.Error))
        {
            _initializingSucceeded = true;

            // {"data":[{"title":"1Chip","price":"$1.00","product_id":"1.00chip","price_amount_cents":100,"price_currency_code":"USD"}]}
            FacebookProductListResponse response = JsonUtility.FromJson<FacebookProductListResponse>(result.RawResult);

            Dictionary<string, ProductPriceInfo> productPriceInfos = new Dictionary<string, ProductPriceInfo>();

            foreach (FacebookProduct facebookProduct in response.data)
            {
                ShopProduct shopProduct = null;
                // A product is matched by substring: ids containing "chip" look in the chip list,
                // else ids containing "ticket" look in the ticket list, and other ids update no
                // ShopProduct.
                if (facebookProduct.product_id.Contains("chip"))
                {
                    shopProduct = GetFromList(facebookProduct.product_id, _chipShopProductList);
                }
                else if (facebookProduct.product_id.Contains("ticket"))
                {
                    shopProduct = GetFromList(facebookProduct.product_id, _ticketShopProductList);
                }

                if (shopProduct != null)
                {
                    // Cents are converted to units, for example 499 becomes 4.99.
                    shopProduct.price = (float)(facebookProduct.price_amount_cents / 100f);
                    shopProduct.priceString = facebookProduct.price;
                    shopProduct.priceCurrencyCode = facebookProduct.price_currency_code;
                }

                // Every catalog product gets price info, matched or not; a repeated product_id
                // would make Dictionary.Add throw.
                productPriceInfos.Add(facebookProduct.product_id, GetProductPriceInfo(facebookProduct));
            }

            // The same list objects handed over by shopInit are returned, now carrying Facebook
            // prices.
            Singleton<APIManager>.Instance.CompleteAPIAction("shopInit", this, string.Empty, _chipShopProductList, _ticketShopProductList, productPriceInfos);
        }
    }

    private ProductPriceInfo GetProductPriceInfo(FacebookProduct product)
    {
        ProductPriceInfo productPriceInfo = new ProductPriceInfo();
        productPriceInfo.price = (float)(product.price_amount_cents / 100f);
        productPriceInfo.priceString = product.price;
        productPriceInfo.priceCurrencyCode = product.price_currency_code;
        return productPriceInfo;
    }

    private ShopProduct GetFromList(string id, List<ShopProduct> shopProductList)
    {
        // Linear search on exact id; returns null when nothing matches.
        for (int i = 0; i < shopProductList.Count; ++i)
        {
            if (shopProductList[i].id == id)
            {
                return shopProductList[i];
            }
        }
        return null;
    }

    private void Initialize(List<ShopProduct> chipShopProductList, List<ShopProduct> ticketShopProductList)
    {
        _chipShopProductList = chipShopProductList;
        _ticketShopProductList = ticketShopProductList;
    }

    public void RequestPurchaseProduct(ShopProduct shopProduct)
    {
        // The overlay stays up until the connection check fails or OnPurchaseResult hides it.
        MenuManager.Instance.Show("LoaderOverlay");

        // The first callback handles a lost connection and the second one continues the purchase.
        Singleton<InternetConnection>.Instance.CheckConnection(() => 
        {
            MenuManager.Instance.Hide("LoaderOverlay");

            // If Connection Lost
            Singleton<APIManager>.Instance.FailAPIAction("shopPurchaseProduct", this, "NoInternet", PurchaseFailedReason.NO_INTERNET);

            return;
        }, 
        () =>
        {
            MakePurchaseProductRequest(shopProduct);
        });
    }

    private void MakePurchaseProductRequest(ShopProduct shopProduct)
    {
        PendingPurchase = shopProduct;

        PrivilioDebug.Log("RequestPurchaseProduct" + "  package_id= " + shopProduct.id);

        // Requests quantity 1 of the product id; the result is handled in OnPurchaseResult.
        FB.Canvas.PayWithProductId(shopProduct.id, "purchaseiap", 1, callback: OnPurchaseResult);
    }

    private void OnPurchaseResult(IPayResult result)
    {
        PrivilioDebug.Log("OnPurchaseResult" + "  result= " + result.RawResult);

        MenuManager.Instance.Hide("LoaderOverlay");

        // Parses the raw result into FacebookPurchaseResponse; only status and error decide the
        // branch.
        FacebookPurchaseResponse response = JsonUtility.FromJson<FacebookPurchaseResponse>(result.RawResult);

        // The three outcomes are checked in order: status "completed" means success, else a
        // non-empty error means failure, and anything left counts as a cancel.
        if (response.status == "completed")
        {
            Singleton<APIManager>.Instance.CompleteAPIAction("shopPurchaseProduct", this, string.Empty, PendingPurchase);

            if (OnTransactionCompleted != null)
            {
                OnTransactionCompleted.Invoke(PendingPurchase);
            }
        }
        else if (!string.IsNullOrEmpty(response.error))
        {
            Singleton<APIManager>.Instance.FailAPIAction("shopPurchaseProduct", this, "PurchaseRequestFailed", PurchaseFailedReason.ERROR);
            Debug.LogError("OnPurchaseResult Error!");
        }
        else //User Cencled
        {
            Singleton<APIManager>.Instance.FailAPIAction("shopPurchaseProduct", this, "UserCanceled", PurchaseFailedReason.USER_CANCELED);
        }

        // Cleared after every outcome, so a late second result would report a null product.
        PendingPurchase = null;
    }

    private ShopProduct PendingPurchase
    {
        get { return _pendingPurchase; }
        set { _pendingPurchase = value; }
    }
}
