using UnityEngine;

/// <summary>
/// Where things sit on the poker table for its size: seats around an ellipse (seat 0, the user, at
/// the bottom, then clockwise), each seat's bet in front of it, the dealer button beside the seat and
/// the five table cards in a row above the centre.
/// </summary>
public class TablePositions : MonoBehaviour
{
    [SerializeField] private float m_RadiusX = 420f;
    [SerializeField] private float m_RadiusY = 260f;
    [SerializeField] private float m_ChipsDistance = 0.65f;
    [SerializeField] private float m_DealerButtonDistance = 0.8f;
    [SerializeField] private Vector2 m_DealerButtonOffset = new Vector2(60f, 0f);
    [SerializeField] private float m_TableCardSpacing = 110f;
    [SerializeField] private float m_TableCardsY = 30f;

    private int _tableSize = 8;

    public void Init(int tableSize)
    {
        _tableSize = tableSize > 0 ? tableSize : 8;
    }

    public Vector2 GetPlayerPos(int seatIndex)
    {
        float angle = (-90f - 360f * seatIndex / _tableSize) * Mathf.Deg2Rad;
        return new Vector2(Mathf.Cos(angle) * m_RadiusX, Mathf.Sin(angle) * m_RadiusY);
    }

    public Vector2 GetChipsPosition(int seatIndex)
    {
        return GetPlayerPos(seatIndex) * m_ChipsDistance;
    }

    public Vector2 GetDealerButtonPos(int seatIndex)
    {
        return GetPlayerPos(seatIndex) * m_DealerButtonDistance + m_DealerButtonOffset;
    }

    /// <summary>
    /// Never Vector2.zero for a real slot, since the view reads zero as "no slot".
    /// </summary>
    public Vector2 GetTableCardPos(int index)
    {
        if (index < 0 || index > 4)
        {
            return Vector2.zero;
        }
        return new Vector2((index - 2) * m_TableCardSpacing, m_TableCardsY);
    }
}
