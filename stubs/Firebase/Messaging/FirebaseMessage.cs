// Stand-in for Firebase's FirebaseMessage: a push message delivered to this device.
using System.Collections.Generic;
using System.Linq;

namespace Firebase.Messaging
{
    public class FirebaseMessage
    {
        public string MessageId { get; internal set; }

        public string From { get; internal set; }

        public string To { get; internal set; }

        public IDictionary<string, string> Data { get; internal set; } = new Dictionary<string, string>();

        public override string ToString()
        {
            var data = string.Join(", ", Data.Select(d => d.Key + "=" + d.Value));
            return "FirebaseMessage " + MessageId + " from " + From + " to " + To + " {" + data + "}";
        }
    }
}
