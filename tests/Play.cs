using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// A scene as the example builds it, run on typed commands in a working folder of its own with a
/// copy of the route files and fresh player prefs.
/// </summary>
public class Play
{
    public Host host;
    public string dir;

    public Play(string scene, string dreamloUrl = "http://127.0.0.1:1/lb/")
    {
        string repo = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(repo, "Assets", "Resources")))
        {
            repo = Path.GetDirectoryName(repo);
        }
        dir = Path.Combine(Path.GetTempPath(), "climb-" + Guid.NewGuid());
        Directory.CreateDirectory(Path.Combine(dir, "Assets", "Resources"));
        foreach (string file in Directory.GetFiles(Path.Combine(repo, "Assets", "Resources")))
        {
            File.Copy(file, Path.Combine(dir, "Assets", "Resources", Path.GetFileName(file)));
        }
        Directory.SetCurrentDirectory(dir);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(dir, "prefs"));
        Environment.SetEnvironmentVariable("DREAMLO_URL", dreamloUrl);
        host = new Host(scene);
    }

    /// <summary>
    /// Carries out the commands, one a line, and gives back what they print.
    /// </summary>
    public string Do(string commands)
    {
        return string.Concat(commands.Split('\n').Select(host.Command));
    }

    public static T Get<T>(string name)
    {
        return Host.Find(name).GetComponent<T>();
    }

    public static Vector3 At(string name)
    {
        return Host.Find(name).transform.position;
    }
}
