// Stand-in for the Unity engine: PlayerPrefs, JsonUtility, WWW, input, screen, camera, scenes and
// the application calls that the game makes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    // Kept in memory; written to a JSON file on Save() and at a normal quit.
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        static string file;

        // The file is a setting: PLAYERPREFS_FILE, else playerprefs.json in the working folder.
        public static void UseFile(string path)
        {
            file = path;
            store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
        }

        static Store Data
        {
            get
            {
                if (store == null) UseFile(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.json");
                return store;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { return Data.ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Data.strings.TryGetValue(key, out string v) ? v : defaultValue; }
        public static bool HasKey(string key) { return Data.ints.ContainsKey(key) || Data.strings.ContainsKey(key); }

        public static void SetInt(string key, int value)
        {
            DeleteKey(key);
            Data.ints[key] = value;
        }

        public static void SetString(string key, string value)
        {
            DeleteKey(key);
            Data.strings[key] = value;
        }

        public static void DeleteKey(string key)
        {
            Data.ints.Remove(key);
            Data.strings.Remove(key);
        }

        public static void Save()
        {
            // Data first: on a first use it loads the store and sets the file.
            string json = JsonSerializer.Serialize(Data);
            File.WriteAllText(file, json);
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj, bool prettyPrint = false)
        {
            // Unlike Unity's JsonUtility, which leaves properties out, this writes public
            // properties as well as public fields.
            return JsonSerializer.Serialize(obj, obj.GetType(), new JsonSerializerOptions { IncludeFields = true, WriteIndented = prettyPrint });
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default(T);
            return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
        }
    }

    /// <summary>
    /// In Unity deviceUniqueIdentifier is read-only; here it has a setter, so the id can be
    /// replaced at run time.
    /// </summary>
    public static class SystemInfo
    {
        // A setting: DEVICE_ID, else a fixed id.
        public static string deviceUniqueIdentifier { get; set; } = Environment.GetEnvironmentVariable("DEVICE_ID") ?? "0a1b2c3d4e5f";
    }

    // A real HTTP GET.
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task task;

        public string text { get; private set; } = "";
        public string error { get; private set; }

        public WWW(string url) { task = Fetch(url); }

        async Task Fetch(string url)
        {
            try
            {
                HttpResponseMessage response = await client.GetAsync(url);
                text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        internal void Wait() { task.Wait(); }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
    }

    public static class Application
    {
        // No browser here: the address is written out.
        public static void OpenURL(string url) { Console.WriteLine("open " + url); }
        public static void Quit() { Host.Quit(); }
    }

    public static class Resources
    {
        static Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Register(string name, Object asset) { assets[name] = asset; }
        public static T Load<T>(string path) where T : Object { return assets.TryGetValue(path, out Object o) ? o as T : null; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static bool fullScreen { get; set; } = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKeyDown(KeyCode key) { return Host.keyDown == key; }
        /// <summary>
        /// The index is ignored and a touch at the mouse position comes back whatever the count of
        /// touches, where Unity returns the touch with that index.
        /// </summary>
        public static Touch GetTouch(int index) { return new Touch { position = mousePosition }; }
    }

    // An orthographic camera looking along +z.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>()) if (c.tag == "MainCamera") return c;
                return null;
            }
        }

        Rect Pixels { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }

        /// <summary>
        /// Only the camera position and orthographicSize are used: the transform's rotation is
        /// ignored here, while Unity maps through the camera's full transform.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Rect px = Pixels;
            Vector3 c = transform.position;
            float x = ((p.x - px.x) / px.width * 2 - 1) * orthographicSize * px.width / px.height;
            float y = ((p.y - px.y) / px.height * 2 - 1) * orthographicSize;
            return new Vector3(c.x + x, c.y + y, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Rect px = Pixels;
            Vector3 c = transform.position;
            float x = ((w.x - c.x) / (orthographicSize * px.width / px.height) + 1) / 2 * px.width + px.x;
            float y = ((w.y - c.y) / orthographicSize + 1) / 2 * px.height + px.y;
            return new Vector3(x, y, w.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0.3f)), new Vector3(0, 0, 1));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene is built at the start of the next frame, as in Unity.
        public static void LoadScene(string sceneName) { Host.pendingScene = sceneName; }
    }
}
