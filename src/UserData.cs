/*
 * Keeps the player's login details in a local file: an email, a password stored as UTF-8 bytes, a
 * Facebook token and a Twitter token. Every setter writes the whole object at once. Load reads it
 * back and RemoveUser deletes the file, while Login uses only the email and password pair.
 */
using System;
using System.Threading.Tasks;
using QualeMex.Assets.Scripts.Managers;
using QualeMex.Assets.Scripts.Utilities;
using TwitterKit.Unity;
using UnityEngine;
using UnityEngine.Events;


[Serializable]
public class UserData
{
    [SerializeField]
    private string _email;
    [SerializeField]
    private byte[] _password;
    [SerializeField]
    private string _facebookToken;
    [SerializeField]
    private TwitterToken _twitterToken;

    public UserData() { }

    public bool ReadyToLogin
    {
        // True once either an email or a Facebook token is stored; a Twitter token alone does not
        // count.
        get { return !string.IsNullOrEmpty(_email) || !string.IsNullOrEmpty(_facebookToken); }
    }

    public TwitterToken TwitterToken
    {
        get { return _twitterToken; }
    }
    
    private string _getPassword
    {
        get
        {
	        return System.Text.Encoding.UTF8.GetString(_password);
        }
    }

    public void SetEmail(string email)
    {
        _email = email;
        Save();
    }

    public void SetPassword(string password)
    {
        _password = System.Text.Encoding.UTF8.GetBytes(password);
        Save();
    }

    public void SetEmailAndPassword(string email, string password)
    {
        _email = email;
        _password = System.Text.Encoding.UTF8.GetBytes(password);
        Save();
    }

    public void SetFacebookToken(string facebookToken)
    {
        _facebookToken = facebookToken;
        Save();
    }

    public void SetTwitterToken(AuthToken twitterToken)
    {
		_twitterToken = new TwitterToken(twitterToken);
	    Save();
    }

    public void Login(UnityAction<Task> onLoginFinished)
    {
	    var password = _getPassword;

        // If the email or password is an empty string, no sign-in starts and onLoginFinished is
        // never called.
        if (_email != string.Empty && password != string.Empty)
        {
            GuiManager.DebugLog("Sign in via email " + _email);
            FirebaseAuthenticationManager.Instance.SignInViaEmail(_email, password, onLoginFinished);
        }
    }

    private void Save()
    {
        Utility.SaveToLocal(this);
    }

    public static UserData Load()
    {
        return Utility.LoadFromLocal<UserData>();
    }

    public static void RemoveUser()
    {
        Utility.Remove(typeof(UserData).Name, Application.persistentDataPath);
    }
}
