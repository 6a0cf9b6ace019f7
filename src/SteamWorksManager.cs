/*
 * Holds a static instance, a CGameID, and Steamworks callback handles for received stats, stored
 * stats and stored achievements.
 */
using UnityEngine;
using Steamworks;

public class SteamWorksManager : MonoBehaviour
{
	public static SteamWorksManager instance;

	private CGameID m_GameID;

	protected Callback<UserStatsReceived_t> m_UserStatsReceived;
	protected Callback<UserStatsStored_t> m_UserStatsStored;
	protected Callback<UserAchievementStored_t> m_UserAchievementStored;
}
