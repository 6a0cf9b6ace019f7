// Stand-in for the GameSparks SDK: GS (connection state, the local device player, queued errors, answers and messages) and GameSparksUnity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using GameSparks.Api.Messages;
using GameSparks.Core;
using UnityEngine;

namespace GameSparks.Core
{
    /// <summary>
    /// The server connection. The stand-in has one local device player who is always
    /// authenticated; requests answer at once. A test may queue an error for the next response,
    /// the data of the next answer to one kind of request, or a message for the listeners.
    /// </summary>
    public static class GS
    {
        /// <summary>Id of the local device player, the same on every run.</summary>
        public const string LocalPlayerId = "local-player";

        private static readonly Queue<string> _queuedErrors = new Queue<string>();
        private static readonly Queue<GSMessage> _queuedMessages = new Queue<GSMessage>();
        private static readonly List<KeyValuePair<string, Dictionary<string, object>>> _queuedAnswers = new List<KeyValuePair<string, Dictionary<string, object>>>();

        /// <summary>Challenges issued to the player by delivered messages; a challenge list of state RECEIVED answers them.</summary>
        internal static readonly List<Dictionary<string, object>> ReceivedChallenges = new List<Dictionary<string, object>>();

        public static bool Available { get; internal set; }

        /// <summary>Raised with the player id when an authentication request succeeds.</summary>
        public static event Action<string> GameSparksAuthenticated;

        /// <summary>The next response answers HasErrors with Errors {"error": message}.</summary>
        public static void QueueError(string message)
        {
            _queuedErrors.Enqueue(message);
        }

        /// <summary>
        /// The next successful answer to a request of that kind (its class name, or a LogEventRequest's event key)
        /// carries this data: what other players gave the server, which the stand-in has no rules to make up.
        /// </summary>
        public static void QueueAnswer(string kind, Dictionary<string, object> data)
        {
            _queuedAnswers.Add(new KeyValuePair<string, Dictionary<string, object>>(kind, data));
        }

        /// <summary>The message reaches its listeners on the next Send or DeliverQueuedMessages.</summary>
        public static void QueueMessage(GSMessage message)
        {
            _queuedMessages.Enqueue(message);
        }

        public static void DeliverQueuedMessages()
        {
            while (_queuedMessages.Count > 0)
            {
                _queuedMessages.Dequeue().Deliver();
            }
        }

        internal static void Shutdown()
        {
            Available = false;
            GameSparksAuthenticated = null;
            ScriptMessage.Listener = null;
            ChallengeIssuedMessage.Listener = null;
            ChallengeDeclinedMessage.Listener = null;
            ChallengeWithdrawnMessage.Listener = null;
            ReceivedChallenges.Clear();
            _queuedAnswers.Clear();
        }

        /// <summary>A player's friend code: twelve characters made from the player id, the same on every run.</summary>
        internal static string FriendCode(string playerId)
        {
            using (MD5 md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(playerId))).Replace("-", "").Substring(0, 12);
            }
        }

        internal static string TakeQueuedError()
        {
            return _queuedErrors.Count > 0 ? _queuedErrors.Dequeue() : null;
        }

        internal static Dictionary<string, object> TakeQueuedAnswer(string kind)
        {
            KeyValuePair<string, Dictionary<string, object>> answer = _queuedAnswers.FirstOrDefault(a => a.Key == kind);
            _queuedAnswers.Remove(answer);
            return answer.Value;
        }

        internal static void RaiseAuthenticated(string userId)
        {
            if (GameSparksAuthenticated != null)
            {
                GameSparksAuthenticated(userId);
            }
        }
    }
}

namespace GameSparks.RT
{
    /// <summary>Real-time data packet; only here so the namespace exists (src imports it, uses nothing).</summary>
    public class RTData { }
}

/// <summary>
/// The component that starts the SDK; once started, GS is available.
/// </summary>
public class GameSparksUnity : MonoBehaviour
{
    void Start()
    {
        GS.Available = true;
    }

    /// <summary>The SDK ends with the program (a test's engine reset): its listeners and session state go with it.</summary>
    void OnDestroy()
    {
        GS.Shutdown();
    }
}
