using System;

/// <summary>
/// The messaging API's answer to a sent message.
/// </summary>
[Serializable]
public class MessageCallback
{
    public MessageResult[] results;

    [Serializable]
    public class MessageResult
    {
        public string message_id;
    }
}
