// Stand-in for the GameSparks SDK: incoming messages (challenge and script messages) and their static listeners.
using System;
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Messages
{
    /// <summary>
    /// A message pushed by the server; a test builds one from its JSON data and hands it to
    /// GS.QueueMessage.
    /// </summary>
    public abstract class GSMessage : GSTypedResponse
    {
        protected GSMessage(GSData data) : base(data) { }

        public string Summary { get { return BaseData.GetString("summary"); } }

        internal abstract void Deliver();
    }

    public class ScriptMessage : GSMessage
    {
        public static Action<ScriptMessage> Listener;

        public ScriptMessage(GSData data) : base(data) { }

        public string ExtCode { get { return BaseData.GetString("extCode"); } }

        internal override void Deliver()
        {
            if (Listener != null)
            {
                Listener(this);
            }
        }
    }

    public class ChallengeIssuedMessage : GSMessage
    {
        public static Action<ChallengeIssuedMessage> Listener;

        public ChallengeIssuedMessage(GSData data) : base(data) { }

        /// <summary>The server keeps the challenge the message carries ("challenge") among the player's received ones.</summary>
        internal override void Deliver()
        {
            GSData challenge = BaseData.GetGSData("challenge");
            if (challenge != null)
            {
                GS.ReceivedChallenges.Add(new System.Collections.Generic.Dictionary<string, object>(challenge.BaseData));
            }
            if (Listener != null)
            {
                Listener(this);
            }
        }
    }

    public class ChallengeDeclinedMessage : GSMessage
    {
        public static Action<ChallengeDeclinedMessage> Listener;

        public ChallengeDeclinedMessage(GSData data) : base(data) { }

        internal override void Deliver()
        {
            if (Listener != null)
            {
                Listener(this);
            }
        }
    }

    public class ChallengeWithdrawnMessage : GSMessage
    {
        public static Action<ChallengeWithdrawnMessage> Listener;

        public ChallengeWithdrawnMessage(GSData data) : base(data) { }

        internal override void Deliver()
        {
            if (Listener != null)
            {
                Listener(this);
            }
        }
    }
}
