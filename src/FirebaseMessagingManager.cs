/*
 * Handles push messaging. Once online, it subscribes to token and message events and reads the
 * server token from remote config. Each incoming message is stored by first trying to load its
 * saved copy from the database, otherwise by building it from the push payload. Outgoing messages
 * are sent as JSON posts to ApiUrl and saved with the id from the reply. Both directions rely on
 * RegistrationToken, which is set only once a token event has arrived.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Firebase;
using Firebase.Database;
using Firebase.Messaging;
using Firebase.RemoteConfig;
using QualeMex.Assets.Scripts.Managers;
using QualeMex.Assets.Scripts.Utilities;
using UnityEngine;
using UnityEngine.Events;

public class FirebaseMessagingManager : Manager<FirebaseMessagingManager>
{
    /// <summary>
    /// Invoked with each new registration token, after RegistrationToken has been updated.
    /// </summary>
    public UnityAction<string> OnTokenRetrieved;
    public string RegistrationToken;
    /// <summary>
    /// Replaced on the first online Initialize by the remote config value server_messenger_token;
    /// it becomes the "to" field of sent messages.
    /// </summary>
    public string ServerToken = "YOUR_SERVER_MESSENGER_TOKEN";
    public string SenderID = "YOUR_SENDER_ID";
    public string ApiUrl = "https://fcm.googleapis.com/fcm/send";

    public override void Initialize()
    {
        // Handlers are attached only once, guarded by OnlineInitialized, so repeated online calls
        // don't subscribe twice. An offline call leaves OnlineInitialized false, so a later online
        // call can still do the setup.
        if (DatabaseManager.Instance.NetworkState == DatabaseManager.NetworkStateEnum.Online && !OnlineInitialized)
        {
            OnlineInitialized = true;
            FirebaseMessaging.TokenReceived += OnTokenReceived;
            FirebaseMessaging.MessageReceived += OnMessageReceived;
            ServerToken = FirebaseRemoteConfig.GetValue("server_messenger_token").StringValue;
        }
        
        base.Initialize();
    }

    public void LoadMessages()
    {
        FirebaseDatabaseManager.MessageDatabase.LoadDatabase();
    }

    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        UnityEngine.Debug.LogError(token.Token);
        Debug("Received Registration Token: " + token.Token);
        RegistrationToken = token.Token;

        OnTokenRetrieved?.Invoke(RegistrationToken);
    }

    public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        // Reads the "message" key of the payload with the dictionary indexer, which throws if the
        // key is absent.
        Debug("Recieve Message: " + e.Message.Data["message"]);
        UnityEngine.Debug.LogError(e.Message);
        // The lookup runs as a coroutine so the retries can wait between attempts without blocking
        // the event handler.
        StartCoroutine(OnMessageReceivedEnumerator(e));
    }

    /// <summary>
    /// Tries the stored copy of the message up to 3 times, checking once per second. If none of the
    /// loads returns a value, the message is built from the push payload alone. It then joins the
    /// loaded messages.
    /// </summary>
    private IEnumerator OnMessageReceivedEnumerator(MessageReceivedEventArgs e)
    {
        // Only the id is filled in at first; everything else comes from the stored copy or the
        // push payload below.
        var newMessage = new Message {MessageId = e.Message.MessageId};

        var tryCount = 0;
        Task<DataSnapshot> task = null;
        var isLoading = false;
        // Ends when a load returns a non-null value, or after three answered loads; faulted loads
        // count as tries too. isLoading keeps one load in flight at a time. tryCount grows only in
        // the callback, so a load that never answers keeps the loop waiting.
        while (task == null && tryCount < 3)
        {
            if (!isLoading)
            {
                isLoading = true;
                FirebaseDatabaseManager.Instance.LoadFromDatabase<Message>(newMessage,
                    snapshot =>
                    {
                        isLoading = false;
                        tryCount++;
                        if (!snapshot.IsFaulted)
                        {
                            if (snapshot.Result.Value != null)
                            {
                                task = snapshot;
                            }
                            else
                            {
                                Debug("Trying..." + tryCount);
                            }
                        }
                        else
                        {
                            Debug(snapshot.GetErrorString());
                        }
                    });
            }

            // Waits one second between checks, whether or not a load is still pending.
            yield return new WaitForSeconds(1f);
        }

        if (task != null)
        {
            Debug(JsonUtility.ToJson(task.Result.Value));
            // The stored copy replaces the local object entirely and is parsed from its raw JSON.
            newMessage = JsonUtility.FromJson<Message>(task.Result.GetRawJsonValue());
            Debug(JsonUtility.ToJson(newMessage));
        }
        else
        {
            // The fallback copies fields from the push; the payload must also carry a "sender"
            // key, or the indexer throws.
            newMessage.MessageId = e.Message.MessageId;
            newMessage.from = e.Message.From;
            newMessage.senderName = e.Message.From;
            newMessage.data.message = e.Message.Data["message"];
            newMessage.data.sender = e.Message.Data["sender"];
            newMessage.targetId = ProfileData.Instance.Id;
            newMessage.to = RegistrationToken;
        }

        // Both branches reach this add, so a message whose loads all came back empty is still
        // listed, using its payload data.
        FirebaseDatabaseManager.MessageDatabase.List.Add(newMessage);
    }

    public void SendNewMessage(string message, UnityAction<Message> onMessageSent)
    {
        StartCoroutine(SendNewMessageEnumerator(message, onMessageSent));
    }

    /// <summary>
    /// Builds the outgoing message and posts it. On a reply with at least one result, it saves the
    /// message to the database and then calls back.
    /// </summary>
    private IEnumerator SendNewMessageEnumerator(string message, UnityAction<Message> onSendMessageCompleted)
    {
        var newMessage = new Message
        {
            data = {message = message},
            to = ServerToken,
        };
        newMessage.data.sender = RegistrationToken;
        newMessage.notification.title = "New message from " +
                                        ((ProfileData.Instance == null) ? "null" : ProfileData.Instance.Username);
        // The body is the first 25 characters plus "..." when the message is longer. A
        // 30-character message gives 25 characters and "...", and a 10-character one is kept
        // whole.
        newMessage.notification.body = message.Substring(0, message.Length > 25 ? 25 : message.Length) +
                                       (message.Length > 25 ? "..." : string.Empty);
        newMessage.notification.icon = (ProfileData.Instance == null) ? string.Empty : ProfileData.Instance.ProfilePictureUrl;
        // Without a profile, the sender fields get the literal text "null" rather than a null
        // value.
        newMessage.from = (ProfileData.Instance == null) ? "null" :ProfileData.Instance.Id;
        newMessage.senderName = (ProfileData.Instance == null) ? "null" :ProfileData.Instance.Username;

        var json = JsonUtility.ToJson(newMessage);
        Debug(json);
        var postData = System.Text.Encoding.UTF8.GetBytes(json);
        var headers = new Dictionary<string, string>();
        headers.Add("Authorization", "key=YOUR_SERVER_KEY");
        headers.Add("Content-Type", "application/json");
        // A WWW with post data and headers sends a POST; yielding it resumes the coroutine once
        // the request finishes.
        var www = new WWW(ApiUrl, postData, headers);
        yield return www;
        
        // The message id is taken from the first entry of the response's results array. A failed
        // request or a reply without results saves nothing and calls back with null.
        var newMessageCallback = string.IsNullOrEmpty(www.error) ? JsonUtility.FromJson<MessageCallback>(www.text) : null;
        if (newMessageCallback == null || newMessageCallback.results == null || newMessageCallback.results.Length == 0)
        {
            onSendMessageCompleted?.Invoke(null);
            yield break;
        }
        newMessage.MessageId = newMessageCallback.results[0].message_id;
        // The callback runs once the save finishes, whatever the save task's outcome, and receives
        // the message with its new id.
        FirebaseDatabaseManager.Instance.SaveToDatabase(newMessage, task =>
        {
            onSendMessageCompleted?.Invoke(newMessage);
        });
    }

    private string GenerateMessageId()
    {
        return Utility.GenerateSHA1(FirebaseAuthenticationManager.User.UserId + DateTime.Now.ToString("yyyyMMddHHmmssffff")).ToLower();
    }
}
