/*
 * The local human player's profile, persisted through SaveAndLoadProxy: each property reads or
 * writes a string under a fixed key, and nothing is cached. Init marks the player as human, resets
 * to the starting values when no reputation is saved, and gives a missing avatar name its default.
 */
using System;

[Serializable]
public class UserInfo : PlayerInfo
{
    private const long START_CHIPS = 20000L;
    private const int START_TICKETS = 0;
    private const float START_REPUTATION = 0.0f;

    private const string START_AVATAR_NAME = "avatar_player";

    public void Init()
    {
        IsHuman = true;

        // A missing reputation key is treated as a first run, and Reset writes all four starting
        // values.
        var reputation = SaveAndLoadProxy.Instance.Load("UserReputation");

        if (string.IsNullOrEmpty(reputation))
        {
            Reset();
        }

        var avatarName = SaveAndLoadProxy.Instance.Load("AvatarName");
        if (string.IsNullOrEmpty(avatarName))
        {
            // Only reached when a reputation was saved but no avatar name was.
            AvatarName = START_AVATAR_NAME;
        }
    }

    public override float Reputation
    {
        // Parse throws if the key is missing or not numeric, so Init must run first; ToString and
        // Parse both use the current culture.
        get { return float.Parse(SaveAndLoadProxy.Instance.Load("UserReputation")); }
        set { SaveAndLoadProxy.Instance.Save("UserReputation", value.ToString()); }
    }

    public override long TotalChips
    {
        get { return long.Parse(SaveAndLoadProxy.Instance.Load("UserChips")); }
        set { SaveAndLoadProxy.Instance.Save("UserChips", value.ToString()); }
    }

    public override int TotalTickets
    {
        get { return int.Parse(SaveAndLoadProxy.Instance.Load("UserTickets")); }
        set { SaveAndLoadProxy.Instance.Save("UserTickets", value.ToString()); }
    }

    public string AvatarName
    {
        get { return SaveAndLoadProxy.Instance.Load("AvatarName"); }
        set { SaveAndLoadProxy.Instance.Save("AvatarName", value); }
    }

    /// <summary>
    /// Overwrites chips, tickets, reputation and avatar name in storage.
    /// </summary>
    public void Reset()
    {
        TotalChips = START_CHIPS;
        TotalTickets = START_TICKETS;
        Reputation = START_REPUTATION;
        AvatarName = START_AVATAR_NAME;
    }
}
