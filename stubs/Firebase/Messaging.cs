// Stand-in for Firebase Messaging: no push service; a listener of TokenReceived gets a token for this device as messaging initialises.
using System;
using UnityEngine;

namespace Firebase.Messaging
{
    public sealed class TokenReceivedEventArgs : EventArgs
    {
        internal TokenReceivedEventArgs(string token)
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
        /// <summary>Adding the first handler initialises messaging in the SDK; each handler added is handed this device's token.</summary>
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add
            {
                value?.Invoke(null, new TokenReceivedEventArgs("fcm-" + SystemInfo.deviceUniqueIdentifier));
            }
            remove
            {
            }
        }

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
    }
}
