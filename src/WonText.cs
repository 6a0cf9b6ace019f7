/*
 * Picks the eight-seat or five-seat group of WinIndicators for the table, then shows or hides
 * their banners by seat. Init must run before the other two methods, which read the chosen group.
 */
using UnityEngine;
using UnityEngine.UI;

public class WonText : MonoBehaviour
{
    public Transform seats8;
    public Transform seats5;

    private Transform seats;

    public void Init(int tableSize)
    {
        seats5.gameObject.SetActive(false);
        seats8.gameObject.SetActive(false);

        // Only a size of exactly 8 picks seats8; any other size, such as 6, falls back to seats5.
        if (tableSize == 8)
        {
            seats = seats8;
        }
        else
        {
            seats = seats5;
        }

        seats.gameObject.SetActive(true);

        HideAllText();
    }

    public void HideAllText()
    {
        WinIndicator[] winIndicators = seats.GetComponentsInChildren<WinIndicator>();        

        foreach (WinIndicator winIndicator in winIndicators)
        {
            winIndicator.Hide();
        }
    }

    public void ShowText(int seatIndex, PokerHandInfo handInfo, int potIndex)
    {
        for (int i = 0; i < seats.childCount; i++)
        {
            WinIndicator winIndicator = seats.GetChild(i).GetComponent<WinIndicator>();
            // Seats are matched by child name, so seat 3 lights the direct child named "3".
            if (winIndicator.name == seatIndex.ToString())
            {
                winIndicator.Show(true, handInfo, potIndex);
            }
        }        
    }
}
