// Stand-in for the Facebook SDK's AccessToken: a logged-in account's token and granted permissions.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public class AccessToken
    {
        internal AccessToken(string tokenString, string userId, IList<string> permissions)
        {
            TokenString = tokenString;
            UserId = userId;
            Permissions = permissions;
        }

        public string TokenString { get; }
        public string UserId { get; }
        public IList<string> Permissions { get; }
    }
}
