/*
 * Tests the messaging flow against the local backend: sending a message, storing and loading
 * messages in the realtime database, rebuilding a received push, showing a message row and
 * uploading a file. SignedIn waits for both a signed-in user and a registration token, which the
 * sends and filters below compare against. Store writes raw message JSON directly under
 * Message/<id>, seeding the database without going through a send. Calls into the game go through
 * GameRun.Run so they happen on the main thread, and results that arrive later are polled with
 * Until.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Firebase.Database;
using Firebase.Messaging;
using Firebase.RemoteConfig;
using Firebase.Storage;
using QualeMex.Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MessageTests
{
    private static FirebaseMessagingManager Messaging => FirebaseMessagingManager.Instance;

    private static DatabaseReference Root => FirebaseDatabase.DefaultInstance.RootReference;

    private static GameRun SignedIn()
    {
        // Published in beforeLoad, which runs after the statics reset and before the scene loads,
        // so the value is in remote config from the start.
        var run = new GameRun(online: true, beforeLoad: () => FirebaseRemoteConfig.Publish("server_messenger_token", FirebaseMessaging.Token));
        run.StartMenu();
        Assert.True(run.Until(() => FirebaseAuthenticationManager.User != null && !string.IsNullOrEmpty(Messaging.RegistrationToken)));
        return run;
    }

    /// <summary>
    /// Returns the text of each debugger line, oldest first.
    /// </summary>
    private static List<string> Logged()
    {
        return GameRun.DebuggerLines().Select(text => text.text).ToList();
    }

    /// <summary>
    /// The id, sender and recipient are pasted into the JSON unescaped, so they must not contain
    /// quotes or backslashes; the message text is "m " plus the id, e.g. "m item42", which later
    /// assertions match.
    /// </summary>
    private static void Store(string id, string sender, string to)
    {
        GameRun.Run(() => Root.Child("Message").Child(id).SetRawJsonValueAsync(
            "{\"MessageId\":\"" + id + "\",\"to\":\"" + to + "\",\"data\":{\"message\":\"m " + id + "\",\"sender\":\"" + sender + "\"}}"));
    }

    [Fact]
    public void ASentMessageIsPostedSavedUnderItsIdAndItsPushIsRebuiltFromTheDatabase()
    {
        using (var run = SignedIn())
        {
            Message sent = null;
            GameRun.Run(() => Messaging.SendNewMessage("hello there", message => sent = message));
            Assert.True(run.Until(() => sent != null));
            // The id is "0:", 16 digits, "%" and 16 hex digits; recipient and data.sender are both
            // this device's token, so the message goes to the sender itself.
            Assert.Matches("^0:[0-9]{16}%[0-9a-f]{16}$", sent.MessageId);
            Assert.Equal(Messaging.RegistrationToken, sent.to);
            Assert.Equal(Messaging.RegistrationToken, sent.data.sender);
            Assert.Equal("New message from Player One", sent.notification.title);
            Assert.Equal("hello there", sent.notification.body);
            Assert.Equal(ProfileData.Instance.Id, sent.from);
            // The message is saved under its own id in the database, with the text in its raw
            // JSON.
            Assert.Contains("\"hello there\"", Root.Child("Message").Child(sent.MessageId).GetValueAsync().Result.GetRawJsonValue());
            Assert.True(run.Until(() => Logged().Any(line => line == "Recieve Message: hello there")));
            // The pushed message shows up in the message database with its sender name resolved to
            // the profile's display name.
            Assert.True(run.Until(() => FirebaseDatabaseManager.MessageDatabase.List.Any(message => message.MessageId == sent.MessageId && message.senderName == "Player One")));

            var failed = false;
            // Appending a path segment makes the post fail, and the callback then receives null.
            Messaging.ApiUrl += "/missing";
            GameRun.Run(() => Messaging.SendNewMessage("lost", message => failed = message == null));
            Assert.True(run.Until(() => failed));
        }
    }

    [Fact]
    public void APreviewLongerThanTwentyFiveCharactersIsCut()
    {
        using (var run = SignedIn())
        {
            Message sent = null;
            GameRun.Run(() => Messaging.SendNewMessage("abcdefghijklmnopqrstuvwxyz0123", message => sent = message));
            Assert.True(run.Until(() => sent != null));
            // The 30-character text is cut to its first 25 characters, "a" through "y", followed
            // by "...".
            Assert.Equal("abcdefghijklmnopqrstuvwxy...", sent.notification.body);
        }
    }

    [Fact]
    public void APushNotInTheDatabaseIsTriedThreeTimesThenBuiltFromItsPayload()
    {
        using (var run = SignedIn())
        {
            // A push whose id is not stored in the database.
            var push = new FirebaseMessage { MessageId = "0:1765000000000000%00", From = "friend", Data = new Dictionary<string, string> { ["message"] = "hi", ["sender"] = "their token" } };
            FirebaseMessaging.Deliver(push);
            run.Wait(1.5f);
            // After 1.5 simulated seconds two attempts are logged, and a third by 3.5 seconds.
            Assert.Equal(new[] { "Trying...1", "Trying...2" }, Logged().Where(line => line.StartsWith("Trying")));
            run.Wait(2f);
            Assert.Equal(3, Logged().Count(line => line.StartsWith("Trying")));
            Assert.True(run.Until(() => FirebaseDatabaseManager.MessageDatabase.List.Count == 1));
            var message = FirebaseDatabaseManager.MessageDatabase.List[0];
            // The built message takes from and senderName from the push's From, text and sender
            // from its Data, and fills the recipient with this device's token and targetId with
            // the profile Id.
            Assert.Equal(new[] { "friend", "friend", "hi", "their token", Messaging.RegistrationToken, ProfileData.Instance.Id },
                new[] { message.from, message.senderName, message.data.message, message.data.sender, message.to, message.targetId });
        }
    }

    [Fact]
    public void LoadMessagesFillsTheSentAndReceivedMessagesSortedByTime()
    {
        using (var run = SignedIn())
        {
            var token = Messaging.RegistrationToken;
            // Only messages sent to or from this device's token are loaded, so the one between
            // friend and stranger is left out.
            Store("0:1765000000000300%aa", token, "friend");
            Store("0:1765000000000100%bb", "friend", token);
            Store("0:1765000000000200%cc", "friend", "stranger");
            Store("0:1765000000000050%dd", token, "someone");
            GameRun.Run(Messaging.LoadMessages);
            var database = FirebaseDatabaseManager.MessageDatabase;
            Assert.True(run.Until(() => database.List.Count == 3));
            // Sorted by the digits of the id: 050, 100, 300.
            Assert.Equal(new[] { "0:1765000000000050%dd", "0:1765000000000100%bb", "0:1765000000000300%aa" }, database.List.Select(m => m.Id));
        }
    }

    [Fact]
    public void AMessageItemShowsTimeSenderTextPictureAndAlignsOwnMessagesRight()
    {
        using (var run = SignedIn())
        {
            var picture = Path.Combine(Application.persistentDataPath, "picture.png");
            // A few bytes are enough, since the test only checks that a texture is set.
            File.WriteAllBytes(picture, new byte[] { 137, 80, 78, 71 });
            var row = new GameObject("Message Item", typeof(RectTransform), typeof(VerticalLayoutGroup));
            var item = row.AddComponent<MessageItem>();
            item.TimeValueText = row.AddComponent<Text>();
            item.SenderNameText = new GameObject("Sender", typeof(Text)).GetComponent<Text>();
            item.MessageValueText = new GameObject("Text", typeof(Text)).GetComponent<Text>();
            item.ProfilePictureImage = new GameObject("Picture", typeof(RawImage)).GetComponent<RawImage>();
            var message = new Message { MessageId = "0:1765000000123456%ab", from = ProfileData.Instance.Id, senderName = "Player One" };
            message.data.message = "hello";
            message.notification.icon = new Uri(picture).AbsoluteUri;

            var pictureless = false;
            // An empty URL calls back with a null texture.
            GameRun.Run(() => GuiManager.Instance.GetPictureFromUrl(string.Empty, texture => pictureless = texture == null));
            Assert.True(run.Until(() => pictureless));
            GameRun.Run(() => item.SetData(message));
            // The time is the first 13 digits of the id read as Unix milliseconds, 1765000000123,
            // shown as a local long time.
            Assert.Equal(DateTimeOffset.FromUnixTimeMilliseconds(1765000000123).LocalDateTime.ToLongTimeString(), item.TimeValueText.text);
            Assert.Equal(new[] { "Player One", "hello" }, new[] { item.SenderNameText.text, item.MessageValueText.text });
            // A message whose from equals the profile Id is aligned right; any other sender is
            // aligned left.
            Assert.Equal(TextAnchor.UpperRight, row.GetComponent<VerticalLayoutGroup>().childAlignment);
            Assert.True(run.Until(() => item.ProfilePictureImage.texture != null));

            message.from = "someone else";
            GameRun.Run(() => item.SetData(message));
            Assert.Equal(TextAnchor.UpperLeft, row.GetComponent<VerticalLayoutGroup>().childAlignment);
        }
    }

    [Fact]
    public void ADatabaseLoadsSortedByTheNumberInEachIdAndFollowsChangesAndRemovals()
    {
        using (var run = SignedIn())
        {
            // Plain string order would put item42 before item7, so the expected order below shows
            // the numbers are compared as numbers.
            Store("item42", "a", "b");
            Store("item7", "a", "b");
            Store("0:0000000000000100%ff", "a", "b");
            var database = new Database<Message>();
            var loaded = 0;
            var changes = new List<string>();
            database.OnDatabaseChanged = (message, status) => changes.Add(status + " " + message.Id + " " + message.data.message);
            GameRun.Run(() => database.LoadDatabase(() => loaded++));
            // LoadDatabase calls back once the initial load is done.
            Assert.True(run.Until(() => loaded == 1));
            Assert.True(database.IsLoaded);
            Assert.Equal(new[] { "item7", "item42", "0:0000000000000100%ff" }, database.List.Select(m => m.Id));

            GameRun.Run(() => Root.Child("Message/item7").SetRawJsonValueAsync("{\"MessageId\":\"item7\",\"data\":{\"message\":\"edited\"}}"));
            GameRun.Run(() => Root.Child("Message/item42").RemoveValueAsync());
            run.Wait(0.5f);
            // An edit raises Changed with the new text, and a removal raises Removed with the text
            // it had.
            Assert.Equal(new[] { "Changed item7 edited", "Removed item42 m item42" }, changes);
            Assert.Equal("edited", database.GetItemById("item7").data.message);
            Assert.Null(database.GetItemById("item42"));
            // Later changes do not run the load callback again.
            Assert.Equal(1, loaded);
        }
    }

    [Fact]
    public void UploadFileStoresTheBytesUnderTheUsersId()
    {
        using (var run = SignedIn())
        {
            var path = Path.Combine(Application.persistentDataPath, "notes.txt");
            // "twelve bytes" is 12 ASCII characters, hence SizeBytes of 12.
            File.WriteAllText(path, "twelve bytes");
            Task<StorageMetadata> upload = null;
            GameRun.Run(() => FirebaseStorageManager.Instance.UploadFile("notes.txt", path, task => upload = task));
            Assert.True(run.Until(() => upload != null));
            Assert.True(upload.IsCompleted && !upload.IsFaulted);
            Assert.Equal(12, upload.Result.SizeBytes);
            // The file is stored under the signed-in user's id followed by its name.
            Assert.Equal(FirebaseAuthenticationManager.User.UserId + "/notes.txt", upload.Result.Path);

            upload = null;
            // With no network the callback still runs, with a faulted task.
            Application.internetReachability = NetworkReachability.NotReachable;
            GameRun.Run(() => FirebaseStorageManager.Instance.UploadFile("notes.txt", path, task => upload = task));
            Assert.True(run.Until(() => upload != null));
            Assert.True(upload.IsFaulted);
        }
    }
}
