// Runs the host in a load context of its own, so that each game starts with the scripts' and the
// stand-ins' static state new, as a new run of the app does. Several games may share a prefs file.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

sealed class Game
{
    static readonly string[] OWN = { "example", "Assembly-CSharp", "UnityEngine", "UnityScript", "Plugins" };
    readonly Context context = new Context();
    readonly object host;
    public readonly string Prefs;
    public readonly string Started;

    class Context : AssemblyLoadContext
    {
        protected override Assembly Load(AssemblyName name) =>
            OWN.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
    }

    /// <summary>Starts a game on the prefs file (a new one by default), after the setup call.</summary>
    public Game(string prefs = null, Action<Game> setup = null)
    {
        Prefs = prefs ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
        foreach (var name in OWN)
            context.LoadFromAssemblyName(new AssemblyName(name));
        var hostType = Type("Host");
        Set("UnityEngine.Random", "seed", 5);
        setup?.Invoke(this);
        host = Activator.CreateInstance(hostType, Prefs);
        Started = (string)hostType.GetMethod("Start").Invoke(host, null);
    }

    public string Run(params string[] commands) =>
        string.Concat(commands.Select(c => (string)host.GetType().GetMethod("Run").Invoke(host, new object[] { c })));

    Type Type(string name) => context.Assemblies.Select(a => a.GetType(name)).First(t => t != null);

    public object Get(string type, string member)
    {
        var t = Type(type);
        return t.GetField(member)?.GetValue(null) ?? t.GetProperty(member)?.GetValue(null);
    }

    public void Set(string type, string member, object value)
    {
        var t = Type(type);
        if (t.GetField(member) is FieldInfo field)
            field.SetValue(null, value);
        else
            t.GetProperty(member).SetValue(null, value);
    }

    public int Coins => (int)Get("State", "player_coins");

    /// <summary>A value from the prefs file as the game wrote it.</summary>
    public string Pref(string key) => File.ReadAllLines(Prefs).Select(l => l.Split(' ', 3)).FirstOrDefault(p => p[0] == key)?[2];
}
