/*
 * Displays one timed shop offer and handles its purchase. SetOfferData fills the texts, colours
 * and reward views and chooses which artwork to show, and UseAsMenu switches between a full menu
 * layout and a compact one. While the panel is enabled it listens for time ticks to refresh the
 * countdown, for buy clicks from the offer menu, and for completed shop purchases. A purchase that
 * matches this offer plays reward particles and raises static events. SetOfferData must run before
 * any purchase or click arrives, because those handlers read _offerData.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class OfferPanel : MonoBehaviour
{
	#region Variables
	[Header("Titles")]
	[SerializeField]
	private Text _titleText;
	[SerializeField]
	private Text _subTitleText;

	[Header("Images")]
	[SerializeField]
	private Image _backgroundImage;
	[SerializeField]
	private Image _backgroundGradientImage;
	[SerializeField]
	private Image _remoteImage;
	[SerializeField]
	private Image _3dChipsImage;
	[SerializeField]
	private Image _3dTicketsImage;
	[SerializeField]
	private SpinnersOfferHandler _spinnersOfferHandler;

	[SerializeField]
	private GameObject _spinImages;
	[SerializeField]
	List<Image> _overlayListImages = new List<Image>();

	[Header("Info")]
	[SerializeField]
	private Text _timerText;
	[SerializeField]
	private Text _discountProcentageText;
	[SerializeField]
	private Text _priceText;

	[Header("Rewards")]
	[SerializeField]
	private OfferReward _chipReward;
	[SerializeField]
	private OfferReward _ticketReward;
	[SerializeField]
	private OfferReward _spinReward;

	[Space]
	[Header("Button")]
	[SerializeField]
	private Button[] _purchaseButtons;

	[Space]
	[Header("Particles")]
	[SerializeField]
	private MoveParticlesComp[] _rewardParticles;
	[SerializeField]
	private GameObject[] _rewardHolders;
	[SerializeField]
	private GameObject _bottomLine;

	/// <summary>
	/// Shared by every panel: the last downloaded sprite and the URL it came from. ShowRemoteImage
	/// reuses the sprite only when the URL matches.
	/// </summary>
	private static Sprite _loadedRemoteImage;
	private static string _loadedRemoteImageUrl;

	/// <summary>
	/// Raised at the end of OnPurchase, after a wait of 0.25 s for product ids containing
	/// "SpinToken" and 2.5 s for all others.
	/// </summary>
	public static System.Action OnParticlesReachDestination;
	/// <summary>
	/// Raised right after a matching purchase starts the particle coroutine, so it fires before any
	/// particles have moved.
	/// </summary>
	public static System.Action OnPurchaseCompleted;

	private OfferData _offerData;
	public OfferData OfferData { get { return _offerData; } }


	/// <summary>
	/// True selects the menu layout (full scale, subtitle shown); false selects the compact layout
	/// (shrunken art, bottom line shown). SetBackgroundImageSize reads it.
	/// </summary>
	private bool _useAsMenu;

	#endregion

	#region Monobehaviour

	private void OnEnable()
	{
		// These subscriptions are removed in OnDisable, so a hidden panel ignores time ticks,
		// clicks and purchases.
		TimeManager.OnTimeValueUpdated += SetTimer;
		OfferMenu.BuyClickedAction += OnClickPurchase;
		ShopManager.OnShopProductBought += OnShopProductBought;
		SetButtonInteractable(true);
		if (_offerData != null)
		{
			// Refreshes the price string each time the panel is re-enabled; this is skipped until
			// offer data has been set.
			_priceText.text = ShopManager.Instance.UpdatePrice(_offerData.product).priceString;
		}
	}

	private void OnDisable()
	{
		TimeManager.OnTimeValueUpdated -= SetTimer;
		OfferMenu.BuyClickedAction -= OnClickPurchase;
		ShopManager.OnShopProductBought -= OnShopProductBought;
		StopCoroutine("OnPurchase");
		_timerText.DOKill();
		_timerText.transform.DOKill();
	}
	#endregion

	#region Public API
	public void SetOfferData(OfferData offer)
	{
		_offerData = offer;
		// Runs first so the visible artwork and reward holders are chosen before the texts and
		// rewards are filled in.
		HandleRewardHolders(offer.product.chips, offer.product.tickets);

		SetTimer();

		_titleText.text = _offerData.title.ToUpper();
		_subTitleText.text = _offerData.subTitle.ToUpper();
		// Integer division truncates: an increase of 150 gives 250 / 100 = 2, shown as "2x". Any
		// increase below 100 shows "1x".
		int discount = (100 + _offerData.increasePercentage) / 100;
		_discountProcentageText.text = discount + "x " + LanguageManager.GetText("VALUE");


		// A fully transparent configured colour counts as unset and is replaced by opaque white.
		// The next two lines follow the same rule.
		_titleText.color = _offerData.titleTextColor.a != 0 ? _offerData.titleTextColor : new Color(1f, 1f, 1f, 1f);
		_subTitleText.color = _offerData.subtitleTextColor.a != 0 ? _offerData.subtitleTextColor : new Color(1f, 1f, 1f, 1f);
		_discountProcentageText.color = _offerData.freeTextColor.a != 0 ? _offerData.freeTextColor : new Color(1f, 1f, 1f, 1f);
		_priceText.text = ShopManager.Instance.UpdatePrice(_offerData.product).priceString;
		_chipReward.Show(_offerData.product.chips, ShopProductCurrencyType.CHIPS);
		_ticketReward.Show(_offerData.product.tickets, ShopProductCurrencyType.TICKET);
		_spinReward.Show(_offerData.productAmount, ShopProductCurrencyType.SPIN_TOKEN, _offerData.productId);
		_spinnersOfferHandler.ShowSpin(_offerData.productId);

		_backgroundGradientImage.color = _offerData.backGradientColor;
		_backgroundImage.color = _offerData.backgroundColor;
	}

	public void SetButtonInteractable(bool state)
	{
		// Toggles the Button on this panel's own GameObject, not the buttons in _purchaseButtons.
		gameObject.GetComponent<Button>().interactable = state;
	}

	public void UseAsMenu(bool useAsMenu)
	{
		_useAsMenu = useAsMenu;
		_subTitleText.gameObject.SetActive(useAsMenu);
		_bottomLine.gameObject.SetActive(!useAsMenu);
		// Layout depends on _useAsMenu, so it is applied again here. ShowRemoteImage also calls it
		// after an image is set.
		SetBackgroundImageSize();
		
	}

	private void SetBackgroundImageSize()
	{
		// The compact layout shrinks each image to 95%; the menu layout restores it to 100%.
		_remoteImage.rectTransform.localScale = !_useAsMenu ? new Vector3(0.95f, 0.95f, 1f) : new Vector3(1f, 1f, 1f);
		_3dChipsImage.rectTransform.localScale = !_useAsMenu ? new Vector3(0.95f, 0.95f, 1f) : new Vector3(1f, 1f, 1f);
		_3dTicketsImage.rectTransform.localScale = !_useAsMenu ? new Vector3(0.95f, 0.95f, 1f) : new Vector3(1f, 1f, 1f);

		// Every spinner child gets the same scale and position. Only the vertical anchor differs:
		// 150 in the compact layout and 200 in the menu layout.
		for (int i = 0; i < _spinnersOfferHandler.transform.childCount; i++)
		{
			_spinnersOfferHandler.transform.GetChild(i).localScale = !_useAsMenu ? new Vector3(0.9f, 0.9f, 1f) : new Vector3(1f, 1f, 1f);
			_spinnersOfferHandler.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition = !_useAsMenu ? new Vector3(-280f, 150f) : new Vector3(-280f, 200f);
		}

		for (int i = 0; i < _overlayListImages.Count; i++)
		{
			_overlayListImages[i].rectTransform.localScale = !_useAsMenu ? new Vector3(0.9f, 0.9f, 1f) : new Vector3(1f, 1f, 1f);
			_overlayListImages[i].rectTransform.GetComponent<RectTransform>().anchoredPosition = !_useAsMenu ? new Vector3(-25f, 45f) : new Vector3(-25f, 65f);
		}

		_spinImages.GetComponent<RectTransform>().localScale = !_useAsMenu ? new Vector3(0.8f, 0.8f, 1f) : new Vector3(1f, 1f, 1f);
		_spinImages.GetComponent<RectTransform>().anchoredPosition = !_useAsMenu ? new Vector3(70f, -85f) : new Vector3(0f, 0f);
	}

	#endregion

	#region Private Methods
	private void HandleRewardHolders(long chips, int tickets)
	{
		// Everything starts hidden, so a panel reused for a new offer keeps no artwork from the
		// previous one.
		_3dChipsImage.gameObject.SetActive(false);
		_3dTicketsImage.gameObject.SetActive(false);
		_spinnersOfferHandler.gameObject.SetActive(false);
		_remoteImage.gameObject.SetActive(false);

		// A remote image takes the place of both 3D images and the spinner art. The reward holders
		// still follow the amounts.
		bool showRemoteImage = !string.IsNullOrEmpty(_offerData.imageUrl);
		if (showRemoteImage)
		{
			ShowRemoteImage(_offerData.imageUrl);
		}

		for (int i = 0; i < _rewardHolders.Length; i++)
		{
			_rewardHolders[i].SetActive(false);
		}

		// Index 0 is the chips holder and index 1 the tickets holder, so _rewardHolders needs at
		// least two entries.
		if (chips > 0)
		{
			if (!showRemoteImage)
			{
				_3dChipsImage.gameObject.SetActive(true);
			}
			_rewardHolders[0].SetActive(true);
		}

		if (tickets > 0)
		{
			if (!showRemoteImage)
			{
				_3dTicketsImage.gameObject.SetActive(true);
			}
			_rewardHolders[1].SetActive(true);
		}

		// Spinner art shows only when there are no chips, no tickets and no remote image.
		if (chips == 0 && tickets == 0 && !showRemoteImage)
		{
			_spinnersOfferHandler.gameObject.SetActive(true);
		}
	}

	private void ShowRemoteImage(string imageUrl)
	{
		// On a cache hit the image appears at once, without the fade used after a download.
		if (_loadedRemoteImage != null && _loadedRemoteImageUrl == imageUrl)
		{
			_remoteImage.gameObject.SetActive(true);
			_remoteImage.sprite = _loadedRemoteImage;
			_remoteImage.SetNativeSize();
			SetBackgroundImageSize();
			return;
		}

		// The sprite is cached in a static field together with its URL, so a download is reused by
		// every panel afterwards that is given the same URL.
		Singleton<LoadFileFromURL>.Instance.Load(imageUrl, delegate (WWW www)
		{
			// The sprite covers the whole texture, with its pivot at the bottom-left corner.
			_loadedRemoteImage = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
			_loadedRemoteImageUrl = imageUrl;
			_remoteImage.gameObject.SetActive(true);
			_remoteImage.sprite = _loadedRemoteImage;
			_remoteImage.SetNativeSize();
			// The downloaded image starts fully transparent and fades in over half a second.
			_remoteImage.color = new Color(1f, 1f, 1f, 0);
			_remoteImage.DOFade(1f, 0.5f);
			SetBackgroundImageSize();
		});

	}


	private void SetTimer()
	{
		// Does nothing while the panel is inactive or has no data, since ticks arrive through a
		// static event.
		if (gameObject.activeInHierarchy && _offerData != null)
		{
			if (Singleton<TimeManager>.Instance.RealTime <= _offerData.expireTime)
			{

				// Example: with expireTime 1000 and RealTime 940, 60 seconds are formatted.
				int timeLeft = (int)_offerData.expireTime - Singleton<TimeManager>.Instance.RealTime;
				_timerText.text = UITools.FormatTimeSeconds(timeLeft);
				// Scale and colour are reset on each tick, so every update restarts the pulse: red
				// fading to white over 0.5 s while shrinking to 0.9 over 0.9 s.
				_timerText.transform.localScale = Vector3.one;
				_timerText.color = UITools.COLOR_RED;
				_timerText.transform.DOScale(0.9f, 0.9f);
				_timerText.DOColor(Color.white, 0.5f);
			}
			else
			{
				// Once the offer has expired, the panel stops listening and the text keeps its
				// last value. The next OnEnable subscribes again.
				TimeManager.OnTimeValueUpdated -= SetTimer;
			}
		}
	}

	private void OnShopProductBought(ShopProduct shopProduct)
	{
		// Id, amounts and type must match, so a product with the same id but different chips or
		// tickets, or another offer of the same pack, does not trigger this panel's animation.
		if (shopProduct.id == _offerData.product.id
			&& shopProduct.chips == _offerData.product.chips
			&& shopProduct.tickets == _offerData.product.tickets
			&& shopProduct.type == _offerData.product.type)
		{
			StartCoroutine(OnPurchase(shopProduct));
			if (OnPurchaseCompleted != null) OnPurchaseCompleted();
		}
	}

	public void OnClickPurchase()
	{
		// Only requests the purchase. Particles and events follow when ShopManager raises
		// OnShopProductBought for a matching product.
		ShopManager.Instance.PurchaseProduct(_offerData.product);
	}

	IEnumerator OnPurchase(ShopProduct product)
	{
		// Waits until the end of the current frame before launching any particles.
		yield return new WaitForEndOfFrame();

		if (product.chips > 0)
		{
			_rewardParticles[0].MoveParticles(ParticleTarget.Chips, product.chips, 0.5f);
		}

		if (product.tickets > 0)
		{
			_rewardParticles[1].MoveParticles(ParticleTarget.Tickets, product.tickets, 0.5f);
		}
		// A null productId takes the 2.5 s branch before Contains is evaluated.
		if (product.productId == null)
			yield return new WaitForSeconds(2.5f);
		else
			if (product.productId.Contains("SpinToken"))
			yield return new WaitForSeconds(0.25f);
		else
			yield return new WaitForSeconds(2.5f);

		if (OnParticlesReachDestination != null) OnParticlesReachDestination();
	}
	#endregion
}
