// Stand-in for Firebase's FirebaseMessaging: the device token and push messages, on the main thread.
using System;
using System.Security.Cryptography;
using UnityEngine;

namespace Firebase.Messaging
{
    public static class FirebaseMessaging
    {
        private static string _token = RandomNumberGenerator.GetString("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789-_", 152);

        // Each new handler is handed the token on the next frame, as on a fresh install.
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add { Engine.Post(() => value(null, new TokenReceivedEventArgs { Token = _token })); }
            remove { }
        }

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived = delegate { };

        internal static string Token => _token;

        internal static void Deliver(FirebaseMessage message)
        {
            Engine.Post(() => MessageReceived(null, new MessageReceivedEventArgs { Message = message }));
        }
    }
}
