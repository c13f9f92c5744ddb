// Stand-in for Firebase's FacebookAuthProvider: makes Facebook credentials.
namespace Firebase.Auth
{
    public static class FacebookAuthProvider
    {
        public static Credential GetCredential(string accessToken)
        {
            return new Credential("facebook.com", accessToken, null);
        }
    }
}
