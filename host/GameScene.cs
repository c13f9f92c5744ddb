/*
 * Builds the game's whole scene in code and starts it. Load points the save folder and network
 * state at the host's choices, starts a local backend when online, and passes the backend's URLs
 * to Build. Build makes inactive roots for the canvas, for each cloud manager and for a Managers
 * holder, then fills the managers' lists and fields and creates every panel and item prefab under
 * an inactive Prefabs holder. Root, Node and Child make the objects, and Button wires click
 * listeners the way the inspector would, so a button's name is also the name the host's click
 * command uses.
 */
using System;
using System.Collections.Generic;
using Firebase;
using QualeMex.Assets.Scripts.Managers;
using QualeMex.Assets.Scripts.Setup;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// What the game's Unity scene and prefabs hold, built in code: the managers, the canvas, the panel and
/// item prefabs with their fields and button listeners, blank sprites and sound clips.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// The start: sets the save folder and the network, starts the local backend when online, runs
    /// beforeLoad (stand-in settings) and loads the scene. Returns the backend, null offline.
    /// </summary>
    public static LocalBackend Load(string dataPath, bool online, Action beforeLoad = null)
    {
        // Set before the scene exists, so Utility's save and load calls, which read this path, use
        // the given folder from the start.
        Application.persistentDataPath = dataPath;
        Application.internetReachability = online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        // The backend starts before Build runs, so its FunctionUrl and ApiUrl exist when the
        // managers are set up. Offline, both are null and the managers keep the URLs they already
        // hold.
        var backend = online ? new LocalBackend() : null;
        backend?.Start();
        // beforeLoad runs after the backend is up and before any scene object exists.
        beforeLoad?.Invoke();
        Engine.LoadScene(Build(backend?.FunctionUrl, backend?.ApiUrl));
        // Program stops the returned backend when input ends; null means there is nothing to stop.
        return backend;
    }

    /// <summary>
    /// Builds the scene inactive and returns its roots for Engine.LoadScene. The prefabs stay under an
    /// inactive holder. The URLs point the cloud functions and the messaging API at the local backend.
    /// </summary>
    public static GameObject[] Build(string functionUrl = null, string apiUrl = null)
    {
        // ScreenText finds "Panel Parent" by name, so that child must keep its name.
        var canvas = Root("Canvas", typeof(RectTransform));
        Child(canvas, "Panel Parent", 0, 0, 720, 1280);
        var background = Child(canvas, "Background", 0, 0, 720, 1280).AddComponent<SeamlessObject>();
        background.Direction = DirectionEnum.Right;
        background.Speed = 30f;

        // Each cloud manager gets a root of its own, named after its type. The array order fixes
        // the indexes used below, 1 for authentication and 3 for messaging, so inserting or
        // reordering types breaks those lookups.
        var firebaseRoots = new List<GameObject>();
        var firebaseManagers = new[] { typeof(FirebaseDatabaseManager), typeof(FirebaseAuthenticationManager), typeof(FirebaseRemoteConfigManager), typeof(FirebaseMessagingManager) };
        foreach (var type in firebaseManagers)
        {
            firebaseRoots.Add(Root(type.Name));
            firebaseRoots[firebaseRoots.Count - 1].AddComponent(type);
        }
        var messaging = firebaseRoots[3].GetComponent<FirebaseMessagingManager>();
        // A null apiUrl, as when offline, leaves the URL the component already holds.
        messaging.ApiUrl = apiUrl ?? messaging.ApiUrl;

        var managers = Root("Managers");
        // Each of these managers sits on its own child of one Managers root, and the dictionary
        // lets later steps fetch a manager by its type.
        var types = new[]
        {
            typeof(DatabaseManager), typeof(GuiManager), typeof(LoadingManager), typeof(EventManager), typeof(EffectManager),
            typeof(AudioManager), typeof(LibraryManager), typeof(TutorialManager), typeof(FirebaseFunctionsManager),
            typeof(GooglePlayServiceManager), typeof(FirebaseManager), typeof(FirebaseStorageManager),
            typeof(SocialMediaManager), typeof(RewardManager), typeof(GameManager)
        };
        var manager = new Dictionary<Type, Component>();
        foreach (var type in types)
        {
            // Indexing rather than Add: a type listed twice still gets two objects, but the
            // dictionary keeps only the later one instead of throwing.
            manager[type] = Node(managers, type.Name).AddComponent(type);
        }
        var functions = (FirebaseFunctionsManager)manager[typeof(FirebaseFunctionsManager)];
        // Same fallback as the messaging URL: null keeps the component's own value.
        functions.FunctionUrl = functionUrl ?? functions.FunctionUrl;

        var gui = (GuiManager)manager[typeof(GuiManager)];
        var tutorialManager = (TutorialManager)manager[typeof(TutorialManager)];
        // Sprite order matters. Index 0 becomes the tutorial avatar, and 1 and 2 become the
        // Profile and Main Menu content icons.
        gui.BaseSpriteList = new List<Sprite> { BlankSprite("Captain"), BlankSprite("Icon Profile"), BlankSprite("Icon Menu") };
        var prefabs = Root("Prefabs", typeof(RectTransform));
        // Item prefabs must be built first. BuildItemPrefabs registers every child the holder has
        // at that moment, so panels made later stay out of PrefabList, and the debugger panel can
        // look up the Debugger Line prefab by name.
        BuildItemPrefabs(prefabs, gui);
        BuildPanels(prefabs, gui, firebaseRoots[1].GetComponent<FirebaseAuthenticationManager>(), tutorialManager);
        BuildAudio((AudioManager)manager[typeof(AudioManager)]);
        BuildTutorial(tutorialManager, gui.BaseSpriteList[0]);

        // The Prefabs holder is left out of the returned roots.
        var roots = new List<GameObject> { canvas };
        roots.AddRange(firebaseRoots);
        roots.Add(managers);
        return roots.ToArray();
    }

    private static void BuildItemPrefabs(GameObject prefabs, GuiManager gui)
    {
        Child(prefabs, "Word", 0, 0, 300, 60).AddComponent<Word>();
        var letter = Child(prefabs, "Letter", 0, 0, 30, 60);
        // The Text sits on the letter's own object, so the colour ScreenText checks for typed
        // letters is this Text's colour.
        letter.AddComponent<Letter>().LetterText = letter.AddComponent<Text>();

        var leaderboardItem = Child(prefabs, "Leaderboard Item", 0, 0, 600, 40).AddComponent<LeaderboardItem>();
        leaderboardItem.LeaderboardRankText = Label(leaderboardItem.gameObject, "Rank", string.Empty);
        leaderboardItem.LeaderboardNameText = Label(leaderboardItem.gameObject, "Name", string.Empty);
        leaderboardItem.LeaderboardScoreText = Label(leaderboardItem.gameObject, "Score", string.Empty);

        Child(prefabs, "Explosion Effect Animation", 0, 0, 100, 100).AddComponent<Image>();

        var contentItem = Child(prefabs, "Content Item", 0, 0, 600, 80).AddComponent<ContentItem>();
        contentItem.TitleText = Label(contentItem.gameObject, "Title", string.Empty);
        contentItem.IconImage = Child(contentItem.gameObject, "Icon", 0, 0, 64, 64).AddComponent<Image>();
        contentItem.OnContentInteracted = new UnityEvent();
        // The whole item is clickable. Its persistent listener calls InteractEvent on the item
        // with no argument.
        contentItem.gameObject.AddComponent<Button>().onClick.AddPersistentListener(contentItem, "InteractEvent");

        var debuggerLine = Child(prefabs, "Debugger Line", 0, 0, 700, 20);
        // The line keeps its Text on a child named Text, which ScreenText reaches through
        // GetComponentInChildren.
        Label(debuggerLine, "Text", string.Empty);

        // This runs after exactly six item prefabs have been made, so those six children are the
        // ones added to PrefabList.
        for (var i = 0; i < prefabs.transform.childCount; i++)
        {
            gui.PrefabList.Add(prefabs.transform.GetChild(i));
        }
    }

    private static void BuildPanels(GameObject prefabs, GuiManager gui, FirebaseAuthenticationManager auth, TutorialManager tutorialManager)
    {
        // The fader image starts fully transparent, and ScreenText skips the fader panel in any
        // case.
        Panel<FaderPanel>(prefabs, gui).gameObject.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0f);

        var loading = Panel<LoadingPanel>(prefabs, gui);
        Label(loading.gameObject, "Title", "Loading...");
        loading.LoadingBarSlider = Child(loading.gameObject, "Loading Bar", 360, 600, 600, 20).AddComponent<Slider>();
        loading.Animator = loading.gameObject.AddComponent<Animator>();
        loading.Animator.AddEvent("OnFinished", "OnLoadingAnimationFInished", 0.5f);

        var busy = Panel<BusyPanel>(prefabs, gui);
        busy.BusyPanelText = Label(busy.gameObject, "Busy Text", "Please wait...");

        var menu = Panel<MainMenuPanel>(prefabs, gui);
        var m = menu.gameObject;
        menu.PlayerNameText = Label(m, "Player Name", string.Empty);
        menu.PlayerLevelText = Label(m, "Player Level", string.Empty);
        menu.PlayerExperienceText = Label(m, "Player Experience", string.Empty);
        menu.ExperienceSlider = Child(m, "Experience Bar", 360, 1000, 400, 20).AddComponent<Slider>();
        // With a maximum of 100, ScreenText prints this bar as value/100.
        menu.ExperienceSlider.maxValue = 100f;
        menu.PlayerProfilePictureRawImage = Child(m, "Profile Picture", 100, 1100, 128, 128).AddComponent<RawImage>();
        menu.LeaderboardParent = (RectTransform)Child(m, "Leaderboard", 360, 300, 600, 200).transform;
        // Each button is named after the menu method it calls, so the click command is the method
        // name, such as !PlayEasySolo.
        foreach (var method in new[] { "PlayEasySolo", "PlayMediumSolo", "PlayHardSolo", "OpenLeaderboard", "ShowAchievement", "CheckUser" })
        {
            Button(m, method, menu, method);
        }
        menu.LoginButton = Button(m, "LoginToGooglePlay", menu, "LoginToGooglePlay");
        // The tutorial index travels as the string "0"; the Button helper passes either a string
        // or an object argument.
        Button(m, "Tutorial", tutorialManager, "StartTutorial", "0");
        Button(m, "Content", gui, "ShowPanelOnly", "Content");
        // Ready gets no listener because its method is null; its ButtonController carries
        // SelectMap instead.
        Button(m, "Ready", null, null).gameObject.AddComponent<ButtonController>().EventName = EventEnum.SelectMap;
        var anonymPanel = Child(m, "Anonym Panel", 360, 500, 600, 200);
        // Hidden at first, so its buttons are neither printed nor found for clicks until something
        // activates the panel.
        anonymPanel.SetActive(false);
        menu.AnonymPanel = (RectTransform)anonymPanel.transform;
        var errorText = Label(anonymPanel, "Error", string.Empty);
        // The error label is passed as an object argument, so the object-argument listener is used
        // and the sign-in call receives that label.
        Button(anonymPanel, "Facebook", auth, "SignInViaFacebook", errorText);
        Button(anonymPanel, "Twitter", auth, "SignInViaTwitter", errorText);
        var menuButton = Child(m, "Menu Button", 360, 500, 600, 200);
        menuButton.SetActive(false);
        menu.MenuButton = (RectTransform)menuButton.transform;
        Button(menuButton, "Profile", gui, "ShowPanel", "Profile");

        var game = Panel<InGamePanel>(prefabs, gui);
        var g = game.gameObject;
        // InputListener calls GetComponent<InGamePanel>() on its own object, so it must sit on
        // this panel.
        g.AddComponent<InputListener>();
        game.ScoreText = Label(g, "Score", "0");
        game.GameTimeText = Label(g, "Time", "00:00");
        game.WordPerMinuteText = Label(g, "WPM", "0");
        // Words are placed under WordParent, high on the screen, with the lose line low.
        // ScreenText measures each word's height between its parent and this line.
        game.WordParent = (RectTransform)Child(g, "Words", 360, 1180, 720, 60).transform;
        game.LoseLine = (RectTransform)Child(g, "Lose Line", 360, 200, 720, 4).transform;
        var ship = Child(g, "Ship", 360, 100, 120, 120);
        game.ShipPanelTransform = (RectTransform)ship.transform;
        var laser = Child(ship, "Laser", 0, 540, 8, 1000);
        laser.AddComponent<Image>();
        laser.SetActive(false);
        game.ShipLaser = (RectTransform)laser.transform;
        game.ErrorPanelImage = Child(g, "Error Image", 360, 640, 720, 1280).AddComponent<Image>();
        // Red with zero alpha, so ScreenText does not list it until its alpha is raised.
        game.ErrorPanelImage.color = new Color(1f, 0f, 0f, 0f);
        var losePanel = Child(g, "Lose Panel", 360, 640, 600, 400);
        game.LosePanel = (RectTransform)losePanel.transform;
        game.ExperienceText = Label(losePanel, "Experience Earned", string.Empty);
        game.WordPerMinuteTotalText = Label(losePanel, "WPM Average", string.Empty);
        // Retry and exit buttons are named after the InGamePanel methods they call.
        Button(losePanel, "RetryGame", game, "RetryGame");
        Button(losePanel, "ExitGame", game, "ExitGame");

        var network = Panel<NetworkInfoPanel>(prefabs, gui);
        Label(network.gameObject, "Message", "No internet connection.");
        network.TryAgainButton = Button(network.gameObject, "TryAgain", network, "TryAgain");

        var tutorial = Panel<TutorialPanel>(prefabs, gui);
        tutorial.NameText = Label(tutorial.gameObject, "Name", string.Empty);
        tutorial.ChatText = Label(tutorial.gameObject, "Chat", string.Empty);
        tutorial.IconImage = Child(tutorial.gameObject, "Icon", 100, 300, 128, 128).AddComponent<Image>();
        Button(tutorial.gameObject, "Next", tutorial, "Next");

        var profile = Panel<ProfilePanel>(prefabs, gui);
        Label(profile.gameObject, "Title", "Profile");
        // Close goes back through the GUI manager to the main menu.
        Button(profile.gameObject, "Close", gui, "ShowPanelOnly", "MainMenu");

        var content = Panel<ContentPanel>(prefabs, gui);
        content.ContentParent = Child(content.gameObject, "Content Items", 360, 800, 600, 600).transform;
        // Must match the name given to the Content Item prefab in BuildItemPrefabs.
        content.ContentItemPrefabName = "Content Item";
        // Each entry's event calls the content panel's ShowPanel with a panel name; see
        // ContentItem below.
        content.ContentItemDataList.Add(ContentItem(content, "Profile", gui.BaseSpriteList[1], "Profile"));
        content.ContentItemDataList.Add(ContentItem(content, "Main Menu", gui.BaseSpriteList[2], "MainMenu"));

        var debugger = Panel<DebuggerPanel>(prefabs, gui);
        debugger.DebuggerContentParent = Child(debugger.gameObject, "Lines", 360, 100, 700, 200).transform;
        // Resolved by name from PrefabList, so BuildItemPrefabs must have run first.
        debugger.Debugger = gui.GetPrefab("Debugger Line");
    }

    /// <summary>
    /// Makes one content entry whose OnContentInteracted calls content.ShowPanel(panelName), for
    /// example with "Profile".
    /// </summary>
    private static ContentItemData ContentItem(ContentPanel content, string title, Sprite icon, string panelName)
    {
        var data = new ContentItemData { Title = title, Icon = icon, OnContentInteracted = new UnityEvent() };
        data.OnContentInteracted.AddPersistentListener(content, "ShowPanel", panelName);
        return data;
    }

    private static void BuildAudio(AudioManager audio)
    {
        // The mixer must exist before Source runs, because each source's mixer group is made from
        // it.
        audio.MasterMixer = new AudioMixer { name = "Master" };
        // Only the background music loops; each sound-effect source plays once.
        audio.BgmAudioSource = Source(audio, "Bgm", true);
        audio.BgmList = new List<AudioClip> { new AudioClip("Menu Theme"), new AudioClip("Game Theme") };
        // Three effect groups. Only Key randomises pitch, and it is the only group with two clips.
        audio.SfxList = new List<AudioClipGroup>
        {
            new AudioClipGroup { GroupName = "Key", RandomPitch = true, AudioSource = Source(audio, "Key", false), ClipList = new List<AudioClip> { new AudioClip("Key 1"), new AudioClip("Key 2") } },
            new AudioClipGroup { GroupName = "Word Done", AudioSource = Source(audio, "Word Done", false), ClipList = new List<AudioClip> { new AudioClip("Explosion") } },
            new AudioClipGroup { GroupName = "Error", AudioSource = Source(audio, "Error", false), ClipList = new List<AudioClip> { new AudioClip("Error Buzz") } }
        };
    }

    private static AudioSource Source(AudioManager audio, string name, bool loop)
    {
        // Each source lives on its own child of the audio manager, with a mixer group of the same
        // name.
        var source = Node(audio.gameObject, name).AddComponent<AudioSource>();
        source.loop = loop;
        source.outputAudioMixerGroup = new AudioMixerGroup(audio.MasterMixer) { name = name };
        return source;
    }

    private static void BuildTutorial(TutorialManager tutorialManager, Sprite avatar)
    {
        // One scenario, whose avatar name and sprite match the first base sprite, Captain.
        var scenario = new TutorialScenarioData { AvatarName = "Captain", AvatarSprite = avatar, TutorialScenarioActionList = new List<TutorialScenarioAction>() };
        // Each tuple is an event, a chat line and a duration; the array order gives the order of
        // the steps.
        foreach (var (eventName, chat, duration) in new[]
                 {
                     (EventEnum.Continue, "Welcome aboard! Words fall toward your ship.", 2f),
                     (EventEnum.Continue, "Type a word's letters before it reaches the line.", 2f),
                     (EventEnum.SelectMap, "Press Ready on the main menu when you are set.", 1f),
                     (EventEnum.EnableTrigger, "Click Next to go on.", 30f),
                     (EventEnum.Continue, "Good luck, pilot!", 2f)
                 })
        {
            // Each action gets its own new, empty EventList.
            scenario.TutorialScenarioActionList.Add(new TutorialScenarioAction { EventName = eventName, Chat = chat, Duration = duration, EventList = new UnityEvent() });
        }
        // This replaces any list the manager held, so this scenario is the only one and sits at
        // index 0, the index the menu's Tutorial button passes.
        tutorialManager.TutorialDataList = new List<TutorialScenarioData> { scenario };
    }

    private static T Panel<T>(GameObject prefabs, GuiManager gui) where T : BasePanel
    {
        // Named after the panel type, for example MainMenuPanel, and sized to the full 720 by 1280
        // screen. It goes into PanelList, not PrefabList.
        var panel = Child(prefabs, typeof(T).Name, 0, 0, 720, 1280).AddComponent<T>();
        gui.PanelList.Add(panel);
        return panel;
    }

    /// <summary>
    /// A button labelled with its name whose click calls the target's method, with a text or object
    /// argument, as the inspector sets it.
    /// </summary>
    private static Button Button(GameObject parent, string name, UnityEngine.Object target, string method, object argument = null)
    {
        // Each button is 200 by 60 and shows its own name as its label, which is the text
        // ScreenText prints and FindButton matches.
        var button = Child(parent, name, 0, 0, 200, 60).AddComponent<Button>();
        Label(button.gameObject, "Label", name);
        // An object argument takes priority. Otherwise the argument must be null or a string,
        // since the cast below throws for any other type, such as an int.
        if (argument is UnityEngine.Object objectArgument)
        {
            button.onClick.AddPersistentListener(target, method, objectArgument);
        }
        else if (method != null)
        {
            // Reached only when a method name is given; a null method, as for Ready, adds no
            // listener.
            button.onClick.AddPersistentListener(target, method, (string)argument);
        }
        return button;
    }

    private static Text Label(GameObject parent, string name, string text)
    {
        // Every label is 600 by 40 at its parent's anchor, so labels overlap unless moved.
        var label = Child(parent, name, 0, 0, 600, 40).AddComponent<Text>();
        label.text = text;
        return label;
    }

    private static Sprite BlankSprite(string name)
    {
        return new Sprite(name, new Texture2D(64, 64));
    }

    private static GameObject Root(string name, params Type[] components)
    {
        var root = new GameObject(name, components);
        // Created inactive so its components can be filled in before the scene is loaded.
        root.SetActive(false);
        return root;
    }

    private static GameObject Node(GameObject parent, string name)
    {
        var node = new GameObject(name);
        // false keeps the local values, so the node sits at its parent's origin.
        node.transform.SetParent(parent.transform, false);
        return node;
    }

    private static GameObject Child(GameObject parent, string name, float x = 0f, float y = 0f, float width = 0f, float height = 0f)
    {
        // The RectTransform is added here because the cast below depends on it.
        var child = new GameObject(name, typeof(RectTransform));
        child.transform.SetParent(parent.transform, false);
        var rect = (RectTransform)child.transform;
        rect.anchoredPosition = new Vector2(x, y);
        rect.sizeDelta = new Vector2(width, height);
        return child;
    }
}
