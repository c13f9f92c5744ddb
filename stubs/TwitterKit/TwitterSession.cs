// Stand-in for Twitter Kit's TwitterSession: the signed-in account and its token.
namespace TwitterKit.Unity
{
    public class TwitterSession
    {
        public TwitterSession(long id, string userName, AuthToken authToken)
        {
            this.id = id;
            this.userName = userName;
            this.authToken = authToken;
        }

        public long id { get; }
        public string userName { get; }
        public AuthToken authToken { get; }
    }
}
