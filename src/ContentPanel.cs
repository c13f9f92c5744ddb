/*
 * Builds its content items on Initialize: it resolves the item prefab by name through GuiManager,
 * creates one item per ContentItemDataList entry under ContentParent, then hides itself through
 * the base Initialize.
 */
using System.Collections.Generic;
using QualeMex.Assets.Scripts.Managers;
using QualeMex.Assets.Scripts.Utilities;
using UnityEngine;

public class ContentPanel : BasePanel {

    public Transform ContentParent;
    public List<ContentItemData> ContentItemDataList = new List<ContentItemData>();
    public string ContentItemPrefabName;
    private ContentItem _contentItemPrefab;

    public override void Initialize() {
        // The prefab is resolved once here and shared by every item built below.
        _contentItemPrefab = Singleton<GuiManager>.Instance.GetPrefab(ContentItemPrefabName).GetComponent<ContentItem>();
        
        foreach (var item in ContentItemDataList) {
            item.CreateItem(_contentItemPrefab, ContentParent);
        }
        base.Initialize();
    }

    public void ShowPanel(string panelName) {
        Singleton<GuiManager>.Instance.ShowPanelOnly(panelName);
    }
}
