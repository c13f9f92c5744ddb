using System;

/// <summary>
/// A chat message as it is posted to the messaging API and stored in the database.
/// </summary>
[Serializable]
public class Message : IBaseData
{
    public string MessageId;
    public string from;
    public string senderName;
    public string to;
    public string targetId;
    public MessageData data = new MessageData();
    public NotificationData notification = new NotificationData();

    public string Id
    {
        get { return MessageId; }
    }

    [Serializable]
    public class MessageData
    {
        public string message;
        public string sender;
    }

    [Serializable]
    public class NotificationData
    {
        public string title;
        public string body;
        public string icon;
    }
}
