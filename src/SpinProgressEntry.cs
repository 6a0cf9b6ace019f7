using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One step on the way to the jackpot spin; shows the sprite of its state (done, current, to come).
/// </summary>
public class SpinProgressEntry : MonoBehaviour
{
    [SerializeField]
    private Image m_Image;

    [SerializeField]
    private SpinButtonStateData[] m_States;

    public SpinState State { get; set; }

    public void SetState(SpinState state)
    {
        State = state;

        for (int i = 0; i < m_States.Length; i++)
        {
            if (m_States[i].state == state)
            {
                m_Image.sprite = m_States[i].image;
                break;
            }
        }
    }
}
