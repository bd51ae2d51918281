// A test probe, loaded into the game's process with DOTNET_STARTUP_HOOKS beside the virtual pad: every 50 ms it reads the
// values named in PROBE_WATCH (paths such as "DorlaLin.SceneManager.GameManager.active_scene" or
// "DralaTra.MainGame.save_data.dungeon.gameState", separated by ';'; "pages[0]" takes an item of an array or list) and
// prints "probe: <path> = <value>" when one changes.
// An object's value is its type's name, with " loading" after it while its loadingFinished (a scene's) is false;
// an unresolved path is "-".
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

/// <summary>
/// The runtime calls the static Initialize of a type named StartupHook, outside any namespace,
/// before the game's Main starts; Initialize only starts a thread, so the game's start is not held
/// up.
/// </summary>
internal class StartupHook
{
    private const BindingFlags ANY = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

    public static void Initialize()
    {
        string watch = Environment.GetEnvironmentVariable("PROBE_WATCH");
        if (string.IsNullOrEmpty(watch))
            return;

        Thread thread = new Thread(() => serve(watch.Split(';')));
        // A background thread does not keep the process alive, so the game's exit ends the probe
        // too.
        thread.IsBackground = true;
        thread.Name = "Probe";
        thread.Start();
    }

    private static void serve(string[] paths)
    {
        Dictionary<string, string> last = new Dictionary<string, string>();
        while (true)
        {
            foreach (string path in paths)
            {
                string value = read(path);
                string before;
                // A path with no earlier value always prints once, so every watched path shows its
                // starting value.
                if (!last.TryGetValue(path, out before) || before != value)
                {
                    last[path] = value;
                    Console.WriteLine("probe: " + path + " = " + value);
                }
            }
            Thread.Sleep(50);
        }
    }

    private static string read(string path)
    {
        try
        {
            string[] parts = path.Split('.');
            // Tries the longest prefix that names a type first. For
            // "DralaTra.MainGame.save_data.dungeon.gameState" it tries
            // "DralaTra.MainGame.save_data.dungeon", then "DralaTra.MainGame.save_data", then
            // "DralaTra.MainGame", and reads save_data, dungeon and gameState from there.
            for (int i = parts.Length - 1; i > 0; i--)
            {
                Type type = findType(string.Join(".", parts, 0, i));
                if (type == null)
                    continue;

                object value = null;
                for (int j = i; j < parts.Length; j++)
                {
                    // The first member is read as a static member of the found type; each later
                    // one is looked up on the runtime type of the value before it, so members of
                    // derived types are found.
                    Type owner = j == i ? type : value.GetType();
                    string[] name = parts[j].TrimEnd(']').Split('[');
                    FieldInfo field = owner.GetField(name[0], ANY);
                    // A member that is neither a field nor a property leaves GetProperty null and
                    // throws. The catch below then gives "-" for the whole path without trying
                    // shorter prefixes.
                    value = field != null ? field.GetValue(value) : owner.GetProperty(name[0], ANY).GetValue(value);
                    if (name.Length > 1)
                        value = ((System.Collections.IList)value)[int.Parse(name[1])];
                }
                if (value == null)
                    return "null";
                if (value.GetType().IsPrimitive || value is Enum || value is string)
                    return value.ToString();
                PropertyInfo loaded = value.GetType().GetProperty("loadingFinished", ANY);
                return value.GetType().Name + (loaded != null && !(bool)loaded.GetValue(value) ? " loading" : "");
            }
        }
        catch (Exception)
        {
        }
        return "-";
    }

    private static Type findType(string name)
    {
        foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            // Assembly.GetType returns null rather than throwing for an unknown name; the first
            // loaded assembly that has the type wins.
            Type type = assembly.GetType(name);
            if (type != null)
                return type;
        }
        return null;
    }
}
