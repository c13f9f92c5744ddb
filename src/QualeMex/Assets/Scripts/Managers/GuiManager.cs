/*
 * Owns the UI panels. Initialize replaces each panel prefab in PanelList with an instance placed
 * under the "Panel Parent" object, initializes them all, and then marks the manager initialized.
 * After that, GetPanel and the ShowPanel methods find panels by type or by name. The manager also
 * finds sprites and prefabs by name or component, downloads pictures into textures, and routes
 * debug output through its instance.
 */
using System.Collections;
using System.Collections.Generic;
using QualeMex.Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.Events;

namespace QualeMex.Assets.Scripts.Managers
{
    public class GuiManager : Manager<GuiManager>
    {
        /// <summary>
        /// When true, Awake initializes the panels; otherwise another caller has to, as GameManager
        /// does.
        /// </summary>
        public bool InitializeOnAwake;
        public List<Sprite> BaseSpriteList;
        public List<Transform> PrefabList = new List<Transform>();
        [HideInInspector] public List<BasePanel> PanelList = new List<BasePanel>();

        /// <summary>
        /// Found by name on each access; a scene without an object called "Panel Parent" makes this
        /// throw.
        /// </summary>
        public Transform PanelParent
        {
            get { return GameObject.Find("Panel Parent").transform; }
        }

        protected override void Awake()
        {
            base.Awake();
            if (InitializeOnAwake)
            {
                Initialize();
            }
        }

        /// <summary>
        /// Returns the first sprite whose name contains the text, not an exact match, so "Star"
        /// also matches "StarBig". Returns null if none matches.
        /// </summary>
        public Sprite GetSprite(string spriteName)
        {
            foreach (var sprite in BaseSpriteList)
            {
                if (sprite.name.Contains(spriteName))
                {
                    return sprite;
                }
            }

            return null;
        }

        public Transform GetPrefab(string prefabName)
        {
            foreach (var prefab in PrefabList)
            {
                if (prefab.name == prefabName)
                {
                    return prefab;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the component from the first prefab that has one, or default (null for reference
        /// types).
        /// </summary>
        public T GetPrefab<T>()
        {
            foreach (var prefab in PrefabList)
            {
                if (prefab.GetComponent<T>() != null)
                {
                    return prefab.GetComponent<T>();
                }
            }

            return default(T);
        }

        /// <summary>
        /// Returns null before Initialize completes. It matches the exact runtime type, so a
        /// subclass of T is not returned.
        /// </summary>
        public static T GetPanel<T>() where T : BasePanel
        {
            if (Instance == null)
            {
                return null;
            }
            if (Instance.IsInitialized)
            {
                for (var i = 0; i < Instance.PanelList.Count; i++)
                {
                    if (typeof(T) == Instance.PanelList[i].GetType())
                    {
                        return (T) Instance.PanelList[i];
                    }
                }
            }

            return null;
        }

        public override void Initialize()
        {
            // Instances replace the prefabs in place, so afterwards PanelList holds instances.
            for (var i = 0; i < PanelList.Count; i++)
            {
                PanelList[i] = CreatePanel(PanelList[i]);
            }

            // Every instance exists before the first panel's Initialize runs.
            foreach (var panel in PanelList)
            {
                panel.Initialize();
            }

            base.Initialize();
        }

        /// <summary>
        /// true activates the panel and false deactivates it; onShowFinished is handed to the
        /// panel.
        /// </summary>
        public void ShowPanel<T>(bool value = true, UnityAction onShowFinished = null) where T : BasePanel
        {
            var panel = GetPanel<T>();
            if (value)
            {
                panel.Activate(onShowFinished);
            }
            else
            {
                panel.Deactivate(onShowFinished);
            }
        }

        public void ShowPanel(string panelName, bool value = true, UnityAction onShowFinished = null)
        {
            foreach (var panel in PanelList)
            {
                // Matches on a substring of the type name and acts only on the first hit, so a
                // short name may pick another panel whose name contains it.
                if (panel.GetType().Name.Contains(panelName))
                {
                    if (value)
                    {
                        panel.Activate(onShowFinished);
                    }
                    else
                    {
                        panel.Deactivate(onShowFinished);
                    }

                    return;
                }
            }
        }

        public void ShowPanelOnly(string panelName, bool value = true, UnityAction onShowFinished = null)
        {
            foreach (var panel in PanelList)
            {
                // Every panel other than FaderPanel and the matching ones is switched off
                // directly, without the Deactivate path; then the match is shown.
                if (panel.GetType() != typeof(FaderPanel) && !panel.GetType().Name.Contains(panelName))
                {
                    panel.SetActive(false);
                }
            }

            ShowPanel(panelName, value, onShowFinished);
        }

        private BasePanel CreatePanel(BasePanel panel)
        {
            DebugLog(panel.GetType().Name);
            var newPanel = Instantiate(panel);
            // These offsets push a FaderPanel's rect 5 units past each edge; other panels get zero
            // offsets.
            var offset = panel.GetType() == typeof(FaderPanel) ? 5 : 0;
            newPanel.transform.SetParent(PanelParent);
            newPanel.transform.localScale = Vector3.one;
            newPanel.transform.localPosition = Vector3.zero;
            newPanel.GetComponent<RectTransform>().offsetMin = new Vector2(-offset, -offset);
            newPanel.GetComponent<RectTransform>().offsetMax = new Vector2(offset, offset);
            return newPanel;
        }

        public void GetPictureFromUrl(string url, UnityAction<Texture2D> onPictureRetrieved)
        {
            if (DatabaseManager.Instance.NetworkState == DatabaseManager.NetworkStateEnum.Online)
            {
                StartCoroutine(LoadPictureImageEnumerator(url, onPictureRetrieved));
            }
            else
            {
                // Offline calls return null right away, and an empty URL online returns null.
                onPictureRetrieved?.Invoke(null);
            }
        }

        private IEnumerator LoadPictureImageEnumerator(string url, UnityAction<Texture2D> onPictureRetrieved)
        {
            DebugLog("Fetching picture from: " + url);
            if (string.IsNullOrEmpty(url))
            {
                DebugLog(null);
                onPictureRetrieved?.Invoke(null);
                yield break;
            }
            var www = new WWW(url);
            yield return www;
            Texture2D texture = null;
            // An error gives null; otherwise the texture is used only if the request reports done.
            if (!string.IsNullOrEmpty(www.error))
            {
                DebugLog("ERROR: " + www.error);
                texture = null;
            }
            else
            {
                DebugLog("www is done:" + www.isDone);
                if (www.isDone)
                {
                    texture = www.texture;
                }
            }
            // Disposed after the texture is read. The callback gets either the texture or null.
            www.Dispose();
            onPictureRetrieved?.Invoke(texture);
        }

        public static void ShowBusyPanel(bool value = true)
        {
            GetPanel<BusyPanel>().gameObject.SetActive(value);
        }

        /// <summary>
        /// Needs an existing instance; the panel-creation and picture logs all go through it.
        /// </summary>
        public static void DebugLog(object message)
        {
            Instance.Debug(message);
        }
    }
}
