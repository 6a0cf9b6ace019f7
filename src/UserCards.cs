/*
 * Drives the two-card hand display: Init loads each slot's card data and places its face-down
 * copy, ShowCards and FoldCards tween between the folded pose and the open pose with DOTween, and
 * the NoAnimation variants snap to the same end values. Before moving pieces, the transitions
 * complete and stop earlier tweens on several of them and write an explicit start pose for each
 * piece they move, so where an earlier animation stopped matters less. Fold text and card
 * highlights are passed on to child components.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class UserCards : MonoBehaviour
{
    /// <summary>
    /// Replaces the layout position only when the safe area has a nonzero y, applied once in Start.
    /// </summary>
    public Vector2 safeAreaPos;

    public CardImage[] cards;
    public GameObject tableShadow;
    public GameObject sideCardShadow;
    public GameObject closedCardsParent;
    public GameObject[] closedCards;
    public LanguageText foldText;
    public UnityEngine.UI.Image glow;

    /// <summary>
    /// Set by FoldCards and cleared by the SetAnimating coroutine or by Hide; FoldCards is the only
    /// method that reads it.
    /// </summary>
    private bool _animating = false;

    /// <summary>
    /// Card data for slots 0 and 1, written by Init; an index of 2 or more throws there.
    /// </summary>
    [HideInInspector]
    public CardInfo[] cardInfo = new CardInfo[2];

    private bool show = true;
    /// <summary>
    /// Last key passed to UpdateFoldText; because it starts empty, an empty key on the first call
    /// changes nothing.
    /// </summary>
    private string _currentKey = string.Empty;

    private void Start()
    {
        // Checked only once, so a safe area that changes later does not move the panel.
        if (SafeAreaManager.Instance.SafeArea.y != 0f)
        {
            RectTransform rectTransform = (RectTransform)transform;
            rectTransform.anchoredPosition = safeAreaPos;
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// Fills one slot, where 0 and 1 are the only valid indexes. With animate false, the face-down
    /// and face card of that slot are hidden and no pose is written.
    /// </summary>
    public void Init(CardInfo cardInfoObj, int index, bool animate = true)
    {
        cardInfo[index] = cardInfoObj;
        gameObject.SetActive(true);
        tableShadow.SetActive(true);
        sideCardShadow.SetActive(true);
        cards[index].Init(cardInfoObj, animate, true);
        if (!animate)
        {
            closedCards[index].SetActive(false);
            cards[index].gameObject.SetActive(false);
            return;
        }
        // Puts the shared parent into the folded pose (scale 0.9, y 0) that FoldCardsNoAnimation
        // also ends in and ShowCards starts from.
        closedCards[index].SetActive(true);
        closedCardsParent.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
        RectTransform rectTransform = closedCardsParent.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, 0f);

        rectTransform = (RectTransform)closedCards[index].GetComponent<RectTransform>();
        // Slot 0 slides from (-127, 14) to (-133, -20) in 0.25 s, 34 down and 6 left; slot 1
        // mirrors it, moving 6 right.
        if (index == 0)
        {
            rectTransform.anchoredPosition = new Vector2(-127f, 14f);
            rectTransform.DOAnchorPos(new Vector2(-133f, -20f), 0.25f);
        }
        if (index == 1)
        {
            rectTransform.anchoredPosition = new Vector2(-260f, 14f);
            rectTransform.DOAnchorPos(new Vector2(-254f, -20f), 0.25f);
        }
        rectTransform = (RectTransform)cards[index].shadow.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, 191f);
        // The face-down card fades in over 0.15 s, finishing before its 0.25 s slide ends.
        CanvasGroup cg = (CanvasGroup)closedCards[index].GetComponent<CanvasGroup>();
        cg.alpha = 0f;
        cg.DOFade(1f, 0.15f);
        // Table shadow flattened to zero height and side shadow lowered to -198, the folded values
        // ShowCards animates from.
        tableShadow.transform.localScale = new Vector3(1f, 0f, 1f);
        rectTransform = (RectTransform)sideCardShadow.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(8f, -198f);
    }

    /// <summary>
    /// Timeline with startDelay: the parent grows from 0.9 to 1 over 0.45–0.65 s and drops to y
    /// -130 over 0.45–0.8 s, the face cards and their shadows move over 0.56–1.01 s, and the table
    /// shadow grows over 0.57–0.77 s. Without startDelay every time is 0.45 s earlier.
    /// </summary>
    public void ShowCards(bool startDelay = true)
    {
        show = true;
        // Kill with complete set to true applies each stopped tween's end value first, and the
        // start pose written just after overrides it.
        DOTween.Kill(closedCardsParent, true);
        DOTween.Kill(closedCardsParent.GetComponent<RectTransform>(), true);
        DOTween.Kill(tableShadow, true);
        tableShadow.transform.localScale = new Vector3(1f, 0f, 1f);
        closedCards[0].SetActive(true);
        closedCards[1].SetActive(true);
        float animationSpeedMultiplier = 1f;
        float startDelayFloat = startDelay ? 0.45f : 0f;
        float flipDuration = 0.45f * animationSpeedMultiplier;
        float positionDelay = 0.11f * animationSpeedMultiplier;

        closedCardsParent.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
        RectTransform cardContainer = closedCardsParent.GetComponent<RectTransform>();
        cardContainer.anchoredPosition = new Vector2(cardContainer.anchoredPosition.x, 0f);
        closedCardsParent.transform.DOScale(1f, 0.2f * animationSpeedMultiplier).SetDelay(startDelayFloat);
        cardContainer.DOAnchorPosY(-130f, 0.35f * animationSpeedMultiplier).SetDelay(startDelayFloat);

        // The face cards rise from below, card 0 from (28, -186) to (6, 27) and card 1 with
        // mirrored x, while their shadows move from y 191 to -22.
        cards[0].gameObject.SetActive(true);
        RectTransform rectTransform = cards[0].GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(28f, -186f);
        rectTransform.DOAnchorPos(new Vector2(6f, 27f), flipDuration).SetDelay(positionDelay + startDelayFloat);
        rectTransform = cards[0].shadow.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, 191f);
        rectTransform.DOAnchorPosY(-22f, flipDuration).SetDelay(positionDelay + startDelayFloat);

        cards[1].gameObject.SetActive(true);
        rectTransform = cards[1].GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(-28f, -186f);
        rectTransform.DOAnchorPos(new Vector2(-6f, 27f), flipDuration).SetDelay(positionDelay + startDelayFloat);
        rectTransform = cards[1].shadow.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, 191f);
        rectTransform.DOAnchorPosY(-22f, flipDuration).SetDelay(positionDelay + startDelayFloat);

        rectTransform = sideCardShadow.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(8f, -198f);
        rectTransform.DOAnchorPosY(-4f, flipDuration).SetDelay(positionDelay + startDelayFloat);

        // Starts 0.01 s after the cards begin to move.
        tableShadow.transform.DOScaleY(1f, 0.2f * animationSpeedMultiplier).SetDelay(0.01f * animationSpeedMultiplier + positionDelay + startDelayFloat);

    }

    /// <summary>
    /// Only the root, the face cards and the face-down cards change; the parent, the shadows and
    /// any running tweens are left as they are.
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
        _animating = false;
        cards[0].Hide();
        cards[1].Hide();
        closedCards[0].SetActive(false);
        closedCards[1].SetActive(false);
    }

    /// <summary>
    /// Alpha jumps to 1 and then fades to 0 over 0.1 s; the objects stay active and only their
    /// CanvasGroup alpha ends at 0.
    /// </summary>
    public void HideClosedCards()
    {
        CanvasGroup cg = (CanvasGroup)closedCards[0].GetComponent<CanvasGroup>();
        cg.alpha = 1f;
        cg.DOFade(0f, 0.1f);
        cg = (CanvasGroup)closedCards[1].GetComponent<CanvasGroup>();
        cg.alpha = 1f;
        cg.DOFade(0f, 0.1f);
    }

    /// <summary>
    /// Animates the pair back to the folded pose. Calls made while a fold is still running are
    /// dropped. The guard is cleared after the total time `time`, by a coroutine, or at once by Hide;
    /// if this object is deactivated otherwise before then, the coroutine stops and the flag stays set.
    /// </summary>
    public void FoldCards(bool hide = true)
    {
        if (_animating)
        {
            return;
        }
        _animating = true;
        show = false;
        // Completes and stops tweens on the face cards, the side shadow and the parent; the table
        // shadow's scale is only overwritten on the next line.
        DOTween.Kill(cards[0], true);
        DOTween.Kill(cards[0].GetComponent<RectTransform>(), true);
        DOTween.Kill(cards[1], true);
        DOTween.Kill(cards[1].GetComponent<RectTransform>(), true);
        DOTween.Kill(sideCardShadow, true);
        DOTween.Kill(sideCardShadow.GetComponent<RectTransform>(), true);
        DOTween.Kill(closedCardsParent, true);
        DOTween.Kill(closedCardsParent.GetComponent<RectTransform>(), true);

        tableShadow.transform.localScale = new Vector3(1f, 1f, 1f);
        closedCardsParent.transform.localScale = Vector3.one;
        closedCards[0].SetActive(true);
        closedCards[1].SetActive(true);
        float animationSpeedMultiplier = 1f;
        float startDelay = 0f;
        float flipDuration = 0.45f * animationSpeedMultiplier;
        float positionDelay = 0.21f * animationSpeedMultiplier;

        // Guard time is 0 + 0.45 + 0.21 + 0.35 = 1.01 s, or 1.16 s with hide; the hide fade itself
        // runs from 1.35 to 1.5 s.
        float time = startDelay + flipDuration + positionDelay + 0.35f;

        // Cards
        cards[0].gameObject.SetActive(true);
        // Reverse of ShowCards with InQuad easing: cards go from (±6, 27) down to (±28, -186),
        // shadows from y -22 to 191 and the side shadow from -4 to -198, all over 0–0.45 s.
        RectTransform rectTransform = cards[0].GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(6f, 27f);
        rectTransform.DOAnchorPos(new Vector2(28f, -186f), flipDuration)
            .SetDelay(startDelay)
            .SetEase(Ease.InQuad);
        rectTransform = cards[0].shadow.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, -22f);
        rectTransform.DOAnchorPosY(191f, flipDuration)
            .SetDelay(startDelay)
            .SetEase(Ease.InQuad);

        cards[1].gameObject.SetActive(true);
        rectTransform = cards[1].GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(-6f, 27f);
        rectTransform.DOAnchorPos(new Vector2(-28f, -186f), flipDuration)
            .SetDelay(startDelay)
            .SetEase(Ease.InQuad);
        rectTransform = cards[1].shadow.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, -22f);
        rectTransform.DOAnchorPosY(191f, flipDuration)
            .SetDelay(startDelay)
            .SetEase(Ease.InQuad);

        // Side Card
        rectTransform = sideCardShadow.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(8f, -4f);
        rectTransform.DOAnchorPosY(-198f, flipDuration)
            .SetDelay(startDelay)
            .SetEase(Ease.InQuad);

        // Sideshadow
        tableShadow.transform.DOScaleY(0f, 0.2f * animationSpeedMultiplier).SetDelay(0.24f * animationSpeedMultiplier + startDelay)
            .SetEase(Ease.InQuad);

        // The table shadow shrinks over 0.24–0.44 s, the parent returns from y -130 to 0 over
        // 0.21–0.56 s and shrinks to 0.9 over 0.36–0.56 s.
        rectTransform = closedCardsParent.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, -130f);
        rectTransform.DOAnchorPosY(0f, 0.35f * animationSpeedMultiplier).SetDelay(positionDelay + startDelay)
            .SetEase(Ease.InQuad);
        closedCardsParent.transform.DOScale(0.9f, 0.2f * animationSpeedMultiplier).SetDelay(positionDelay + startDelay + 0.15f * animationSpeedMultiplier)
            .SetEase(Ease.InQuad);

        // Face-down cards fade out 1.35 s in, after the fold has settled, and stay active at alpha
        // 0.
        if (hide)
        {
            CanvasGroup cg = (CanvasGroup)closedCards[0].GetComponent<CanvasGroup>();
            cg.alpha = 1f;
            cg.DOFade(0f, 0.15f).SetDelay(startDelay + 1.35f * animationSpeedMultiplier);
            cg = (CanvasGroup)closedCards[1].GetComponent<CanvasGroup>();
            cg.alpha = 1f;
            cg.DOFade(0f, 0.15f).SetDelay(startDelay + 1.35f * animationSpeedMultiplier);

            time += 0.15f;
        }

        StartCoroutine(SetAnimating(time, false));
    }

    /// <summary>
    /// WaitForSeconds counts scaled game time, so a changed Time.timeScale stretches or shortens
    /// the guard.
    /// </summary>
    private IEnumerator SetAnimating(float delay, bool animating)
    {
        yield return new WaitForSeconds(delay);
        _animating = animating;
    }

    /// <summary>
    /// Snaps to the end values of ShowCards and leaves _animating unchanged, so a fold guard that
    /// is still set keeps blocking FoldCards.
    /// </summary>
    public void ShowCardsNoAnimation()
    {
        show = true;
        DOTween.Kill(cards[0], true);
        DOTween.Kill(cards[0].GetComponent<RectTransform>(), true);
        DOTween.Kill(cards[1], true);
        DOTween.Kill(cards[1].GetComponent<RectTransform>(), true);
        DOTween.Kill(sideCardShadow, true);
        DOTween.Kill(sideCardShadow.GetComponent<RectTransform>(), true);
        DOTween.Kill(closedCardsParent, true);
        DOTween.Kill(closedCardsParent.GetComponent<RectTransform>(), true);
        DOTween.Kill(tableShadow, true);
        closedCards[0].SetActive(true);
        closedCards[1].SetActive(true);
        RectTransform rectTransform = closedCardsParent.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, -130f);
        closedCardsParent.transform.localScale = Vector3.one;
        cards[0].gameObject.SetActive(true);
        rectTransform = cards[0].GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(6f, 27f);
        rectTransform = cards[0].shadow.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, -22f);
        cards[1].gameObject.SetActive(true);
        rectTransform = cards[1].GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(-6f, 27f);
        rectTransform = cards[1].shadow.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, -22f);
        rectTransform = sideCardShadow.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(8f, -4f);
        tableShadow.transform.localScale = Vector3.one;

    }

    /// <summary>
    /// Writes the end values of FoldCards without tweens, except that the face cards are
    /// deactivated and the table shadow is scaled to zero on every axis.
    /// </summary>
    public void FoldCardsNoAnimation()
    {
        show = false;
        // KillAll completes and stops every DOTween tween in the game, including tweens on other
        // objects.
        DOTween.KillAll(true);
        tableShadow.transform.localScale = new Vector3(1f, 1f, 1f);
        closedCardsParent.transform.localScale = Vector3.one;
        closedCards[0].SetActive(true);
        closedCards[1].SetActive(true);
        cards[0].gameObject.SetActive(false);
        RectTransform rectTransform = cards[0].GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(28f, -186f);
        rectTransform = cards[0].shadow.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, 191f);
        cards[1].gameObject.SetActive(false);
        rectTransform = cards[1].GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(-28f, -186f);
        rectTransform = cards[1].shadow.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, 191f);
        rectTransform = sideCardShadow.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(8f, -198f);
        tableShadow.transform.localScale = new Vector3(0f, 0f, 0f);
        rectTransform = closedCardsParent.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, 0f);
        closedCardsParent.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
    }

    /// <summary>
    /// A call that repeats the current key is dropped even if textToAppend differs; an empty key
    /// clears the text.
    /// </summary>
    public void UpdateFoldText(string key, string textToAppend = "")
    {
        if (key == _currentKey) return;
        _currentKey = key;
        if (key != string.Empty)
        {
            foldText.ShowText(key, true, textToAppend);
        }
        else
        {
            foldText.ClearText();
        }
    }

    public void ShowHighlight()
    {
        cards[0].ShowHighlight();
        cards[1].ShowHighlight();
    }
}
