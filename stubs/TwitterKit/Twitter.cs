// Stand-in for Twitter Kit's Twitter: one test account, login and email.
using System;
using UnityEngine;

namespace TwitterKit.Unity
{
    public static class Twitter
    {
        private const long AccountId = 1000000000000000001;
        private const string AccountName = "TwitterTester";
        private const string AccountEmail = "twitter.tester@example.com";
        public static ApiError NextLoginError; // stand-in setting: the next LogIn fails with it (then cleared)
        private static AuthToken _authToken = new AuthToken(AccountId + "-" + Guid.NewGuid().ToString("N"),
            Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N"));

        public static void Init()
        {
            Debug.Log("[Twitter] Twitter Kit initialized");
        }

        /// <summary>
        /// Unlike Twitter Kit's interactive login flow, this stub answers at once with its fixed
        /// test account, or fails when offline or when NextLoginError is set.
        /// </summary>
        public static void LogIn(Action<TwitterSession> success, Action<ApiError> failure)
        {
            ApiError error = Application.internetReachability == NetworkReachability.NotReachable ? new ApiError(0, "No network connection.") : NextLoginError;
            NextLoginError = null;
            if (error != null)
            {
                failure?.Invoke(error);
                return;
            }
            success?.Invoke(new TwitterSession(AccountId, AccountName, _authToken));
        }

        // Only a session holding the token this stand-in issued gets the email.
        public static void RequestEmail(TwitterSession session, Action<string> success, Action<ApiError> failure)
        {
            AuthToken token = session?.authToken;
            if (token == null || session.id != AccountId || token.token != _authToken.token || token.secret != _authToken.secret)
            {
                failure?.Invoke(new ApiError(89, "Invalid or expired token."));
                return;
            }
            success?.Invoke(AccountEmail);
        }
    }
}
