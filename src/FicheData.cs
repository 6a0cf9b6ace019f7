using System;
using UnityEngine;

/// <summary>
/// A chip denomination and its sprite (FicheManager's list, lowest value first).
/// </summary>
[Serializable]
public class FicheData
{
    public Sprite sprite;
    public int value;
}
