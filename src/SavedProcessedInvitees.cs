/*
 * A holder class with one public string list, initialised empty.
 */
using System.Collections.Generic;

internal class SavedProcessedInvitees
{
	public List<string> list = new List<string>();
}
