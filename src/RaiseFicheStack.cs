/*
 * Holds the serialized rows of a raise chip stack, with a three-row limit and fixed vertical and
 * horizontal offset bounds.
 */
using System.Collections.Generic;
using UnityEngine;

public class RaiseFicheStack : MonoBehaviour
{
    [SerializeField]
    private List<FicheRow> m_Rows = new List<FicheRow>();
    private readonly int m_MaxRows = 3;

    private readonly float m_VerticalOffset = 10;

    private readonly float m_HorizontalOffsetMin = -2;
    private readonly float m_HorizontalOffsetMax = 2;
}
