// Stand-in for the Unity engine: PlayerPrefs, Resources, scenes, assets, audio, OnGUI and WWW.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string Path
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
                return string.IsNullOrEmpty(p) ? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "football-quiz", "playerprefs.json") : p;
            }
        }
        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(Path))
                        foreach (var p in JsonDocument.Parse(File.ReadAllText(Path)).RootElement.EnumerateObject())
                            values[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? (object)p.Value.GetInt32() : p.Value.GetString();
                }
                return values;
            }
        }
        static void Set(string key, object value)
        {
            Values[key] = value;
            var dir = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(Path));
            Directory.CreateDirectory(dir);
            // Rewrites the whole JSON file on every SetInt or SetString, whereas Unity keeps
            // changes in memory until PlayerPrefs.Save or a normal quit.
            File.WriteAllText(Path, JsonSerializer.Serialize(values));
        }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
    }

    public class Font : Object
    {
        public Font(string name) { this.name = name; }
    }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// Ignores the rect and the pivot, which Unity's Sprite.Create uses to cut the sprite out
        /// of the texture and place it.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, name = texture.name }; }
        /// <summary>A blank placeholder picture with that name.</summary>
        internal static Sprite Placeholder(string name) { return new Sprite { name = name, texture = new Texture2D(1, 1) }; }
    }

    public static class Resources
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static Object Load(string path, Type type)
        {
            var file = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (type == typeof(TextAsset))
                return File.Exists(file + ".txt") ? new TextAsset { name = System.IO.Path.GetFileName(path), bytes = File.ReadAllBytes(file + ".txt") } : null;
            // Any type other than TextAsset or a ScriptableObject gives null, unlike Unity, which
            // also loads textures, audio, prefabs and other assets.
            if (!typeof(ScriptableObject).IsAssignableFrom(type) || !File.Exists(file + ".json")) return null;
            var so = ScriptableObject.CreateInstance(type);
            so.name = System.IO.Path.GetFileName(path);
            // Field values come from a .json file beside the program, not from Unity's serialized
            // asset data, and a field the file does not name keeps the value CreateInstance gave
            // it.
            var json = JsonDocument.Parse(File.ReadAllText(file + ".json")).RootElement;
            for (var t = type; t != typeof(ScriptableObject); t = t.BaseType)
                foreach (var f in t.GetFields(Fields).Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))))
                    if (json.TryGetProperty(f.Name, out var v)) f.SetValue(so, Value(v, f.FieldType));
            Engine.Send(so, "OnEnable");
            return so;
        }

        static object Value(JsonElement v, Type type)
        {
            // A sprite field gets a blank 1x1 placeholder named after the JSON string, with none
            // of the real picture's pixels or size.
            if (type == typeof(Sprite)) return Sprite.Placeholder(v.GetString());
            if (type.IsEnum) return Enum.Parse(type, v.GetString());
            if (type == typeof(string)) return v.GetString();
            if (type == typeof(bool)) return v.GetBoolean();
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = v.EnumerateArray().Select(e => Value(e, item)).ToArray();
                var array = Array.CreateInstance(item, items.Length);
                Array.Copy(items, array, items.Length);
                return type.IsArray ? array : Activator.CreateInstance(type, array);
            }
            return Convert.ChangeType(v.GetDouble(), type);
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        float endsAt = -1;
        bool paused;
        float left;
        public bool isPlaying { get { return !paused && endsAt >= 0 && Time.time < endsAt; } }
        public void Play()
        {
            paused = false;
            endsAt = clip != null ? Time.time + clip.length : -1;
            // Plays no sound: only the end time, taken from clip.length, is tracked, and the call
            // is logged.
            Debug.Log("audio: play " + (clip != null ? clip.name : "nothing"));
        }
        public void Pause()
        {
            if (!isPlaying) return;
            paused = true;
            left = endsAt - Time.time;
            Debug.Log("audio: pause " + clip.name);
        }
        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            endsAt = Time.time + left;
            Debug.Log("audio: unpause " + clip.name);
        }
        public void Stop()
        {
            endsAt = -1;
            paused = false;
            Debug.Log("audio: stop " + (clip != null ? clip.name : "nothing"));
        }
        /// <summary>
        /// Only logs the clip's name and plays no sound.
        /// </summary>
        public void PlayOneShot(AudioClip sound) { Debug.Log("audio: play once " + sound.name); }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class GUIText : Behaviour
    {
        public string text = "";
    }

    public static class GUILayout
    {
        public static bool Button(string text, params object[] options) { return Engine.GuiButton(text); }
        public static void Label(string text, params object[] options) { Engine.GuiLabel(text); }
    }

    /// <summary>An HTTP GET run in the background; a coroutine that yields it waits until it is done.</summary>
    public class WWW
    {
        internal static Func<string, (byte[], string)?> Answer;
        static readonly HttpClient client = new HttpClient();
        readonly Task<(byte[] bytes, string error)> task;

        public WWW(string url)
        {
            this.url = url;
            var answered = Answer?.Invoke(url);
            task = answered.HasValue ? Task.FromResult(answered.Value) : Get(url);
        }

        static async Task<(byte[], string)> Get(string url)
        {
            try
            {
                var r = await client.GetAsync(url);
                return r.IsSuccessStatusCode ? (await r.Content.ReadAsByteArrayAsync(), null) : (null, (int)r.StatusCode + " " + r.ReasonPhrase);
            }
            catch (Exception e) { return (null, e.Message); }
        }

        public string url { get; private set; }
        public bool isDone { get { return task.IsCompleted; } }
        public string error { get { return task.IsCompleted ? task.Result.error : null; } }
        public byte[] bytes { get { return task.IsCompleted ? task.Result.bytes : null; } }

        /// <summary>Takes the picture's size from its PNG header; other data gives a 1x1 picture.</summary>
        public void LoadImageIntoTexture(Texture2D texture)
        {
            var b = bytes;
            bool png = b != null && b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
            texture.width = png ? (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19] : 1;
            texture.height = png ? (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23] : 1;
            texture.name = url;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestLoad(Engine.SceneName(sceneBuildIndex)); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { LoadScene(sceneBuildIndex); return new AsyncOperation(); }
        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
    }
}
