// Starts the game as a new install would, through the host, and types commands into it.
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    /// <summary>A new start of the program: new statics, the Menu scene; the saved prefs are kept or cleared.</summary>
    public static void Launch(bool keepPrefs = false)
    {
        Engine.Reset();
        if (!keepPrefs)
        {
            PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "subway-tests", "prefs.json");
            PlayerPrefs.DeleteAll();
        }
        typeof(StaticData).TypeInitializer.Invoke(null, null);
        typeof(MenuController).TypeInitializer.Invoke(null, null);
        Host.Start();
    }

    public static string Do(params string[] commands)
    {
        return string.Concat(commands.Select(Host.Execute));
    }

    public static T Get<T>(string path) where T : Component
    {
        return Engine.Find(path).GetComponent<T>();
    }

    public static string Text(string path) { return Get<UnityEngine.UI.Text>(path).text; }
    public static bool Active(string path) { return Engine.Find(path).activeInHierarchy; }
}
