using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One reward line of an offer panel (chips, tickets or spin tokens); hidden when the offer gives
/// none of it.
/// </summary>
public class OfferReward : MonoBehaviour
{
    [SerializeField]
    private Text _amountText;

    public void Show(long amount, ShopProductCurrencyType currencyType, string productId = null)
    {
        // A spin token reward needs the token's id as well as an amount.
        bool show = amount > 0 && (currencyType != ShopProductCurrencyType.SPIN_TOKEN || !string.IsNullOrEmpty(productId));
        gameObject.SetActive(show);

        if (!show)
        {
            return;
        }

        switch (currencyType)
        {
            case ShopProductCurrencyType.CHIPS:
                _amountText.text = UITools.StringFormatCurrencyWithoutSymbol(amount);
                break;
            case ShopProductCurrencyType.TICKET:
                _amountText.text = amount.ToString();
                break;
            case ShopProductCurrencyType.SPIN_TOKEN:
                _amountText.text = amount + "x";
                break;
        }
    }
}
