using System;
using UnityEngine;

/// <summary>
/// The sprite shown for one spin state, set per state on the prefab.
/// </summary>
[Serializable]
public class SpinButtonStateData
{
    public SpinState state;
    public Sprite image;
}
