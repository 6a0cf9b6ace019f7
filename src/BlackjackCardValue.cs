/*
 * Holds layout data for hand value labels: constant offsets returned through accessors and a list
 * of label positions for one to four hands. GetCardValuePosition refills m_PresetPositions for a
 * given hand count.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;




public class BlackjackCardValue : MonoBehaviour
{
    public Text cardText;
    public Image cardValueImage;


    public List<Vector3> m_PresetPositions;
    /// <summary>
    /// Shared y coordinate for every preset position.
    /// </summary>
    private int m_StandardY = -134;

    private float m_IncreaseX = 30f;

    private float m_IncreaseXHandDone = -30f;
    private Vector3 m_DealerPosition = new Vector3(0, 80, 0);

    public float IncreaseX()
    {
        return m_IncreaseX;
    }

    public float IncreaseXHandDone()
    {
        return m_IncreaseXHandDone;
    }

    public Vector3 DealerPosition()
    {
        return m_DealerPosition;
    }

    /// <summary>
    /// Returns nothing and instead rewrites m_PresetPositions with positions 340 apart, centred on
    /// x 0; two hands, for example, give x -170 and 170. Any count outside 1 to 4 leaves the list
    /// unchanged.
    /// </summary>
    public void GetCardValuePosition(int hands)
    {
        switch(hands)
        {
            case 1:
                m_PresetPositions.Clear();
                m_PresetPositions.Add(new Vector3(0, m_StandardY, 0));
                break;
            case 2:
                m_PresetPositions.Clear();
                m_PresetPositions.Add(new Vector3(-170, m_StandardY, 0));
                m_PresetPositions.Add(new Vector3(170, m_StandardY, 0));
                break;
            case 3:
                m_PresetPositions.Clear();
                m_PresetPositions.Add(new Vector3(-340, m_StandardY, 0));
                m_PresetPositions.Add(new Vector3(0, m_StandardY, 0));
                m_PresetPositions.Add(new Vector3(340, m_StandardY, 0));
                break;
            case 4:
                m_PresetPositions.Clear();
                m_PresetPositions.Add(new Vector3(-510, m_StandardY, 0));
                m_PresetPositions.Add(new Vector3(-170, m_StandardY, 0));
                m_PresetPositions.Add(new Vector3(170, m_StandardY, 0));
                m_PresetPositions.Add(new Vector3(510, m_StandardY, 0));
                break;
        }
    }
}
