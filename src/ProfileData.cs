/*
 * Holds the player profile as one shared instance, saved to a local file and also to the Firebase
 * database when a connection test succeeds and a Firebase user is signed in. Save stamps
 * LastUpdated, writes locally, then either uploads or reports success offline. Both paths end in
 * AssignData, which replaces the shared instance and raises OnProfileDataUpdated. Load reads the
 * remote copy and subscribes to remote changes, and ProcessData compares timestamps so the newer
 * copy wins. Loading needs _instance to be set already, since ProcessData reads its Id.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Firebase.Analytics;
using Firebase.Database;
using Firebase.Messaging;
using QualeMex.Assets.Scripts.GameData.Data;
using QualeMex.Assets.Scripts.Managers;
using QualeMex.Assets.Scripts.Utilities;
using UnityEngine;
using UnityEngine.Events;


[Serializable]
public class ProfileData : IBaseData
{
    /// <summary>
    /// The shared profile; only AssignData replaces it.
    /// </summary>
    private static ProfileData _instance;
    public static UnityAction<ProfileData> OnProfileDataUpdated;

    [SerializeField] private string _userName = "Guest";
    [SerializeField] private string _email;
    [SerializeField] private bool _tutorial;
    [SerializeField] private string _profilePictureUrl;

    [SerializeField] private int _level = 1;
    [SerializeField] private float _experience;
    public MoneyData Money = new MoneyData(0, 0.000000f);

    public List<TemporaryData> TemporaryDataList = new List<TemporaryData>();
    public string MessengerRegistrationToken;

    public long LastUpdated;

    public string Id
    {
        // Uses the signed-in Firebase user's id, or the device's unique identifier when no user is
        // signed in.
        get { return FirebaseAuthenticationManager.User != null ? FirebaseAuthenticationManager.User.UserId : SystemInfo.deviceUniqueIdentifier; }
    }

    public string Email
    {
        get { return _email; }
    }

    public string Username
    {
        get { return _userName; }
    }

    public string ProfilePictureUrl
    {
        get { return _profilePictureUrl; }
    }

    public bool Tutorial
    {
        get { return _tutorial; }
    }

    public int Level
    {
        get { return _level; }
    }

    public float Experience
    {
        get { return _experience; }
        set
        {
            _experience = value;
            // Below 100 the value is stored as-is. From 100 up, each full 100 becomes a level and
            // the remainder stays, e.g. setting 250 at level 3 gives level 5 with 50 experience.
            // Only this branch raises OnProfileDataUpdated.
            if (_experience < 100)
            {
                return;
            }

            _level += (int)(_experience / 100f);
            _experience = _experience % 100f;
            if (OnProfileDataUpdated != null)
            {
                OnProfileDataUpdated(_instance);
            }
        }
    }
    
    public static ProfileData Instance
    {
        get { return _instance; }
    }

    public ProfileData()
    {
    }

    public ProfileData(string email, string userName, string profilePictureUrl, UnityAction<bool, ProfileData> onSaveCompleted)
    {
	    // Fills the fields and saves at once, so a profile built this way is written and, once the
	    // save completes, becomes the shared instance.
	    UpdateData(userName, email, profilePictureUrl, false, onSaveCompleted);
    }

    public void SetTemporaryData(string dataName, string dataValue)
    {
        foreach (var temporaryData in TemporaryDataList)
        {
	        if (temporaryData.DataName != dataName)
	        {
		        continue;
	        }

	        // Updates the first entry with this name; the return leaves the loop before the list
	        // could change.
	        TemporaryDataList[TemporaryDataList.IndexOf(temporaryData)].DataValue = dataValue;
	        return;
        }

        // No entry had the name, so a new one is appended.
        TemporaryDataList.Add(new TemporaryData(dataName, dataValue));
    }

    public TemporaryData GetTemporaryData(string name, string defaultValue = "")
    {
	    foreach (TemporaryData temporaryData in TemporaryDataList)
	    {
		    if (temporaryData.DataName == name)
		    {
			    return temporaryData;
		    }
	    }

	    // A missing name is added with the default value, so a read also grows the list; nothing
	    // is saved here.
	    TemporaryData data = new TemporaryData(name, defaultValue);
	    TemporaryDataList.Add(data);
	    return data;
    }

    public void UpdateData(string userName, string email, string profilePictureUrl, bool tutorial = false,
        UnityAction<bool, ProfileData> onSaveCompleted = null, bool showBusyPanel = true)
    {
        if (showBusyPanel)
        {
            GuiManager.ShowBusyPanel(true);
        }
        
        // Empty or null arguments keep the current value, but tutorial is always overwritten and
        // defaults to false.
        if (!string.IsNullOrEmpty(email))
        {
            _email = email;
        }

        if (!string.IsNullOrEmpty(userName))
        {
            _userName = userName;
        }

        if (!string.IsNullOrEmpty(profilePictureUrl))
        {
            _profilePictureUrl = profilePictureUrl;
        }
        
        _tutorial = tutorial;
        
        Save(onSaveCompleted, showBusyPanel);
    }

    public void UpdateData(string dataName, object value, UnityAction<bool, ProfileData> onSaveCompleted = null,
	    bool showBusyPanel = true)
    {
        // Sets the first public property whose name matches dataName; with no match nothing
        // changes, but the profile is still saved. Of the properties shown, only Experience has a
        // setter.
        foreach (var propertyInfo in GetType().GetProperties())
        {
	        if (dataName != propertyInfo.Name)
	        {
		        continue;
	        }
	        
	        propertyInfo.SetValue(this, value, null);
	        break;
        }

        Save(onSaveCompleted, showBusyPanel);
    }

    public void Save(UnityAction<bool, ProfileData> onSaveCompleted = null, bool showBusyPanel = true)
    {
	    Debug.LogWarning("SAVING");
	    // The timestamp is taken before any write, so the local file and the uploaded copy carry
	    // the same LastUpdated that ProcessData compares.
	    LastUpdated = Utility.ConvertToUnixTime(DatabaseManager.CurrentTime);
	    Utility.SaveToLocal(this);
	    
	    DatabaseManager.Instance.TestConnection(value =>
	    {
		    if (value && FirebaseAuthenticationManager.User != null)
		    {
			    SaveAction(onSaveCompleted, showBusyPanel);
			    return;
		    }

		    // When offline or signed out, the local save counts as success and the callback
		    // receives true.
		    AssignData(this);
		    if (onSaveCompleted != null)
		    {
			    onSaveCompleted(true, this);
		    }

		    if (showBusyPanel)
		    {
			    GuiManager.ShowBusyPanel(false);
		    }
	    });
    }

    private void SaveAction(UnityAction<bool, ProfileData> onSaveCompleted = null, bool showBusyPanel = true)
    {
	    FirebaseDatabaseManager.Instance.SaveToDatabase(this, task =>
	    {
		    // Success means the upload task neither faulted nor was cancelled; the profile becomes
		    // the shared instance either way.
		    bool status = !task.IsFaulted && !task.IsCanceled;
		    Debug.Log("Save Status: " + status);
		    AssignData(this);
            
		    if (onSaveCompleted != null)
		    {
			    onSaveCompleted(status, this);
		    }

		    if (showBusyPanel)
		    {
			    GuiManager.ShowBusyPanel(false);
		    }
	    });
    }

    public static void Load(UnityAction onProfileLoaded = null)
    {
	    DatabaseManager.Instance.TestConnection(value =>
	    {
		    if (value && FirebaseAuthenticationManager.User != null)
		    {
			    // Reads the current instance's record once and registers OnDataChanged for later
			    // remote changes.
			    FirebaseDatabaseManager.Instance.LoadFromDatabase<ProfileData>(_instance, task =>
					    {
							    OnDatabaseLoaded(task);
							    if (onProfileLoaded != null)
							    {
								    onProfileLoaded();
							    }
					    }, OnDataChanged);  
			    return;
		    }

		    // Without a connection or a user the callback still runs, and the local instance stays
		    // as it is.
		    if (onProfileLoaded != null)
		    {
			    onProfileLoaded();
		    }
	    });
    }

    private static void OnDatabaseLoaded(Task<DataSnapshot> task)
    {
	    Debug.Log(task);
	    if (task != null)
	    {
		    ProcessData(task.Result);
	    }
    }

    private static void ProcessData(DataSnapshot data)
    {
	    // Snapshots under any other key are ignored.
	    if (data.Key == _instance.Id)
	    {
		    ProfileData profileData = JsonUtility.FromJson<ProfileData>(data.GetRawJsonValue());
		    // If the remote copy is older, the local instance is kept and saved again, which
		    // uploads it when online. If Google Play Games is signed in, the stored Score entry is
		    // also sent to the leaderboard. Score must parse as a long, and its default is "0".
		    if (profileData != null && profileData.LastUpdated < Instance.LastUpdated)
		    {
			    profileData = Instance;
			    profileData.Save();
                
			    Debug.Log("Local Data is More Updated Than in the Database");

			    if (GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated())
			    {
				    GooglePlayServiceManager.Instance.UpdateScore("LEADERBOARD_ID", long.Parse(profileData.GetTemporaryData("Score", "0").DataValue), b =>
					    {
						    Debug.Log("Success Update Score");
					    });
			    }
		    }

		    // A null parse result leaves the shared instance unchanged but still raises the update
		    // event.
		    AssignData(profileData);
	    }
    }

    public static void AssignData(ProfileData data)
    {
    	if (data != null)
    	{
    		_instance = data;
    		Debug.Log(JsonUtility.ToJson(data));
    	}

    	if (OnProfileDataUpdated != null)
    	{
    		OnProfileDataUpdated.Invoke(_instance);
    	}
    }

    private static void OnDataChanged(object sender, ChildChangedEventArgs args)
    {
	    Debug.Log(JsonUtility.ToJson(Instance));
	    Debug.Log(args?.Snapshot?.GetRawJsonValue());
	    // Null args or a database error stop here; otherwise the changed snapshot goes through the
	    // same timestamp check as the first load.
	    if (args == null)
        {
            return;
        }

        if (args.DatabaseError != null)
        {
            GuiManager.DebugLog(args.DatabaseError.Message);
            return;
        }
        
        ProcessData(args.Snapshot);
    }
}
