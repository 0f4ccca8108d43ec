// Stand-in for the Unity engine: time, input, application, screen, saved settings, resources, scenes and web requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
    }

    public enum TouchPhase { Began, Moved, Ended }

    public enum KeyCode { Escape }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        internal static readonly List<Touch> touches = new List<Touch>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool mouseDown, mouseHeld, mouseUp;

        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        /// <summary>
        /// Only button 0 is tracked here, so buttons 1 and 2 always read false, whereas Unity also
        /// reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static Vector3 mousePosition { get; internal set; }
    }

    public enum RuntimePlatform { LinuxPlayer, WindowsEditor, Android }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static string version { get; set; } = "";
        public static string persistentDataPath { get; set; } = "";
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Prints the URL to the console instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        internal const int width = 720, height = 1280;

        public static int sleepTimeout { get; set; }

        /// <summary>
        /// Does nothing in this stub, so the screen stays 720 by 1280, unlike Unity, which changes
        /// the resolution.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    values = new Dictionary<string, int>();
                    loadedFrom = FilePath;
                    if (File.Exists(FilePath))
                        foreach (var line in File.ReadAllLines(FilePath))
                        {
                            int eq = line.LastIndexOf('=');
                            if (eq > 0) values[line.Substring(0, eq)] = int.Parse(line.Substring(eq + 1));
                        }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out int v) ? v : defaultValue;

        /// <summary>
        /// Rewrites the whole file on every call, whereas Unity keeps changes in memory until Save
        /// or quit.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            var lines = new List<string>();
            foreach (var kv in Values) lines.Add(kv.Key + "=" + kv.Value);
            File.WriteAllLines(FilePath, lines);
        }

        internal static void Forget() => values = null;
    }

    public static class Resources
    {
        public static Object Load(string path) => Engine.LoadAsset(path);

        public static T Load<T>(string path) where T : Object => Engine.LoadAsset(path) as T;
    }

    public class AsyncOperation
    {
        internal bool done;
        internal string sceneName;
        internal int activationFrame = -1;
        bool allow = true;

        public float progress => done ? 1f : 0.9f;

        public bool allowSceneActivation
        {
            get => allow;
            set
            {
                if (value && !allow) activationFrame = Engine.frameCount;
                allow = value;
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.RequestScene(new AsyncOperation { sceneName = sceneName });

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { sceneName = sceneName };
            Engine.RequestScene(op);
            return op;
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; } = "";
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly string url;

        UnityWebRequest(string url) { this.url = url; }

        public bool isNetworkError { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

        // UNITY_WEB_HOSTS=host=http://127.0.0.1:8000[,host2=...] 는 그 호스트의 요청을 이 기계로 보낸다 (경로와 쿼리는 그대로)
        internal static string Route(string url)
        {
            var uri = new Uri(url);
            foreach (var entry in (Environment.GetEnvironmentVariable("UNITY_WEB_HOSTS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = entry.IndexOf('=');
                if (eq > 0 && entry.Substring(0, eq).Trim() == uri.Host)
                    return entry.Substring(eq + 1).Trim().TrimEnd('/') + uri.PathAndQuery;
            }
            return url;
        }

        // 요청은 보내는 순간 끝까지 수행된다: 돌려주는 작업은 이미 끝난 상태
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                downloadHandler.text = client.GetStringAsync(Route(url)).GetAwaiter().GetResult();
            }
            catch (HttpRequestException e) when (e.StatusCode != null)
            {
                downloadHandler.text = "";
            }
            catch (Exception)
            {
                isNetworkError = true;
            }
            return new UnityWebRequestAsyncOperation { done = true };
        }
    }
}
