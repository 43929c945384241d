/*
 * Does the Unity editor's part: builds in code what the game's scene file and prefabs held (they are gone).
 * Each screen is a child of the "GameScene", "PopupWnd" or "UIOverlay" root, named as the code calls it, with its
 * handler, a "cam" (Camera + tk2dCamera) and a "curtain" (BoxCollider). Serialized fields get blank placeholders
 * (a child named after the field holding a component of the field's type, under the group its handler shows and hides
 * it with); buttons are tk2dUIItems that send the handler's OnClick* method by name. No art: sprites and texts are
 * blank until the code sets them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class GameBuilder
{
    static readonly Type[] SceneTypes = { typeof(MainSceneHandler), typeof(PackageSceneHandler), typeof(LevelSceneHandler),
        typeof(PlaySceneHandler), typeof(DailySceneHandler), typeof(EditSceneHandler) };
    static readonly Type[] PopupTypes = { typeof(AchievementPopupHandler), typeof(DailyClearPopupHandler), typeof(DailyLockPopupHandler),
        typeof(DailyRewardPopupHandler), typeof(EXITPopupHandler), typeof(FailPopupHandler), typeof(LevelClearPopupHandler),
        typeof(ModeLockPopupHandler), typeof(OptionPopupHandler), typeof(PackageClearPopupHandler), typeof(PackageLockPopupHandler),
        typeof(PausePopupHandler), typeof(RewardPopupHandler), typeof(StorePopupHandler), typeof(TutorialIcePopupHandler),
        typeof(TutorialLockPopupHandler) };
    static readonly Type[] OverlayTypes = { typeof(SettingOverlayHandler) };

    // The scene's top-level objects, in the order they wake (the UI manager before Director, which hooks the back key on it).
    static readonly Type[] RootTypes = { typeof(tk2dUIManager), typeof(Director), typeof(Common), typeof(AdManager), typeof(DWATTHelper),
        typeof(GUISceneFader), typeof(QuestBannerHandler), typeof(AppsFlyerTrackerCallbacks) };

    // Coin packs of the store popup, one StoreItem each (their ids were inspector values; UncleBill's catalogue).
    static readonly string[] StoreIds = { "gamecoin_300", "gamecoin_1000", "gamecoin_3000", "gamecoin_7000" };

    // Designer values: array lengths as the code indexes them, toggles and arrows wired to their handler method, the groups a handler
    // shows and hides with the fields placed in them, abstract field types' stand-ins, the design resolution.
    static readonly Dictionary<string, int> ArrayLengths = new Dictionary<string, int> {
        { "stars", 3 }, { "items", CommonData.DAILY_COUNT }, { "storeItems", StoreIds.Length },
        { "materials", Enum.GetValues(typeof(BLOCKCOLOR)).Cast<int>().Max() + 1 } };
    static readonly Dictionary<string, string> Toggles = new Dictionary<string, string> {
        { "bgmButton", "OnClickSettingBGM" }, { "sfxButton", "OnClickSettingSfx" }, { "notiButton", "OnClickSettingNoti" },
        { "rightBtn", "OnClickRight" }, { "leftBtn", "OnClickLeft" } };
    static readonly Dictionary<string, string[]> Groups = new Dictionary<string, string[]> {
        { "opened", new[] { "openSprite", "episodeNameOpen", "earn", "total", "openLevelText" } }, { "locked", new[] { "episodeNameClose", "need" } },
        { "closed", new[] { "closeLevelText" } }, { "txt_reward", new[] { "txt_coin", "fromCoin" } }, { "coinbar", new[] { "totalCoin", "toCoin" } },
        { "coinbar_store", new[] { "coincount_store" } }, { "coinbar_level", new[] { "coincount_level" } }, { "adBar", new[] { "rewardText" } },
        { "off", new[] { "rewardText" } } };
    static readonly Dictionary<Type, Type> Concrete = new Dictionary<Type, Type> {
        { typeof(tk2dBaseSprite), typeof(tk2dSprite) }, { typeof(Renderer), typeof(MeshRenderer) }, { typeof(Collider), typeof(BoxCollider) } };
    const int NativeWidth = 640, NativeHeight = 1136, PixelsPerMeter = 64;

    // Per-component inspector values the code relies on.
    static readonly Dictionary<Type, Action<Component>> Designer = new Dictionary<Type, Action<Component>> {
        { typeof(BoardTile), c => Box(c.gameObject, new Vector3(CommonData.BLOCKBOUNDX, CommonData.BLOCKBOUNDY, 1)) },
        { typeof(DayItem), c => Box(c.gameObject, new Vector3(1.2f, 0.8f, 1)) },
        { typeof(BlockEffector), c => { ((BlockEffector)c).breakParticle.gameObject.AddComponent<MeshRenderer>(); } },
        { typeof(PuzzleCtrl), c => { var p = (PuzzleCtrl)c; Away(p.curtain); Away(p.curtain2); Add(c.gameObject, typeof(InputController)); } },
        { typeof(EditCtrl), c => Add(c.gameObject, typeof(InputController)) },
        { typeof(EditSceneHandler), c => {   // the palette tile and the one the board paints with are one object
            var e = (EditSceneHandler)c; UnityEngine.Object.DestroyImmediate(e.editCtrl.currentBlock.gameObject); e.editCtrl.currentBlock = e.currentBlock; } },
        { typeof(OptionPopupHandler), c => Button(((OptionPopupHandler)c).btn_GDPR, c.gameObject, "OnClickGDPR") },
        { typeof(StorePopupHandler), c => {
            var items = ((StorePopupHandler)c).storeItems;
            for (int i = 0; i < items.Length; i++) { items[i].iap = StoreIds[i]; Button(Child(items[i].transform, "btn"), c.gameObject, "OnClickCoin"); } } },
    };

    /// <summary>Builds the scene and registers the prefabs; Director wakes here and starts on the next frame.</summary>
    public static void Build()
    {
        var roots = RootTypes.Select(t => { var go = Inactive(t.Name, null); Add(go, t); return go; }).ToList();
        roots.Add(Screens("GameScene", SceneTypes, 0));
        roots.Add(Screens("PopupWnd", PopupTypes, 1));
        roots.Add(Screens("UIOverlay", OverlayTypes, 2));

        var prefabs = Inactive("Prefabs", null).transform;   // never active: prefabs don't wake
        var keys = new Dictionary<string, Type> { { "boardTile", typeof(BoardTile) }, { "BlockEffector", typeof(BlockEffector) },
            { "coin", typeof(CoinEffector) }, { "level", typeof(LevelHandler) }, { "package", typeof(PackageHandler) }, { "DayItem", typeof(DayItem) },
            { "QuestItem", typeof(QuestItem) }, { "QuestBanner", typeof(QuestBanner) } };
        foreach (var c in CommonData.CONSTELLATION) keys[c] = typeof(StarEffector);
        foreach (var k in keys)
        {
            var go = Child(prefabs, k.Key);
            Buttons(Add(go, k.Value), true);
            BMPool.Register(k.Key, go);
        }
        foreach (var r in roots) r.SetActive(true);
    }

    /// <summary>The scene, popup or overlay object of that name (active or not).</summary>
    public static GameObject Screen(string name)
        => new[] { "GameScene", "PopupWnd", "UIOverlay" }.Select(r => GameObject.Find(r)?.transform.Find(name)).FirstOrDefault(t => t != null)?.gameObject;

    // A root holding one screen per handler type; screens sit apart in world space so each camera sees only its own.
    static GameObject Screens(string rootName, Type[] types, int row)
    {
        var root = Inactive(rootName, null);
        for (int i = 0; i < types.Length; i++)
        {
            var screen = Child(root.transform, types[i].Name.Replace("Handler", ""));
            screen.transform.localPosition = new Vector3(i * 100, row * 100, 0);
            var cam = Child(screen.transform, "cam");
            cam.transform.localPosition = new Vector3(0, 0, -100);
            var tk = cam.AddComponent<tk2dCamera>();
            tk.nativeResolutionWidth = NativeWidth; tk.nativeResolutionHeight = NativeHeight;
            tk.CameraSettings.orthographicPixelsPerMeter = PixelsPerMeter;
            var camera = cam.AddComponent<Camera>();
            camera.orthographicSize = tk.ScreenExtents.height / 2; camera.nearClipPlane = 0; camera.farClipPlane = 200;
            camera.depth = row == 2 ? 1 : 0;
            var curtain = Child(screen.transform, "curtain");
            curtain.transform.localPosition = new Vector3(0, 0, -60);   // in front of everything the screen's camera can hit
            curtain.AddComponent<BoxCollider>();
            Buttons(Add(screen, types[i]), false);
            screen.SetActive(false);   // saved inactive; Scene shows them
        }
        return root;
    }

    // Adds a component; the game's own scripts get their serialized fields filled as the scene file would.
    static Component Add(GameObject go, Type type)
    {
        var c = go.AddComponent(type);
        if (type.Assembly == typeof(Director).Assembly) Fill(c);
        return c;
    }

    static void Fill(Component c)
    {
        for (var t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
                var ft = f.FieldType;
                if (ft.IsArray && ft.GetArrayRank() == 1 && IsObject(ft.GetElementType()) && ((Array)f.GetValue(c) ?? Array.Empty<object>()).Length == 0)
                {
                    var a = Array.CreateInstance(ft.GetElementType(), ArrayLengths.TryGetValue(f.Name, out var n) ? n : 0);
                    for (int i = 0; i < a.Length; i++) a.SetValue(Placeholder(c.transform, f.Name + i, ft.GetElementType()), i);
                    f.SetValue(c, a);
                }
                else if (IsObject(ft) && f.GetValue(c) as UnityEngine.Object == null)
                {
                    var group = Groups.FirstOrDefault(g => g.Value.Contains(f.Name)
                        && t.GetField(g.Key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null).Key;
                    var v = Placeholder(group == null ? c.transform : c.transform.Find(group) ?? Child(c.transform, group).transform, f.Name, ft);
                    f.SetValue(c, v);
                    if (Toggles.TryGetValue(f.Name, out var method) && c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public) != null)
                        Button(v as GameObject ?? ((Component)v).gameObject, c.gameObject, method);
                }
            }
        if (Designer.TryGetValue(c.GetType(), out var d)) d(c);
    }

    static bool IsObject(Type t) => typeof(UnityEngine.Object).IsAssignableFrom(t);

    // The object a field points at: the screen's camera for a Camera, an existing child of that name, or a new blank one.
    static UnityEngine.Object Placeholder(Transform parent, string name, Type type)
    {
        if (type == typeof(Camera))
            for (var p = parent; p != null; p = p.parent)
                if (p.Find("cam")?.GetComponent<Camera>() is Camera cam) return cam;
        if (type == typeof(Material)) return new Material(Shader.Find("Sprites/Default"));
        if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject)) return null;
        var go = parent.Find(name)?.gameObject ?? Child(parent, name);
        if (type == typeof(GameObject)) return go;
        type = Concrete.TryGetValue(type, out var k) ? k : type;
        return go.GetComponent(type) ?? Add(go, type);
    }

    // A tk2dUIItem for each parameterless OnClick* method not wired yet: on the item itself (pooled items) or a child.
    static void Buttons(Component handler, bool onSelf)
    {
        var wired = handler.GetComponentsInChildren<tk2dUIItem>(true).Select(i => i.SendMessageOnClickMethodName).ToList();
        foreach (var m in handler.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            if (m.Name.StartsWith("OnClick") && m.GetParameters().Length == 0 && !wired.Contains(m.Name))
                Button(onSelf ? handler.gameObject : Child(handler.transform, m.Name), handler.gameObject, m.Name);
    }

    static void Button(GameObject go, GameObject target, string method)
    {
        var item = go.AddComponent<tk2dUIItem>();
        item.sendMessageTarget = target;
        item.SendMessageOnClickMethodName = method;
    }

    static void Box(GameObject go, Vector3 size) => go.AddComponent<BoxCollider>().size = size;

    // The play board's curtains guard the top bar, not the tiles.
    static void Away(Collider c) => c.transform.localPosition = new Vector3(0, 8, -50);

    static GameObject Inactive(string name, Transform parent)
    {
        var go = Child(parent, name);
        go.SetActive(false);
        return go;
    }

    static GameObject Child(Transform parent, string name)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }
}
