// Stand-in for Firebase's MessageReceivedEventArgs: carries a received push message.
using System;

namespace Firebase.Messaging
{
    public class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; internal set; }
    }
}
