// Stand-in for Firebase's FirebaseAuth: accounts kept in memory for the process.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase.Auth
{
    /// <summary>
    /// Keeps accounts in static tables, shared by every FirebaseAuth and lost when the process
    /// ends. Credentials are checked only for form, so any non-empty Facebook or Twitter token
    /// signs in, whereas Firebase verifies each credential with its provider.
    /// </summary>
    public class FirebaseAuth
    {
        private const string NoUser = "There is no user with this email address.";
        private static Dictionary<FirebaseApp, FirebaseAuth> _auths = new Dictionary<FirebaseApp, FirebaseAuth>();
        private static Dictionary<string, FirebaseUser> _byEmail = new Dictionary<string, FirebaseUser>(StringComparer.OrdinalIgnoreCase);
        // Users by provider link: "provider:token", or "playgames:" + the player id.
        private static Dictionary<string, FirebaseUser> _byLink = new Dictionary<string, FirebaseUser>();

        private FirebaseAuth(FirebaseApp app)
        {
            App = app;
        }

        public event EventHandler StateChanged;

        public event EventHandler IdTokenChanged;

        public static FirebaseAuth DefaultInstance => GetAuth(FirebaseApp.DefaultApp);

        public FirebaseApp App { get; private set; }

        public FirebaseUser CurrentUser { get; private set; }

        public static FirebaseAuth GetAuth(FirebaseApp app)
        {
            if (!_auths.TryGetValue(app, out var auth))
            {
                _auths[app] = auth = new FirebaseAuth(app);
            }

            return auth;
        }

        /// <summary>
        /// Makes a new account on every call, whereas Firebase hands back the current anonymous
        /// user when one is already signed in.
        /// </summary>
        public Task<FirebaseUser> SignInAnonymouslyAsync() => SignIn(new FirebaseUser());

        public Task<FirebaseUser> CreateUserWithEmailAndPasswordAsync(string email, string password)
        {
            // Any non-empty password is accepted, unlike Firebase, which rejects passwords shorter
            // than six characters.
            if (email == null || !email.Contains('@') || string.IsNullOrEmpty(password))
            {
                return Fail(AuthError.InvalidEmail, "A well-formed email address and a password are required.");
            }

            if (_byEmail.ContainsKey(email))
            {
                return Fail(AuthError.EmailAlreadyInUse, "The email address is already in use by another account.");
            }

            return SignIn(_byEmail[email] = new FirebaseUser { Email = email, Password = password });
        }

        public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
        {
            var key = Redeem(credential, out var name);
            if (credential.Provider == "password")
            {
                _byEmail.TryGetValue(key ?? "", out var account);
                return account == null ? Fail(AuthError.UserNotFound, NoUser)
                    : account.Password != credential.Secret ? Fail(AuthError.WrongPassword, "The password is wrong.")
                    : SignIn(account);
            }

            if (key == null)
            {
                return Fail(AuthError.InvalidCredential, "The credential is malformed or has expired.");
            }

            if (!_byLink.TryGetValue(key, out var user))
            {
                _byLink[key] = user = new FirebaseUser { DisplayName = name };
            }

            return SignIn(user);
        }

        public Task SendPasswordResetEmailAsync(string email)
        {
            // Sends no email; it only checks that the address has an account.
            return _byEmail.ContainsKey(email ?? "") ? Task.CompletedTask : Fail(AuthError.UserNotFound, NoUser);
        }

        public void SignOut()
        {
            if (CurrentUser != null)
            {
                SetCurrentUser(null);
            }
        }

        internal static Task<FirebaseUser> Link(FirebaseUser user, Credential credential)
        {
            var key = Redeem(credential, out var name);
            var isEmail = credential.Provider == "password";
            var links = isEmail ? _byEmail : _byLink;
            if (key == null)
            {
                return Fail(AuthError.InvalidCredential, "The credential is malformed or has expired.");
            }

            if (links.TryGetValue(key, out var holder) && holder != user)
            {
                return Fail(AuthError.CredentialAlreadyInUse, "This credential is already linked to another account.");
            }

            if (isEmail)
            {
                _byEmail.Remove(user.Email ?? "");
                user.Email = key;
                user.Password = credential.Secret;
            }

            links[key] = user;
            user.DisplayName = user.DisplayName ?? name;
            return Task.FromResult(user);
        }

        // The account key of a credential (the email for email credentials); null when invalid.
        private static string Redeem(Credential credential, out string name)
        {
            name = null;
            if (credential.Provider == "playgames.google.com")
            {
                return GooglePlayGames.PlayGamesPlatform.TryRedeemAuthCode(credential.Id, out var playerId, out name)
                    ? "playgames:" + playerId
                    : null;
            }

            var prefix = credential.Provider == "password" ? "" : credential.Provider + ":";
            return string.IsNullOrEmpty(credential.Id) ? null : prefix + credential.Id;
        }

        private static Task<FirebaseUser> Fail(AuthError error, string message)
        {
            return Task.FromException<FirebaseUser>(new FirebaseException((int)error, message));
        }

        private Task<FirebaseUser> SignIn(FirebaseUser user)
        {
            SetCurrentUser(user);
            return Task.FromResult(user);
        }

        private void SetCurrentUser(FirebaseUser user)
        {
            CurrentUser = user;
            StateChanged?.Invoke(this, EventArgs.Empty);
            IdTokenChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
