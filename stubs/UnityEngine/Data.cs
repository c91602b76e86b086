// Stand-in for the data services of the Unity engine (UnityEngine): PlayerPrefs kept in a file,
// Resources read from a folder beside the program or registered by the host, and JsonUtility
// handing on to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Saved keys, kept in the JSON file that the environment variable PLAYERPREFS_FILE names, else
    /// in playerprefs.json in the working folder; every change is written at once.
    /// </summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static Store store;

        public static string path => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.json";

        static Store Loaded => store ??= File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) : new Store();

        public static int GetInt(string key, int defaultValue = 0) => Loaded.ints.TryGetValue(key, out int value) ? value : defaultValue;

        public static string GetString(string key, string defaultValue = "") => Loaded.strings.TryGetValue(key, out string value) ? value : defaultValue;

        public static void SetInt(string key, int value)
        {
            Loaded.ints[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            Loaded.strings[key] = value;
            Save();
        }

        public static void Save() => File.WriteAllText(path, JsonConvert.SerializeObject(Loaded, Formatting.Indented));

        /// <summary>Drops what is held in memory, so the next read comes from the file, as after a restart.</summary>
        internal static void Forget() => store = null;
    }

    public class TextAsset : Object
    {
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
        public byte[] bytes { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>Prefabs the host registered under their resource paths.</summary>
        internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();

        public static string folder => System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Registers a prefab under a path, as the editor puts an asset into a Resources folder.</summary>
        public static void Register(string path, Object asset) => prefabs[path] = asset;

        public static T Load<T>(string path) where T : Object => Load(path) as T;

        /// <summary>A registered prefab, else Resources/&lt;path&gt;.&lt;any extension&gt; as a TextAsset, else null.</summary>
        public static Object Load(string path)
        {
            if (path == null)
                return null;
            if (prefabs.TryGetValue(path, out Object asset))
                return asset;
            string directory = System.IO.Path.GetDirectoryName(System.IO.Path.Combine(folder, path));
            string file = Directory.Exists(directory)
                ? Directory.GetFiles(directory, System.IO.Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault()
                : null;
            return file == null ? null : new TextAsset { name = System.IO.Path.GetFileName(path), bytes = File.ReadAllBytes(file) };
        }

        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public static class JsonUtility
    {
        /// <summary>Public fields through Newtonsoft.Json; as Unity's serialiser, no serialisable class or list is left null.</summary>
        public static T FromJson<T>(string json)
        {
            var settings = new JsonSerializerSettings { MissingMemberHandling = MissingMemberHandling.Ignore };
            T result = JsonConvert.DeserializeObject<T>(json, settings);
            FillNulls(result, 0);
            return result;
        }

        static void FillNulls(object target, int depth)
        {
            if (target == null || depth > 10)
                return;
            if (target is IList list)
            {
                foreach (object item in list)
                    FillNulls(item, depth + 1);
                return;
            }
            Serialization.FillDefaults(target, 0);
            foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (!f.FieldType.IsValueType && f.FieldType != typeof(string) && !typeof(Object).IsAssignableFrom(f.FieldType))
                    FillNulls(f.GetValue(target), depth + 1);
        }
    }
}
