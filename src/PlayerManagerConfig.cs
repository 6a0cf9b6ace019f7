using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The bot roster of the PlayerManager prefab: each bot's name, playing style and avatar. Kept on the
/// prefab so the roster changes without code.
/// </summary>
public class PlayerManagerConfig : MonoBehaviour
{
    [SerializeField]
    private List<PlayerInfo> m_Players = new List<PlayerInfo>();

    /// <summary>
    /// Copies of the configured bots numbered from 1 in list order, skipping the user's id so
    /// IsUser never matches a bot. Ids stay below 1000, where notorious players start.
    /// </summary>
    public List<PlayerInfo> GetPlayerList(int userPlayerId)
    {
        List<PlayerInfo> players = new List<PlayerInfo>();
        int nextId = 1;

        for (int i = 0; i < m_Players.Count; i++)
        {
            if (nextId == userPlayerId)
            {
                nextId++;
            }

            PlayerInfo bot = m_Players[i].Clone();
            bot.IsHuman = false;
            bot.PlayerId = nextId++;
            players.Add(bot);
        }

        return players;
    }
}
