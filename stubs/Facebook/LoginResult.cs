// Stand-in for the Facebook SDK's login result, as FB.LogInWithReadPermissions hands it back.
namespace Facebook.Unity
{
    internal class LoginResult : ILoginResult
    {
        public bool Cancelled { get; set; }
        public string Error { get; set; }
        public AccessToken AccessToken { get; set; }
    }
}
