using UnityEngine;

/// <summary>
/// The chip stack beside the raise slider: it grows with the amount chosen between the minimum bet
/// and the whole stack. usedRows tells the decision interface how many rings to light.
/// </summary>
public class BetSliderFicheStack : MonoBehaviour
{
    [SerializeField] private FicheStack m_FicheStack;

    [HideInInspector]
    public int usedRows;

    private long _min;
    private long _max;

    public void Init(long min, long max)
    {
        _min = min;
        _max = max;
        UpdateFicheStack(0f);
    }

    /// <summary>
    /// perc is the slider position, 0 for the minimum and 1 for all-in.
    /// </summary>
    public void UpdateFicheStack(float perc)
    {
        long amount = _min + (long)((_max - _min) * Mathf.Clamp01(perc));
        if (amount <= 0 || FicheManager.Instance == null)
        {
            Reset();
            return;
        }

        var rows = FichesCalculator.GetFichesStackData(amount, 10, 5, true);
        usedRows = rows.Count;
        if (m_FicheStack == null)
        {
            m_FicheStack = FicheManager.Instance.SpawnFicheStack(0, transform).GetComponent<FicheStack>();
        }
        m_FicheStack.SetStackValue(rows);
    }

    public void Reset()
    {
        usedRows = 0;
        if (m_FicheStack != null)
        {
            m_FicheStack.ClearStack();
        }
    }
}
