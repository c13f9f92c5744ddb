// Stand-in for the Facebook SDK's ILoginResult: how a login ended.
namespace Facebook.Unity
{
    public interface ILoginResult
    {
        bool Cancelled { get; }
        string Error { get; }
        AccessToken AccessToken { get; }
    }
}
