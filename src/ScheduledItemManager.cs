/// <summary>
/// Home of the schedule of limited-time items, kept beside the scheduled offers and discounts;
/// nothing in the game schedules items yet, so it holds no state.
/// </summary>
public class ScheduledItemManager : Singleton<ScheduledItemManager>
{
}
