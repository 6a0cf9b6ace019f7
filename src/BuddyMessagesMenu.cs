/// <summary>
/// The help menu: the buddy's tips read again. BuddyManager marks the tips as seen here when the
/// menu opens.
/// </summary>
public class BuddyMessagesMenu : BaseMenu
{
    public override void Show(params object[] args)
    {
        base.Show(args);
        AnimateInFromCenter();
    }
}
