using UnityEngine;

/// <summary>
/// Holds the preset RectTransform spots where chips are placed on screen.
/// </summary>
public class ChipRowPosHolder : MonoBehaviour {

    //chip position/predetermined chip spots
    public RectTransform[] spots;
}
