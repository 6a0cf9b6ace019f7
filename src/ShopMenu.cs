/*
 * Rebuilds the shop's chip and ticket tabs on each Show. It fills pre-placed product slots from
 * ShopManager lists, inserts one panel per active offer among them, and highlights the chosen tab.
 * Offer panels are tracked in _offerPanels. A purchase event disables and shrinks away the
 * matching panel, and OnDisable destroys the remaining panels, resets both scrolls, kills tweens
 * with the "Animation" id and unsubscribes, so each Show builds a fresh set. Tab clicks replay the
 * pop-in animation only when that tab has not already been animated since the other tab was.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ShopMenu : BaseMenu
{
	public enum ShopTab
	{
		CHIPS,
		TICKETS
	}
	public List<Sprite> chipsPackImages;
	public List<Sprite> ticketsPackImages;
	public ScrollRectEx chipsScrollRect;
	public ScrollRectEx ticketsScrollRect;
	public RectTransform chipsRectTransform;
	public RectTransform ticketsRectTransform;
	public Transform holderChipsProducts;
	public Transform holderTicketsProducts;
	public Text tabTicketsText;
	public Text tabChipsText;
	public Image tabLineChips;
	public Image tabLineTickets;
	public Color tabActiveColor;
	public Color tabInactiveColor;
	public Text removeAdsText;
	public Text loadingFailedText;
	public ParticleSystem spinButtonParticles;

	[Space]
	[Header("Offer Panel")]
	public OfferPanel offerPanel;
	/// <summary>
	/// Set once a tab's pop-in has played. Cleared in OnDisable and when the other tab animates, so
	/// revisiting a tab does not replay it.
	/// </summary>
	private bool chipsPressed;
	private bool ticketsPressed;
	private ShopTab activeTab;

	/// <summary>
	/// Filled by Show, emptied by DestroyAllOfferPanels in OnDisable.
	/// </summary>
	private List<OfferPanel> _offerPanels = new List<OfferPanel>();

	/// <summary>
	/// Paired with the unsubscribe in OnDisable, so purchases only affect panels while the shop is
	/// active.
	/// </summary>
	private void OnEnable()
	{
		ShopManager.OnShopProductBought += OnShopProductBought;
	}

	private void OnShopProductBought(ShopProduct shopProduct)
    {
		if (_offerPanels == null)
			return;

		for (int i = 0; i < _offerPanels.Count; i++)
        {
			if (_offerPanels[i] == null || _offerPanels[i].OfferData == null || _offerPanels[i].OfferData.product == null)
				continue;

			ShopProduct product = _offerPanels[i].OfferData.product;

			// An offer matches only when id, tickets, chips and type all equal the bought product, so
			// a regular pack with the same id, or another offer of the same pack, does not remove it.
			if (shopProduct.id == product.id && shopProduct.tickets == product.tickets && shopProduct.chips == product.chips && shopProduct.type == product.type)
			{
				Button button = _offerPanels[i].GetComponent<Button>();
				if (button != null)
				{
					button.interactable = false;
				}
				if (_offerPanels[i].gameObject != null)
                {
					StartCoroutine(DestroyWithDelay(_offerPanels[i].gameObject, 2.5f));
				}

				// Stops at the first match, so only one panel is removed per purchase even if
				// several match.
				break;
			}
		}
	}

	/// <summary>
	/// Waits delay minus 0.5 seconds, then scales out over 0.5 seconds, so the object is gone after
	/// about delay seconds in total. For example, 2.5 gives a 2.0 s wait and a 0.5 s shrink. The
	/// tween shares the "Animation" id, so KillTweens also stops it.
	/// </summary>
	private IEnumerator DestroyWithDelay(GameObject obj, float delay)
    {
		yield return new WaitForSeconds(delay - 0.5f);

		if (obj != null)
        {
			obj.transform.DOScale(0, 0.5f)
				.SetEase(Ease.InBack)
				.SetId("Animation")
				.OnComplete(() =>
				{
					if (obj != null)
						Destroy(obj);
				});
		}
	}

	public override void Show (params object[] args)
	{
		base.Show (args);

		// The remove-ads message appears only when ads are on and at least one interstitial has
		// already been shown.
		if (Singleton<AdManager>.Instance.AreAdsActivated && Singleton<AdManager>.Instance.InterstitialShownCount > 0) {
			ShowRemoveAdsMessage(true);
		}
		else {
			ShowRemoveAdsMessage(false);
		}
		List<ShopProduct> chipsProductList = ShopManager.Instance.GetProductList(6, ShopProductCurrencyType.CHIPS);
		int iterator;
		bool setBestValue;
		if (chipsProductList != null)
		{
			// Slots are filled first to last while products are read last to first. With 4
			// products and 6 slots, slots 0–3 get products 3, 2, 1, 0 and slots 4–5 are hidden.
			// Only the first slot's product gets BEST_VALUE (if untagged), and BEST_VALUE is
			// cleared from every other product. A child without ShopProductUI is hidden but still
			// uses up a product index and the best-value turn.
			iterator = chipsProductList.Count - 1;
			setBestValue = true;
			for (int i = 0; i < holderChipsProducts.childCount; i++)
			{
				Transform child = holderChipsProducts.GetChild(i);
				if (child.GetComponent("ShopProductUI") as ShopProductUI != null && iterator >= 0)
				{
					
					child.gameObject.SetActive(true);
					if (setBestValue)
					{
						if (chipsProductList[iterator].tag == ShopProductTag.NONE)
						{
							chipsProductList[iterator].tag = ShopProductTag.BEST_VALUE;
						}
					}
					else if (chipsProductList[iterator].tag == ShopProductTag.BEST_VALUE)
					{
						chipsProductList[iterator].tag = ShopProductTag.NONE;
					}
					// The pack image is picked by the same index as the product, so
					// chipsPackImages needs at least as many entries as the list. The last
					// argument flags the list's first product, which is shown in the last used
					// slot.
					child.GetComponent<ShopProductUI>().UpdateInfo(chipsProductList[iterator], chipsPackImages[iterator], iterator == 0);
				}
				else
				{
					child.gameObject.SetActive(false);
				}
				iterator--;
				setBestValue = false;
			}
			// Hidden only on a successful load. A null list hides that tab's slots and leaves this
			// text as it was.
			loadingFailedText.gameObject.SetActive(false);
		}
		else
		{
			HideProducts(holderChipsProducts);
		}

		// Same filling and tagging rules as the chips section, applied to tickets.
		List<ShopProduct> ticketsProductList = ShopManager.Instance.GetProductList(6, ShopProductCurrencyType.TICKET);
		if (ticketsProductList != null)
		{
			iterator = ticketsProductList.Count - 1;
			setBestValue = true;
			for (int i = 0; i < holderTicketsProducts.childCount; i++)
			{
				Transform child = holderTicketsProducts.GetChild(i);
				if (child.GetComponent("ShopProductUI") as ShopProductUI != null && iterator >= 0)
				{

					child.gameObject.SetActive(true);
					if (setBestValue)
					{
						if (ticketsProductList[iterator].tag == ShopProductTag.NONE)
						{
							ticketsProductList[iterator].tag = ShopProductTag.BEST_VALUE;
						}
					}
					else if (ticketsProductList[iterator].tag == ShopProductTag.BEST_VALUE)
					{
						ticketsProductList[iterator].tag = ShopProductTag.NONE;
					}
					child.GetComponent<ShopProductUI>().UpdateInfo(ticketsProductList[iterator], ticketsPackImages[iterator], iterator == 0);
				}
				else
				{
					child.gameObject.SetActive(false);
				}
				iterator--;
				setBestValue = false;
			}
			loadingFailedText.gameObject.SetActive(false);
		}
		else
		{
			HideProducts(holderTicketsProducts);
		}

		if (OfferManager.Instance.Data != null && OfferManager.Instance.Data.activeOffers.Count > 0)
        {
			for (int i = 0; i < OfferManager.Instance.Data.activeOffers.Count; i++)
            {
				// Each panel is first created under the menu, then moved into a holder. An offer
				// whose currency is not SPIN_TOKEN, CHIPS or TICKET stays parented to the menu
				// itself.
				GameObject offerPanelObj = Instantiate(this.offerPanel.gameObject, transform, false);
				
				if (OfferManager.Instance.Data.activeOffers[i].product.currencyType == ShopProductCurrencyType.SPIN_TOKEN)
				{
					offerPanelObj.transform.SetParent(holderChipsProducts, false);

					// Spin-token offers are placed in the chips list and positioned by matching
					// chip prices.
					offerPanelObj.transform.SetSiblingIndex(GetOfferIndexPlacement(chipsProductList, i));
				}
                else if (OfferManager.Instance.Data.activeOffers[i].product.currencyType == ShopProductCurrencyType.CHIPS)
				{
					offerPanelObj.transform.SetParent(holderChipsProducts, false);

					offerPanelObj.transform.SetSiblingIndex(GetOfferIndexPlacement(chipsProductList, i));
				}
				else if (OfferManager.Instance.Data.activeOffers[i].product.currencyType == ShopProductCurrencyType.TICKET)
                {
					offerPanelObj.transform.SetParent(holderTicketsProducts, false);

					offerPanelObj.transform.SetSiblingIndex(GetOfferIndexPlacement(ticketsProductList, i));
				}

				OfferPanel offerPanel = offerPanelObj.GetComponent<OfferPanel>();
				offerPanel.SetOfferData(OfferManager.Instance.Data.activeOffers[i]);
				offerPanel.UseAsMenu(false);
				_offerPanels.Add(offerPanel);
			}
        }

		// When any arguments are given, args[0] must be a ShopTab and args[1] the source string.
		// With no arguments, activeTab keeps its previous value and nothing animates.
		if (args.Length > 0) {
			activeTab = (ShopTab)args[0];
			string source = (string)args [1];
			GameEvents.ShownShop (source);
			if (source == "hudChip" || source == "dealSpinShopMenu") {
				StartCoroutine (Animate (holderChipsProducts));
				chipsPressed = true;
			}
			else if (source == "hudTicket") {
				StartCoroutine (Animate (holderTicketsProducts));
				ticketsPressed = true;
			}
		}
		UpdateSections ();
	}

	/// <summary>
	/// Shifts both scroll areas down by 100 units (to -253 instead of -153) to make room for the
	/// message.
	/// </summary>
	private void ShowRemoveAdsMessage(bool show) {
		removeAdsText.gameObject.SetActive(show);
		if (show) {
			chipsRectTransform.anchoredPosition = new Vector2 (chipsRectTransform.anchoredPosition.x, -253);
			ticketsRectTransform.anchoredPosition = new Vector2 (ticketsRectTransform.anchoredPosition.x, -253);
		}
		else {
			chipsRectTransform.anchoredPosition = new Vector2 (chipsRectTransform.anchoredPosition.x, -153);
			ticketsRectTransform.anchoredPosition = new Vector2 (ticketsRectTransform.anchoredPosition.x, -153);
		}
	}

	/// <summary>
	/// Reverses a copy so indices follow display order, then returns the position of the first
	/// product with the offer's price. For prices [1, 2, 5], the display order is [5, 2, 1]; an
	/// offer priced 2 gives 1, so the panel goes before the second slot. A null list or no match
	/// gives 0, the top. The index counts all holder children, hidden ones included.
	/// </summary>
	private int GetOfferIndexPlacement(List<ShopProduct> _productList, int activeOfferIndex)
    {
		if (_productList == null)
			return 0;
		List<ShopProduct> list = new List<ShopProduct>(_productList);
		list.Reverse();
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].price == OfferManager.Instance.Data.activeOffers[activeOfferIndex].product.price)
			{
				return i;
			}
		}

		return 0;
	}

    private void OnDisable()
	{
		ShopManager.OnShopProductBought -= OnShopProductBought;
		spinButtonParticles.gameObject.SetActive (false);
		chipsScrollRect.verticalNormalizedPosition = 1f;
		ticketsScrollRect.verticalNormalizedPosition = 1f;
		this.chipsPressed = false;
		this.ticketsPressed = false;
		this.KillTweens ();
		base.StopCoroutine ("Animate");
		base.StopCoroutine ("DestroyWithDelay");
		DestroyAllOfferPanels();
	}

	/// <summary>
	/// Null checks skip panels that DestroyWithDelay has already removed.
	/// </summary>
	private void DestroyAllOfferPanels()
    {
		for (int i = 0; i < _offerPanels.Count; i++)
		{
			if (_offerPanels[i] != null)
				Destroy(_offerPanels[i].gameObject);
		}
		_offerPanels.Clear ();
	}
	private void HideProducts(Transform holder)
	{
		for (int i = holder.childCount - 1; i >= 0; i--)
		{
			holder.GetChild(i).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Ignored when Chips is already active. Switching also refreshes the HUD user info and resets
	/// the tickets scroll if the chips pop-in runs.
	/// </summary>
	public void OnTabChipsClicked()
	{
		if (this.activeTab != ShopTab.CHIPS)
		{
			this.activeTab = ShopTab.CHIPS;
			this.UpdateSections ();
            HUD.Instance.SetUserInfoManual(PlayerManager.Instance.UserInfo);
            if (!this.chipsPressed)
			{
				base.StopCoroutine ("Animate");
				this.KillTweens ();
				base.StartCoroutine (Animate (holderChipsProducts));
				this.chipsPressed = true;
				this.ticketsPressed = false;
				this.ticketsScrollRect.verticalNormalizedPosition = 1f;
			}
		}
	}

	public void OnTabTicketsClicked()
	{
		if (this.activeTab != ShopTab.TICKETS)
		{
			this.activeTab = ShopTab.TICKETS;
			this.UpdateSections ();
            HUD.Instance.SetUserInfoManual(PlayerManager.Instance.UserInfo);
            if (!this.ticketsPressed)
			{
				base.StopCoroutine ("Animate");
				this.KillTweens ();
				base.StartCoroutine (Animate (holderTicketsProducts));
				this.ticketsPressed = true;
				this.chipsPressed = false;
				this.chipsScrollRect.verticalNormalizedPosition = 1f;
			}
		}
	}

	/// <summary>
	/// Takes a snapshot of the children (offer panels included) and sets them to zero scale. After
	/// 0.1 s, each one grows to full size over 0.3 s, staggered by 0.05 s; with 6 children the last
	/// starts at about 0.35 s. Children destroyed in the meantime are skipped. The particles turn
	/// on once the loop ends.
	/// </summary>
	private IEnumerator Animate (Transform holder)
	{
		List<Transform> tempHolder = new List<Transform>();
		for (int l = 0; l < holder.childCount; l++)
		{
			Transform child = holder.GetChild(l);
			tempHolder.Add (child);
			child.localScale = Vector2.zero;
		}
		yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < tempHolder.Count; i++) {
            if (tempHolder [i] != null) {
                tempHolder [i].DOScale (1f, 0.3f).SetEase (Ease.OutBack).SetId ("Animation");
                yield return new WaitForSeconds (0.05f);
            }
        }
		spinButtonParticles.gameObject.SetActive (true);
	}

	/// <summary>
	/// Scrolls both lists back to the top before swapping which holder, tab line and text color is
	/// active.
	/// </summary>
	private void UpdateSections()
	{
		chipsScrollRect.verticalNormalizedPosition = 1f;
		ticketsScrollRect.verticalNormalizedPosition = 1f;
		if (this.activeTab == ShopTab.CHIPS)
		{
			this.holderChipsProducts.gameObject.SetActive (true);
			this.holderTicketsProducts.gameObject.SetActive (false);
			this.tabLineChips.gameObject.SetActive (true);
			this.tabLineTickets.gameObject.SetActive (false);
			this.tabChipsText.color = tabActiveColor;
			this.tabTicketsText.color = tabInactiveColor;
		}
		else
		{
			this.holderChipsProducts.gameObject.SetActive (false);
			this.holderTicketsProducts.gameObject.SetActive (true);
			this.tabLineChips.gameObject.SetActive (false);
			this.tabLineTickets.gameObject.SetActive (true);
			this.tabChipsText.color = tabInactiveColor;
			this.tabTicketsText.color = tabActiveColor;
		}
	}

	/// <summary>
	/// Kills every tween with the "Animation" id, including pop-ins and offer shrink-outs.
	/// </summary>
	private void KillTweens()
	{
		DOTween.Kill ("Animation");
	}
	public void OnClickSpinButton()
	{
		MenuManager.Instance.Show<SpinShopMenu> ();
	}
}
