/*
 * Shows one shop product entry. UpdateInfo fills in the icon, amount, price, discount or free text
 * and badge panels from a ShopProduct, and keeps that product for later. A click hands the kept
 * product to ShopManager to buy. When ShopManager reports a bought product with the same id while
 * this object is active, reward particles fly toward chips or tickets. The discount timer text
 * refreshes on each TimeManager update, and both handlers are subscribed in Awake and removed in
 * OnDestroy.
 */
using UnityEngine.UI;
using UnityEngine;

public class ShopProductUI : MonoBehaviour 
{
	public Image currencyIcon;
	public Text currencyAmountText;
	public GameObject panelDiscount;
	public GameObject panelMostPopular;
	public GameObject panelBestValue;
	public Text priceText;
	public Text percentageFreeText;
	public Text discountAmountText;
	public ShopProduct shopProduct;
	public MoveParticlesComp rewardParticles;
	public ChipRewardImages chipReward;
	public ShopTickets shopTickets;

	[SerializeField]
	private Text discountPercentage;

	[SerializeField]
	private Text discountTimer;

	private void Awake()
	{
		// Handlers are added in Awake, not OnEnable, so inactive entries still get purchase
		// events; OnShopProductBought therefore checks activeSelf itself.
		ShopManager.OnShopProductBought += new ShopManager.ShopProductBoughtDelegate(OnShopProductBought);
		TimeManager.OnTimeValueUpdated += OnTimeValueUpdated;
	}

	void OnTimeValueUpdated()
	{
		if (Singleton<ScheduledDiscountManager>.Instance != null)
		{
			// A remaining time of zero or less shows as zero instead of a negative countdown.
			if (Singleton<ScheduledDiscountManager>.Instance.GetDiscountActiveTimer > 0)
			{
				discountTimer.text = UITools.FormatTimeSeconds(Singleton<ScheduledDiscountManager>.Instance.GetDiscountActiveTimer);
			}
			else
			{
				discountTimer.text = UITools.FormatTimeSeconds(0);
			}
		}
	}

	private void OnDestroy()
	{
		// Removing a freshly built delegate works because delegate removal matches by target and
		// method; without it, destroyed entries would stay on the static events.
		ShopManager.OnShopProductBought -= new ShopManager.ShopProductBoughtDelegate(OnShopProductBought);
		TimeManager.OnTimeValueUpdated -= OnTimeValueUpdated;
	}

	private void OnShopProductBought(ShopProduct shopProduct)
	{
		if (!this.gameObject.activeSelf) 
		{
			return;
		}

		// Every entry gets every purchase broadcast, so only the entry showing the bought product
		// animates.
		if(shopProduct.id != this.shopProduct.id)
		{
			return;
		}

		// The particle amount is the bought chip or ticket count.
		if (shopProduct.currencyType == ShopProductCurrencyType.CHIPS) 
		{
			this.rewardParticles.MoveParticles (ParticleTarget.Chips, shopProduct.chips, 0.5f, null);
		} 
		else 
		{
			this.rewardParticles.MoveParticles (ParticleTarget.Tickets, shopProduct.tickets, 0.5f, null);
		}	
	}


	public void UpdateInfo(ShopProduct product, Sprite currencySprite, bool basePackage)
	{
		shopProduct = product;

		// Chip products use the given sprite at native size, while ticket products ignore it and
		// let shopTickets draw the tickets.
		if(product.currencyType == ShopProductCurrencyType.CHIPS)
		{
			currencyIcon.sprite = currencySprite;
			currencyIcon.SetNativeSize();
		}
		else
		{
			shopTickets.SetTickets(product.tickets, ShopTicketAlignment.Left);
		}

		if(product.currencyType == ShopProductCurrencyType.CHIPS)
		{
			currencyAmountText.text = UITools.StringFormatCurrencyWithoutSymbol(product.chips);
		}
		else
		{
			currencyAmountText.text = UITools.StringFormatCurrencyWithoutSymbol(product.tickets);
		}
		

		priceText.text = product.priceString;

		// An active discount takes precedence. Otherwise a non-base package shows its free share,
		// so percentageFree 20 gives "20% " plus the localized FREE text. Base packages show the
		// basic package label.
		if(product.discountAmount > 0)
		{
			this.percentageFreeText.gameObject.SetActive(false);
			this.discountAmountText.transform.parent.gameObject.SetActive(true);
			this.discountAmountText.text = UITools.ShortFormatNumber(product.discountAmount, false, 1000000000, 3);
		}
		else if(basePackage == false)
		{
			this.percentageFreeText.gameObject.SetActive(true);
			this.percentageFreeText.text = product.percentageFree + "% " + LanguageManager.GetText("FREE");
			this.discountAmountText.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			this.percentageFreeText.gameObject.SetActive(true);
			this.percentageFreeText.text = LanguageManager.GetText("BASIC_PACKAGE");
			this.discountAmountText.transform.parent.gameObject.SetActive(false);
		}

		// All badges are cleared first so a reused entry keeps no badge from an earlier product,
		// and at most one is turned back on below.
		panelDiscount.gameObject.SetActive(false);
		panelMostPopular.gameObject.SetActive(false);
		panelBestValue.gameObject.SetActive(false);

		if (product.discountAmount > 0)
		{
			panelDiscount.gameObject.SetActive(true);
			// The percentage comes from the scheduled discount manager, not from the product.
			this.discountPercentage.text = Singleton<ScheduledDiscountManager>.Instance.GetDiscountPercentage.ToString() + "%";
		}
		else 
		{
			panelDiscount.gameObject.SetActive(false);

			switch(product.tag)
			{
			case ShopProductTag.BEST_VALUE:
				panelBestValue.gameObject.SetActive(true);
				break;
			case ShopProductTag.MOST_POPULAR:
				panelMostPopular.gameObject.SetActive(true);
				break;
			case ShopProductTag.DISCOUNT:
				panelDiscount.gameObject.SetActive(true);
				break;
			}
		}
	}

	public void OnClick()
	{
		// Buys whatever product the last UpdateInfo call stored.
		ShopManager.Instance.PurchaseProduct(this.shopProduct);
	}
}
