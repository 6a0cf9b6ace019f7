using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Draws the prize multiplier of a Spin & Go before it starts: the prize pool becomes buy-in ×
/// players × multiplier. Closing the menu starts the match (args[0] is the MatchStartHandler that
/// waits for it).
/// </summary>
public class SpinNGoPrizeMenu : BaseMenu
{
    [SerializeField] private List<int> m_Multipliers = new List<int> { 2, 3, 5, 10 };
    /// <summary>
    /// Chance weight of each multiplier, same order.
    /// </summary>
    [SerializeField] private List<int> m_Weights = new List<int> { 60, 25, 12, 3 };
    [SerializeField] private Text m_PrizeText;
    [SerializeField] private float m_SpinSeconds = 2f;
    [SerializeField] private float m_AutoCloseSeconds = 5f;

    private MatchStartHandler _matchStartHandler;
    private bool _started;

    public override void Show(params object[] args)
    {
        base.Show(args);
        _matchStartHandler = args != null && args.Length > 0 ? args[0] as MatchStartHandler : null;
        _started = false;
        StartCoroutine(SpinRoutine());
    }

    private IEnumerator SpinRoutine()
    {
        MatchInfo matchInfo = MatchManager.Instance.CurrentMatchInfo;
        long basePool = matchInfo.buyinChips * matchInfo.players;
        int multiplier = DrawMultiplier();

        // The text runs through the prizes before it stops at the drawn one.
        float time = 0f;
        int shown = 0;
        while (time < m_SpinSeconds)
        {
            m_PrizeText.text = UITools.ShortFormatNumber(basePool * m_Multipliers[shown % m_Multipliers.Count]);
            shown++;
            yield return new WaitForSeconds(0.1f);
            time += 0.1f;
        }

        matchInfo.calculatedChipsPrizePool = basePool * multiplier;
        m_PrizeText.text = UITools.ShortFormatNumber(matchInfo.calculatedChipsPrizePool);

        yield return new WaitForSeconds(m_AutoCloseSeconds);
        OkClicked();
    }

    private int DrawMultiplier()
    {
        int total = 0;
        for (int i = 0; i < m_Weights.Count; i++)
        {
            total += m_Weights[i];
        }

        int roll = Random.Range(0, total);
        for (int i = 0; i < m_Multipliers.Count && i < m_Weights.Count; i++)
        {
            if (roll < m_Weights[i])
            {
                return m_Multipliers[i];
            }
            roll -= m_Weights[i];
        }
        return m_Multipliers[0];
    }

    public void OkClicked()
    {
        if (_started)
        {
            return;
        }
        _started = true;
        StopAllCoroutines();

        MatchInfo matchInfo = MatchManager.Instance.CurrentMatchInfo;
        if (matchInfo.calculatedChipsPrizePool <= 0)
        {
            matchInfo.calculatedChipsPrizePool = matchInfo.buyinChips * matchInfo.players * DrawMultiplier();
        }

        Hide();
        if (_matchStartHandler != null)
        {
            _matchStartHandler.StartSpinGo();
        }
        // The table waits for the start popups; this one is the last before a Spin & Go.
        PokerEventHandler.Continue();
    }
}
