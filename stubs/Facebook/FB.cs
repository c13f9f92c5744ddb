// Stand-in for the Facebook SDK's FB: one test account and its "me" Graph queries.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    /// <summary>
    /// Answers logins and Graph calls locally for one fixed account instead of reaching Facebook as
    /// the SDK's FB does. A login succeeds at once unless NextLoginResult or a lost network says
    /// otherwise. FB.API answers only GET requests for "me".
    /// </summary>
    public static class FB
    {
        private const string AccountId = "100000000000001";
        // Stand-in setting for the next login (then reset): null succeeds, "cancel" cancels, other text is the error.
        public static string NextLoginResult;
        private static string _tokenString = "EAAB" + Guid.NewGuid().ToString("N");
        private static AccessToken _accessToken;

        public static bool IsLoggedIn => _accessToken != null;

        // On mobile the SDK never covers Unity, so onHideUnity is not called.
        public static void Init(InitDelegate onInit, HideUnityDelegate onHideUnity)
        {
            onInit?.Invoke();
        }

        public static void ActivateApp()
        {
            Debug.Log("[Facebook] app activation logged");
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            string outcome = Application.internetReachability == NetworkReachability.NotReachable ? "No network connection." : NextLoginResult;
            NextLoginResult = null;
            if (outcome == null)
            {
                _accessToken = new AccessToken(_tokenString, AccountId, (permissions ?? new string[0]).ToList());
            }
            callback?.Invoke(new LoginResult
            {
                AccessToken = outcome == null ? _accessToken : null,
                Cancelled = outcome == "cancel",
                Error = outcome == "cancel" ? null : outcome
            });
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            var result = new GraphResult { ResultDictionary = new Dictionary<string, object>() };
            string[] parts = (query ?? "").Split('?');
            if (!IsLoggedIn || method != HttpMethod.GET || parts[0].Trim('/') != "me")
            {
                result.Error = IsLoggedIn ? "Unsupported request: " + method + " " + query : "An active access token is required.";
            }
            else
            {
                var fields = parts.Length > 1 && parts[1].StartsWith("fields=") ? parts[1].Substring(7).Split(',') : new[] { "name" };
                result.ResultDictionary["id"] = AccountId;
                foreach (string field in fields)
                {
                    if (field == "name")
                    {
                        result.ResultDictionary[field] = "Facebook Tester";
                    }
                    else if (field == "email" && _accessToken.Permissions.Contains("email"))
                    {
                        result.ResultDictionary[field] = "facebook.tester@example.com";
                    }
                    else if (field == "picture")
                    {
                        result.ResultDictionary[field] = new Dictionary<string, object> { { "data", new Dictionary<string, object>
                            { { "url", "https://graph.facebook.com/" + AccountId + "/picture" }, { "is_silhouette", true } } } };
                    }
                }
            }
            callback?.Invoke(result);
        }
    }
}
