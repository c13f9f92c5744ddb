/*
 * Registers the database, authentication, remote-config and messaging managers with LoadingManager
 * before finishing its own initialization. It also offers a helper that turns a finished Firebase
 * task into log lines and a success flag.
 */
using System;
using System.Threading.Tasks;
using Firebase;
using Firebase.Auth;
using QualeMex.Assets.Scripts.Managers;
using UnityEngine.Events;

public class FirebaseManager : Manager<FirebaseManager>
{
    /// <summary>
    /// Starts as UnavailableOther until something assigns a different status.
    /// </summary>
    public DependencyStatus DependencyStatus = DependencyStatus.UnavailableOther;

    public override void Initialize()
    {
        // The four Firebase sub-managers are queued with LoadingManager ahead of base.Initialize.
        LoadingManager.AddLoading(FirebaseDatabaseManager.Instance);
        LoadingManager.AddLoading(FirebaseAuthenticationManager.Instance);
        LoadingManager.AddLoading(FirebaseRemoteConfigManager.Instance);
        LoadingManager.AddLoading(FirebaseMessagingManager.Instance);
        base.Initialize();
    }

    /// <summary>
    /// Returns true only for a task that completed without being canceled or faulted. Canceled and
    /// faulted tasks return false, and a faulted task logs each inner exception. A task that has
    /// not finished returns false with no log.
    /// </summary>
    public bool LogTaskCompletion(Task task, string operation)
    {
        var complete = false;
        if (task.IsCanceled)
        {
            Debug(operation + " canceled.");
        }
        else if (task.IsFaulted)
        {
            Error(operation + " encounted an error.");
            foreach (var exception in task.Exception.Flatten().InnerExceptions)
            {
                var authErrorCode = "";
                var firebaseEx = exception as FirebaseException;
                if (firebaseEx != null)
                {
                    // The error code is cast to AuthError for its name, giving a prefix such as
                    // "AuthError.X: " before the exception text. Exceptions that are not
                    // FirebaseException get no prefix.
                    var errorCode = (AuthError) firebaseEx.ErrorCode;
                    authErrorCode = String.Format("AuthError.{0}: ",
                        errorCode.ToString());
                }

                Debug(authErrorCode + exception.ToString());
            }
        }
        else if (task.IsCompleted)
        {
            Debug(operation + " completed");
            complete = true;
        }

        return complete;
    }
}
