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
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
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

    public enum SystemLanguage
    {
        Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, Spanish = 34, ChineseSimplified = 40,
        ChineseTraditional = 41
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

        public static string temporaryCachePath
        {
            get { return Folder("cache"); }
        }

        public static string streamingAssetsPath
        {
            get { return Folder("StreamingAssets"); }
        }

        public static string persistentDataPath
        {
            get { return Folder("files"); }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                string value = Environment.GetEnvironmentVariable("VRPLAYER_LANGUAGE");
                return Enum.TryParse(value, true, out SystemLanguage language) ? language : SystemLanguage.English;
            }
        }
    }

    public enum ScreenOrientation
    {
        Portrait,
        LandscapeLeft,
        LandscapeRight
    }

    public enum DeviceOrientation
    {
        LandscapeLeft,
        LandscapeRight
    }

    public static class Screen
    {
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    }

    public enum KeyCode
    {
        Escape = 27,
        F = 102
    }

    public static class Input
    {
        internal static KeyCode[] keysDown = new KeyCode[0];

        /// <summary>
        /// Always LandscapeLeft here, unlike Unity, which reports the device's physical
        /// orientation.
        /// </summary>
        public static DeviceOrientation deviceOrientation
        {
            get { return DeviceOrientation.LandscapeLeft; }
        }

        /// <summary>
        /// True for as long as the host keeps the key in keysDown, unlike Unity, where GetKeyDown
        /// is true only in the frame the key went down.
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return Array.IndexOf(keysDown, key) >= 0;
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// The machine name here, unlike Unity, which gives an identifier derived from the device's
        /// hardware.
        /// </summary>
        public static string deviceUniqueIdentifier
        {
            get { return Environment.MachineName; }
        }
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    public struct Scene
    {
        public string name { get; internal set; }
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
        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.activeScene };
        }

        /// <summary>
        /// Nothing checks the name here, unlike Unity, which logs an error and loads nothing for a
        /// scene not in the build settings.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Engine.pendingScene = sceneName;
        }
    }
}

namespace UnityEngine.VR
{
    public static class VRSettings
    {
        public static bool enabled { get; set; } = true;

        public static float renderScale { get; set; } = 1f;
    }

    public static class InputTracking
    {
        // The head's heading becomes forward: each camera's pose (its local rotation) keeps its
        // pitch and roll and loses its yaw.
        public static void Recenter()
        {
            foreach (Camera camera in Object.FindObjectsOfType<Camera>())
            {
                Vector3 euler = camera.transform.localEulerAngles;
                camera.transform.localRotation = Quaternion.Euler(euler.x, 0f, euler.z);
            }
            Debug.Log("InputTracking.Recenter");
        }
    }
}
