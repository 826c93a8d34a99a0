using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using VRPlayer.Scenes;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VRPlayer.Tests
{
    /// <summary>
    /// The host's side for tests: a clean world, frames, and scenes built as Unity would load them.
    /// </summary>
    public static class World
    {
        /// <summary>The port the backend stand-in listens on in tests.</summary>
        public const int BackendPort = 18180;

        /// <summary>Settings for the whole run: every address on this machine, data in a temp folder.</summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Settings()
        {
            Environment.SetEnvironmentVariable("VRPLAYER_SERVER_ADDRESS", "http://127.0.0.1:" + BackendPort + "/");
            Environment.SetEnvironmentVariable("VRPLAYER_PLAY_MODE_ADDRESS", "http://127.0.0.1:" + BackendPort);
            Environment.SetEnvironmentVariable("VRPLAYER_DATA_DIR", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "vrplayer-tests-" + Environment.ProcessId));
        }

        /// <summary>Destroys every object, kept ones too, clears PlayerPrefs and opens an empty scene.</summary>
        public static void Reset(string scene = "Test")
        {
            Environment.SetEnvironmentVariable("VRPLAYER_LANGUAGE", null);
            SceneManager.LoadScene(scene);
            Host.RunFrames();
            foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.root.gameObject).Distinct().ToList())
            {
                UnityEngine.Object.DestroyImmediate(go);
            }
            PlayerPrefs.DeleteAll();
        }

        /// <summary>Runs frames until the condition holds; fails after the given number.</summary>
        public static void Until(Func<bool> condition, int maxFrames = 600)
        {
            for (int i = 0; i < maxFrames && !condition(); i++)
            {
                Host.RunFrames();
            }
            Assert.True(condition(), "condition not met after " + maxFrames + " frames");
        }

        /// <summary>Runs frames in real time until the condition holds, for work on other threads; fails after the given seconds.</summary>
        public static void WaitFor(Func<bool> condition, double seconds = 20)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!condition() && clock.Elapsed.TotalSeconds < seconds)
            {
                Host.RunFrames();
                System.Threading.Thread.Sleep(2);
            }
            Assert.True(condition(), "condition not met after " + seconds + " s");
        }

        /// <summary>Runs the given number of frames in real time, for work on other threads that a test waits out.</summary>
        public static void RunFramesInRealTime(int count)
        {
            int end = Time.frameCount + count;
            WaitFor(() => Time.frameCount >= end);
        }

        /// <summary>Gazes and clicks an object's interactive item, then runs frames.</summary>
        public static void Click(GameObject button, int frames = 1)
        {
            button.GetComponent<VRStandardAssets.Utils.VRInteractiveItem>().Click();
            Host.RunFrames(frames);
        }

        /// <summary>Creates a scene root inactive, lets the test fill its fields, then activates it.</summary>
        public static T Create<T>(string name, Action<T> fields = null) where T : Component
        {
            var root = new GameObject(name);
            root.SetActive(false);
            T component = root.AddComponent<T>();
            fields?.Invoke(component);
            root.SetActive(true);
            return component;
        }

        /// <summary>The Loading scene's root with its two titles, as the start creates it.</summary>
        public static LoadingScene StartLoading()
        {
            return Create<LoadingScene>("LoadingScene", scene =>
            {
                scene.moonplayerTitle = Child(scene.gameObject, "Title");
                scene.moonplayerChinaTitle = Child(scene.gameObject, "China Title");
            });
        }

        public static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            var child = new GameObject(name, components);
            child.transform.SetParent(parent.transform, false);
            return child;
        }
    }
}
