/*
 * Runs the game's sign-in flows end to end through GameRun: each test starts a run, drives the
 * menu with clicks or with calls made through GameRun.Run, then polls with run.Until until a
 * callback or the UI shows the result. Most tests begin from SignedOut, which makes the Play Games
 * sign-in fail so no Firebase user exists at the start. Results are read from
 * FirebaseAuthenticationManager.User, ProfileData, the main menu panels, the debugger's logged
 * lines and UserData.json under Application.persistentDataPath. The Facebook and Twitter tests log
 * in to their providers again to prove the new account was linked.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Facebook.Unity;
using Firebase.Auth;
using GooglePlayGames;
using TwitterKit.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AccountTests
{
    /// <summary>
    /// SignInFails is set through beforeLoad so it is in place before the game loads; asserting a
    /// null User here lets every caller rely on starting signed out.
    /// </summary>
    private static GameRun SignedOut()
    {
        var run = new GameRun(online: true, beforeLoad: () => PlayGamesPlatform.SignInFails = true);
        run.StartMenu();
        Assert.Null(FirebaseAuthenticationManager.User);
        return run;
    }

    private static FirebaseAuthenticationManager Auth => FirebaseAuthenticationManager.Instance;

    /// <summary>
    /// Busy reads the BusyPanel's own active flag; tests check it after a flow ends to see the
    /// panel was hidden again.
    /// </summary>
    private static bool Busy => GameRun.Panel<BusyPanel>().gameObject.activeSelf;

    /// <summary>
    /// The first Text found under the anonymous-user panel, where the Facebook flows show their
    /// error.
    /// </summary>
    private static Text ErrorText => GameRun.Panel<MainMenuPanel>().AnonymPanel.GetComponentInChildren<Text>();

    /// <summary>
    /// True only when a debugger line equals the message exactly, so a partial match does not
    /// count.
    /// </summary>
    private static bool Logged(string line)
    {
        return GameRun.DebuggerLines().Any(text => text.text == line);
    }

    /// <summary>
    /// The callback sets created whether the task succeeded or faulted, so Create only waits for
    /// completion and callers check the outcome themselves.
    /// </summary>
    private static void Create(GameRun run, string email, string password, string name)
    {
        var created = false;
        GameRun.Run(() => Auth.CreateNewUser(email, password, name, string.Empty, task => created = true));
        Assert.True(run.Until(() => created));
    }

    [Fact]
    public void CreateNewUserSignsInStoresTheCredentialsAndMakesTheProfile()
    {
        using (var run = SignedOut())
        {
            Create(run, "ann@example.com", "secret1", "Ann");
            Assert.Equal("ann@example.com", FirebaseAuthenticationManager.User.Email);
            Assert.Equal("Ann", ProfileData.Instance.Username);
            Assert.True(run.Until(() => GameRun.Panel<MainMenuPanel>().PlayerNameText.text == "Ann" && !Busy));
            Assert.Contains("ann@example.com", File.ReadAllText(Path.Combine(Application.persistentDataPath, "UserData.json")));

            // A second account with the same email must fault, log the Firebase message and leave
            // the first profile's name as it was.
            var failed = false;
            GameRun.Run(() => Auth.CreateNewUser("ann@example.com", "other", "Bob", string.Empty, task => failed = task.IsFaulted));
            Assert.True(run.Until(() => failed));
            Assert.True(Logged("The email address is already in use by another account."));
            Assert.Equal("Ann", ProfileData.Instance.Username);
        }
    }

    /// <summary>
    /// With storedPassword "wrong", Login faults, no User is set, the wrong-password message is
    /// logged and UserData.json is not written back; with "secret1" each of these flips.
    /// </summary>
    [Theory]
    [InlineData("secret1", true)]
    [InlineData("wrong", false)]
    public void UserDataLoginSignsInWithTheStoredEmailAndPassword(string storedPassword, bool signsIn)
    {
        using (var run = SignedOut())
        {
            FirebaseAuth.DefaultInstance.CreateUserWithEmailAndPasswordAsync("ann@example.com", "secret1").Wait();
            FirebaseAuthenticationManager.UserData.SetEmailAndPassword("ann@example.com", storedPassword);
            var file = Path.Combine(Application.persistentDataPath, "UserData.json");
            // The credentials are loaded into memory and the file deleted before logging in, so
            // File.Exists at the end shows whether a successful login writes the file again.
            var stored = UserData.Load();
            File.Delete(file);
            Task result = null;
            GameRun.Run(() => stored.Login(task => result = task));
            Assert.True(run.Until(() => result != null));
            Assert.Equal(signsIn, !result.IsFaulted);
            Assert.Equal(signsIn, FirebaseAuthenticationManager.User != null);
            Assert.Equal(signsIn, !Logged("The password is wrong."));
            Assert.Equal(signsIn, File.Exists(file));
        }
    }

    [Fact]
    public void TheFacebookButtonMakesAnAccountWithTheFacebookProfileAndLinksIt()
    {
        using (var run = SignedOut())
        {
            run.Click("CheckUser");
            run.Click("Facebook");
            // Passes 600 as the Until limit, so this flow may take longer than the other waits
            // here.
            Assert.True(run.Until(() => FirebaseAuthenticationManager.User != null && !Busy, 600f));
            var user = FirebaseAuthenticationManager.User;
            Assert.Equal("facebook.tester@example.com", user.Email);
            Assert.Equal("Facebook Tester", ProfileData.Instance.Username);
            Assert.StartsWith("http://graph.facebook.com/100000000000001/picture", ProfileData.Instance.ProfilePictureUrl);
            // Logging in to the Facebook stub again yields its token; signing in to Firebase with
            // it returning the very same user object shows the account is linked to Facebook.
            string token = null;
            FB.LogInWithReadPermissions(new[] { "email" }, result => token = result.AccessToken.TokenString);
            Assert.Same(user, FirebaseAuth.DefaultInstance.SignInWithCredentialAsync(FacebookAuthProvider.GetCredential(token)).Result);
        }
    }

    /// <summary>
    /// The outcome is queued between the CheckUser and Facebook clicks; "cancel" leaves the error
    /// text empty while any other value is shown as the error.
    /// </summary>
    [Theory]
    [InlineData("cancel", "")]
    [InlineData("Facebook is down", "Facebook is down")]
    public void ACancelledOrFailedFacebookLoginHidesTheBusyPanel(string outcome, string error)
    {
        using (var run = SignedOut())
        {
            run.Click("CheckUser");
            FB.NextLoginResult = outcome;
            run.Click("Facebook");
            // No Until here: the panel must already be hidden when the click returns.
            Assert.False(Busy);
            Assert.Equal(error, ErrorText.text);
            Assert.Null(FirebaseAuthenticationManager.User);
        }
    }

    [Fact]
    public void TheFacebookButtonWithNoNetworkShowsTheErrorAndHidesTheBusyPanel()
    {
        // Unlike the other tests, the run is made without online: true and without SignedOut, and
        // the Facebook button must answer with the no-network message.
        using (var run = new GameRun())
        {
            run.StartMenu();
            run.Click("CheckUser");
            run.Click("Facebook");
            Assert.False(Busy);
            Assert.Equal("No network connection.", ErrorText.text);
        }
    }

    [Fact]
    public void TheTwitterButtonMakesAnAccountWithTheTwitterNameAndLinksIt()
    {
        using (var run = SignedOut())
        {
            run.Click("CheckUser");
            run.Click("Twitter");
            Assert.True(run.Until(() => FirebaseAuthenticationManager.User != null && !Busy));
            var user = FirebaseAuthenticationManager.User;
            Assert.Equal("twitter.tester@example.com", user.Email);
            Assert.Equal("TwitterTester", ProfileData.Instance.Username);
            TwitterSession session = null;
            // The Twitter stub's session token and secret, turned into a Firebase credential, must
            // sign in as the same user, proving the link.
            Twitter.LogIn(s => session = s, null);
            Assert.Same(user, FirebaseAuth.DefaultInstance.SignInWithCredentialAsync(TwitterAuthProvider.GetCredential(session.authToken.token, session.authToken.secret)).Result);
        }
    }

    [Fact]
    public void AFailedTwitterLoginHidesTheBusyPanel()
    {
        using (var run = SignedOut())
        {
            run.Click("CheckUser");
            // The error is queued before the click, so the Twitter button's login receives it and
            // no Firebase user is made.
            Twitter.NextLoginError = new ApiError(32, "Could not authenticate you.");
            run.Click("Twitter");
            Assert.False(Busy);
            Assert.Null(FirebaseAuthenticationManager.User);
        }
    }

    [Fact]
    public void AnonymousSignInGivesAUserAndCallsBack()
    {
        using (var run = SignedOut())
        {
            var called = false;
            GameRun.Run(() => Auth.SignInAnonymously(() => called = true));
            Assert.True(run.Until(() => called));
            Assert.NotNull(FirebaseAuthenticationManager.User);
            // An anonymous user exists but carries no email.
            Assert.Null(FirebaseAuthenticationManager.User.Email);
        }
    }

    [Fact]
    public void PasswordResetCompletesForAKnownEmailAndFaultsForAnUnknownOne()
    {
        using (var run = SignedOut())
        {
            Create(run, "ann@example.com", "secret1", "Ann");
            // All three requests start in one GameRun.Run and the test waits for each callback, so
            // the order in which they complete does not matter.
            Task known = null, unknown = null, reset = null;
            GameRun.Run(() =>
            {
                Auth.RequestForgotPassword("ann@example.com", task => known = task);
                Auth.RequestForgotPassword("nobody@example.com", task => unknown = task);
                Auth.ResetPassword(task => reset = task);
            });
            Assert.True(run.Until(() => known != null && unknown != null && reset != null));
            Assert.False(known.IsFaulted);
            Assert.True(unknown.IsFaulted);
            Assert.False(reset.IsFaulted);
            Assert.False(Busy);
        }
    }

    [Fact]
    public void LogoutSignsOutAndRemovesTheStoredUser()
    {
        using (var run = SignedOut())
        {
            Create(run, "ann@example.com", "secret1", "Ann");
            var file = Path.Combine(Application.persistentDataPath, "UserData.json");
            Assert.True(File.Exists(file));
            // After Logout, Firebase has no current user and the stored credentials file is gone,
            // so CheckUser falls back to the anonymous panel.
            GameRun.Run(Auth.Logout);
            Assert.Null(FirebaseAuth.DefaultInstance.CurrentUser);
            Assert.False(File.Exists(file));
            run.Click("CheckUser");
            Assert.True(GameRun.Panel<MainMenuPanel>().AnonymPanel.gameObject.activeSelf);
        }
    }
}
