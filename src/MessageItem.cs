/*
 * Renders one chat message. It reads a timestamp out of the message id and shows the time, the
 * sender and the text. It loads the sender's icon asynchronously when a URL is present. It aligns
 * the row right for messages from the current profile and left for all others.
 */
using QualeMex.Assets.Scripts.Managers;
using QualeMex.Assets.Scripts.Utilities;
using UnityEngine;
using UnityEngine.UI;

public class MessageItem : MonoBehaviour
{
    public Text TimeValueText;
    public Text SenderNameText;
    public Text MessageValueText;
    public RawImage ProfilePictureImage;
    private VerticalLayoutGroup _verticalLayoutGroup;
    private Message _messageData;

    public void SetData(Message messageData)
    {
        // The layout group is fetched again on every SetData call.
        _verticalLayoutGroup = GetComponent<VerticalLayoutGroup>();
        _messageData = messageData;
        string data = _messageData.MessageId;
        // Takes the 16 characters after the first two; a shorter id, or a slice that is not
        // numeric, makes Substring or double.Parse throw.
        data = data.Substring(2, 16);
        // The 16 digits are microseconds; dividing by 1000 gives the milliseconds that
        // UnixTimeStampToDateTime takes, so 1500000000000000 becomes 1500000000000.
        double milliseconds = double.Parse(data) / 1000;

        TimeValueText.text = Utility.UnixTimeStampToDateTime(milliseconds).ToLongTimeString();
        SenderNameText.text = messageData.senderName;
        MessageValueText.text = messageData.data.message;
        if(!string.IsNullOrEmpty(messageData.notification.icon))
        {
            // The texture is assigned when the download callback fires, which can be after SetData
            // has returned.
            GuiManager.Instance.GetPictureFromUrl(messageData.notification.icon, (texture) =>
            {
                ProfilePictureImage.texture = texture;
            });
        }
        
        _verticalLayoutGroup.childAlignment = messageData.from == ProfileData.Instance.Id ? TextAnchor.UpperRight : TextAnchor.UpperLeft;
    }
}
