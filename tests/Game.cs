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
        Prefs = prefs ?? NewPrefs();
        foreach (var name in OWN)
            context.LoadFromAssemblyName(new AssemblyName(name));
        host = Activator.CreateInstance(Type("Host"), Prefs);
        Set("UnityEngine.Random", "seed", 5);
        setup?.Invoke(this);
        Started = (string)host.GetType().GetMethod("Start").Invoke(host, null);
    }

    static string NewPrefs() => Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

    /// <summary>A returning player's prefs, logged off now, with the given values.</summary>
    public static string WritePrefs(params (string key, object value)[] values)
    {
        var now = DateTime.Now;
        var lines = new (string, object)[] { ("logoff_month", now.Month), ("logoff_day", now.Day), ("logoff_hour", now.Hour), ("logoff_minute", now.Minute) }
            .Concat(values).Select(v => v.Item1 + " " + (v.Item2 is int ? "int" : "float") + " " + Convert.ToString(v.Item2, System.Globalization.CultureInfo.InvariantCulture));
        string path = NewPrefs();
        File.WriteAllLines(path, lines);
        return path;
    }

    public string Run(params string[] commands) =>
        string.Concat(commands.Select(c => (string)host.GetType().GetMethod("Run").Invoke(host, new object[] { c })));

    Type Type(string name) => context.Assemblies.Select(a => a.GetType(name)).First(t => t != null);

    public dynamic Get(string type, string member)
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

    public dynamic Call(string type, string method, params object[] args) =>
        Type(type).GetMethods().First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(null, args);

    /// <summary>One of the scripts as State holds it, e.g. "spawner_script".</summary>
    public dynamic Script(string name) => Get("State", name);

    /// <summary>A field of any access, e.g. a private one.</summary>
    public static dynamic Field(object target, string name)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
            if (t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) is FieldInfo f)
                return f.GetValue(target);
        throw new MissingFieldException(name);
    }

    /// <summary>A Vector3 of the game's own engine.</summary>
    public object Vector(float x, float y, float z) => Activator.CreateInstance(Type("UnityEngine.Vector3"), x, y, z);

    public int Coins => Get("State", "player_coins");

    public string Log => string.Join("\n", (System.Collections.Generic.List<string>)Get("UnityEngine.Engine", "log"));

    /// <summary>A value from the prefs file as the game wrote it.</summary>
    public string Pref(string key) => File.ReadAllLines(Prefs).Select(l => l.Split(' ', 3)).FirstOrDefault(p => p[0] == key)?[2];
}
