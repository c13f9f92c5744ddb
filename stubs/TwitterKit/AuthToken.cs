// Stand-in for Twitter Kit's AuthToken: the OAuth token and secret of a session.
namespace TwitterKit.Unity
{
    public class AuthToken
    {
        public AuthToken(string token, string secret)
        {
            this.token = token;
            this.secret = secret;
        }

        public string token { get; }
        public string secret { get; }
    }
}
