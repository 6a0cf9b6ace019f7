/*
 * Coupon entry popup: enabling it resets the title, input and redeem button to hidden and animates
 * the title and input in, while the redeem button slides into view only while the input holds
 * text. Redeeming passes the typed code to CouponManager, and any MessageMenu button click
 * refreshes the HUD with the player's user info.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CouponMenu : BaseMenu
{
    [SerializeField]
    private CanvasGroup _button;

    [SerializeField]
    private Text _title;

    private void Awake()
    {
        // Subscribes to a static event, so the matching unsubscribe in OnDestroy is needed to stop
        // the event keeping a destroyed menu alive.
        MessageMenu.OnButtonClicked += UpdateUserInfoManual;
    }

    private void OnDestroy()
    {
        MessageMenu.OnButtonClicked -= UpdateUserInfoManual;
    }

    private void OnEnable()
    {
        input.onValueChanged.AddListener(InputValueChanged);
        SetDefaultValues();
        StartCoroutine(Animate());
    }

    private void OnDisable()
    {
        input.onValueChanged.RemoveListener(InputValueChanged);
        StopCoroutine(Animate());
        KillTweens();
    }

    private void SetDefaultValues()
    {
        // Start state for the animations: input scaled to zero, button transparent and lowered to
        // y -140, and the title's alpha at zero with its colour kept.
        input.transform.localScale = Vector2.zero;
        _button.alpha = 0.0f;
        _title.color = new Color(_title.color.r, _title.color.g, _title.color.b, 0.0f);
        _button.transform.DOLocalMoveY(-140.0f, 0.0f);
    }

    private void KillTweens()
    {
        _title.DOKill();
        input.transform.DOKill();
        _button.DOKill();
        _button.transform.DOKill();
    }

    private IEnumerator Animate()
    {
        yield return new WaitForSeconds(0.1f);
        _title.DOFade(1.0f, 0.5f);
        yield return new WaitForSeconds(0.2f);
        input.transform.DOScale(1.0f, 0.5f).SetEase(Ease.OutBack);
    }

    private void InputValueChanged(string value)
    {
        // Empty text fades the button out and drops it back to the hidden y -140; any text fades
        // it in and moves it to -160.
        if (value == string.Empty)
        {
            _button.DOFade(0.0f, 0.2f);
            _button.transform.DOLocalMoveY(-140.0f, 0.2f);
        }
        else
        {
            _button.DOFade(1.0f, 0.2f);
            _button.transform.DOLocalMoveY(-160.0f, 0.2f);
        }
    }

    public override void Show(params object[] args)
    {
        base.Show(args);

        // ensure the popup title(first param) is upper case
        if (args.Length > 0)
            _title.text = ((string)args[0]).ToUpper();

        input.text = string.Empty;
    }

    public void RedeemClicked()
    {
        if (input.text != string.Empty)
            CouponManager.Instance.RedeemCoupon(input.text);
    }

    public InputField input;

    private void UpdateUserInfoManual()
    {
        HUD.Instance.SetUserInfoManual(PlayerManager.Instance.UserInfo);
    }
}
