/*
 * Fades one CanvasGroup spotlight per seat: Init hides all spots and deactivates those beyond the
 * table size, ShowSpot lights one seat, and HideAllSpots darkens every seat.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A spotlight per seat; the seat whose turn it is (or who won) is lit.
/// </summary>
public class PokerSpotLights : MonoBehaviour
{
    [SerializeField] private List<CanvasGroup> m_Spots = new List<CanvasGroup>();

    private int _tableSize;

    public void Init(int tableSize)
    {
        _tableSize = tableSize;
        for (int i = 0; i < m_Spots.Count; i++)
        {
            m_Spots[i].alpha = 0f;
            // Spots at index tableSize or above are deactivated, so a longer list can serve a
            // smaller table.
            m_Spots[i].gameObject.SetActive(i < _tableSize);
        }
    }

    public void ShowSpot(int seatIndex)
    {
        for (int i = 0; i < m_Spots.Count; i++)
        {
            // Stopping running fades first keeps an earlier call from fighting this one.
            m_Spots[i].DOKill();
            // A seatIndex outside the list fades every spot out.
            m_Spots[i].DOFade(i == seatIndex ? 1f : 0f, 0.2f);
        }
    }

    public void HideAllSpots(float duration)
    {
        for (int i = 0; i < m_Spots.Count; i++)
        {
            m_Spots[i].DOKill();
            m_Spots[i].DOFade(0f, duration);
        }
    }
}
