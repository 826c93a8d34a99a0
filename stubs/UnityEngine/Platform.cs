/*
 * Stand-in for Unity's platform services: Debug (standard output), PlayerPrefs (in memory),
 * Application (paths under the data folder of VRPLAYER_DATA_DIR, language from VRPLAYER_LANGUAGE,
 * English by default), Screen, Input (keys pressed by the host), SceneManager and the VR settings.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild
        {
            get { return false; }
        }

        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
        }
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();

        public static bool HasKey(string key)
        {
            lock (s_Values)
            {
                return s_Values.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (s_Values)
            {
                s_Values.Remove(key);
            }
        }

        public static void DeleteAll()
        {
            lock (s_Values)
            {
                s_Values.Clear();
            }
        }

        public static void Save()
        {
        }

        private static void Set(string key, object value)
        {
            lock (s_Values)
            {
                s_Values[key] = value;
            }
        }

        private static T Get<T>(string key, T defaultValue)
        {
            lock (s_Values)
            {
                return s_Values.TryGetValue(key, out object value) && value is T t ? t : defaultValue;
            }
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Get(key, defaultValue);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, defaultValue);
        }
    }

    public enum RuntimePlatform
    {
        LinuxPlayer = 13,
        Android = 11,
        IPhonePlayer = 8
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Icelandic = 19, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
    }

    public static class Application
    {
        private static string DataDir
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("VRPLAYER_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(Path.GetTempPath(), "vrplayer-data");
                }
                return dir;
            }
        }

        private static string Folder(string name)
        {
            string path = Path.Combine(DataDir, name);
            Directory.CreateDirectory(path);
            return path;
        }

        public static string persistentDataPath
        {
            get { return Folder("persistent"); }
        }

        public static string temporaryCachePath
        {
            get { return Folder("cache"); }
        }

        public static string streamingAssetsPath
        {
            get { return Folder("StreamingAssets"); }
        }

        public static string dataPath
        {
            get { return Folder("data"); }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                string value = Environment.GetEnvironmentVariable("VRPLAYER_LANGUAGE");
                return Enum.TryParse(value, true, out SystemLanguage language) ? language : SystemLanguage.English;
            }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isMobilePlatform
        {
            get { return false; }
        }

        public static string version
        {
            get { return "1.0"; }
        }

        public static int targetFrameRate { get; set; } = 60;

        public static bool runInBackground { get; set; }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL " + url);
        }
    }

    public enum ScreenOrientation
    {
        Unknown,
        Portrait,
        PortraitUpsideDown,
        LandscapeLeft,
        LandscapeRight,
        AutoRotation
    }

    public enum DeviceOrientation
    {
        Unknown,
        Portrait,
        PortraitUpsideDown,
        LandscapeLeft,
        LandscapeRight,
        FaceUp,
        FaceDown
    }

    public static class Screen
    {
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

        public static int width
        {
            get { return 2560; }
        }

        public static int height
        {
            get { return 1440; }
        }

        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }

    public static class Input
    {
        internal static KeyCode[] keysDown = new KeyCode[0];

        public static DeviceOrientation deviceOrientation
        {
            get { return DeviceOrientation.LandscapeLeft; }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Array.IndexOf(keysDown, key) >= 0;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return false;
        }

        public static bool GetKey(KeyCode key)
        {
            return GetKeyDown(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return false;
        }

        public static bool GetMouseButton(int button)
        {
            return false;
        }

        public static float GetAxis(string axisName)
        {
            return 0f;
        }

        public static bool GetButtonDown(string buttonName)
        {
            return false;
        }

        public static bool GetButtonUp(string buttonName)
        {
            return false;
        }

        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get { return Environment.MachineName; }
        }

        public static string deviceModel
        {
            get { return "Stand-in"; }
        }
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }

        public static int vSyncCount { get; set; }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    public struct Scene
    {
        public string name { get; internal set; }

        public bool IsValid()
        {
            return name != null;
        }
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public class MissingComponentException : Exception
    {
        public MissingComponentException(string message) : base(message)
        {
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.activeScene };
        }

        public static void LoadScene(string sceneName)
        {
            Engine.pendingScene = sceneName;
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            LoadScene(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            return new AsyncOperation { finished = true };
        }

        internal static void RaiseLoaded(string scene)
        {
            sceneLoaded?.Invoke(new Scene { name = scene }, LoadSceneMode.Single);
        }
    }
}

namespace UnityEngine.VR
{
    public static class VRSettings
    {
        public static bool enabled { get; set; } = true;

        public static float renderScale { get; set; } = 1f;

        public static string loadedDeviceName
        {
            get { return "Oculus"; }
        }
    }

    public static class VRDevice
    {
        public static bool isPresent
        {
            get { return true; }
        }

        public static string model
        {
            get { return "Gear VR"; }
        }
    }

    public static class InputTracking
    {
        // The head's heading becomes forward: each tracked camera's pose (its local rotation)
        // keeps its pitch and roll and loses its yaw.
        public static void Recenter()
        {
            foreach (Camera camera in Object.FindObjectsOfType<Camera>())
            {
                if (camera.stereoTargetEye != StereoTargetEyeMask.None)
                {
                    Vector3 euler = camera.transform.localEulerAngles;
                    camera.transform.localRotation = Quaternion.Euler(euler.x, 0f, euler.z);
                }
            }
            Debug.Log("InputTracking.Recenter");
        }
    }
}
