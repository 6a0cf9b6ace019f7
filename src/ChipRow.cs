using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One row of chips with its index, capacity, screen position and remaining merge spots.
/// </summary>
public class ChipRow : MonoBehaviour {

    private int _rowIndex;
    private int _chipIndex;
    private List<Chip> _chips;
    private float _chipRowValue;

    /// <summary>
    /// Defaults to 10; nothing in this class checks it when chips are added.
    /// </summary>
    private uint _maxChipsInRow = 10;
    private Vector3 _position = Vector3.zero;

    //merge counter
    private int _mergeSpotsLeft;
    //move particle
    internal MoveParticlesComp particles;

    //get/set row index
    public int RowIndex
    {
        get
        {
            return _rowIndex;
        }
        set
        {
            _rowIndex = value;
        }
    }

    //index for specific chip in row
    public int ChipIndex
    {
        get
        {
            return _chipIndex;
        }
        set
        {
            _chipIndex = value;
        }
    }

    //get/set chips
    public List<Chip> Chips
    {
        get
        {
            // Creates the list on first read so callers never get null.
            if (_chips == null)
            {
                _chips = new List<Chip>();
            }

            return _chips;
        }
        set
        {
            _chips = value;
        }
    }

    //get/set chip value of the whole row
    public float ChipRowValue
    {
        get
        {
            // Recomputed from the chips on every read, so anything stored through the setter is
            // overwritten.
            _chipRowValue = 0;

            //tally value of each chip in the row
            for (int i = 0; i < Chips.Count; i++)
            {
                _chipRowValue += _chips[i].ChipValue;
            }

            return _chipRowValue;
        }
        set
        {
            _chipRowValue = value;
        }

    }

    //get how many chips are in this row
    public int AmountOfChipsInRow { get { return Chips.Count; } }

    public uint MaxChipsInRow
    {
        get
        {
            return _maxChipsInRow;
        }
        set
        {
            _maxChipsInRow = value;
        }
    }

    public Vector3 Position
    {
        get
        {
            return _position;
        }
        set
        {
            _position = value;
        }
    }

    //chip rows "merge spots left"
    public int MergeSpotsLeft
    {
        set {_mergeSpotsLeft = value; }
        get {return _mergeSpotsLeft; }
    }
}
