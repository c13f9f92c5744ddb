// Stand-in for Google Play Games' local user: the one player of this device, signed in or out.
using System;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    internal class PlayGamesLocalUser : ILocalUser
    {
        public string id => "g01234567890123456789";
        public string userName => "Player One";
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool, string> callback)
        {
            authenticated = authenticated || !PlayGamesPlatform.SignInFails;
            PlayGamesPlatform.Log(authenticated ? "signed in" : "sign-in failed");
            callback?.Invoke(authenticated, authenticated ? "" : "Authentication failed (PlayGamesPlatform.SignInFails)");
        }
    }
}
