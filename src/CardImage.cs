/*
 * Displays one playing card. Init writes suit and value through private setters that pick sprites
 * from arrays and color the symbols, chooses face or back, and runs a DOTween entry animation
 * chosen by cardType. Hide, ShowActive and ShowHighlight then change visibility, dimming and
 * highlight. The first time a USER card is dimmed, ShowActive saves its front color so that
 * re-activating can restore it. The object needs a CanvasGroup, since the animation and dimming
 * paths fetch one and set its alpha.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CardImage : MonoBehaviour
{
    /// <summary>
    /// Selects the entry animation, how Hide removes the card and how ShowActive dims it.
    /// </summary>
    public enum CardType
    {
        PLAYER,
        USER,
        TABLE,
        USER_FOLD
    }

    public CardType cardType;

    public Color red;
    public Color black;

    public Image backImage;
    public Image frontImage;
    public Image suitImage;
    public Image valueImage;
    public Image smallSuitImage;

    public Sprite[] suitSprites;
    public Sprite[] valueSprites;

    public GameObject shadow;
    public GameObject highlight;

    public CardInfo _cardInfo = new CardInfo();

    /// <summary>
    /// Front color saved the first time a USER card is dimmed and kept afterwards, so dimming again
    /// does not store the dimmed color.
    /// </summary>
    private Color? _frontColor;

    // Update is called once per frame
    void Update()
    {

    }

    public void Init(CardInfo info, bool animateShow, bool showFront = false)
    {
        if (highlight != null)
            highlight.SetActive(false);

        // Assigning through the setters also swaps sprites and recolors the symbols, not only the
        // stored data.
        Suit = info.Suit;
        Value = info.Value;

        if (showFront)
            ShowCardImage();
        else
            ShowCardBack();

        // Resets alpha to full and restores any saved front color, undoing an earlier dim; the
        // PLAYER and TABLE animations then drop alpha to 0 and fade in.
        ShowActive(true);

        switch (cardType)
        {
            case CardType.PLAYER:
                InitPlayerCardAnimation();
                break;
            case CardType.USER:
                InitUserCardAnimation();
                break;
            case CardType.TABLE:
                InitTableCardAnimation();
                break;
            case CardType.USER_FOLD :
			        InitUserFoldCardAnimation(animateShow);
                    break;
		}

    }

    private void InitPlayerCardAnimation()
    {
        transform.localScale = Vector3.one;
        var canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0.0f;
        canvasGroup.DOFade(1.0f, 0.1f);
        // The card starts 53 units below its resting y and slides to 0 over 0.3s, while the
        // fade-in takes only 0.1s.
        transform.localPosition = new Vector2(transform.localPosition.x, -53);
        transform.DOLocalMoveY(0, 0.3f);
    }

    private void InitUserCardAnimation()
    {
    }

    private void InitUserFoldCardAnimation(bool animateShow)
    {
        transform.localScale = Vector3.one;

        var canvasGroup = GetComponent<CanvasGroup>();
        // Without animateShow the folded card appears at once at full alpha.
        if (!animateShow)
        {
            canvasGroup.alpha = 1.0f;
            return;
        }
        canvasGroup.alpha = 0.0f;
        canvasGroup.DOFade(1.0f, 0.4f);
    }

    private void InitTableCardAnimation()
    {
        transform.localScale = Vector3.one;
        var canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0.0f;
        canvasGroup.DOFade(1.0f, 0.3f);
        // Table cards drop from 60 units above to y 0 over 0.5s while fading in over 0.3s.
        transform.localPosition = new Vector2(transform.localPosition.x, 60);
        transform.DOLocalMoveY(0, 0.5f);
    }

    private int Suit
    {
        get { return _cardInfo.Suit; }
        set
        {

            _cardInfo.Suit = value;

            // The suit number indexes suitSprites directly, so it must lie within the array.
            var sprite = suitSprites[value];
            suitImage.sprite = sprite;

            // Cards with no small suit symbol resize the suit image to the sprite's own pixel
            // size.
            if (smallSuitImage == null)
            {
                suitImage.GetComponent<RectTransform>().sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
            }


            if (smallSuitImage != null)
            {
                smallSuitImage.sprite = sprite;

            }

            // Suits 0 and 3 are black and any other suit red; this also overwrites any dimmed
            // color.
            if (value == 0 || value == 3)
                SetColor(black);
            else
                SetColor(red);



        }

    }

    private int Value
    {
        get { return _cardInfo.Value; }
        set
        {
            _cardInfo.Value = value;
            // Values start at 2, so a value of 2 uses valueSprites[0] and 14 uses index 12.
            var sprite = valueSprites[value - 2];
            valueImage.sprite = sprite;
            valueImage.GetComponent<RectTransform>().sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);



        }
    }

    private void SetColor(Color color)
    {

        valueImage.color = color;
        suitImage.color = color;
        if (smallSuitImage != null)
        {
            smallSuitImage.color = color;
        }
    }

    public CardInfo CardInfo
    {
        get { return _cardInfo; }
    }



    public void ShowCardImage()
    {
        frontImage.gameObject.SetActive(true);
        if (backImage != null)
            backImage.gameObject.SetActive(false);
    }

    public void ShowCardBack()
    {
        frontImage.gameObject.SetActive(false);
        if (backImage != null)
            backImage.gameObject.SetActive(true);
    }


    /// <summary>
    /// PLAYER, TABLE and USER_FOLD cards are hidden by scaling to zero, which keeps the object
    /// active, and their Init animations reset the scale to one. USER cards are deactivated
    /// instead.
    /// </summary>
    public void Hide()
    {
        switch (cardType)
        {
            case CardType.PLAYER:
            case CardType.TABLE:
			            case CardType.USER_FOLD :
                    transform.localScale = Vector3.zero;
                    break;
            case CardType.USER:
                    gameObject.SetActive(false);
                    break;
        }
        if(highlight != null)
        highlight.SetActive(false);
    }

    public void ShowActive(bool active)
    {
        if (active)
        {
            GetComponent<CanvasGroup>().alpha = 1.0f;
            if (_frontColor.HasValue)
                frontImage.color = _frontColor.Value;
        }
        else
        {
            switch (cardType)
            {
                case CardType.PLAYER:
                case CardType.USER_FOLD:
                    GetComponent<CanvasGroup>().alpha = 0.3f;
                    break;
                case CardType.TABLE:
                    // Table cards fade to 0.8 over 0.1s instead of jumping to a fixed alpha.
                    GetComponent<CanvasGroup>().DOFade(0.8f, 0.1f);
                    break;
               case CardType.USER :
                // USER cards dim the face itself: the front color is saved once, the front becomes
                // translucent black, and the suit and value symbols take the suit color with a
                // changed alpha.
                var c = suitImage.color;
                c.a = 0.3f * 255;
                if (!_frontColor.HasValue)
                    _frontColor = frontImage.color;
                frontImage.color = new Color(0, 0, 0, 0.3f);
                suitImage.color = c;
                valueImage.color = c;
                if (smallSuitImage != null)
                {
                    smallSuitImage.color = c;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Undims first. If a highlight exists it is shown, and cards other than PLAYER and USER pop to
    /// 1.05 scale with an OutBack ease.
    /// </summary>
    public void ShowHighlight()
    {
        ShowActive(true);
        if (highlight != null)
        {
            highlight.SetActive(true);
            if (cardType != CardType.PLAYER && cardType != CardType.USER)
            {
                transform.DOScale(1.05f, 0.3f).SetEase(Ease.OutBack);
            }
            // Fading the front back to opaque undoes the translucent black set when a USER card
            // was dimmed.
            frontImage.DOFade(1.0f, 0.1f);
        }
    }


}
