/*
 * Shows one status symbol category's sponsor upgrade bonus, with a checkbox per item, and dims the
 * texts until every item is owned. Init stores the category type, subscribes to two static
 * StatusSymbolManager events and draws once. Both handlers ignore events for other types and
 * redraw through UpdateInfo. OnDestroy unsubscribes, so the static events keep no reference to a
 * destroyed panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SponsorUpgradeUI : MonoBehaviour 
{
    private StatusSymbolType _statusSymbolType;

    public Text sponsorUpgradeText;
    public Text bigText;
    public Text smallText;
    public Transform checkboxHolder;
    public StatusSymbolMenuTypePanel panel;
    public Color sponsorUpgradeLockedColor;
       
    public void Init(StatusSymbolType type)
    {
        _statusSymbolType = type;
        StatusSymbolManager.OnCategoryCompleted += OnCategoryCompleted;
        StatusSymbolManager.OnSymbolStateChanged += OnSymbolStateChanged;
        UpdateInfo();
    }

    void OnDestroy() 
    {
        StatusSymbolManager.OnCategoryCompleted -= OnCategoryCompleted;
        StatusSymbolManager.OnSymbolStateChanged -= OnSymbolStateChanged;
    }

    private void OnSymbolStateChanged(StatusSymbolInfo symbolInfo)
    {
        if(symbolInfo.type != _statusSymbolType) {
            return;
        }
        UpdateInfo();
    }

    private void OnCategoryCompleted(StatusSymbolCategory category)
    {
        if(category.type != _statusSymbolType) {
            return;
        }
        UpdateInfo();
    }

    /// <summary>
    /// Rebuilds the texts, checkboxes and colours from the manager's current category data, so it
    /// can run any number of times.
    /// </summary>
    public void UpdateInfo()
    {
        StatusSymbolCategory category = StatusSymbolManager.Instance.GetCategory(_statusSymbolType);

        // The three multiplier types share the percentage text from GetUpgradeBonus and differ
        // only in the small label; a type not listed leaves both texts unchanged.
        switch (category.sponsorUpgradeType) 
        {
                case SponsorUpgradeType.DURATION_MULTIPLIER:
                bigText.text = SponsorManager.Instance.GetUpgradeBonus(category.sponsorUpgradeAmount) + "% " + LanguageManager.GetText("SPONSOR_UPGRADE_PERCENTAGE_EXTRA").ToUpper();
                smallText.text = LanguageManager.GetText("SPONSOR_UPGRADE_DURATION_REWARD").ToUpper();
                break;
            case SponsorUpgradeType.CHIPS_MULTIPLIER:
                bigText.text = SponsorManager.Instance.GetUpgradeBonus(category.sponsorUpgradeAmount) + "% " + LanguageManager.GetText("SPONSOR_UPGRADE_PERCENTAGE_EXTRA").ToUpper();
                smallText.text = LanguageManager.GetText("SPONSOR_UPGRADE_CHIPS_REWARD").ToUpper();
                break;
            case SponsorUpgradeType.TICKETS_MULTIPLIER:
                bigText.text = SponsorManager.Instance.GetUpgradeBonus(category.sponsorUpgradeAmount) + "% " + LanguageManager.GetText("SPONSOR_UPGRADE_PERCENTAGE_EXTRA").ToUpper();
                smallText.text = LanguageManager.GetText("SPONSOR_UPGRADE_TICKETS_REWARD").ToUpper();
                break;
            case SponsorUpgradeType.SLOT_UNLOCK_MULTIPLIER:
                bigText.text = LanguageManager.GetText("SPONSOR_UPGRADE_EXTRA_SLOT").ToUpper();
                smallText.text = LanguageManager.GetText("SPONSOR_UPGRADE_AVAILABLE").ToUpper();
                break;
        }

        // Starts true, so an empty item list counts as fully owned and shows the unlocked colour.
        bool allItemsOwned = true;
        for(int i = 0; i < category.items.Count; i++) 
        {
            StatusSymbolInfo symbolInfo = category.items[i];
            // Checkbox i is the first child of checkboxHolder's child i, so the holder needs at
            // least as many children as the category has items.
            Transform child = checkboxHolder.GetChild(i).GetChild(0);
            if (symbolInfo.state == StatusSymbolState.OWNED) 
            {
                child.gameObject.SetActive(true);
                // Fills the check image to 1 over 0.5 s each time UpdateInfo runs; unowned items
                // are only deactivated.
                child.GetComponent<Image>().DOFillAmount(1.0f, 0.5f);
            } 
            else 
            {
                child.gameObject.SetActive(false);
                allItemsOwned = false;
            }
        }

        // White marks the upgrade as earned; otherwise all three texts take
        // sponsorUpgradeLockedColor.
        Color color = allItemsOwned ? Color.white : sponsorUpgradeLockedColor;
        sponsorUpgradeText.color = color;
        bigText.color = color;
        smallText.color = color;
    }
}
