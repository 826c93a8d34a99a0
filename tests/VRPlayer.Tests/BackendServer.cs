using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Xunit;

namespace VRPlayer.Tests
{
    /// <summary>
    /// The backend stand-in (stubs/Backend) on World.BackendPort with the test data below, started
    /// by the tests that need it unless it is listening already; it stops after a test class that
    /// holds Running, or when the run ends. Links in the data are relative to it.
    /// </summary>
    public static class BackendServer
    {
        public static readonly string Url = "http://127.0.0.1:" + World.BackendPort + "/";
        public static readonly string Uploads = Path.Combine(Path.GetTempPath(), "vrplayer-uploads-" + Environment.ProcessId + ".jsonl");
        /// <summary>Where the tutorial's sources (e.g. en720.mp4) and the hot-link icons (hot1.png) are, beside the data file, so the backend serves them; tests that need them make them.</summary>
        public static readonly string TutorialMedia = Path.Combine(Path.GetTempPath(), "vrplayer-tutorial");
        private static Process process;

        /// <summary>For a test class: the backend runs while its tests do, and stops after them.</summary>
        public sealed class Running : IDisposable
        {
            public Running()
            {
                Start();
            }

            public void Dispose()
            {
                Stop();
            }
        }

        /// <summary>Local "videos" whose content is this text; the backend knows the modes of a and c.</summary>
        public static string Clip(string name)
        {
            return "clip-" + name;
        }

        public static string Hash(string text)
        {
            return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }

        // Nature (categories 1 and 2): 40 videos, 4 pages of 12 but max_page_num is 3; City: 5.
        // Links parse to /media/ID.mp4: n01, c01 (c02 is unknown, c03 not a link) and hot links 1
        // and 2 of 1-8; the tutorial in two languages with HD, 4K and FHD sources (TutorialMedia).
        private static string Data()
        {
            string Video(string id, string category, string url = null)
            {
                return "{\"id\":\"" + id + "\",\"category\":\"" + category + "\",\"title\":\"Clip " + id + "\",\"url\":\"" + (url ?? "/watch/" + id) + "\",\"duration\":60,\"play_count\":0}";
            }
            string Guide(string title, string lang)
            {
                return "{\"title\":\"" + title + "\",\"cover_image\":\"/thumbs/guide.jpg\",\"duration\":120,\"render_type\":0,\"sources\":["
                    + string.Join(",", new[] { (2, 720, 1280), (4, 2160, 3840), (3, 1080, 1920) }.Select(s =>
                        "{\"url\":\"/vrplayer-tutorial/" + lang + s.Item2 + ".mp4\",\"quality\":" + s.Item1 + ",\"width\":" + s.Item3 + ",\"height\":" + s.Item2 + "}")) + "]}";
            }
            var videos = Enumerable.Range(1, 40).Select(i => Video((i <= 30 ? "n" : "m") + i.ToString("00"), i <= 30 ? "1" : "2"))
                .Concat(new[] { Video("c01", "3"), Video("c02", "3"), Video("c03", "3", "not a link"), Video("c04", "3"), Video("c05", "3") });
            var links = new[] { "/watch/n01", "/watch/c01", "/hot/1", "/hot/2" }
                .Select(l => "{\"origin_url\":\"" + l + "\",\"urls\":[\"/media/" + l.Split('/')[2] + ".mp4\"]}");
            var hot = Enumerable.Range(1, 8).Select(i => "{\"title\":\"Hot " + i + "\",\"url\":\"/hot/" + i + "\",\"icon\":\"/vrplayer-tutorial/hot" + i + ".png\"}");
            return "{\"max_page_num\":3,\"tabs\":[{\"category_name\":\"Nature\",\"ids\":[\"1\",\"2\"]},{\"category_name\":\"City\",\"ids\":[\"3\"]}],"
                + "\"videos\":[" + string.Join(",", videos) + "],\"links\":[" + string.Join(",", links) + "],\"hot_links\":[" + string.Join(",", hot) + "],"
                + "\"guide\":{\"0\":" + Guide("新手教程", "zh") + ",\"1\":" + Guide("Getting started", "en") + "},"
                + "\"play_modes\":{\"" + Hash(Clip("a")) + "\":\"panoramic\",\"" + Hash(Clip("c")) + "\":\"one_eighty\"}}";
        }

        /// <summary>Starts the backend unless it is already listening.</summary>
        public static void Start()
        {
            if (Listening())
            {
                return;
            }
            string data = Path.Combine(Path.GetTempPath(), "vrplayer-backend-" + Environment.ProcessId + ".json");
            File.WriteAllText(data, Data());
            string root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "VRPlayer.sln")))
            {
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            }
            string dll = Directory.GetFiles(Path.Combine(root, "stubs", "Backend", "bin"), "Backend.dll", SearchOption.AllDirectories)
                .OrderByDescending(File.GetLastWriteTimeUtc).First();
            var start = new ProcessStartInfo("dotnet", new[] { dll, World.BackendPort.ToString(), data, Uploads }) { RedirectStandardOutput = true };
            var ready = new ManualResetEventSlim();
            process = new Process { StartInfo = start };
            process.OutputDataReceived += (s, e) =>
            {
                if (e.Data != null && e.Data.StartsWith("listening on"))
                {
                    ready.Set();
                }
            };
            process.Start();
            process.BeginOutputReadLine();
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Stop();
            Assert.True(ready.Wait(TimeSpan.FromSeconds(60)), "backend did not start");
        }

        public static void Stop()
        {
            Process p = process;
            process = null;
            if (p != null && !p.HasExited)
            {
                p.Kill();
                p.WaitForExit();
            }
        }

        private static bool Listening()
        {
            try
            {
                using (var client = new TcpClient())
                {
                    client.Connect("127.0.0.1", World.BackendPort);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>A GET straight to the backend, as the tests check what it holds.</summary>
        public static string Get(string path)
        {
            using (var client = new HttpClient())
            {
                return client.GetStringAsync(Url + path).Result;
            }
        }

        public static string[] UploadLines()
        {
            return File.Exists(Uploads) ? File.ReadAllLines(Uploads) : new string[0];
        }
    }
}
