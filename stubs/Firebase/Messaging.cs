// Stand-in for Firebase Messaging: the events never fire on their own; a test may raise them.
using System;

namespace Firebase.Messaging
{
    public sealed class TokenReceivedEventArgs : EventArgs
    {
        public TokenReceivedEventArgs(string token)
        {
            Token = token;
        }

        public string Token { get; private set; }
    }

    public sealed class MessageReceivedEventArgs : EventArgs
    {
    }

    public static class FirebaseMessaging
    {
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived;

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

        /// <summary>Test hook: the device got a push token.</summary>
        public static void RaiseTokenReceived(string token)
        {
            if (TokenReceived != null)
            {
                TokenReceived(null, new TokenReceivedEventArgs(token));
            }
        }

        /// <summary>Test hook: a push message arrived (the player opened a notification).</summary>
        public static void RaiseMessageReceived()
        {
            if (MessageReceived != null)
            {
                MessageReceived(null, new MessageReceivedEventArgs());
            }
        }
    }
}
