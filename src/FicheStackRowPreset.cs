using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A layout of a chip stack with a given number of rows: the parent to show and its rows.
/// </summary>
[Serializable]
public class FicheStackRowPreset
{
    public GameObject rowParent;
    public List<FicheRow> rows = new List<FicheRow>();
}
