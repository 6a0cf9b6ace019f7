using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Section that opens coupon entry. It gives no chips itself.
/// </summary>
public class FreeChipsPromoCode : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void OnClick()
    {
        MenuManager.Instance.Show<CouponMenu>(LanguageManager.GetText("USE_PROMO_CODE"));
    }

}
