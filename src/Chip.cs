/*
 * Holds a chip's integer value and a 2D target position as plain read/write properties with no
 * checks.
 */
using UnityEngine;
using TMPro;

public class Chip : MonoBehaviour {

    private int _chipValue;
    private Vector2 _targetPosition;

    /// <summary>
    /// ChipRow.ChipRowValue adds this up over every chip in its list to get the row's total.
    /// </summary>
    public int ChipValue
    {
        get { return _chipValue; }
        set { _chipValue = value; }
    }

    public Vector2 TargetPosition
    {
        get { return _targetPosition; }
        set { _targetPosition = value; }
    }
}
