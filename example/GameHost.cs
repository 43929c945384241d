/*
 * Does the engine's part at run time: boots the built scene on the engine stand-in's loop and delivers typed commands
 * as the touch screen, the back key and the editor's inspector would. One command a line:
 *   tap <method> [<object>] [<args>]   press the button sending <method> (top popup, else current scene, else the named
 *                                      object); with args, call the method as the inspector does (tap LoadLevel conditions 3)
 *   swipe <x> <y> [up|right|down|left] drag board tile x,y 30 px that way (no direction: touch and release)
 *   rclick <x> <y>                     right-click board tile x,y (the editor erases it)
 *   key <KeyCode>                      press and release a key (Escape is the back key)
 *   answer <yes|no>                    press ok or cancel on the pending system alert
 *   set <object> <field> <value>       set a field as the inspector does
 *   open <scene|popup>                 change scene, show a popup or overlay (the editor scene, lock popups and overlay no game path opens)
 *   push <item> <amount>               deliver a push data message {title, desc, item, amount} as the push server would
 *   wait <seconds> | show | quit
 * An object is named as in the hierarchy; name#n picks the n-th active one of that name in screen order, top to bottom,
 * then left to right (DayItem#5 is day 5).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class GameHost
{
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>Errors, exceptions and failed asserts logged since the game was built.</summary>
    public static readonly List<string> Errors = new List<string>();

    static GameHost()
    {
        Application.logMessageReceived += (text, stack, type) => { if (type != LogType.Log && type != LogType.Warning) Errors.Add(text); };
    }

    /// <summary>Builds the scene and runs the boot: Director sends the game to MainScene.</summary>
    public static void Build()
    {
        GameBuilder.Build();
        Engine.Run(Scene.SceneChangeTime + 0.1f);
    }

    /// <summary>Runs one command line; returns what it printed (the game's log included).</summary>
    public static string Run(string line)
    {
        var a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0 || a[0].StartsWith("#")) return "";
        Console.WriteLine("> " + line.Trim());
        var output = new StringWriter();
        TextWriter stdout = Console.Out, stderr = Console.Error;
        Console.SetOut(new Tee(stdout, output));
        Console.SetError(new Tee(stderr, output));
        try { Execute(a); }
        catch (Exception e)
        {
            e = e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e;
            Console.WriteLine("error: " + e.Message);
            Errors.Add(e.ToString());
        }
        finally { Console.SetOut(stdout); Console.SetError(stderr); }
        return output.ToString();
    }

    static void Execute(string[] a)
    {
        switch (a[0])
        {
            case "tap": Tap(a[1], a.Length > 2 ? a[2] : null, a.Skip(3).ToArray()); Engine.Step(); break;
            case "swipe": Swipe(int.Parse(a[1]), int.Parse(a[2]), a.Length > 3 ? a[3] : null); break;
            case "rclick": Swipe(int.Parse(a[1]), int.Parse(a[2]), null, 1); break;
            case "key":
                var key = Enum.Parse<KeyCode>(a[1], true);
                Input.SetKey(key, true); Input.SetKey(key, false);
                Engine.Step(2);
                break;
            case "answer": PriveLio.Platform.AnswerAlert(a[1] == "yes"); Engine.Step(); break;
            case "set": Set(Find(a[1]), a[2], string.Join(" ", a.Skip(3))); Engine.Step(); break;
            case "open":
                var screen = GameBuilder.Screen(a[1]);
                if (screen == null) Console.WriteLine("open: no scene or popup " + a[1]);
                else if (screen.GetComponent(typeof(IUIOverlay)) != null) Scene.ShowOverlay(a[1]);
                else if (Scene.IsSceneRoot(screen))
                {
                    if (screen.GetComponent<EditSceneHandler>() != null) Directory.CreateDirectory("Assets/Data/text");   // the editor's level files
                    Scene.ChangeTo(a[1]);
                }
                else Scene.QueuePopup(a[1]);
                Engine.Step();
                break;
            case "push":
                Firebase.Messaging.FirebaseMessaging.Deliver(new Dictionary<string, string> {
                    { "title", "Gift" }, { "desc", a[2] + " " + a[1] }, { "item", a[1] }, { "amount", a[2] } });
                Engine.Step();
                break;
            case "wait": Engine.Run(float.Parse(a[1], CultureInfo.InvariantCulture)); break;
            case "show": Show(); break;
            case "quit": Engine.Quit(); break;
            default: Console.WriteLine("unknown command: " + a[0]); break;
        }
    }

    static void Tap(string method, string objectName, string[] args)
    {
        var target = objectName != null ? Find(objectName) : Scene.CurrentPopup() ?? Scene.CurrentScene();
        if (target == null) { Console.WriteLine("tap: no object " + objectName); return; }
        if (args.Length == 0)
        {
            var item = target.GetComponentsInChildren<tk2dUIItem>().FirstOrDefault(i => i.SendMessageOnClickMethodName == method);
            if (item != null)
            {
                if (item.GetComponent<Collider>() is Collider c && !c.enabled) Console.WriteLine("tap: " + item.name + " is disabled");
                else if (Curtained(item.transform)) Console.WriteLine("tap: " + item.name + " is behind a curtain");
                else item.SimulateClick();
                return;
            }
        }
        if (objectName != null)   // not a button: a call the editor's inspector makes
            foreach (var c in target.GetComponents<MonoBehaviour>())
            {
                var m = c.GetType().GetMethods(All).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
                if (m == null) continue;
                m.Invoke(c, m.GetParameters().Select((p, i) => Parse(args[i], p.ParameterType)).ToArray());
                return;
            }
        Console.WriteLine($"tap: no button or method {method} on {target.name}");
    }

    // A touch doesn't reach a screen whose curtain is up (a popup over it, a scene change, a lock).
    static bool Curtained(Transform t)
    {
        for (; t != null; t = t.parent)
            if (t.GetComponent(typeof(IHandlerBase)) != null && t.Find("curtain") is Transform c) return c.gameObject.activeSelf;
        return false;
    }

    // Press on the tile's screen position, drag 30 px over two frames, release: InputController and the raycast do the rest.
    static void Swipe(int x, int y, string direction, int button = 0)
    {
        var scene = Scene.CurrentScene();
        var board = scene.GetComponentInChildren<Board>();
        var tile = board?.tiles == null ? null : board[x, y];
        if (tile == null) { Console.WriteLine($"swipe: no board tile {x},{y}"); return; }
        var cam = scene.GetComponentInChildren<InputController>().CurrCamera;
        var p = cam.WorldToScreenPoint(tile.transform.position);
        p.z = 0;
        var d = 30 * (direction == "up" ? Vector3.up : direction == "down" ? Vector3.down : direction == "left" ? Vector3.left
            : direction == "right" ? Vector3.right : Vector3.zero);
        Input.SetMouse(p, true, button); Engine.Step();
        Input.SetMouse(p + d * 0.5f, true, button); Engine.Step();
        Input.SetMouse(p + d, true, button); Engine.Step();
        Input.SetMouse(p + d, false, button); Engine.Step();
    }

    static void Set(GameObject go, string field, string value)
    {
        if (go == null) { Console.WriteLine("set: no such object"); return; }
        foreach (var c in go.GetComponents<MonoBehaviour>())
        {
            var f = c.GetType().GetField(field, All);
            if (f != null) { f.SetValue(c, Parse(value, f.FieldType)); return; }
        }
        Console.WriteLine($"set: no field {field} on {go.name}");
    }

    static object Parse(string s, Type t)
        => t == typeof(string) ? s : t.IsEnum ? Enum.Parse(t, s, true) : Convert.ChangeType(s, t, CultureInfo.InvariantCulture);

    /// <summary>An active object by name (a pooled copy's "(Clone)" may be left out; name#n: the n-th on screen), looked up in the top popup, the current scene, then everywhere.</summary>
    public static GameObject Find(string spec)
    {
        var parts = spec.Split('#');
        int n = parts.Length > 1 ? int.Parse(parts[1]) : 1;
        var scopes = new[] { Scene.CurrentPopup(), Scene.CurrentScene() }.Where(s => s != null)
            .Select(s => s.GetComponentsInChildren<Transform>()).Append(UnityEngine.Object.FindObjectsOfType<Transform>());
        foreach (var scope in scopes)
        {
            var hits = OnScreen(scope.Where(t => t.name == parts[0] || t.name == parts[0] + "(Clone)"), t => t).ToList();
            if (hits.Count >= n) return hits[n - 1].gameObject;
        }
        return null;
    }

    // The renderer's stand-in: the current scene and popup with their visible texts and sprites, and the board.
    static void Show()
    {
        GameObject scene = Scene.CurrentScene(), popup = Scene.CurrentPopup();
        Console.WriteLine("scene " + (scene != null ? scene.name : "-") + (popup != null ? "  popup " + popup.name : ""));
        if (scene == null) return;
        Describe(scene);
        var board = scene.GetComponentInChildren<Board>();
        if (board != null && board.tiles != null)
            for (int y = 0; y < CommonData.Y; y++)
                Console.WriteLine("  |" + string.Concat(Enumerable.Range(0, CommonData.X).Select(x => Cell(board[x, y]))) + "|");
        if (popup != null) Describe(popup);
    }

    // One line per top-level object (or pooled item, these in screen order): its visible texts "..." and sprites [name].
    static void Describe(GameObject screen)
    {
        Console.WriteLine("[" + screen.name + "]");
        var groups = new List<(Transform key, List<(Transform t, string token)> items)>();
        foreach (var t in screen.GetComponentsInChildren<Transform>())
        {
            string token = t == screen.transform ? null : Token(t);
            if (token == null || t.GetComponentInParent<Board>() != null) continue;
            var key = t;
            while (key.parent != screen.transform && key.GetComponent<BMRecycler>() == null) key = key.parent;
            var g = groups.FirstOrDefault(x => x.key == key);
            if (g.key == null) groups.Add(g = (key, new List<(Transform, string)>()));
            g.items.Add((t, token));
        }
        var pooled = Enumerable.Range(0, groups.Count).Where(i => groups[i].key.GetComponent<BMRecycler>() != null).ToList();
        var sorted = OnScreen(pooled.Select(i => groups[i]), g => g.key).ToList();
        for (int i = 0; i < pooled.Count; i++) groups[pooled[i]] = sorted[i];
        foreach (var (key, items) in groups)
            Console.WriteLine("  " + (items.Count == 1 && items[0].t == key ? items[0].token : key.name.Replace("(Clone)", "") + ": " + string.Join(" ", items.Select(i => i.token))));
        var buttons = screen.GetComponentsInChildren<tk2dUIItem>().Where(i => i.sendMessageTarget == screen)
            .Select(i => i.SendMessageOnClickMethodName + (i.transform.parent == screen.transform ? "" : " " + i.transform.parent.name));
        Console.WriteLine("  buttons: " + string.Join(", ", buttons));
    }

    // Screen order: top to bottom, then left to right.
    static IEnumerable<T> OnScreen<T>(IEnumerable<T> items, Func<T, Transform> transform)
        => items.OrderByDescending(i => transform(i).position.y).ThenBy(i => transform(i).position.x);

    static string Token(Transform t)
    {
        var text = t.GetComponent<tk2dTextMesh>();
        if (text != null && text.text != "" && text.color.a > 0) return t.name + " \"" + text.text.Replace("\n", "\\n") + "\"";
        var sprite = t.GetComponent<tk2dBaseSprite>();
        if (sprite != null && sprite.color.a > 0) return t.name + (string.IsNullOrEmpty(sprite.spriteName) ? "" : "[" + sprite.spriteName + "]");
        return null;
    }

    static string Cell(BoardTile t)
        => t == null ? "  " : (t.color == BLOCKCOLOR.NONE ? "." : t.color.ToString().Substring(0, 1)) + (t.isIvy ? "#" : t.isIce ? "*" : " ");

    class Tee : TextWriter
    {
        readonly TextWriter a, b;
        public Tee(TextWriter a, TextWriter b) { this.a = a; this.b = b; }
        public override Encoding Encoding => a.Encoding;
        public override void Write(char c) { a.Write(c); b.Write(c); }
        public override void Write(string s) { a.Write(s); b.Write(s); }
        public override void WriteLine(string s) { a.WriteLine(s); b.WriteLine(s); }
        public override void Flush() { a.Flush(); b.Flush(); }
    }
}
