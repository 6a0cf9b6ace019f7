/*
 * Shows a single offer in an OfferPanel, framed by a flash, rotating rays and a pulsing glow. Show
 * fills in the panel, disables the HUD shop and profile buttons, and pops everything in after half
 * a second. After a purchase, Hide closes the menu at once. Otherwise the first Hide call flies
 * the panel to the chips or tickets HUD icon, raises OnOfferMenuClosed, and closes the menu when
 * the flight ends. Purchase completion and arriving particles come in through static OfferPanel
 * events that are hooked only while the menu is enabled.
 */
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class OfferMenu : BaseMenu
{
    public static Action BuyClickedAction;
    public static Action<OfferData> OnOfferMenuClosed;

    /// <summary>
    /// Both flags are cleared in OnEnable; _alreadyPressedHide stops repeated Hide calls from
    /// starting a second fly-away.
    /// </summary>
    private bool _alreadyBought;
    private bool _alreadyPressedHide;

    [SerializeField] private OfferPanel _offerPanel;

    [Space]
    [SerializeField] private Image _glow;
    [SerializeField] private Image _rays;
    [SerializeField] private CanvasGroup _flashBackground;
    [SerializeField] private Button _closeButton;
    [SerializeField] private Image _backGround;
    
    private void Awake()
    {
        SetOfferPanel();
    }

    /// <summary>
    /// With no panel assigned, this loads the Menus/OfferPanel prefab from Resources, parents it
    /// under this menu and sizes it to 1195 by 650.
    /// </summary>
    private void SetOfferPanel()
    {
        if (_offerPanel == null)
        {
            var offerPanel = Instantiate(Resources.Load($"Menus/OfferPanel")) as GameObject;
            _offerPanel = offerPanel.GetComponent<OfferPanel>();
            _offerPanel.UseAsMenu(true);
            RectTransform rectTransform = _offerPanel.GetComponent<RectTransform>();
            rectTransform.SetParent(transform);
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 650);
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1195);
        }
    }

    private void OnEnable()
    {
        OfferPanel.OnParticlesReachDestination += OnParticlesReachDestination;
        OfferPanel.OnPurchaseCompleted += OnPurchaseCompleted;

        _alreadyBought = false;
        _alreadyPressedHide = false;
    }

    private void OnPurchaseCompleted()
    {
        _offerPanel.SetButtonInteractable(false);
        _alreadyBought = true;
    }

    void OnFadeOutComplete()
    {
        StartCoroutine(Animate());
    }

    private void OnDisable()
    {
        OfferPanel.OnParticlesReachDestination -= OnParticlesReachDestination;
        OfferPanel.OnPurchaseCompleted -= OnPurchaseCompleted;
        // Killing tweens by target also drops their pending OnComplete callbacks, such as the
        // fly-away fade that calls base.Hide.
        DOTween.Kill(_offerPanel.transform);
        DOTween.Kill(_offerPanel.GetComponent<CanvasGroup>());
        DOTween.Kill(_flashBackground);
        DOTween.Kill(_flashBackground.transform);
        // The endless rays and glow loops stop too; otherwise only the fly-to-HUD path stops them.
        _rays.transform.DOKill();
        _glow.DOKill();
        ResetOfferPanel();
    }

    public override void Show(params object[] args)
    {
        base.Show(args);
        _closeButton.gameObject.SetActive(false);
        // An alpha of 150/255, about 0.59, dims the screen behind the offer; Hide clears it.
        _backGround.color = new Color(0, 0, 0, 150/255f);
        SetHUDState(false);
        // Resetting before SetOfferData puts the panel back under this menu at scale 0, ready for
        // Animate to grow it.
        ResetOfferPanel();
        _offerPanel.SetOfferData((OfferData)args[0]);
        StartCoroutine(Animate(0.5f));
    }

    public override void Hide()
    {
        _closeButton.gameObject.SetActive(false);
        _backGround.color = new Color(0, 0, 0, 0);
        if (_alreadyBought)
        {
            base.Hide();
            SetHUDState(true);
        }
        else
        {
            // The buy button is disabled before the guard, so every Hide call without a purchase
            // disables it.
            _offerPanel.SetButtonInteractable(false);
            
            if (_alreadyPressedHide)
                return;
            
            _alreadyPressedHide = true;
            
            // Ticket offers fly to the tickets icon; chips and any other currency fly to the chips
            // icon.
            switch (_offerPanel.OfferData.product.currencyType)
            {
                case ShopProductCurrencyType.CHIPS:
                    StartCoroutine(AnimateToHUD());
                    break;
                case ShopProductCurrencyType.TICKET:
                    StartCoroutine(AnimateToHUD(ParticleTarget.Tickets));
                    break;
                default:
                    StartCoroutine(AnimateToHUD());
                    break;
            }
            OnOfferMenuClosed?.Invoke(_offerPanel.OfferData);
        }
    }

    private void ResetOfferPanel()
    {
        if (_offerPanel != null)
        {
            _offerPanel.gameObject.transform.SetParent(transform);
            _offerPanel.gameObject.transform.localPosition = Vector3.zero;
            _offerPanel.gameObject.transform.localRotation = Quaternion.identity;
            // Zero-duration tweens set the panel and flash to scale 0 and the glow to 0.6 alpha,
            // which is the low end of its pulse.
            _offerPanel.gameObject.transform.DOScale(0, 0);
            _offerPanel.GetComponent<CanvasGroup>().alpha = 1.0f;
        }

        _flashBackground.DOFade(0, 0);
        _glow.DOFade(0.6f, 0);
        _rays.transform.DORotate(new Vector3(0, 0, 0), 0, RotateMode.FastBeyond360);
        _flashBackground.gameObject.transform.DOScale(0, 0);
    }

    private void SetHUDState(bool state)
    {
        HUD.Instance.EnableShopButtons(state);
        HUD.Instance.EnableProfileButton(state);
    }

    /// <summary>
    /// After the delay and one end-of-frame wait, the flash grows from 0.3 s and fades in from 0.4
    /// s. The rays turn once every 35 seconds without end, the glow pulses between 0.6 and 0.8, and
    /// the panel pops to full size over 0.5 s.
    /// </summary>
    IEnumerator Animate(float delay = 0.0f)
    {
        if (delay != 0)
            yield return new WaitForSeconds(delay);

        yield return new WaitForEndOfFrame();
        _flashBackground.gameObject.transform.DOScale(1, 0.2f).SetDelay(0.3f);
        _flashBackground.DOFade(1, 0.1f).SetDelay(0.4f);
            
        _rays.transform.DORotate(new Vector3(0, 0, 360), 35, RotateMode.FastBeyond360).SetLoops(-1).SetEase(Ease.Linear);
        _glow.DOFade(0.8f, 0.3f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        _offerPanel.transform.DOScale(1.0f, 0.5f).SetEase(Ease.OutBack);

        // The close button comes back as soon as these tweens start, not when they finish.
        _closeButton.gameObject.SetActive(true);
    }

    IEnumerator AnimateToHUD(ParticleTarget target = ParticleTarget.Chips)
    {
        Vector3 tempTransform;
        switch (target)
        {
            case ParticleTarget.Chips:
                tempTransform = HUD.Instance.chipsIcon.transform.position;
                break;
            case ParticleTarget.Tickets:
                tempTransform = HUD.Instance.ticketsIcon.transform.position;
                break;
            default:
                tempTransform = HUD.Instance.chipsIcon.transform.position;
                break;
        }
        
        yield return new WaitForEndOfFrame();
        float duration = 0.75f;

        // The flash swells for 0.43 s, then shrinks and fades over 0.35 s and ends the endless
        // rays and glow loops.
        _flashBackground.gameObject.transform.DOScale(1.1f, 0.43f).OnComplete(() =>
        {
            _flashBackground.gameObject.transform.DOScale(0, 0.35f);
            _flashBackground.DOFade(0, 0.35f);
            
            _rays.transform.DOKill();
            _glow.DOKill();
        });

        // The panel moves to this menu's parent for the flight; ResetOfferPanel brings it back.
        _offerPanel.gameObject.transform.SetParent(transform.parent);

        // The panel grows to 1.1 by 0.3 s, shrinks to 0.1 between 0.55 and 0.9 s, and travels
        // between 0.6 and 1.35 s. Its x and y moves use different eases, so the path curves, and x
        // lands 0.5 units right of the icon.
        _offerPanel.gameObject.transform.DOScale(1.1f, 0.3f).SetEase((Ease.OutCirc)).OnComplete(() =>
        {
            _offerPanel.gameObject.transform.DOScale(0.1f, 0.35f).SetDelay(0.25f).SetEase(Ease.OutQuint);
        });
        _offerPanel.gameObject.transform.DOMoveX(tempTransform.x + 0.5f, duration).SetDelay(0.6f)
            .SetEase(Ease.OutQuad);
        _offerPanel.gameObject.transform.DOMoveY(tempTransform.y, duration).SetDelay(0.6f)
            .SetEase(Ease.InQuint);

        // The fade runs from 1.15 to 1.35 s, ending with the flight. Its callback shows the
        // offer-added message on the chips button, resets the panel, restores the HUD buttons and
        // closes the menu.
        _offerPanel.gameObject.GetComponent<CanvasGroup>().DOFade(0.0f, 0.2f).SetDelay(duration + 0.4f).OnComplete(() =>
        {
            HUD.Instance.chipsButton.GetComponent<ShopButton>().shopButtonMessage.Show(ShopButtonMessageType.OFFER_ADDED, 0);
            ResetOfferPanel();
            SetHUDState(true);
            base.Hide();
        });
    }

    IEnumerator AnimateBack()
    {
        yield return new WaitForEndOfFrame();

        _flashBackground.gameObject.transform.DOScale(0, 0.5f).SetEase(Ease.InBack);
        _flashBackground.DOFade(0, 0.5f);

        // Hide runs once the shrink finishes, and after a purchase it closes the menu directly.
        _offerPanel.transform.DOScale(0f, 0.5f).SetEase(Ease.InBack).OnComplete(() => { Hide(); });
    }

    void OnParticlesReachDestination()
    {
        HideWithAnimation();
    }

    public void BuyButtonClicked()
    {
        BuyClickedAction?.Invoke();
    }

    public void HideWithAnimation()
    {
        StartCoroutine(AnimateBack());
    }
}
