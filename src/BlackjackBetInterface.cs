/*
 * Lets the player build a blackjack bet from up to four chip denominations and a max button, then
 * sends it off. Init picks the denominations and sets up the button faces. It then either keeps an
 * earlier bet the player can still afford or starts a fresh one with a preselected chip. Each
 * chip, max or remove click edits totalBet together with the parallel chips (sprites) and
 * chipValues (fiche indices) columns, then refreshes the total stack display and the button
 * states. ClickedBet locks further edits and hands totalBet and chipValues to
 * BlackjackEventHandler; GetBetSprites and GetDoubleBetSprites later turn the same columns into
 * sprite stacks.
 */
using DG.Tweening;
using GameSparks.Core;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BlackjackBetInterface : MonoBehaviour
{
    public List<Text> chipBetButtonText;
    public List<Image> chipBetButtonImage;
    public BlackjackChipBet totalBetStack;
    public Color disabledColor;

    [SerializeField]
    private Image maxButtonImage;
    [SerializeField]
    private Text maxAmountText;
    [SerializeField]
    private Color maxButtonColor;
    [SerializeField]
    private Color maxButtonColorYellow;
    [SerializeField]
    private GameObject maxTextWhite;
    [SerializeField]
    private GameObject maxTextBlack;
    [SerializeField]
    private List<CanvasGroup> chipButtons;
    [SerializeField]
    private CanvasGroup exceedText;


    /// <summary>
    /// Fiche indices shown on the chip buttons, one per button slot, taken from the table's
    /// bettingAmounts when present and otherwise 0 to 3.
    /// </summary>
    private List<int> chipValueIndex;
    private long totalBet;
    /// <summary>
    /// Four columns, one per button slot, holding one sprite per chip added with that button, in
    /// click order.
    /// </summary>
    private List<List<Sprite>> chips;
    /// <summary>
    /// Same shape as chips but holding fiche indices; this is what ClickedBet sends and what
    /// GetBetSprites rebuilds sprites from.
    /// </summary>
    private List<List<int>> chipValues;
    /// <summary>
    /// Set by ClickedBet; while it is true every edit handler returns early, and both paths of Init
    /// clear it again.
    /// </summary>
    private bool placedBet;

    private string exceedString;
    private string betEmptyString;


    [SerializeField]
    private GameObject headerText;
    [SerializeField]
    private GameObject spotLight;
    [SerializeField]
    private GameObject removeChipButton;
    [SerializeField]
    private GameObject chipButtonHolder;
    [SerializeField]
    private GameObject dealButton;
    [SerializeField]
    private GameObject maxButton;

    public void Init()
    {
        if (BlackJackManager.Instance.CurrentBlackjackInfo != null && BlackJackManager.Instance.CurrentBlackjackInfo.bettingAmounts.Count != 0)
        { chipValueIndex = BlackJackManager.Instance.CurrentBlackjackInfo.bettingAmounts; }
        else
        { chipValueIndex = new List<int> { 0, 1, 2, 3 }; }

        totalBetStack.IsTotal = true;

        placedBet = false;
        // A previous bet still within the player's chips is kept as it is, so totalBet and the
        // columns survive and no chip is preselected; otherwise everything is reset below.
        if (totalBet > 0 && totalBet <= PlayerManager.Instance.UserChips)
        {
            SetButtonsActive();
            UpdateChipStack();
            gameObject.SetActive(true);

            StartCoroutine(AnimateBetInterface());

            return;
        }
        totalBet = 0;

        chips = new List<List<Sprite>>();
        chips.Add(new List<Sprite>());
        chips.Add(new List<Sprite>());
        chips.Add(new List<Sprite>());
        chips.Add(new List<Sprite>());

        chipValues = new List<List<int>>();
        chipValues.Add(new List<int>());
        chipValues.Add(new List<int>());
        chipValues.Add(new List<int>());
        chipValues.Add(new List<int>());

        // Button i shows fiche chipValueIndex[i], so chipValueIndex needs at least as many entries
        // as there are button texts and images.
        for (int i = 0; i < chipBetButtonText.Count; i++)
        {
            chipBetButtonImage[i].sprite = FicheManager.Instance.GetFicheSprite(chipValueIndex[i]);
            // Values of 100000 and above use the short number format, while smaller ones are
            // printed in full.
            if (FicheManager.Instance.GetFicheValue(chipValueIndex[i]) >= 100000)
                chipBetButtonText[i].text = "+" + UITools.ShortFormatNumber(FicheManager.Instance.GetFicheValue(chipValueIndex[i]));
            else
                chipBetButtonText[i].text = "+" + FicheManager.Instance.GetFicheValue(chipValueIndex[i]);
        }

        maxAmountText.text = BlackJackManager.Instance.GetMaxBetAmount().ShortFormatNumber();

        UpdateTexts();

        exceedText.alpha = 0.0f;
        exceedText.gameObject.GetComponent<Text>().text = exceedString;

        // Preselects the second denomination when it is affordable and falls back to the first;
        // ClickedChip still runs its max and wallet checks, so if even the first chip is too dear
        // the not-enough-chips menu shows.
        if (FicheManager.Instance.GetFicheValue(chipValueIndex[1]) <= PlayerManager.Instance.UserChips)
        { ClickedChip(1); }
        else
        { ClickedChip(0); }

        SetButtonsActive();

        UpdateChipStack();
        gameObject.SetActive(true);

        StartCoroutine(AnimateBetInterface());
    }

    /// <summary>
    /// Runs from Init and on every language change; the exceed message embeds the current max bet.
    /// </summary>
    private void UpdateTexts()
    {
        betEmptyString = LanguageManager.GetText("BET_CANT_BE_ZERO");
        exceedString = LanguageManager.GetText("BET_CANT_EXCEED", UITools.StringFormatCurrency(BlackJackManager.Instance.GetMaxBetAmount()));

    }

    /// <summary>
    /// Restores chipValues from the wrapped lists without touching chips, totalBet or the buttons;
    /// GetBetSprites rebuilds sprites from these indices only when chips is null or empty.
    /// </summary>
    public void Init(List<ListWrapper> wrappedList)
    {
        if (BlackJackManager.Instance.CurrentBlackjackInfo != null && BlackJackManager.Instance.CurrentBlackjackInfo.bettingAmounts.Count != 0)
        { chipValueIndex = BlackJackManager.Instance.CurrentBlackjackInfo.bettingAmounts; }
        else
        { chipValueIndex = new List<int> { 0, 1, 2, 3 }; }

        totalBetStack.IsTotal = true;

        maxAmountText.text = BlackJackManager.Instance.GetMaxBetAmount().ShortFormatNumber();

        chipValues = new List<List<int>>();


        for (int i = 0; i < wrappedList.Count; i++)
        {
            chipValues.Add(wrappedList[i].list);
        }
    }

    /// <summary>
    /// A chip that would push the total over the table max drops to half alpha and keeps its text
    /// colour. One that fits the max but not the wallet stays opaque with disabledColor text.
    /// Otherwise the text is white.
    /// </summary>
    public void SetButtonsActive()
    {
        for (int i = 0; i < chipBetButtonText.Count; i++)
        {
            if (totalBet + FicheManager.Instance.GetFicheValue(chipValueIndex[i]) > BlackJackManager.Instance.GetMaxBetAmount())
            {
                chipButtons[i].alpha = 0.5f;
            }
            else if (totalBet + FicheManager.Instance.GetFicheValue(chipValueIndex[i]) > PlayerManager.Instance.UserChips)
            {
                chipBetButtonText[i].color = disabledColor;
                chipButtons[i].alpha = 1.0f;
            }
            else
            {
                chipBetButtonText[i].color = Color.white;
                chipButtons[i].alpha = 1.0f;
            }
        }

        // The max button switches to maxButtonColor with white text once the total reaches the
        // max; otherwise it is yellow, with the amount greyed when the max is more than the player
        // owns.
        if (totalBet >= BlackJackManager.Instance.GetMaxBetAmount())
        {
            maxButtonImage.color = maxButtonColor;
            maxAmountText.color = Color.white;
            maxTextWhite.SetActive(true);
            maxTextBlack.SetActive(false);
        }
        else
        {
            maxButtonImage.color = maxButtonColorYellow;
            maxAmountText.color = maxButtonColorYellow;
            maxTextWhite.SetActive(false);
            maxTextBlack.SetActive(true);

            if (BlackJackManager.Instance.GetMaxBetAmount() > PlayerManager.Instance.UserChips)
            {
                maxAmountText.color = disabledColor;
            }
        }
    }

    public void ClickedMax()
    {
        if (placedBet)
            return;

        // Unlike a chip click, an unaffordable max opens the decision menu rather than the fading
        // warning.
        if (BlackJackManager.Instance.GetMaxBetAmount() > PlayerManager.Instance.UserChips)
        {
            MenuManager.Instance.Show<DecisionMenu>(DecisionMenuType.NOT_ENOUGH_CHIPS_BLACKJACK);
            return;
        }

        totalBet = BlackJackManager.Instance.GetMaxBetAmount();

        chips = new List<List<Sprite>>();
        chips.Add(new List<Sprite>());
        chips.Add(new List<Sprite>());
        chips.Add(new List<Sprite>());
        chips.Add(new List<Sprite>());

        chipValues = new List<List<int>>();
        chipValues.Add(new List<int>());
        chipValues.Add(new List<int>());
        chipValues.Add(new List<int>());
        chipValues.Add(new List<int>());

        // Splits the max greedily, from the last denomination toward index 0, taking the current
        // chip while it fits and otherwise moving one slot down. With chip values 100, 500, 1000
        // and 5000 and a max of 7200: 5000 once (2200 left), 1000 twice (200), 500 skipped, 100
        // twice (0). chipIndex also indexes the four-slot columns, so chipValueIndex must have at
        // most four entries here.
        long tempInt = totalBet;
        int chipIndex = chipValueIndex.Count - 1;

        while (tempInt > 0)
        {
            int ficheValue = FicheManager.Instance.GetFicheValue(chipValueIndex[chipIndex]);
            if (tempInt - ficheValue >= 0)
            {
                tempInt -= ficheValue;
                chips[chipIndex].Add(FicheManager.Instance.GetFicheSprite(chipValueIndex[chipIndex]));
                chipValues[chipIndex].Add(chipValueIndex[chipIndex]);
            }
            else
            {
                --chipIndex;
                // Ends once every denomination has been tried, even if a remainder is left.
                if (chipIndex < 0)
                    break;
            }
        }
        UpdateChipStack();
        SetButtonsActive();
    }


    public void ClickedChip(int index)
    {
        if (placedBet)
            return;
        // The table max is checked before the wallet, so a chip too big for both shows the fading
        // warning rather than the menu.
        if (totalBet + FicheManager.Instance.GetFicheValue(chipValueIndex[index]) > BlackJackManager.Instance.GetMaxBetAmount())
        {
            ShowExceedBetText(exceedString);
            return;
        }
        if (totalBet + FicheManager.Instance.GetFicheValue(chipValueIndex[index]) > PlayerManager.Instance.UserChips)
        {
            MenuManager.Instance.Show<DecisionMenu>(DecisionMenuType.NOT_ENOUGH_CHIPS_BLACKJACK);
            return;
        }

        SoundManager.Instance.PlaySound("AddChips");
        totalBet += FicheManager.Instance.GetFicheValue(chipValueIndex[index]);


        chips[index].Add(FicheManager.Instance.GetFicheSprite(chipValueIndex[index]));
        chipValues[index].Add(chipValueIndex[index]);

        UpdateChipStack();
        SetButtonsActive();
    }

    public void RemoveChip()
    {
        if (placedBet)
            return;
        long amount = 0;
        // Pops the last chip from the highest-index non-empty column; with all columns empty,
        // amount stays 0 and totalBet does not change.
        for (int i = chips.Count - 1; i >= 0; --i)
        {
            if (chips[i].Count != 0)
            {
                // The amount removed is FicheManager's value for that chip sprite.
                amount = FicheManager.Instance.GetFicheValue(chips[i][chips[i].Count - 1]);
                chips[i].RemoveAt(chips[i].Count - 1);
                chipValues[i].RemoveAt(chipValues[i].Count - 1);
                break;
            }
        }

        totalBet -= amount;

        UpdateChipStack();
        SetButtonsActive();
    }

    public void ClickedBet()
    {
        // A repeated click and an empty bet both show the zero-bet message.
        if (placedBet || totalBet == 0)
        {
            ShowExceedBetText(betEmptyString);
            return;
        }
        placedBet = true;

        // Sends the total and the per-column fiche indices; the object then stays hidden until the
        // next Init.
        BlackjackEventHandler.BlackjackPlayerBet(0, totalBet, chipValues);

        gameObject.SetActive(false);
    }

    private void UpdateChipStack()
    {
        // A shallow copy, so dropping empty columns for display keeps chips' four slots in place
        // while the inner lists stay shared.
        List<List<Sprite>> sprites = new List<List<Sprite>>(chips);

        for (int i = sprites.Count - 1; i >= 0; --i)
        {
            if (sprites[i].Count == 0)
                sprites.RemoveAt(i);
        }

        totalBetStack.UpdateAmount(sprites, totalBet);
    }

    private void ShowExceedBetText(string text)
    {
        exceedText.gameObject.GetComponent<Text>().text = text;
        // Killing first restarts the fade on rapid clicks: the text fades in over 0.1 s and fades
        // out over 0.4 s starting 0.9 s later.
        exceedText.DOKill();
        exceedText.DOFade(1.0f, 0.1f);
        exceedText.DOFade(0.0f, 0.4f).SetDelay(0.9f);
    }

    public List<List<Sprite>> GetBetSprites()
    {
        // After Init(wrappedList) only chipValues is known, so sprites are rebuilt from the stored
        // fiche indices into four fresh columns.
        if (chips == null || chips.Count == 0)
        {
            chips = new List<List<Sprite>>();
            chips.Add(new List<Sprite>());
            chips.Add(new List<Sprite>());
            chips.Add(new List<Sprite>());
            chips.Add(new List<Sprite>());
            for (int i = 0; i < chipValues.Count; ++i)
            {
                for (int j = 0; j < chipValues[i].Count; ++j)
                {
                    chips[i].Add(FicheManager.Instance.GetFicheSprite(chipValues[i][j]));
                }
            }
        }

        // Copies the non-empty columns into new lists, so callers can change the result without
        // touching chips.
        List<List<Sprite>> sprites = new List<List<Sprite>>();

        int listCount = chips.Count;
        for (int i = 0; i < listCount; ++i)
        {
            if (chips[i].Count > 0)
            {
                sprites.Add(new List<Sprite>());
                int spriteCount = chips[i].Count;
                for (int j = 0; j < spriteCount; ++j)
                    sprites[sprites.Count - 1].Add(chips[i][j]);
            }
        }

        return sprites;
    }

    public List<List<Sprite>> GetDoubleBetSprites()
    {
        // Each column is repeated after itself, so [A, A, B] becomes [A, A, B, A, A, B]; chips is
        // unchanged because GetBetSprites returns copies.
        List<List<Sprite>> sprites = GetBetSprites();

        int spriteListCount = sprites.Count;
        for (int i = 0; i < spriteListCount; ++i)
            sprites[i].AddRange(sprites[i]);

        return sprites;
    }

    private void Awake()
    {
        // Paired with the removal in OnDestroy, so a destroyed interface gets no more language
        // callbacks.
        LanguageManager.OnLanguageChanged += UpdateTexts;
    }

    private void OnDestroy()
    {
        StopCoroutine(AnimateBetInterface());
        KillTweens();
        LanguageManager.OnLanguageChanged -= UpdateTexts;

    }
    /// <summary>
    /// Shrinks every part to zero scale, then pops them back in with OutBack eases 0.1 s apart. The
    /// order is header, then spotlight and total stack together, then the remove button, each chip
    /// button in turn, and the deal button last.
    /// </summary>
    IEnumerator AnimateBetInterface() 
    {
        headerText.transform.localScale = Vector3.zero;
        spotLight.transform.localScale = Vector3.zero;
        totalBetStack.transform.localScale = Vector3.zero;
        removeChipButton.transform.localScale = Vector3.zero;
        for (int i = 0; i < chipButtonHolder.transform.childCount; ++i)
        { chipButtonHolder.transform.GetChild(i).transform.localScale = Vector3.zero; }
        dealButton.transform.localScale = Vector3.zero;

        yield return new WaitForSeconds(0.1f);
        headerText.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.1f);
        // The spotlight grows to its own scale of (1.3, -1, 0) rather than to 1.
        spotLight.transform.DOScale(new Vector3(1.3f,-1,0), 0.3f).SetEase(Ease.OutBack);
        totalBetStack.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.1f);
        removeChipButton.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < chipButtonHolder.transform.childCount; ++i)
        {
            chipButtonHolder.transform.GetChild(i).transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(0.1f);
        }
        dealButton.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Stops tweens on exactly the objects that AnimateBetInterface scales.
    /// </summary>
    void KillTweens()
    {
        headerText.transform.DOKill();
        spotLight.transform.DOKill();
        totalBetStack.transform.DOKill();
        removeChipButton.transform.DOKill();
        for (int i = 0; i < chipButtonHolder.transform.childCount; ++i)
        { chipButtonHolder.transform.GetChild(i).transform.DOKill(); }
        dealButton.transform.DOKill();
    }
}
