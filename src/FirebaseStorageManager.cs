/*
 * Uploads a local file's bytes to cloud storage, under a folder named by the signed-in user's id,
 * and passes the finished task to the caller. The storage instance is created only on the first
 * online Initialize, and uploads use it.
 */
using System.Collections;
using System.IO;
using System.Threading.Tasks;
using Firebase.Storage;
using QualeMex.Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.Events;

public class FirebaseStorageManager : Manager<FirebaseStorageManager>
{
    private FirebaseStorage _firebaseStorage;
    public string StorageUrl = "gs://your-project-id.appspot.com";

    public override void Initialize()
    {
        if (DatabaseManager.Instance.NetworkState == DatabaseManager.NetworkStateEnum.Online && !OnlineInitialized)
        {
            OnlineInitialized = true;
            _firebaseStorage = FirebaseStorage.GetInstance(StorageUrl);
        }
        
        base.Initialize();
    }

    public void UploadFile(string fileName, string path, UnityAction<Task<StorageMetadata>> onUploadCompleted)
    {
        StartCoroutine(UploadToFirebaseStorage(fileName, path, onUploadCompleted));
    }

    protected IEnumerator UploadToFirebaseStorage(string fileName, string path,
        UnityAction<Task<StorageMetadata>> onUploadCompleted)
    {
        // The target is <userId>/<fileName> under the root reference, so a signed-in user is
        // needed. The whole file is read into memory first.
        var userId = FirebaseAuthenticationManager.User.UserId;
        var data = File.ReadAllBytes(path);

        var task = _firebaseStorage.RootReference.Child(userId).Child(fileName).PutBytesAsync(data);
        // Checks the task every frame until it completes, so the callback runs on Unity's main
        // loop.
        yield return new WaitUntil(() => task.IsCompleted);
        // A failed upload is logged, and the callback receives the faulted task.
        if (task.IsFaulted)
        {
            Debug(task.Exception.ToString());
        }

        onUploadCompleted?.Invoke(task);
    }
}
