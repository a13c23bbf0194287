// The scenes, built in code as Unity would build them from its scene files: the objects that the
// scripts look up or are wired to, with UI and art as blank placeholders named after the field they fill.
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.UI;

public partial class Scenes
{
    /// <summary>
    /// The one Assets instance, so every scene shares the same Player, Inventory and item objects
    /// and the same cached clips.
    /// </summary>
    readonly Assets assets;

    public Scenes(Assets assets)
    {
        this.assets = assets;
    }

    // In build order.
    public void Register()
    {
        // Counting from zero, IntroScene is third at index 2, the value IntroAnimScene gives both
        // sceneNumber fields.
        Engine.AddScene("MainMenu", MainMenu);
        Engine.AddScene("IntroAnimScene", IntroAnimScene);
        Engine.AddScene("IntroScene", IntroScene);
        Engine.AddScene("MainScene", MainScene);
        Engine.AddScene("BattleScene", BattleScene);
        Engine.AddScene("LevelLoader", LevelLoader);
    }

    void MainMenu()
    {
        Make("GameEvents").AddComponent<GameEvents>();
        Make("GameManager").AddComponent<GameManager>();
        GameObject music = Make("MenuMusic");
        // The menu theme loops and plays on awake for 120 seconds. AudioBetweenScenes sits on the
        // same object.
        Sound(music, "MainTheme", 120f, true);
        music.AddComponent<AudioBetweenScenes>();

        Transform canvas = Ui("Canvas", null).transform;
        MainMenu menu = Ui("MainMenu", canvas).AddComponent<MainMenu>();
        menu.transitionAnim = Anim("transitionAnim", canvas);
        menu.creditsMenu = Credits(canvas);
        Press("Play", menu.transform, menu.PlayGame);
        Press("Quit", menu.transform, menu.QuitGame);
        Press("Credits", menu.transform, menu.ToggleCredits);
        SceneTransitions transitions = Ui("SceneTransitions", canvas).AddComponent<SceneTransitions>();
        // Shares the menu's Animator, so both drive the same transition object.
        transitions.transitionAnim = menu.transitionAnim;
        Press("Continue", transitions.transform, transitions.OnContinue);
    }

    void IntroAnimScene()
    {
        Transform canvas = Ui("Canvas", null).transform;
        IntroSceneDialogue dialogue = Ui("IntroSceneDialogue", canvas).AddComponent<IntroSceneDialogue>();
        dialogue.nameText = Label("nameText", canvas);
        dialogue.dialogueText = Label("dialogueText", canvas);
        dialogue.textFile = assets.Intro;
        // The Continue button is also stored on the dialogue, unlike the MainScene dialogue's.
        dialogue.continueButton = Press("Continue", canvas, dialogue.DisplayNextSentence);
        dialogue.sceneNumber = 2;
        SetField(dialogue, "dialogueSound", Sound(Make("dialogueSound", canvas), "Typing", 0.05f));
        dialogue.timeline = Make("Timeline").AddComponent<PlayableDirector>();
        // The timeline's duration is set to 2.
        dialogue.timeline.duration = 2;

        // The timeline's end activates the object whose activation loads the next scene.
        GameObject load = Make("LoadOnActivation");
        LoadOnActivation loader = load.AddComponent<LoadOnActivation>();
        loader.sceneNumber = 2;
        loader.transitionAnim = Anim("transitionAnim", canvas);
        load.SetActive(false);
        // Activation happens only from the stopped event; until then the loader stays inactive.
        dialogue.timeline.stopped += director => load.SetActive(true);
    }

    void IntroScene()
    {
        Transform canvas = Ui("Canvas", null).transform;
        IntroScene intro = Ui("IntroScene", canvas).AddComponent<IntroScene>();
        // The only InputField in the scene, so Game's type command always fills this one.
        intro.playerInput = Ui("playerInput", canvas).AddComponent<InputField>();
        intro.player = PlayerPrefab();
        intro.spawnLocation = Make("spawnLocation", null, 8, -10.5f).transform;
        intro.transitionAnim = Anim("transitionAnim", canvas);
    }

    void LevelLoader()
    {
        LevelLoader loader = Make("LevelLoader").AddComponent<LevelLoader>();
        loader.transition = Anim("transition", loader.transform);
    }

