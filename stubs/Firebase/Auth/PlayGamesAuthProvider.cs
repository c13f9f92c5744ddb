// Stand-in for Firebase's PlayGamesAuthProvider: makes Play Games credentials.
namespace Firebase.Auth
{
    public static class PlayGamesAuthProvider
    {
        public static Credential GetCredential(string serverAuthCode)
        {
            return new Credential("playgames.google.com", serverAuthCode, null);
        }
    }
}
