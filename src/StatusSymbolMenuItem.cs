/*
 * Shows one status symbol as a card and handles buying it. SetInfo copies the symbol's sprites,
 * price and reputation into the card and calls ShowState, which resets every toggled element
 * before applying the state's look. Click buys only from AVAILABLE, and asks first when the
 * purchase would leave too few chips for the cheapest active spot's buy-in. BuyStatusSymbol hands
 * ownership to StatusSymbolManager, sends reputation particles and animates the switch to the
 * owned look.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StatusSymbolMenuItem : MonoBehaviour
{
	public GameObject availableGameObject;
	public GameObject lockedGameObject;
	public Text chipsAmountText;
	public Text reputationAmountText;
	public Image symbolImage;
	public Image symbolGlowImage;
	public GameObject lightBackground;
	public GameObject darkBackground;
	public GameObject reputationInfo;
	public Button button;
	public StatusSymbolInfo info;
	public Image check;

	[Header("Border")]
	public Image topBorderDarkBackground;
	public Image bottomBorderDarkBackground;

	public Color availableColor;
	public Color lockedColor;
	public Color unavailableColor;

	public MoveParticlesComp particles;
	StatusSymbolManager statusSymbolManager;

	private void Start(){

	}

	private void OnDestroy(){
	}

	/// <summary>
	/// Ignores notifications when no symbol is set or when the changed symbol is not the one this
	/// card holds; only a change to its own symbol refreshes the look.
	/// </summary>
	void OnSymbolStateChanged(StatusSymbolInfo info){
		if (this.info == null || this.info != info)
		{
			return;
		}

		ShowState(info.state);
	}

	public void SetInfo(StatusSymbolInfo _info){
		this.info = _info;
		symbolImage.sprite = _info.symbol;
		symbolGlowImage.sprite = _info.symbolGlow;
		chipsAmountText.text = LanguageManager.GetText("PRICE")+" "+UITools.ShortFormatNumber(_info.chips, true, 10000, 3);
		reputationAmountText.text = "+" + _info.reputation.ToString();
		ShowState(info.state);
	}

	public void Click(){

		// Only an AVAILABLE symbol can be bought; LOCKED, UNAVAILABLE and OWNED cards ignore
		// clicks.
		if(info.state != StatusSymbolState.AVAILABLE){
			return;
		}

		if(WorldManager.Instance == null){
			Debug.LogError("[StatusSymbolMenuItem.cs] Click() WorldManager.Instance == null");
			return;
		}

		if(PlayerManager.Instance == null){
			Debug.LogError("[StatusSymbolMenuItem.cs] Click() PlayerManager.Instance == null");
			return;
		}

		Spot spot = WorldManager.Instance.GetCheapestActiveSpot();
		long chipsDiff = PlayerManager.Instance.UserChips - info.chips;

		// Three outcomes: a price above the user's total chips opens the not-enough-chips dialog;
		// chips left after paying below the cheapest active spot's buy-in open a warning that
		// receives this card; otherwise the purchase goes through. Example: 5,000 chips, price
		// 4,000 and buy-in 2,000 leave 1,000, so the warning shows.
		if(info.chips > PlayerManager.Instance.UserInfo.TotalChips){
			MenuManager.Instance.Show<DecisionMenu>(DecisionMenuType.NOT_ENOUGH_CHIPS_STATUS_SYMBOL);
		}else if(chipsDiff < spot.matchInfo.buyinChips){
			MenuManager.Instance.Show<DecisionMenu>(DecisionMenuType.STATUS_SYMBOL_WARNING, this);
		}else{
			BuyStatusSymbol();
		}
	}

	public void BuyStatusSymbol(){
		if(StatusSymbolManager.Instance == null){
			Debug.LogError("[StatusSymbolMenuItem.cs] BuyStatusSymbol() StatusSymbolManager.Instance == null");
			return;
		}

		StatusSymbolManager.Instance.OwnStatusSymbol(info);

		particles.path = MenuManager.Instance.reputationParticlesPath;
		particles.MoveParticles(ParticleTarget.Reputation, info.reputation, 0.5f, LevelUI.LevelParticlesID);

		if(LevelUI.OnCanPlayQueuedReputationAnimations != null){
			LevelUI.OnCanPlayQueuedReputationAnimations();
		}

		// Ownership and particles are handled even for an inactive card, but the animation and
		// sound are skipped because StartCoroutine cannot run on an inactive object.
		if(gameObject.activeInHierarchy == false){
			return;
		}

		StartCoroutine(ShowOwnedAnimation());
		SoundManager.Instance.PlaySound("Buy");
	}

	/// <summary>
	/// Every element a state may toggle is reset first, so switching states leaves nothing from the
	/// previous one; border colors are set only in the non-owned cases.
	/// </summary>
	void ShowState(StatusSymbolState state){
		availableGameObject.SetActive(false);
		lockedGameObject.SetActive(false);
		chipsAmountText.gameObject.SetActive(false);
		reputationInfo.SetActive(true);
		check.gameObject.SetActive(false);
		lightBackground.SetActive(false);
		darkBackground.SetActive(true);
		symbolGlowImage.enabled = false;
		symbolGlowImage.transform.localScale = new Vector3(0.8f, 0.8f, 1);
		symbolImage.color = new Color(1, 1, 1, 1f);

		switch(state){
			case StatusSymbolState.LOCKED:
				lockedGameObject.gameObject.SetActive(true);
				topBorderDarkBackground.color = lockedColor;
				bottomBorderDarkBackground.color = lockedColor;
				symbolImage.color = new Color(0, 0, 0, 0.392156899f);
			break;

			case StatusSymbolState.UNAVAILABLE:
				lockedGameObject.gameObject.SetActive(true);
				topBorderDarkBackground.color = unavailableColor;
				bottomBorderDarkBackground.color = unavailableColor;
				symbolImage.color = new Color(0, 0, 0, 0.392156899f);
			break;

			case StatusSymbolState.AVAILABLE:
				availableGameObject.gameObject.SetActive(true);
				chipsAmountText.gameObject.SetActive(true);
				topBorderDarkBackground.color = availableColor;
				bottomBorderDarkBackground.color = availableColor;
				symbolImage.color = new Color(1, 1, 1, 0.392156899f);
			break;

			case StatusSymbolState.OWNED:
				check.gameObject.SetActive(true);
				lightBackground.SetActive(true);
				darkBackground.SetActive(false);
				reputationInfo.SetActive(false);
				check.fillAmount = 1;
				symbolImage.color = new Color(1, 1, 1, 1);
				symbolGlowImage.enabled = true;
				symbolGlowImage.transform.localScale = Vector3.one;
			break;
		}
	}

	/// <summary>
	/// Waits one frame, then reaches the owned look through tweens: the check fills over 0.2 s, the
	/// symbol turns white, and the glow grows to 1.1 and settles back to 1 after a 0.2 s delay.
	/// </summary>
	IEnumerator ShowOwnedAnimation(){
		yield return null;

		check.gameObject.SetActive(true);
		check.DOFillAmount(1, 0.2f);
		lightBackground.SetActive(true);
		darkBackground.SetActive(false);
		reputationInfo.SetActive(false);
		symbolImage.DOColor(Color.white, 0.1f);
		symbolGlowImage.enabled = true;
		symbolGlowImage.transform.DOScale(1.1f, 0.2f);
		symbolGlowImage.transform.DOScale(1f, 0.2f).SetDelay(0.2f);
	}
}
