using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The five shared cards on the table; a card is placed and turned face up when it is dealt, and
/// the cards of the winning hand are highlighted at the showdown.
/// </summary>
public class TableCards : MonoBehaviour
{
    [SerializeField] private List<CardImage> m_Cards = new List<CardImage>();

    public void ShowCard(int index, Vector2 position, CardInfo cardInfo)
    {
        if (index < 0 || index >= m_Cards.Count)
        {
            return;
        }

        CardImage card = m_Cards[index];
        card.gameObject.SetActive(true);
        card.GetComponent<RectTransform>().anchoredPosition = position;
        card.Init(cardInfo, true, true);
    }

    public void HideCard(int index)
    {
        if (index < 0 || index >= m_Cards.Count)
        {
            return;
        }
        m_Cards[index].gameObject.SetActive(false);
    }

    /// <summary>
    /// Highlights the shown cards that are part of the winning hand and dims the rest.
    /// </summary>
    public void ShowHandResult(List<CardInfo> cards)
    {
        for (int i = 0; i < m_Cards.Count; i++)
        {
            CardImage card = m_Cards[i];
            if (!card.gameObject.activeSelf)
            {
                continue;
            }

            bool inHand = cards.Exists(c => c.Suit == card.CardInfo.Suit && c.Value == card.CardInfo.Value);
            if (inHand)
            {
                card.ShowHighlight();
            }
            else
            {
                card.ShowActive(false);
            }
        }
    }
}
