/*
 * Instantiates one content item from a prefab, fills in its title and icon, and relays the item's
 * interaction event to the serialized OnContentInteracted event.
 */
using QualeMex.Assets.Scripts.Managers;
using QualeMex.Assets.Scripts.Utilities;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class ContentItemData {
    public string Title;
    public Sprite Icon;
    public UnityEvent OnContentInteracted;
    /// <summary>
    /// Holds only the most recent instance; a second CreateItem call replaces the reference.
    /// </summary>
    private ContentItem _contentItem;

    public void CreateItem(ContentItem contentItemprefab, Transform contentItemParent) {
        _contentItem = Object.Instantiate(contentItemprefab, contentItemParent);
        _contentItem.TitleText.text = Title;
        _contentItem.IconImage.sprite = Icon;
        _contentItem.IconImage.SetNativeSize();
        // Goes through OnContentInteract, which logs the title before raising the event.
        _contentItem.OnContentInteracted.AddListener(OnContentInteract);
    }

    public void OnContentInteract() {
        Debug.Log(Title + " Interacted");
        OnContentInteracted.Invoke();
    }
}
