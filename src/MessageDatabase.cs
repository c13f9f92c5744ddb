/*
 * Loads the Message records tied to this device's messaging registration token from the Firebase
 * node named after the Message type. It runs two chained queries: first records whose data/sender
 * equals the token, then records whose to field equals it.
 */
using Firebase.Analytics;
using Firebase.Database;
using Firebase.Extensions;
using Firebase.Messaging;
using QualeMex.Assets.Scripts.Managers;
using QualeMex.Assets.Scripts.Utilities;
using UnityEngine;
using UnityEngine.Events;


public class MessageDatabase : Database<Message>
{
    public override void LoadDatabase(UnityAction onDatabaseLoaded = null)
    {
        InitializeDatabase();

        // Clearing before the queries keeps a reload from duplicating entries.
        List.Clear();

	    OnDatabaseLoaded += onDatabaseLoaded;
	    
	    var dataReference = FirebaseDatabaseManager.Instance.Reference.Child(typeof(Message).Name);
	    
	    dataReference
			    .OrderByChild("data/sender").EqualTo(FirebaseMessagingManager.Instance.RegistrationToken)
			    .GetValueAsync().ContinueWithOnMainThread(task =>
				    {
					    // On failure the error is only logged, and the second query never runs.
					    if (task.IsFaulted || task.IsCanceled)
					    {
						    GuiManager.DebugLog(Utility.GetErrorString(task));
					    }
					    else
					    {
						    var snapshot = task.Result;
						    foreach (var child in snapshot.Children)
						    {
							    var data = JsonUtility.FromJson<Message>(child.GetRawJsonValue());
							    List.Add(data);
						    }
            
						    dataReference
								    .OrderByChild("to").EqualTo(FirebaseMessagingManager.Instance.RegistrationToken)
								    .GetValueAsync().ContinueWithOnMainThread(t =>
									    {
										    if (t.IsFaulted || t.IsCanceled)
										    {
											    GuiManager.DebugLog(Utility.GetErrorString(t));
										    }
										    else
										    {
											    // Recipient results are appended after the sender
											    // results already in List.
											    AddDataList(t.Result, ref List);
										    }
									    });
					    }
				    });
    }
}
