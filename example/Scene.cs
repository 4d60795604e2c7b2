// The start's part of the engine: the prefabs, wired as the engine's inspector would, and the console input.
using System;
using System.Linq;
using System.Reflection;
using Alpha;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>Registers every page, popup and pool item as a prefab.</summary>
    public static void Build()
    {
        // Each name registered here is the one that APPageManager.Change, APPopupManager.Show or
        // APPool.GetItem later passes to Resources.Load, and each lambda builds the GameObject
        // that is instantiated for that name.
        Resources.RegisterPrefab("PlayPage", PlayPage);
        Resources.RegisterPrefab("LevelPage", () => Page<APPageHandler>("LevelPage").gameObject);
        Resources.RegisterPrefab("CarpenterRoomPage", () => Page<APPageHandler>("CarpenterRoomPage").gameObject);
        // Since C# 5 the foreach variable is fresh on each pass, so each lambda keeps its own
        // type, and a popup's prefab name is always its class name.
        foreach (Type type in new[] { typeof(PausePopup), typeof(ExtraGearPopup), typeof(HintPopup), typeof(HavingFunPopup), typeof(FeedbackPopup),
            typeof(ClearPopup), typeof(RatePopup), typeof(QuitPopup), typeof(WeekendPopup), typeof(TurnOffADPopup) })
            Resources.RegisterPrefab(type.Name, () => Popup(type.Name, type).gameObject);
        // PackagePopup has no class of its own, so it gets the base handler, filled like the other
        // popups.
        Resources.RegisterPrefab("PackagePopup", () => Popup("PackagePopup", typeof(APPopupHandler)).gameObject);
        Resources.RegisterPrefab("StorePopup", StorePopup);
        Resources.RegisterPrefab("ThemePopup", ThemePopup);
        Resources.RegisterPrefab("SettingPopup", SettingPopup);

        Resources.RegisterPrefab("GearUI", () => Root("GearUI").AddComponent<GearUI>().gameObject);
        Resources.RegisterPrefab("HintTail", () => Root("HintTail").AddComponent<HintTail>().gameObject);
        // The Image is added before the Lamp, and Fill then gives the Lamp's empty references
        // children, with arrays of 3.
        Resources.RegisterPrefab("Lamp", () => Fill(Root("Lamp").AddComponent<Image>().gameObject.AddComponent<Lamp>()).gameObject);
        Resources.RegisterPrefab("Theme", () =>
        {
            Theme theme = Root("Theme").AddComponent<Theme>();
            // The toggle's isOn value is dropped; the theme reads its state in OnValueChanged.
            theme.gameObject.AddComponent<Toggle>().onValueChanged.AddListener(isOn => theme.OnValueChanged());
            return Fill(theme, 4).gameObject;
        });
    }

    /// <summary>Starts the music and opens the play screen on a level, both one-based.</summary>
    public static void Start(int package, int level)
    {
        // Both numbers are one-based, so Start(1, 1) opens Packages[0].Levels[0]; a number out of
        // range throws before any page is shown.
        APSound.PlayBGM("bgm");
        APPageManager.Change("PlayPage", LevelManager.Packages[package - 1].Levels[level - 1]);
    }

    /// <summary>One line of input; one second passes after it.</summary>
    public static void Command(string line)
    {
        // Runs of spaces count as one separator, so an empty or blank line gives no words, verb is
        // null, and only the closing Run happens.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string verb = words.ElementAtOrDefault(0);
        if (verb == "escape")
            Engine.PressKey(KeyCode.Escape);
        else if (verb == "open")
            APPopupManager.Show(words[1], null, result => Debug.Log(words[1] + " result: " + result));
        else if (verb == "wait")
            Engine.Run(float.Parse(words[1]));
        else if (verb == "show")
            Console.Write(Engine.Dump());
        else if (verb != null && Engine.Click(verb, words.ElementAtOrDefault(1) ?? "", words.ElementAtOrDefault(2)) is string error)
            Console.WriteLine(error);
        // Every command, wait included, is followed by this second, so "wait 2" advances three
        // seconds in all.
        Engine.Run(1f);
    }

    private static GameObject PlayPage()
    {
        PlayPage page = Page<PlayPage>("PlayPage");

        // Anchors from (0,0) to (1,0) stretch the inventory along the bottom edge, and the pivot
        // sits at its bottom centre.
        Inventory inventory = Add<Inventory>(page, "inventory", new Vector2(0f, 0f), new Vector2(1f, 0f));
        ((RectTransform)inventory.transform).pivot = new Vector2(0.5f, 0f);
        ScrollRect scroll = inventory.gameObject.AddComponent<ScrollRect>();
        // The content stretches over the inventory's full height on its left edge; with its pivot
        // at the left middle, it grows to the right as gears are added.
        HorizontalLayoutGroup content = Add<HorizontalLayoutGroup>(inventory, "content", new Vector2(0f, 0f), new Vector2(0f, 1f));
        content.padding.left = content.padding.right = 10;
        content.spacing = 10f;
        scroll.content = (RectTransform)content.transform;
        scroll.content.pivot = new Vector2(0f, 0.5f);
        // The content's first four children come before the gears: the left buffer and three unused slots.
        Set(inventory, "bufferLeft", Add<RectTransform>(content, "bufferLeft"));
        // The three slots are inactive, so the layout group skips them.
        for (int i = 0; i < 3; i++)
            Add<RectTransform>(content, "slot").gameObject.SetActive(false);
        Set(inventory, "bufferRight", Add<RectTransform>(content, "bufferRight"));
        // Fill runs after both buffers are set, so it keeps them and makes children only for the
        // fields still empty, the two arrows among them.
        Fill(inventory);
        foreach (string arrow in new[] { "arrowLeft", "arrowRight" })
        {
            RectTransform rt = Get<Image>(inventory, arrow).rectTransform;
            rt.anchorMin = rt.anchorMax = new Vector2(arrow == "arrowLeft" ? 0f : 1f, 0.5f);
            // A scale of -1 on x mirrors the right arrow's sprite to point left.
            rt.localScale = new Vector3(arrow == "arrowLeft" ? -1f : 1f, 1f, 1f);
            rt.gameObject.AddComponent<InventoryArrow>();
        }

        // _inventory and _adTimer are set before Fill(gm, 4), so Fill keeps them and only makes
        // the rest, such as four axis images.
        GameManager gm = Add<GameManager>(page, "gm");
        Set(gm, "_inventory", inventory);
        // The TurnOffADTimer goes on the same child as the Text, named after the field it fills.
        Set(gm, "_adTimer", Add<Text>(gm, "_adTimer").gameObject.AddComponent<TurnOffADTimer>());
        Fill(gm, 4);
        Set(page, "gm", gm);
        // The lamp manager is stretched over the whole page.
        Set(page, "lm", Add<LampManager>(page, "lm", new Vector2(0f, 0f), new Vector2(1f, 1f)));
        Fill(page);
        // Fill leaves its new components active, so the effect and star children are turned off
        // here until they are played.
        foreach (string effects in new[] { "_effects", "_effectStars" })
            foreach (RectTransform effect in Get<RectTransform[]>(page, effects))
                effect.gameObject.SetActive(false);

        // The help button's label follows the pressed sprite, 10 units lower.
        Button help = Get<Button>(Get<StoreButton>(page, "_helpButton"), "_button");
        // A new Image becomes the button's target graphic and gets the normal sprite.
        help.image = help.gameObject.AddComponent<Image>();
        help.image.sprite = Resources.Load<Sprite>("button");
        help.spriteState = new SpriteState { pressedSprite = Sprite.Create("button_pressed", new Rect(0f, 0f, 100f, 90f)) };
        // Fill with a count of 1 gives each array field of the binder a single child.
        Fill(help.gameObject.AddComponent<SelectableBinder>(), 1);
        return page.gameObject;
    }

    private static GameObject StorePopup()
    {
        StorePopup popup = (StorePopup)Popup("StorePopup", typeof(StorePopup));
        // The timer goes under the _weekend object that Popup's Fill made, which starts inactive.
        WeekendTimer timer = Add<WeekendTimer>(Get<GameObject>(popup, "_weekend").transform, "timer");
        // The popup's own GameObject is the timer's listener.
        Set(timer, "_listener", popup.gameObject);
        Set(timer, "_prefix", "Ends in ");
        return popup.gameObject;
    }

    private static GameObject ThemePopup()
    {
        ThemePopup popup = (ThemePopup)Popup("ThemePopup", typeof(ThemePopup));
        // The theme popup's coin icon starts hidden.
        Get<RectTransform>(popup, "_coinIcon").gameObject.SetActive(false);
        return popup.gameObject;
    }

    private static GameObject SettingPopup()
    {
        SettingPopup popup = (SettingPopup)Popup("SettingPopup", typeof(SettingPopup));
        // Each method group is bound to this popup, so each toggle calls its own handler on the
        // instance being built.
        foreach ((string toggle, Action click) in new (string, Action)[] { ("_bgmToggle", popup.OnClickBGM), ("_sfxToggle", popup.OnClickSFX),
            ("_notifyToggle", popup.OnClickNotify), ("_snapToggle", popup.OnClickSnap) })
        {
            Toggle t = Get<Toggle>(popup, toggle);
            // isOn is dropped; each handler reads the state it needs itself.
            t.onValueChanged.AddListener(isOn => click());
            ToggleImageSwapper swapper = t.gameObject.AddComponent<ToggleImageSwapper>();
            // The on and off texts are strings, which Fill never touches, so they are set by hand.
            Set(swapper, "_onText", "ON");
            Set(swapper, "_offText", "OFF");
            Fill(swapper);
        }
        return popup.gameObject;
    }

    private static GameObject Root(string name)
    {
        GameObject root = new GameObject(name);
        // Roots start inactive; APPageManager.Change, APPopupManager.Show and APPool.GetItem each
        // call SetActive(true) on the instance they make from it.
        root.SetActive(false);
        return root;
    }

    private static T Page<T>(string name) where T : APPageHandler
    {
        GameObject root = Root(name);
        ((RectTransform)root.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        return root.AddComponent<T>();
    }

    private static APPopupHandler Popup(string name, Type type)
    {
        // Popups fill their arrays with seven entries each, so ClearPopup, for example, gets seven
        // star objects.
        return Fill((APPopupHandler)Root(name).AddComponent(type), 7);
    }

    private static T Add<T>(Component parent, string name, Vector2? anchorMin = null, Vector2? anchorMax = null) where T : Component
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        // The cast expects the new GameObject's transform to be a RectTransform.
        RectTransform rt = (RectTransform)child.transform;
        // An anchor is changed only when given; otherwise the child keeps its default.
        rt.anchorMin = anchorMin ?? rt.anchorMin;
        rt.anchorMax = anchorMax ?? rt.anchorMax;
        // A component that is already there is returned instead of a second one, which is how
        // Add<RectTransform> returns the child's own transform.
        return child.GetComponent<T>() ?? child.AddComponent<T>();
    }

    private static FieldInfo Field(object target, string name)
    {
        // The search climbs base types until one declares the field; if none does, t becomes null
        // and the next GetField throws NullReferenceException.
        for (Type t = target.GetType(); ; t = t.BaseType)
            if (t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) is FieldInfo f)
                return f;
    }

    private static void Set(object target, string field, object value) { Field(target, field).SetValue(target, value); }

    private static T Get<T>(object target, string field) { return (T)Field(target, field).GetValue(target); }

    /// <summary>
    /// Gives each still-empty [SerializeField] reference a new child named after the field (arrays get
    /// count of them; GameObjects start inactive), and each sprite a placeholder; new components are filled too.
    /// </summary>
    public static T Fill<T>(T component, int count = 3) where T : Component
    {
        for (Type t = component.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
        {
            // DeclaredOnly reads each class's own fields at its own level of the chain, which is
            // how private fields of base classes are reached.
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                Type type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
                // A field is skipped unless it is marked [SerializeField], is still null, and
                // holds a UnityEngine.Object or an array of them.
                if (!f.IsDefined(typeof(SerializeField)) || f.GetValue(component) != null || !typeof(UnityEngine.Object).IsAssignableFrom(type))
                    continue;
                // An array field gets count new elements; a single field uses the one slot of a
                // one-element array.
                Array values = Array.CreateInstance(type, f.FieldType.IsArray ? count : 1);
                for (int i = 0; i < values.Length; i++)
                    values.SetValue(Make(component, f.Name, type), i);
                f.SetValue(component, f.FieldType.IsArray ? values : values.GetValue(0));
            }
        }
        return component;
    }

    private static UnityEngine.Object Make(Component parent, string name, Type type)
    {
        // Sprites are loaded rather than built, by the field name without its leading underscores,
        // so "_icon" loads "icon".
        if (type == typeof(Sprite))
            return Resources.Load<Sprite>(name.TrimStart('_'));
        // Each element of an array gets its own child, and all of them share the field's name.
        RectTransform child = Add<RectTransform>(parent, name);
        if (type == typeof(GameObject))
        {
            child.gameObject.SetActive(false);
            return child.gameObject;
        }
        // The child already has a RectTransform, so asking for one returns it instead of adding a
        // second.
        Component made = child.gameObject.GetComponent(type) ?? child.gameObject.AddComponent(type);
        // A MonoBehaviour made here is filled as well, with the default count of 3, so nested
        // references are built down the whole tree.
        return made is MonoBehaviour behaviour ? Fill(behaviour) : made;
    }
}
