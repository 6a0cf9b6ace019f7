/*
 * Opens the coupon menu, titled with the localized REDEEM_TITLE text, when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class RedeemButton : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }

    public void Clicked()
    {
        MenuManager.Instance.Show<CouponMenu>(LanguageManager.GetText("REDEEM_TITLE"));
    }
}
