/// <summary>
/// Asks whether the user really wants to leave the slot machine; leaving stops the machine, which
/// returns to the world.
/// </summary>
public class LeaveSlotsMenu : BaseMenu
{
    public void LeaveClicked()
    {
        SoundManager.Instance.PlaySound("ButtonClick");
        Hide();
        SlotsManager.Instance.EndTournament();
    }
}
