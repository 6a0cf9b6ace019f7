/// <summary>
/// Asks whether the user really wants to leave the blackjack table. A round with chips on the
/// table stays saved and resumes on the next visit.
/// </summary>
public class LeaveBlackjackMenu : BaseMenu
{
    public void LeaveClicked()
    {
        SoundManager.Instance.PlaySound("ButtonClick");
        Hide();
        BlackJackManager.Instance.EndTournament();
    }
}
