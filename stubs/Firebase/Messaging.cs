// Stand-in for Firebase Messaging: the events are accepted and never fire (no push service).
using System;

namespace Firebase.Messaging
{
    public sealed class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; private set; }
    }

    public sealed class MessageReceivedEventArgs : EventArgs
    {
    }

    public static class FirebaseMessaging
    {
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived;

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
    }
}
