// Stand-in for Firebase's FirebaseAnalytics: events are written to the log.
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string EventLogin = "login";

        public static void LogEvent(string name)
        {
            Debug.Log("Analytics event: " + name);
        }
    }
}
