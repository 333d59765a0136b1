// Stand-in for Firebase (Firebase, Firebase.Messaging): a plain push-messaging stand-in, no network.
// Dependencies are always available; each TokenReceived handler, when added, gets this install's token.
using System;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableOther }

    public static class FirebaseApp
    {
        public static DependencyStatus CheckDependencies() => DependencyStatus.Available;
        public static Task<DependencyStatus> FixDependenciesAsync() => Task.FromResult(DependencyStatus.Available);
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessage
    {
        public string From { get; set; }
    }

    public class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; }
        public TokenReceivedEventArgs(string token) { Token = token; }
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; }
        public MessageReceivedEventArgs(FirebaseMessage message) { Message = message; }
    }

    public static class FirebaseMessaging
    {
        // Made once per process: stands for the registration token of this install.
        static readonly string token = "standin-" + Guid.NewGuid().ToString("N");
        static EventHandler<TokenReceivedEventArgs> tokenReceived;

        // No push service here, so nothing raises it.
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add { tokenReceived += value; value?.Invoke(null, new TokenReceivedEventArgs(token)); }
            remove { tokenReceived -= value; }
        }

        public static void Subscribe(string topic) { }
    }
}
