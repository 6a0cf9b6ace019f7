/*
 * Keeps a total and a count for each poker action.
 */
using System.Collections.Generic;

public class MemoryTotals
{
	public int total;
	private Dictionary<PokerAction, int> totalPerAction = new Dictionary<PokerAction, int>();

	public int this[PokerAction pokerAction]
	{
		// Reading an action never seen before adds it with 0 and returns 0, so callers can
		// increment without checking first.
		get {
			if (!totalPerAction.ContainsKey (pokerAction)) {
				totalPerAction.Add (pokerAction, 0);
			}
			return totalPerAction [pokerAction];
		}
		set {
			if (!totalPerAction.ContainsKey (pokerAction)) {
				totalPerAction.Add (pokerAction, 0);
			}
			totalPerAction [pokerAction] = value;
		}
	}
}
