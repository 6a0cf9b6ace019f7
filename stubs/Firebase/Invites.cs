// Stand-in for Firebase Invites: subscribing is accepted; no invite ever arrives.
using System;

namespace Firebase.Invites
{
    public sealed class InviteReceivedEventArgs : EventArgs
    {
        public Uri DeepLink { get; private set; }
    }

    public sealed class InviteErrorReceivedEventArgs : EventArgs
    {
        public string ErrorMessage { get; private set; }
    }

    /// <summary>
    /// Nothing here ever raises these events, unlike the real SDK.
    /// </summary>
    public static class FirebaseInvites
    {
        public static event EventHandler<InviteReceivedEventArgs> InviteReceived;

        public static event EventHandler<EventArgs> InviteNotReceived;

        public static event EventHandler<InviteErrorReceivedEventArgs> ErrorReceived;
    }
}
