// Stand-in for the Unity engine: PlayerPrefs, Application, SystemInfo, Resources, TextAsset,
// JsonUtility and WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Kept in a file under Application.persistentDataPath, written on every change, so that they
    /// last from one start to the next.
    /// </summary>
    public static class PlayerPrefs
    {
        static string FilePath()
        {
            return Path.Combine(Application.persistentDataPath, "playerprefs.json");
        }

        static Dictionary<string, string> Read()
        {
            return File.Exists(FilePath())
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath()))
                : new Dictionary<string, string>();
        }

        static void Write(string key, string value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value;
            File.WriteAllText(FilePath(), JsonSerializer.Serialize(prefs));
        }

        public static string GetString(string key)
        {
            return Read().TryGetValue(key, out string value) ? value : "";
        }

        public static void SetString(string key, string value)
        {
            Write(key, value);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return Read().TryGetValue(key, out string value) ? float.Parse(value, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Write(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        }

        public static void Save()
        {
            // Every change is already written.
        }
    }

    public static class Application
    {
        /// <summary>
        /// The setting PERSISTENT_DATA_PATH, or a folder under the user's home.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".climbing-wall");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get { return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant(); }
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }

        public TextAsset(string text)
        {
            this.text = text;
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Reads Assets/Resources/NAME.txt from the working folder, as in a Unity project.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine("Assets", "Resources", path + ".txt");
            if (!File.Exists(file))
            {
                return null;
            }
            return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } as T;
        }
    }

    /// <summary>
    /// Reads and writes public fields.
    /// </summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }
    }

    /// <summary>
    /// An HTTP GET, finished when the constructor returns; the text is the body, "" on failure.
    /// </summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(5) };

        public string text { get; }

        public WWW(string url)
        {
            try
            {
                text = client.GetStringAsync(url).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
                text = "";
            }
        }
    }
}
