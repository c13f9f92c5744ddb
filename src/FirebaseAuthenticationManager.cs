/*
 * Wraps Firebase Authentication for the game and keeps the signed-in user in the static User
 * field. Users can sign in anonymously, by email and password, or through Facebook and Twitter.
 * Initialize loads locally stored profile and user data once. Only while the network manager
 * reports online does it hook auth-state and token events and log in to Google Play before
 * finishing. Every sign-in path ends in HandleSignInResult, which hides the busy panel, stores the
 * user on success and loads the profile. Credential logins link to an existing user rather than
 * signing in anew.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QualeMex.Assets.Scripts.Managers;
using QualeMex.Assets.Scripts.Utilities;
using Firebase;
using Firebase.Auth;
using Firebase.Extensions;
using Facebook.Unity;
using Firebase.Analytics;
using TwitterKit.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Credential = Firebase.Auth.Credential;
using FirebaseUser = Firebase.Auth.FirebaseUser;

public class FirebaseAuthenticationManager : Manager<FirebaseAuthenticationManager>
{
    private FirebaseAuth _auth;
    private FirebaseAuth _otherAuth;
    public static UserData UserData;
    /// <summary>
    /// Last user seen for each Firebase app name. AuthStateChanged compares against it to tell a
    /// real sign-in or sign-out from a repeated event.
    /// </summary>
    public Dictionary<string, FirebaseUser> UserByAuth = new Dictionary<string, FirebaseUser>();
    public static FirebaseUser User;

    /// <summary>
    /// Settings for a secondary Firebase app, which is created only when all three values are
    /// non-empty.
    /// </summary>
    private AppOptions otherAuthOptions = new AppOptions()
    {
        ApiKey = string.Empty,
        AppId = string.Empty,
        ProjectId = string.Empty
    };

    //Public Functions
    #region Public Functions
    public override void Initialize()
    {
        // Local data is loaded only on the first call, so later calls (for example after coming
        // back online) leave the loaded profile as it is.
        if(!IsInitialized)
        {
            ProfileData.AssignData(Utility.LoadFromLocal<ProfileData>());
            UserData = UserData.Load();
        }
        
        if (DatabaseManager.Instance.NetworkState == DatabaseManager.NetworkStateEnum.Online)
        {
            // OnlineInitialized makes sure a repeated Initialize does not attach the token and
            // auth handlers a second time.
            if(!OnlineInitialized)
            {
                OnlineInitialized = true;
                
                FirebaseMessagingManager.Instance.OnTokenRetrieved += SetMessengerToken;
                Debug("Setting up Firebase Auth");

                _auth = FirebaseAuth.DefaultInstance;
                _auth.StateChanged += AuthStateChanged;
                _auth.IdTokenChanged += IdTokenChanged;

                if (otherAuthOptions != null && !String.IsNullOrEmpty(otherAuthOptions.ApiKey) &&
                    !String.IsNullOrEmpty(otherAuthOptions.AppId) && !String.IsNullOrEmpty(otherAuthOptions.ProjectId))
                {
                    try
                    {
                        // If creating the secondary app throws, the error is only logged and the
                        // primary auth object stays usable.
                        _otherAuth = FirebaseAuth.GetAuth(FirebaseApp.Create(otherAuthOptions, "Secondary"));
                        _otherAuth.StateChanged += AuthStateChanged;
                        _otherAuth.IdTokenChanged += IdTokenChanged;
                    }
                    catch (Exception)
                    {
                        Debug("ERROR: Failed to initialize secondary authentication object.");
                    }
                }
                
                // Initialization finishes only inside the Google Play login callback, whatever
                // that login's result.
                GooglePlayServiceManager.Login((result) =>
                {
                    Initialized();
                });
            }
            else
            {
                Initialized();
            }
        }
        else
        {
            Initialized();
        }
    }

    void Initialized()
    {
        // The manager itself is passed as sender, which is not a FirebaseAuth. AuthStateChanged
        // therefore takes its null branch and only logs, leaving User and UserByAuth unchanged.
        AuthStateChanged(this, null);
        base.Initialize();
    }

    public void SignInAnonymously(UnityAction onLoggedIn)
    {
        // The continuation runs on Unity's main thread, so the callback can safely touch scene
        // objects.
        _auth.SignInAnonymouslyAsync().ContinueWithOnMainThread((result) =>
        {
            HandleSignInResult(result);
            onLoggedIn?.Invoke();
        });
    }

    public void SignInViaFacebook(Text errorValueText)
    {
        GuiManager.ShowBusyPanel();
        SocialMediaManager.Instance.SignInViaFacebook((ILoginResult result) =>
        {
            // Cancel and error both hide the busy panel. On success it stays up until the Firebase
            // sign-in result hides it.
            if (result.Cancelled)
            {
                GuiManager.ShowBusyPanel(false);
                Debug("Cancelled by User");
            }
            else if (!String.IsNullOrEmpty(result.Error))
            {
                GuiManager.ShowBusyPanel(false);
                errorValueText.text = result.Error;
            }
            else
            {
                // If FB reports that it is not logged in, nothing further runs and the busy panel
                // stays shown.
                if (FB.IsLoggedIn)
                {
                    SocialMediaManager.Instance.FacebookAuthentication(errorValueText, () =>
                    {
                        FacebookLoginCredential(result.AccessToken.TokenString);
                    });
                }
            }
        });
    }

    public void SignInViaTwitter(Text errorValueText)
    {
        GuiManager.ShowBusyPanel();
        SocialMediaManager.Instance.SignInViaTwitter((session) =>
        {
            
            // The Twitter email first creates a Firebase email account with a generated password.
            // Because that sets User on success, the Twitter credential applied afterwards is
            // linked to the account instead of starting a new sign-in.
            Twitter.RequestEmail(session,
                email =>
                {
                    CreateNewUser(email, Utility.GenerateRandomPW(16), session.userName, string.Empty, (task) =>
                    {
                        if (task.IsFaulted || task.IsCanceled)
                        {
                            errorValueText.text = Utility.GetErrorString(task);
                            GuiManager.ShowBusyPanel(false);
                        }
                        else if (task.IsCompleted)
                        {
                            TwitterLoginCredential(new TwitterToken(session.authToken));
                        }
                    });
                }, error =>
                {
                    GuiManager.ShowBusyPanel(false);
                    Debug("Twitter Api Error: " + error);
                });
            
        },
            error =>
            {
                GuiManager.ShowBusyPanel(false);
                Debug("Error: " + error);
            });
    }

    public void FacebookLoginCredential(string tokenString, UnityAction<Task> onLoginFinished = null)
    {
        Credential credential = Firebase.Auth.FacebookAuthProvider.GetCredential(tokenString);
        LoginWithCredential(credential, onLoginFinished);
    }

    public void TwitterLoginCredential(TwitterToken token, UnityAction<Task> onLoginFinished = null)
    {
        Credential credential = Firebase.Auth.TwitterAuthProvider.GetCredential(token.AuthToken, token.AuthSecret);
        LoginWithCredential(credential, onLoginFinished);
    }

    public void LoginWithCredential(Credential credential, UnityAction<Task> onLoginFinished = null)
    {
        GuiManager.ShowBusyPanel();
        // With no current user the credential signs in. Otherwise it is linked to the existing
        // account, so an anonymous or email user gains the new provider.
        if(User == null)
        {
            _auth.SignInWithCredentialAsync(credential).ContinueWithOnMainThread(result =>
            {
                LoginWithCredentialAction(result, onLoginFinished);
            });
        }
        else
        {
            User.LinkWithCredentialAsync(credential).ContinueWithOnMainThread(result =>
            {
                LoginWithCredentialAction(result, onLoginFinished);
            });
        }
    }

    /// <summary>
    /// The caller's callback runs only after the profile has loaded, and it receives the task so it
    /// can inspect fault or result.
    /// </summary>
    void LoginWithCredentialAction(Task<FirebaseUser> result, UnityAction<Task> onLoginFinished)
    {
        HandleSignInResult(result, () =>
        {
            onLoginFinished?.Invoke(result);
        });
    }

    #region Email and Password
    public void SignInViaEmail(string email, string password, UnityAction<Task> onSignInFinished)
    {
        GuiManager.ShowBusyPanel();
        var credential = EmailAuthProvider.GetCredential(email, password);
        LoginWithCredential(credential, (task) =>
        {
            // The cast holds because LoginWithCredential passes on its sign-in or link task. Email
            // and password are stored only when that task neither faulted nor was cancelled.
            HandleSignInResult((Task<FirebaseUser>) task, () =>
            {
                if (!task.IsFaulted && !task.IsCanceled)
                {
                    UserData.SetEmailAndPassword(email, password);
                }
                onSignInFinished?.Invoke(task);
            });
        });
    }

    public void CreateNewUser(string email, string password, string userName, string profilePictureUrl, UnityAction<Task<FirebaseUser>> onCreateNewUserFinished)
    {
        GuiManager.ShowBusyPanel();
        _auth.CreateUserWithEmailAndPasswordAsync(email, password).ContinueWithOnMainThread((result =>
        {
            HandleSignInResult(result);
            // On success a ProfileData is built from the email, name and picture URL, and the
            // caller is told only once that construction calls back. On failure the caller is told
            // at once.
            if (!result.IsFaulted)
            {
                UserData.SetEmailAndPassword(email, password);
                new ProfileData(email, userName, profilePictureUrl, (success, data) =>
                {
                    ProfileData.AssignData(data);
                    onCreateNewUserFinished?.Invoke(result);
                });
            }
            else
            {
                onCreateNewUserFinished?.Invoke(result);
            }
        }));
    }

    public void RequestForgotPassword(string email, UnityAction<Task> onSendPasswordResetEmailFinished)
    {
        GuiManager.ShowBusyPanel();

        _auth.SendPasswordResetEmailAsync(email).ContinueWithOnMainThread(result =>
        {
            GuiManager.ShowBusyPanel(false);

            // The callback is invoked without a null check, so callers must pass one.
            onSendPasswordResetEmailFinished(result);
        });
    }

    public void ResetPassword(UnityAction<Task> onResetPasswordCompleted)
    {
        // With no signed-in user, no email is sent and the callback is never invoked.
        if (User != null)
        {
            _auth.SendPasswordResetEmailAsync(User.Email).ContinueWithOnMainThread(result =>
            {
                onResetPasswordCompleted?.Invoke(result);
            });
        }
    }
    #endregion

    public void Logout()
    {
        // Clears the Firebase session, the static user and the stored user data together, so no
        // stale login is left behind.
        _auth.SignOut();
        User = null;
        
        UserData.RemoveUser();
    }
    #endregion

    //Private Functions
    #region Private Functions

    void HandleSignInResult(Task<FirebaseUser> authTask, UnityAction onProfileLoaded = null)
    {
        // The busy panel is hidden and the profile loaded whether or not the task succeeded. On
        // failure User keeps whatever value it had before.
        GuiManager.ShowBusyPanel(false);

        if (authTask.IsFaulted || authTask.IsCanceled)
        {
            Debug(Utility.GetErrorString(authTask));
        }
        else
        {
            User = authTask.Result;
        }
        
        ProfileData.Load(onProfileLoaded);

        FirebaseManager.Instance.LogTaskCompletion(authTask, "Sign-in");
    }

    void SetMessengerToken(string token)
    {
        // Stores the token raised by FirebaseMessagingManager in the profile and saves the
        // profile.
        ProfileData.Instance.MessengerRegistrationToken = token;
        ProfileData.Instance.Save(null, true);
    }
    #endregion

    #region Firebase System

    void AuthStateChanged(object sender, System.EventArgs eventArgs)
    {
        FirebaseAuth senderAuth = sender as FirebaseAuth;
        FirebaseUser user = null;
        // The previous user for this app comes from UserByAuth; a missing entry leaves user null.
        if (senderAuth != null) UserByAuth.TryGetValue(senderAuth.App.Name, out user);

        if (senderAuth != null)
        {
            if (senderAuth == _auth && senderAuth.CurrentUser != user)
            {
                // A sign-in means the current user differs from the stored one and is not null.
                // Example: stored A and current null logs a sign-out of A. Stored null and current
                // B logs a sign-in and an analytics login event.
                bool signedIn = user != senderAuth.CurrentUser && senderAuth.CurrentUser != null;
                if (!signedIn && user != null)
                {
                    Debug("Signed out " + user.UserId);
                }

                user = senderAuth.CurrentUser;
                UserByAuth[senderAuth.App.Name] = user;
                if (signedIn)
                {
                    Debug("Signed in " + user.UserId);
                    FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin);
                }
            }
        }
        else
        {
            Debug("Sender auth is null");
        }
    }

    void IdTokenChanged(object sender, System.EventArgs eventArgs)
    {
        FirebaseAuth senderAuth = sender as FirebaseAuth;
        // Only token changes on the primary auth are logged, and only the first eight characters
        // of the token.
        if (senderAuth == _auth && senderAuth.CurrentUser != null)
        {
            senderAuth.CurrentUser.TokenAsync(false).ContinueWithOnMainThread(
                task => Debug(String.Format("Token[0:8] = {0}", task.Result.Substring(0, 8))));
        }
    }

    #endregion
}