    // The controller is disabled: BattleSystem disables it anyway, and the name screen has no HUD for it.
    GameObject PlayerPrefab()
    {
        GameObject player = Make("Player");
        PlayerParts(player);
        // Disabled before Engine.Prefab is called.
        player.GetComponent<PlayerController>().enabled = false;
        return Engine.Prefab(player);
    }

    /// <summary>
    /// Shared by the battle prefab and the overworld player. The player's 1-unit box is solid,
    /// unlike the trigger boxes elsewhere, and has a Rigidbody2D.
    /// </summary>
    void PlayerParts(GameObject player)
    {
        player.tag = "Player";
        player.AddComponent<PlayerController>();
        player.AddComponent<PlayerData>().player = assets.Player;
        player.AddComponent<InventoryData>().inventory = assets.Inventory;
        player.AddComponent<Rigidbody2D>();
        Box(player, 1f, false);
    }

    GameObject Credits(Transform parent)
    {
        GameObject credits = Ui("creditsMenu", parent);
        // The credits panel shows only the word "Credits" and starts inactive.
        Label("creditsText", credits.transform, "Credits");
        credits.SetActive(false);
        return credits;
    }

    UI_Inventory InventoryPanel(Transform canvas)
    {
        // The slot template is built before UI_Inventory is added, so the template and its
        // children already exist when the component is attached.
        GameObject panel = Ui("UI_Inventory", canvas);
        GameObject container = Ui("itemSlotContainer", panel.transform);
        GameObject template = Ui("itemSlotTemplate", container.transform);
        template.AddComponent<Image>();
        template.AddComponent<Button>();
        Label("ItemName", template.transform);
        template.SetActive(false);
        return panel.AddComponent<UI_Inventory>();
    }

    AudioSource Sound(GameObject owner, string clip, float seconds, bool music = false)
    {
        AudioSource source = owner.AddComponent<AudioSource>();
        // Clip lengths come from the first request for a name; a later request with another length
        // gets the cached clip.
        source.clip = assets.Clip(clip, seconds);
        source.loop = music;
        // With music on, the sound both loops and plays on awake; otherwise it does neither.
        source.playOnAwake = music;
        return source;
    }

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        // Parenting passes worldPositionStays false, and the position set below is local, so x and
        // y are relative to the parent; z is always 0.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static GameObject Ui(string name, Transform parent, bool active = true)
    {
        // Created with a RectTransform, as UI objects need.
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Ui(name, parent).AddComponent<Text>();
        // Defaults to "", which Report treats as the value of a Text it has not seen before.
        label.text = text;
        return label;
    }

    static Image Picture(string name, Transform parent, bool active = true) => Ui(name, parent, active).AddComponent<Image>();

    static Button Press(string name, Transform parent, UnityAction onClick)
    {
        Button button = Ui(name, parent).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    static Slider Bar(string name, Transform parent)
    {
        Slider slider = Ui(name, parent).AddComponent<Slider>();
        // The fill is a child named Fill, and the slider gets a SliderFill component.
        slider.fillRect = (RectTransform)Ui("Fill", slider.transform).transform;
        slider.gameObject.AddComponent<SliderFill>();
        return slider;
    }

    static Animator Anim(string name, Transform parent) => Make(name, parent).AddComponent<Animator>();

    static BoxCollider2D Box(GameObject owner, float size, bool trigger)
    {
        BoxCollider2D box = owner.AddComponent<BoxCollider2D>();
        // The box is always square.
        box.size = new Vector2(size, size);
        box.isTrigger = trigger;
        return box;
    }

    static void Hover(GameObject owner, EventTriggerType type, UnityAction handler)
    {
        // Reuses an existing EventTrigger, so the two hover entries on ElementHUD share one
        // trigger.
        EventTrigger trigger = owner.GetComponent<EventTrigger>() ?? owner.AddComponent<EventTrigger>();
        var entry = new EventTrigger.Entry { eventID = type };
        // The event data is dropped; the handler takes no arguments.
        entry.callback.AddListener(data => handler());
        trigger.triggers.Add(entry);
    }

    // A private [SerializeField] field, as the inspector sets it.
    static void SetField(object target, string field, object value)
    {
        // Looks up only non-public instance fields; if no field matches the name, GetField returns
        // null and SetValue throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
