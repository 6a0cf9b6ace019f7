/*
 * Shows one card as a suit sprite and a value sprite from a CardDatabase, tinting both the same
 * colour. Awake applies the inspector-set cardInfo, and SetCardInfo goes through the Suit and
 * Value setters, which store into cardInfo and swap the sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class LastHandCardImage : MonoBehaviour 
{
    [Space]
    [Header("Images")]

    public Image suitImage;
    public Image valueImage;

    [Space]
    [Header("Card Database")]

    public CardDatabase cardDatabase;

    [Header("Card Info")]

    public CardInfo cardInfo = new CardInfo();

    void Awake()
    {
        SetCardInfo(cardInfo.Suit, cardInfo.Value);
    }

    public void SetCardInfo(int suit, int value)
    {
        Suit = suit;
        Value = value;
    }

    int Suit
    {
        get
        {
            return cardInfo.Suit;
        }
        set
        {
            cardInfo.Suit = value;
            Sprite newSuit = cardDatabase.suitSprites[value];
            suitImage.sprite = newSuit;


            // Suits 0 and 3 use the black colour and every other suit uses red.
            if (value == 0 || value == 3)
            {
                SetColor(cardDatabase.black);
            }
            //hearts || diamonds
            else
            {
                SetColor(cardDatabase.red);
            }
        }
    }

    int Value
    {
        get
        {
            return cardInfo.Value;
        }
        set
        {
            cardInfo.Value = value;
            // The value sprites start at value 2, so value 2 maps to index 0 and 14 maps to 12. A
            // value below 2 gives a negative index and throws.
            Sprite newValue = cardDatabase.valueSprites[value - 2];
            valueImage.sprite = newValue;
        }
    }

    void SetColor(Color color)
    {
        valueImage.color = color;
        suitImage.color = color;
    }

    public CardInfo CardInfo
    {
        get
        {
            return cardInfo;
        }
    }
}
