/*
 * Reads, writes and removes records in Firebase Realtime Database, each under a path made of a
 * type name and the record's Id. The root reference is taken once, and only while the network
 * manager reports online. Save and load touch the database only while a Firebase user is signed
 * in; otherwise their callbacks receive null.
 */
using System.Threading.Tasks;
using Firebase.Database;
using Firebase.Extensions;
using QualeMex.Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.Events;

public class FirebaseDatabaseManager : Manager<FirebaseDatabaseManager>
{
    DatabaseReference _reference;
    public DatabaseReference Reference => _reference;
    public string EditorDatabaseUrl;

    public static MessageDatabase MessageDatabase = new MessageDatabase();

    public override void Initialize()
    {
        if(DatabaseManager.Instance.NetworkState == DatabaseManager.NetworkStateEnum.Online)
        {
            if(!OnlineInitialized)
            {
                OnlineInitialized = true;
                // The root reference stays null while offline, so the methods below depend on
                // Initialize having run while online.
                _reference = FirebaseDatabase.DefaultInstance.RootReference;
            }
        }
        
        base.Initialize();
    }
    
    public void SaveToDatabase<T>(T data,UnityAction<Task> onSaveCompleted) where T : IBaseData
    {
        // A missing reference triggers Initialize again, which fills it only if the network state
        // is now online.
        if(_reference == null) Initialize();
        
        if (FirebaseAuthenticationManager.User != null)
        {
            // The path is the runtime type name followed by Id. For example, a record of type
            // Score with Id 7 is written to Score/7 as JsonUtility JSON, replacing whatever was
            // stored there.
            var dRef = _reference.Child(data.GetType().Name).Child(data.Id);
            var json = JsonUtility.ToJson(data);
            
            dRef.SetRawJsonValueAsync(json).ContinueWithOnMainThread(task =>
            {
                onSaveCompleted?.Invoke(task);
            });
        }
        else
        {
            onSaveCompleted?.Invoke(null);
        }
    }
    
    public void RemoveFromDatabase<T>(T data, UnityAction<Task> onRemoveCompleted) where T : IBaseData 
    {
        var dRef = _reference.Child(data.GetType().Name).Child(data.Id);
        dRef.RemoveValueAsync().ContinueWithOnMainThread(task =>
        {
            onRemoveCompleted?.Invoke(task);
        });
    }

    public void LoadFromDatabase<T>(T data, UnityAction<Task<DataSnapshot>> onLoadCompleted,
        System.EventHandler<ChildChangedEventArgs> onDataChanged = null) where T : IBaseData
    {
        Debug(JsonUtility.ToJson(data));
        if(FirebaseAuthenticationManager.User != null)
        {
            // Load builds the path from typeof(T), while save and remove use the runtime type. An
            // object passed as its base type is therefore read from the base type's path.
            var dRef = _reference.Child(typeof(T).Name).Child(data.Id);
            Debug("Data reference " + (dRef != null ? "Not Null" : "Null"));
            if (dRef != null)
            {
                if(onDataChanged != null)
                {
                    // Removing the handler before adding it keeps a single subscription for that
                    // handler across repeated loads.
                    dRef.ChildChanged -= onDataChanged;
                    dRef.ChildChanged += onDataChanged;
                }
    
                dRef.GetValueAsync().ContinueWithOnMainThread(task =>
                {
                    Debug("Task is " + (task == null ? "null" : "not null"));
                    onLoadCompleted?.Invoke(task);
                });
            }
            else
            {
                onLoadCompleted?.Invoke(null);
            }
        }
        else
        {
            onLoadCompleted?.Invoke(null);
        }
    }
}
