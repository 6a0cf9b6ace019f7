// Stand-in for Steamworks.NET: Steam is not running, so ids are nil and no callback ever fires.
namespace Steamworks
{
    public struct CSteamID
    {
        public ulong m_SteamID;

        public CSteamID(ulong id)
        {
            m_SteamID = id;
        }

        public override string ToString()
        {
            return m_SteamID.ToString();
        }
    }

    public struct CGameID
    {
    }

    public static class SteamUser
    {
        /// <summary>No user is logged in to Steam: the nil id.</summary>
        public static CSteamID GetSteamID()
        {
            return new CSteamID(0);
        }
    }

    /// <summary>Holds a handler for Steam callback T; with Steam not running it is never called.</summary>
    public sealed class Callback<T> where T : struct
    {
        public delegate void DispatchDelegate(T param);

        private readonly DispatchDelegate _func;

        private Callback(DispatchDelegate func)
        {
            _func = func;
        }

        public static Callback<T> Create(DispatchDelegate func)
        {
            return new Callback<T>(func);
        }
    }

    public struct GameOverlayActivated_t
    {
        public byte m_bActive;
    }

    public struct MicroTxnAuthorizationResponse_t
    {
        public uint m_unAppID;
        public ulong m_ulOrderID;
        public byte m_bAuthorized;
    }

    public struct UserStatsReceived_t
    {
    }

    public struct UserStatsStored_t
    {
    }

    public struct UserAchievementStored_t
    {
    }
}
