/// <summary>
/// Asks whether the user really wants to leave the poker match. Leaving forfeits it: the match ends
/// as lost (no prize) and the game goes back to the world.
/// </summary>
public class LeavePokerMenu : BaseMenu
{
    public void LeaveClicked()
    {
        SoundManager.Instance.PlaySound("ButtonClick");
        Hide();

        if (PokerController.Instance != null)
        {
            int lastPlace = MatchManager.Instance.CurrentMatchInfo != null ? MatchManager.Instance.CurrentMatchInfo.players : 0;
            PokerController.Instance.ForceEndPokerGame(lastPlace, true);
        }
        MatchManager.Instance.ExitMatch();
    }
}
