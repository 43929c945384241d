using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the program: the example's GameHost builds the scene and boots the game in a load context of its
/// own, so every run starts with the statics of a fresh process. Runs that share a save file share progress.
/// </summary>
public sealed class Game
{
    static readonly string Dir = AppContext.BaseDirectory;
    readonly Context context = new Context();
    readonly Type host;
    public readonly string Save;

    public Game(string save = null)
    {
        Save = save ?? Path.Combine(Path.GetTempPath(), "privelio-tests", Guid.NewGuid() + ".json");
        Console.SetOut(TextWriter.Null);
        host = context.LoadFromAssemblyPath(Path.Combine(Dir, "Example.dll")).GetType("GameHost");
        Type("UnityEngine.PlayerPrefs").GetProperty("FilePath").SetValue(null, Save);
        host.GetMethod("Build").Invoke(null, null);
    }

    /// <summary>Runs typed commands as the start program reads them; returns what they printed.</summary>
    public string Do(params string[] lines)
        => string.Concat(lines.Select(l => (string)host.GetMethod("Run").Invoke(null, new object[] { l })));

    /// <summary>The same save, started again as a new run.</summary>
    public Game Restart()
    {
        Do("quit");
        return new Game(Save);
    }

    public Type Type(string name)
        => new[] { "Example", "PriveLio", "Stubs" }.Select(a => context.LoadFromAssemblyName(new AssemblyName(a)).GetType(name)).First(t => t != null);

    public dynamic Get(string type, string member)
    {
        var t = Type(type);
        const BindingFlags s = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        return (object)t.GetProperty(member, s)?.GetValue(null) ?? t.GetField(member, s)?.GetValue(null);
    }

    public dynamic Call(string type, string method, params object[] args)
        => Type(type).GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
            .First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(null, args);

    public dynamic Root => Get("Data.Root", "Data");
    public int Coins => Call("PriveLio.Wallet", "GetItemCount", "gamecoin");
    public string Scene => (string)Call("Scene", "CurrentScene")?.name;
    public string Popup => (string)Call("Scene", "CurrentPopup")?.name;
    public System.Collections.Generic.List<string> Errors => Get("GameHost", "Errors");

    sealed class Context : AssemblyLoadContext
    {
        protected override Assembly Load(AssemblyName name)
        {
            var path = Path.Combine(Dir, name.Name + ".dll");
            return File.Exists(path) && !name.Name.StartsWith("xunit") && !name.Name.StartsWith("Microsoft.") ? LoadFromAssemblyPath(path) : null;
        }
    }
}
