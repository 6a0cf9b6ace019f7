/*
 * Runs the paid spin shop. Show plays an entry animation sized for 4:3 or other screens and writes
 * store prices onto the three spin pack buttons. While the animation runs, isAnimating makes every
 * click handler return early. Offer and purchase events, subscribed for the object's whole
 * lifetime, show the special deal button when a spin token offer becomes active and hide it once
 * such a token is bought. Near the end of the animation, each spin token the inventory holds
 * replaces its button's price with a free-spin count.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SpinShopMenu : BaseMenu
{
    #region Variables

    /// <summary>
    /// Two side chip images, left at index 0 and right at index 1; Animate and KillTweens index
    /// both without a length check.
    /// </summary>
    [SerializeField] private RectTransform[] m_chipsOnSide;

    [SerializeField] private GameObject title;
    [SerializeField] private GameObject superSpin;
    [SerializeField] private GameObject megaSpin;
    [SerializeField] private GameObject ultraSpin;

    [SerializeField] private Text buttonSpinPack01Text;
    [SerializeField] private Text buttonSpinPack05Text;
    [SerializeField] private Text buttonSpinPack08Text;

    [SerializeField] private ParticleSystem megaSpinParticles;
    [SerializeField] private ParticleSystem ultraSpinParticles;

    [SerializeField] private ParticleSystem superSpinButtonParticles;
    [SerializeField] private ParticleSystem megaSpinButtonParticles;
    [SerializeField] private ParticleSystem ultraSpinButtonParticles;

    [SerializeField] private Button specialDealButton;

    /// <summary>
    /// These ids are matched exactly against offer product ids, shop product ids and inventory item
    /// ids.
    /// </summary>
    private const string superSpinTokenString = "superSpinToken";
    private const string megaSpinTokenString = "megaSpinToken";
    private const string ultraSpinTokenString = "ultraSpinToken";

    /// <summary>
    /// True from the start of Animate until its last step; OnDisable clears it so a menu closed
    /// mid-animation does not stay blocked.
    /// </summary>
    private bool isAnimating;

    #endregion

    #region MonoBehaviour Functions

    public override void Show(params object[] args)
    {
        base.Show(args);

        if (gameObject.activeSelf)
        {
            // The coroutine runs synchronously up to its first wait, so ShowButtonTexts below
            // still writes the prices before the free-spin labels overwrite them later in the
            // coroutine.
            StartCoroutine(Animate(GameManager.Instance.Is4by3()));
        }        

        ShowButtonTexts();
    }

    public override void Hide()
    {
        base.Hide();    
    }

    #endregion

    #region Events

    public void OnClickSuperSpin()
    {
        if (isAnimating)
            return;
        
        // PaidSpinner1, PaidSpinner10 and PaidSpinner30 are paired with the super, mega and ultra
        // buttons, in that order.
        Singleton<SpinnerManager>.Instance.PaidSpinnerClicked(SpinnerType.PaidSpinner1);
    }

    public void OnClickMegaSpin()
    {
        if (isAnimating)
            return;
        Singleton<SpinnerManager>.Instance.PaidSpinnerClicked(SpinnerType.PaidSpinner10);
    }

    public void OnClickUltraSpin()
    {
        if (isAnimating)
            return;
        
        Singleton<SpinnerManager>.Instance.PaidSpinnerClicked(SpinnerType.PaidSpinner30);
    }

    public void OnClickDeal()
    {
        if (isAnimating)
            return;
        
        MenuManager.Instance.Show<ShopMenu>(ShopMenu.ShopTab.CHIPS, "dealSpinShopMenu");
    }

    #endregion

    #region Subscriptions

    private void Awake()
    {
        // Subscribing in Awake and unsubscribing in OnDestroy keeps the deal button in step with
        // offers even while the menu is hidden, once the object has been activated.
        OfferManager.OnOfferActivated += OnOfferActivated;
        OfferManager.OnFoundActivatedOffers += OnFoundActivatedOffer;
        ShopManager.OnShopProductBought += OnShopProductBought;
    }

    private void OnDestroy()
    {
        OfferManager.OnOfferActivated -= OnOfferActivated;
        OfferManager.OnFoundActivatedOffers -= OnFoundActivatedOffer;
        ShopManager.OnShopProductBought -= OnShopProductBought;
    }

    private void OnDisable()
    {
        StopCoroutine(Animate(GameManager.Instance.Is4by3()));
        KillTweens();

        // Particles are switched off here so each Show starts them fresh; the background particles
        // are re-enabled only at the end of Animate.
        megaSpinParticles.gameObject.SetActive(false);
        ultraSpinParticles.gameObject.SetActive(false);

        isAnimating = false;

        superSpinButtonParticles.Stop();
        superSpinButtonParticles.gameObject.SetActive(false);
        megaSpinButtonParticles.Stop();
        megaSpinButtonParticles.gameObject.SetActive(false);
        ultraSpinButtonParticles.Stop();
        ultraSpinButtonParticles.gameObject.SetActive(false);
    }

    private void KillTweens()
    {
        title.transform.DOKill();
        superSpin.transform.DOKill();
        megaSpin.transform.DOKill();
        ultraSpin.transform.DOKill();
        m_chipsOnSide[0].DOKill();
        m_chipsOnSide[1].DOKill();
        specialDealButton.DOKill();

        buttonSpinPack01Text.DOComplete();
        buttonSpinPack05Text.DOComplete();
        buttonSpinPack08Text.DOComplete();
    }

    private void ShowButtonTexts()
    {
        // Each pack falls back to a fixed label when the store returns no price string;
        // GetPriceInfo is called twice per pack, once to test the price and once to read it.
        if (ShopManager.Instance.GetPriceInfo(ShopProductId.SPINPACK_01).priceString != null)
        {
            buttonSpinPack01Text.text = ShopManager.Instance.GetPriceInfo(ShopProductId.SPINPACK_01).priceString;
        }
        else
        {
            // Placeholder Value, if value can't be fetched from store
            buttonSpinPack01Text.text = "$ 0.99";
        }

        if (ShopManager.Instance.GetPriceInfo(ShopProductId.SPINPACK_05).priceString != null)
        {
            buttonSpinPack05Text.text = ShopManager.Instance.GetPriceInfo(ShopProductId.SPINPACK_05).priceString;
        }
        else
        {
            // Placeholder Value, if value can't be fetch from store
            buttonSpinPack05Text.text = "$ 9.99";
        }
        
        if (ShopManager.Instance.GetPriceInfo(ShopProductId.SPINPACK_08).priceString != null)
        {
            buttonSpinPack08Text.text = ShopManager.Instance.GetPriceInfo(ShopProductId.SPINPACK_08).priceString;
        }
        else
        {
            // Placeholder Value, if value can't be fetch from store
            buttonSpinPack08Text.text = "$ 29.99";
        }
    }

    private void OnOfferActivated(OfferData offerData)
    {
        // Only the three spin token ids reveal the deal button; other offers leave it as it is.
        switch (offerData.productId)
        {
            case superSpinTokenString:
            case megaSpinTokenString:
            case ultraSpinTokenString:                
                    
                specialDealButton.gameObject.SetActive(true);
                
                break;
            default:
                break;
        }
    }

    private void OnFoundActivatedOffer(OfferData offerData)
    {
        // Handles offers reported as already active with the same rule as OnOfferActivated.
        switch (offerData.productId)
        {
            case superSpinTokenString:
            case megaSpinTokenString:
            case ultraSpinTokenString:
                    
                specialDealButton.gameObject.SetActive(true);
                
                break;
            default:
                break;
        }
    }

    private void OnShopProductBought(ShopProduct shopProduct)
    {
        // Buying any of the three spin tokens hides the deal button; buying any other product
        // leaves it unchanged.
        switch (shopProduct.productId)
        {
            case superSpinTokenString:
            case megaSpinTokenString:
            case ultraSpinTokenString:
                    
                specialDealButton.gameObject.SetActive(false);
                
                break;
            default:
                break;
        }
    }

    #endregion

    #region Coroutines

    private IEnumerator Animate(bool smallerScreen)
    {
        isAnimating = true;

        title.transform.localScale = Vector3.zero;
        superSpin.transform.localScale = Vector3.zero;
        megaSpin.transform.localScale = Vector3.zero;
        ultraSpin.transform.localScale = Vector3.zero;

        m_chipsOnSide[0].DOAnchorPos(new Vector2(-1700f,-1100f), 0f);
        m_chipsOnSide[1].DOAnchorPos(new Vector2(1700f,-1100), 0f);
        
        specialDealButton.transform.localScale = Vector3.zero;

        yield return new WaitForSeconds(0.1f);


        // On 4:3 screens the chips rest further out at ±1500 and the packs grow only to 0.9 scale.
        // Otherwise the chips land at -1102.5 and 1065 and the packs reach full scale. Packs
        // appear 0.25 s apart.
        if (smallerScreen)
        {
            m_chipsOnSide[0].DOAnchorPos(new Vector2(-1500f,-545f), 1f).SetEase(Ease.OutExpo);
            m_chipsOnSide[1].DOAnchorPos(new Vector2(1500f,-545f), 1f).SetEase(Ease.OutExpo);
            
            yield return new WaitForSeconds(0.25f);
            
            superSpin.transform.DOScale(0.9f, 0.5f).SetEase(Ease.OutBack);
    
            yield return new WaitForSeconds(0.25f);
            
            megaSpin.transform.DOScale(0.9f, 0.5f).SetEase(Ease.OutBack);
            
            yield return new WaitForSeconds(0.25f);
            
            ultraSpin.transform.DOScale(0.9f, 0.5f).SetEase(Ease.OutBack);
        }
        else
        {
            m_chipsOnSide[0].DOAnchorPos(new Vector2(-1102.5f,-545f), 1f).SetEase(Ease.OutExpo);
            m_chipsOnSide[1].DOAnchorPos(new Vector2(1065f,-545f), 1f).SetEase(Ease.OutExpo);
            
            yield return new WaitForSeconds(0.25f);
            
            superSpin.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
    
            yield return new WaitForSeconds(0.25f);
            
            megaSpin.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
            
            yield return new WaitForSeconds(0.25f);
            
            ultraSpin.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        }

        yield return new WaitForSeconds(0.1f);
       

        title.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        
        // The deal button pops in only if an offer event has already activated it; otherwise it
        // keeps the zero scale set above.
        if (specialDealButton.gameObject.activeSelf)
        {
            yield return new WaitForSeconds(0.1f);
            specialDealButton.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        }

        // The code bellow is for display Free spins that player buy on previous shop purchase.
        InventoryItem superSpinInventoryItem = Singleton<Inventory>.Instance.GetItem(superSpinTokenString);
        // For a token with a positive amount, the button particles play for 0.75 s. Then the price
        // text shrinks over 0.3 s, and its OnComplete swaps in the free count and regrows the text
        // over 0.4 s. The particles stop right after the shrink starts, since the coroutine does
        // not wait for it.
        if (superSpinInventoryItem != null && superSpinInventoryItem.amount > 0)
        {
            superSpinButtonParticles.gameObject.SetActive(true);
            superSpinButtonParticles.Play();
            yield return new WaitForSeconds(0.75f);

            buttonSpinPack01Text.transform.DOScale(0f, 0.3f).OnComplete(() =>
            {
                buttonSpinPack01Text.text = GetFreeSpinAmountText(superSpinTokenString);
                buttonSpinPack01Text.transform.DOScale(1f, 0.4f).SetEase(Ease.OutBack);
            });

            superSpinButtonParticles.Stop();
            superSpinButtonParticles.gameObject.SetActive(false);
        }

        InventoryItem megaSpinInventoryItem =
            Singleton<Inventory>.Instance.GetItem(megaSpinTokenString);
        
        if (megaSpinInventoryItem != null && megaSpinInventoryItem.amount > 0)
        {
            megaSpinButtonParticles.gameObject.SetActive(true);
            megaSpinButtonParticles.Play();
            yield return new WaitForSeconds(0.75f);

            buttonSpinPack05Text.transform.DOScale(0f, 0.3f).OnComplete(() =>
            {
                buttonSpinPack05Text.text = GetFreeSpinAmountText(megaSpinTokenString);
                buttonSpinPack05Text.transform.DOScale(1f, 0.4f).SetEase(Ease.OutBack);
            });

            megaSpinButtonParticles.Stop();
            megaSpinButtonParticles.gameObject.SetActive(false);
        }

        InventoryItem ultraSpinInventoryItem =
            Singleton<Inventory>.Instance.GetItem(ultraSpinTokenString);
        
        if (ultraSpinInventoryItem != null && ultraSpinInventoryItem.amount > 0)
        {
            ultraSpinButtonParticles.gameObject.SetActive(true);
            ultraSpinButtonParticles.Play();
            yield return new WaitForSeconds(0.75f);

            buttonSpinPack08Text.transform.DOScale(0f, 0.3f).OnComplete(() =>
            {
                buttonSpinPack08Text.text = GetFreeSpinAmountText(ultraSpinTokenString);
                buttonSpinPack08Text.transform.DOScale(1f, 0.4f).SetEase(Ease.OutBack);
            });

            ultraSpinButtonParticles.Stop();
            ultraSpinButtonParticles.gameObject.SetActive(false);
        }

        // The mega and ultra background particles are enabled 0.25 s apart, after which clicks are
        // accepted again.
        yield return new WaitForSeconds(0.25f);

        megaSpinParticles.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.25f);

        ultraSpinParticles.gameObject.SetActive(true);

        isAnimating = false;
    }

    #endregion

    /// <summary>
    /// Scans the inventory's item list for the first id match and returns its amount followed by
    /// the localized FREE word; for example, an amount of 3 gives "3x " plus that word. If nothing
    /// matches, the result is an empty string.
    /// </summary>
    string GetFreeSpinAmountText(string spinTokenId)
    {
        string result = string.Empty;

        for (int i = 0; i < Singleton<Inventory>.Instance.InventoryData.items.Count; i++)
        {
            if (Singleton<Inventory>.Instance.InventoryData.items[i].id == spinTokenId)
            {
                result = $"{Singleton<Inventory>.Instance.InventoryData.items[i].amount}x {LanguageManager.GetText("FREE")}";
                break;
            }
        }

        return result;
    }
}
