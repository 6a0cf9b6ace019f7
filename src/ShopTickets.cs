/*
 * Lays out up to two rows of ticket images for a shop item. A count is shown as opaque tickets,
 * and every other ticket is hidden by setting its alpha to zero. ShopTickets.SetTickets first
 * returns both rows to their default offsets and transparency, then fills the back row; the front
 * row takes the remainder only when the count exceeds the back row's cap. Each row places its
 * tickets' parent and tints tickets white by left, right or center alignment.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ShopTicketsRow
{
    /// <summary>
    /// Horizontal spacing between neighbouring tickets, so ticket i sits at x = 20·i.
    /// </summary>
    float m_TicketOffset = 20f;

    public int maxTicketsInRow { get { return m_MaxTicketsInRow; } }
    [Tooltip("Maximum amount of tickets in the row.")]
    [Range(0, 15)]
    [SerializeField] int m_MaxTicketsInRow = 15;

    [SerializeField] List<Image> m_Tickets = new List<Image>();

    /// <summary>
    /// Places the tickets left to right and makes them transparent, so only a later SetTicketCount
    /// makes any visible.
    /// </summary>
    public void SetDefaultPositions(ShopTicketRowPosition position)
    {
        SetPosition(position);

        for (int i = 0; i < m_Tickets.Count; ++i)
        {
            m_Tickets[i].transform.localPosition = new Vector2(i * m_TicketOffset, 0);
            m_Tickets[i].color = new Color(1, 1, 1, 0);
        }
    }

    public void SetPosition(ShopTicketRowPosition position)
    {
        // The first ticket's parent is treated as the row's container, so the list must not be
        // empty.
        switch (position)
        {
            case ShopTicketRowPosition.Back:
                m_Tickets[0].transform.parent.localPosition = new Vector2(0, 10);
                break;
            case ShopTicketRowPosition.Middle:
                m_Tickets[0].transform.parent.localPosition = Vector2.zero;
                break;
            case ShopTicketRowPosition.Front:
                m_Tickets[0].transform.parent.localPosition = new Vector2(0, -30);
                break;
        }
    }

    public void SetTicketCount(int ticketAmount, ShopTicketAlignment alignment, bool overwriteMaxTicketsInRowToAbsoluteMax = false)
    {
        // The override raises the cap to 15, the Range maximum of m_MaxTicketsInRow.
        int iMaxTicketsInRow = overwriteMaxTicketsInRowToAbsoluteMax ? 15 : m_MaxTicketsInRow;
        switch (alignment)
        {
            case ShopTicketAlignment.Left:
                // Lights the first min(count, cap) tickets; for example, 20 tickets with a cap of
                // 15 light indices 0–14.
                for (int i = 0; i < (ticketAmount < iMaxTicketsInRow ? ticketAmount : iMaxTicketsInRow); ++i)
                {
                    m_Tickets[i].color = Color.white;
                }
                break;
            case ShopTicketAlignment.Right:
                // Lights tickets backwards from the cap's last index; for example, a cap of 15 and
                // 4 tickets light indices 14, 13, 12 and 11.
                for (int i = iMaxTicketsInRow - 1; i >= iMaxTicketsInRow - ticketAmount ; --i)
                {
                    m_Tickets[i].color = Color.white;
                }
                break;
            case ShopTicketAlignment.Center:
                // Uses m_MaxTicketsInRow even when the override is set, and the integer division
                // happens before rounding, so a cap of 15 gives a middle of 7.
                int middle = Mathf.RoundToInt(m_MaxTicketsInRow / 2);
                if (ticketAmount != 1)
                {
                    // For a cap of 15 and 5 tickets: div is 2 and ticketModulo is 1. The first
                    // loop lights 7 and 8, and the second lights 7 down to 4, so indices 4–8 are
                    // lit. For 4 tickets, ticketModulo is 0, so indices 5–8 are lit.
                    int div = Mathf.RoundToInt(ticketAmount / 2);
                    int ticketModulo = ticketAmount - (div * 2);
                    for (int i = middle; i < ((middle + div) < 15 ? (middle + div) : 15); ++i)
                    {
                        m_Tickets[i].color = Color.white;
                    }
                    for (int i = middle; i >= ((middle - div) > 0 ? (middle - (div + ticketModulo)) : 0); --i)
                    {
                        m_Tickets[i].color = Color.white;
                    }
                }
                else
                {
                    // A single ticket lights the index just left of middle, which is 6 for a cap
                    // of 15.
                    m_Tickets[middle - 1].color = Color.white;
                }
                break;
        }
    }

    /// <summary>
    /// Hides every ticket and moves the row, but leaves the tickets' horizontal positions
    /// unchanged.
    /// </summary>
    public void Reset(ShopTicketRowPosition resetToPos = ShopTicketRowPosition.Middle)
    {
        SetPosition(resetToPos);
        for (int i = 0; i < m_Tickets.Count; ++i)
        {
            m_Tickets[i].color = new Color(1, 1, 1, 0);
        }
    }
}

public class ShopTickets : MonoBehaviour
{
    [SerializeField] ShopTicketsRow m_BackRow;
    [SerializeField] ShopTicketsRow m_FrontRow;

    public void SetTickets(int ticketAmount, ShopTicketAlignment alignment)
    {
        // Both rows are cleared before each fill, so a smaller count after a larger one leaves no
        // extra tickets showing.
        m_BackRow.SetDefaultPositions(ShopTicketRowPosition.Back);
        m_FrontRow.SetDefaultPositions(ShopTicketRowPosition.Front);

        int ticketsLeft = ticketAmount;
        // Above the back row's cap, the back row fills completely and the front row takes the
        // rest, clipped to its own cap; for example, a cap of 15 and 22 tickets put 15 in the back
        // row and 7 in the front.
        if (ticketAmount > m_BackRow.maxTicketsInRow)
        {
            ticketsLeft -= m_BackRow.maxTicketsInRow;
            m_BackRow.SetPosition(ShopTicketRowPosition.Back);
            m_BackRow.SetTicketCount(m_BackRow.maxTicketsInRow, alignment);
            if (ticketsLeft > m_FrontRow.maxTicketsInRow)
            {
                m_FrontRow.SetTicketCount(m_FrontRow.maxTicketsInRow, alignment);
            }
            else
            {
                m_FrontRow.SetTicketCount(ticketsLeft, alignment);
            }
        }
        else
        {
            // A count that fits in one row centres the back row vertically and allows it the full
            // cap of 15; the front row stays transparent.
            m_BackRow.SetPosition(ShopTicketRowPosition.Middle);
            m_BackRow.SetTicketCount(ticketsLeft, alignment, true);
        }
    }

    /// <summary>
    /// Hides both rows and returns them to their back and front offsets.
    /// </summary>
    public void ResetTickets()
    {
        m_BackRow.Reset(ShopTicketRowPosition.Back);
        m_FrontRow.Reset(ShopTicketRowPosition.Front);
    }
}
