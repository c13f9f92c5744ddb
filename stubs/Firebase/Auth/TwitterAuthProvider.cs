// Stand-in for Firebase's TwitterAuthProvider: makes Twitter credentials.
namespace Firebase.Auth
{
    public static class TwitterAuthProvider
    {
        public static Credential GetCredential(string token, string secret)
        {
            return new Credential("twitter.com", token, secret);
        }
    }
}
