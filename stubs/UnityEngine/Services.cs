// Stand-in for the Unity engine's services: time, input, log, application, screen, PlayerPrefs, audio, assets and JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Fixed at one thirtieth of a second here; Unity reports the measured length of the last
        /// frame.
        /// </summary>
        public static float deltaTime { get { return 1f / 30f; } }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static bool GetKeyUp(KeyCode key) { return Engine.IsKeyUp(key); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class Application
    {
        public static string persistentDataPath { get { return Path.Combine(AppContext.BaseDirectory, "persistent"); } }
        /// <summary>
        /// Only logs the URL here, where Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
        /// <summary>
        /// Only sets Engine.HasQuit here; Unity closes the player.
        /// </summary>
        public static void Quit() { Engine.HasQuit = true; }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 720 by 1280 here; Unity reports the real screen or window size.
        /// </summary>
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }

    /// <summary>Kept in memory; Save writes them to a file under persistentDataPath, read back on the next start.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _data;
        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        private static Dictionary<string, object> Data
        {
            get
            {
                if (_data == null)
                    _data = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();
                return _data;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { return Data.TryGetValue(key, out object v) ? Convert.ToInt32(v) : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Data.TryGetValue(key, out object v) ? Convert.ToSingle(v) : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Data.TryGetValue(key, out object v) ? (string)v : defaultValue; }
        public static void SetInt(string key, int value) { Data[key] = value; }
        public static void SetFloat(string key, float value) { Data[key] = value; }
        public static void SetString(string key, string value) { Data[key] = value; }
        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        public static void DeleteAll() { Data.Clear(); }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data));
        }
    }

    public sealed class AudioClip : Object { }

    /// <summary>No device: a source only keeps what it plays.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip shot) { }
    }

    public sealed class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>A blank placeholder (missing art) carrying its name; 100 by 100 unless made with Create.</summary>
    public sealed class Sprite : Object
    {
        public Rect rect { get; private set; } = new Rect(0f, 0f, 100f, 100f);

        public static Sprite Create(string name, Rect rect) { return new Sprite { name = name, rect = rect }; }
    }

    /// <summary>
    /// Text assets are Resources/NAME.json beside the program; sprites and clips are blank placeholders;
    /// a prefab is a builder that the start registers under its name, and Instantiate runs that builder.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        private static readonly Dictionary<(Type, string), Object> assets = new Dictionary<(Type, string), Object>();

        public static void RegisterPrefab(string name, Func<GameObject> builder) { prefabs[name] = builder; }

        public static T Load<T>(string name) where T : Object
        {
            if (typeof(T) == typeof(GameObject))
                return prefabs.TryGetValue(name, out Func<GameObject> builder) ? (T)(Object)new GameObject(name, builder) : null;
            if (typeof(T) == typeof(TextAsset))
            {
                string path = Path.Combine(AppContext.BaseDirectory, "Resources", name + ".json");
                return File.Exists(path) ? (T)(Object)new TextAsset { name = name, text = File.ReadAllText(path) } : null;
            }
            // Any other type gets a blank asset made and cached per name, so a name with no asset
            // behind it still gives an object here; Unity returns null when nothing is found.
            if (!assets.TryGetValue((typeof(T), name), out Object asset))
            {
                asset = (Object)Activator.CreateInstance(typeof(T), true);
                asset.name = name;
                assets[(typeof(T), name)] = asset;
            }
            return (T)asset;
        }
    }

    /// <summary>Fills public and [SerializeField] fields through Newtonsoft.Json; a string in a Sprite field names its placeholder.</summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            Converters = { new SpriteConverter() },
        };

        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, settings); }

        private sealed class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return objectType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }

        private sealed class SpriteConverter : JsonConverter<Sprite>
        {
            public override Sprite ReadJson(JsonReader reader, Type objectType, Sprite existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                return reader.Value is string name ? Resources.Load<Sprite>(name) : null;
            }

            public override void WriteJson(JsonWriter writer, Sprite value, JsonSerializer serializer) { writer.WriteValue(value?.name); }
        }
    }
}
