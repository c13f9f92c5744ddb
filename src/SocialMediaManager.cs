/*
 * Sets up the Twitter and Facebook SDKs and handles sign-in through them. When online and not yet
 * set up, Initialize starts Twitter and Facebook, and it completes base initialization only inside
 * the Facebook init callback. In any other case it completes base initialization at once.
 * FacebookAuthentication asks the Graph API for profile fields, then gets a picture URL, then
 * creates a Firebase user with a generated password. Errors go to the given text field and hide
 * the busy panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QualeMex.Assets.Scripts.Managers;
using Firebase.Auth;
using Firebase.Database;
using Facebook.Unity;
using Firebase.Storage;
using QualeMex.Assets.Scripts.Utilities;
using TwitterKit.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SocialMediaManager : Manager<SocialMediaManager>
{
    public override void Initialize()
    {
        if(Singleton<DatabaseManager>.Instance.NetworkState == DatabaseManager.NetworkStateEnum.Online)
        {
            // OnlineInitialized keeps the SDKs from being started more than once.
            if(!OnlineInitialized)
            {
                OnlineInitialized = true;
                
                Twitter.Init();

                Debug("Initialize Facebook");
                FB.Init(() =>
                {
                    Debug("Activating Facebook App");
                    FB.ActivateApp();
                    Debug("Is LoggedIn: " + FB.IsLoggedIn);
                    // OnInitialized fires only after the Facebook SDK reports it is ready.
                    base.Initialize();
                }, OnHideUnity);
            }
            else
            {
                base.Initialize();
            }
        }
        else
        {
            base.Initialize();
        }
    }

    public void SignInViaFacebook(UnityAction<ILoginResult> onLoginFinished)
    {
        // These read permissions decide which profile fields the later Graph request can return.
        var permission = new List<string>() {"public_profile", "email", "user_friends" };
        FB.LogInWithReadPermissions(permission, result =>
        {
            if(onLoginFinished != null)
                onLoginFinished(result);
        });
    }

    public void SignInViaTwitter(Action<TwitterSession> successCallback, Action<ApiError> failureCallback)
    {
        Twitter.LogIn(successCallback, failureCallback);
    }

    public void FacebookAuthentication(Text errorValueText, UnityAction onFacebookAuthenticationCompleted)
    {
        FB.API("me?fields=email,name,picture,gender", HttpMethod.GET, graphResult => { OnFacebookApiResult(graphResult, errorValueText, onFacebookAuthenticationCompleted); });
    }

    private void OnFacebookApiResult(IGraphResult graphResult, Text errorValueText, UnityAction onFacebookAuthenticationCompleted)
    {
        // A fresh random password from Utility.GenerateRandomPW(16) becomes the new account's
        // password.
        string generatedPassword = Utility.GenerateRandomPW(16);

        // These lookups assume the Graph result contains email, name and id.
        string email = graphResult.ResultDictionary["email"].ToString();

        string name = graphResult.ResultDictionary["name"].ToString();

        string id = graphResult.ResultDictionary["id"].ToString();

        // User creation waits until the picture request has finished.
        StartCoroutine(GetFacebookProfilePicture(id, profilePictureUrl =>
        {
            Singleton<FirebaseAuthenticationManager>.Instance.CreateNewUser(email, generatedPassword, name, profilePictureUrl,task => {
                // Faulted and cancelled tasks also count as completed, so they have to be tested
                // before IsCompleted.
                if (task.IsFaulted || task.IsCanceled)
                {
                    Debug(Utility.GetErrorString(task));
                    errorValueText.text = Utility.GetErrorString(task);
                    GuiManager.ShowBusyPanel(false);
                }
                else if(task.IsCompleted)
                {
                    if (onFacebookAuthenticationCompleted != null)
                        onFacebookAuthenticationCompleted();
                }
            });
        }));
    }

    private IEnumerator GetFacebookProfilePicture(string id, UnityAction<string> onProfilePictureRetrieved)
    {
        WWW www = new WWW("http://graph.facebook.com/" + id + "/picture?type=large");
        yield return www;
        if(onProfilePictureRetrieved != null)
            onProfilePictureRetrieved(www.url);
    }

    private void OnHideUnity(bool shown)
    {
      
        // While the Facebook UI hides the game, time scale drops to 0, pausing time-based updates;
        // it goes back to 1 when shown.
        Time.timeScale = shown ? 1 : 0;
    }
}
