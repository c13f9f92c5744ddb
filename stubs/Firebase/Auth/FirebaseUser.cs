// Stand-in for Firebase's FirebaseUser: an account kept in memory by FirebaseAuth.
using System;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace Firebase.Auth
{
    public class FirebaseUser
    {
        private const string Alphanumerics = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        private string _token;

        internal FirebaseUser()
        {
            UserId = RandomNumberGenerator.GetString(Alphanumerics, 28);
        }

        public string UserId { get; private set; }

        public string DisplayName { get; internal set; }

        public string Email { get; internal set; }

        public Uri PhotoUrl { get; internal set; }

        internal string Password { get; set; }

        public Task<FirebaseUser> LinkWithCredentialAsync(Credential credential) => FirebaseAuth.Link(this, credential);

        /// <summary>
        /// Gives a random 40-character string, not a signed JWT ID token as Firebase does.
        /// </summary>
        public Task<string> TokenAsync(bool forceRefresh)
        {
            return Task.FromResult(_token = forceRefresh || _token == null ? RandomNumberGenerator.GetString(Alphanumerics, 40) : _token);
        }
    }
}
