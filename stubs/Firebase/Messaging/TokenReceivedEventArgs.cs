// Stand-in for Firebase's TokenReceivedEventArgs: the device's registration token.
using System;

namespace Firebase.Messaging
{
    public class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; internal set; }
    }
}
