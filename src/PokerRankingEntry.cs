using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of the tournament ranking: place, avatar, name and chips. Busted players are shown faded.
/// </summary>
public class PokerRankingEntry : MonoBehaviour
{
    public Image avatar;
    public CanvasGroup canvasGroup;
    public Text playerName;
    /// <summary>
    /// The alpha the ranking menu fades this row to.
    /// </summary>
    [HideInInspector]
    public float targetAlpha = 1f;

    [SerializeField] private Text m_Rank;
    [SerializeField] private Text m_Chips;
    [SerializeField] private float m_InactiveAlpha = 0.4f;

    public void SetEntry(PokerPlayerInfo player, int rank)
    {
        if (player == null)
        {
            return;
        }

        gameObject.SetActive(true);
        targetAlpha = 1f;
        Fill(player, rank);
    }

    public void SetInactive(PokerPlayerInfo player, int rank)
    {
        gameObject.SetActive(true);
        targetAlpha = m_InactiveAlpha;
        Fill(player, rank);
    }

    private void Fill(PokerPlayerInfo player, int rank)
    {
        m_Rank.text = rank.ToString();
        playerName.text = player.IsHuman ? LanguageManager.GetText("YOU").ToUpper() : player.Name;
        m_Chips.text = UITools.ShortFormatNumber(player.Stack, true, 10000, 3);
        avatar.sprite = player.IsHuman ? PlayerManager.Instance.UserAvatar : PlayerManager.Instance.GetAvatar(player.PlayerId);
    }
}
