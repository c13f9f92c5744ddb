// Stand-in for Firebase's EmailAuthProvider: makes email-and-password credentials.
namespace Firebase.Auth
{
    public static class EmailAuthProvider
    {
        public static Credential GetCredential(string email, string password)
        {
            return new Credential("password", email, password);
        }
    }
}
