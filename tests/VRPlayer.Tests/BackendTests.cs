using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using VRPlayer.Constants;
using VRPlayer.DataModels;
using VRPlayer.GUIs;
using VRPlayer.MedaiPlayer;
using VRPlayer.Plugins;
using VRStandardAssets.Utils;
using Xunit;

namespace VRPlayer.Tests
{
    /// <summary>
    /// The jobs that talk to the video backend: the featured catalogue, hot links, the tutorial
    /// video, best play mode and the metadata upload, against the backend stand-in (BackendServer).
    /// </summary>
    public class BackendTests
    {
        private static SampleDataService Samples
        {
            get { return VideoSourceManager.Instance.SampleDataService; }
        }

        /// <summary>MainMenu opening on the tab saved last (0 local, 1 featured).</summary>
        private static MainMenuBuilder Open(int lastTab)
        {
            BackendServer.Start();
            World.Reset();
            PlayerPrefs.SetInt("LAST_TAB", lastTab);
            var m = MainMenuBuilder.Build();
            Host.RunFrames();
            return m;
        }

        // Runs frames in real time: the requests are answered on other threads.
        private static void Wait(Func<bool> condition, double seconds = 20)
        {
            var clock = Stopwatch.StartNew();
            while (!condition() && clock.Elapsed.TotalSeconds < seconds)
            {
                Host.RunFrames();
                Thread.Sleep(2);
            }
            Assert.True(condition(), "condition not met after " + seconds + " s");
        }

        private static void Click(GameObject button)
        {
            button.GetComponent<VRInteractiveItem>().Click();
            Host.RunFrames(60);
        }

        private static MainMenuVideoItem[] Tiles(MainMenuBuilder m)
        {
            Transform canvas = m.List.featuredList.Find("Page 0");
            return canvas == null ? new MainMenuVideoItem[0] : canvas.GetComponentsInChildren<MainMenuVideoItem>(true);
        }

        private static TabItem[] TabItems(MainMenuBuilder m)
        {
            return m.Tabs.GetComponentsInChildren<TabItem>(true);
        }

        private static HotLinkItem[] Links(MainMenuBuilder m)
        {
            return m.HotLinks.hotLinkList.GetComponentsInChildren<HotLinkItem>(true);
        }

        private static string Label(MainMenuBuilder m)
        {
            return m.Pages.pageText.text;
        }

        // The play button shows while the gaze is over the tile.
        private static GameObject PlayButton(MainMenuVideoItem tile)
        {
            tile.GetComponent<VRInteractiveItem>().Over();
            Host.RunFrames();
            return tile.playButtonScript.gameObject;
        }

        private static void ExpectToast(MainMenuBuilder m, GameObject button)
        {
            m.Toast.text = "";
            Click(button);
            Wait(() => m.Toast.text != "");
            Assert.Equal(i18n.Translation.GetLanguage("HOT_LINK_PARSE_ERROR"), m.Toast.text);
            Assert.False(GameObject.Find("Main").transform.Find("Open Page Dialog").gameObject.activeSelf);
        }

        [Fact]
        public void FeaturedTabPagesThroughACategoryAndPlaysTheParsedSample()
        {
            var m = Open(1);
            Wait(() => Tiles(m).Length == 12);
            Assert.Equal(new[] { "Nature", "City" }, TabItems(m).Select(t => t.hint.text));
            // 36 of Nature's 40 videos came (3 pages of 12); its 4 pages are cut to max_page_num 3.
            Assert.Equal(36, Samples.CurrentCategory.Data.Count);
            Assert.Equal("1/3", Label(m));
            Assert.False(m.Center.PrePage.activeSelf);

            // Two pages before the end of what has come, the next URL is asked.
            Click(m.Center.NextPage);
            Wait(() => Samples.CurrentCategory.Data.Count == 40);
            Assert.Equal("2/3", Label(m));
            Assert.True(m.Center.PrePage.activeSelf);
            Click(m.Center.NextPage);
            Assert.Equal("3/3", Label(m));
            Assert.False(m.Center.NextPage.activeSelf);
            Click(m.Center.PrePage);
            Assert.Equal("2/3", Label(m));

            Click(TabItems(m)[1].gameObject);
            Wait(() => Tiles(m).Length == 5);
            Assert.Equal("1/1", Label(m));
            Assert.Equal(Color.white, TabItems(m)[1].hint.color);
            Assert.NotEqual(Color.white, TabItems(m)[0].hint.color);

            Click(PlayButton(Tiles(m)[0]));
            Wait(() => SceneManager.GetActiveScene().name == "VideoPlayer");
            var played = (SampleVideoMedia)VideoSourceManager.Instance.GetCurrentVideoMedia();
            Assert.Equal(BackendServer.Url + "media/c01.mp4", played.Path);
            Assert.Equal(BackendServer.Url + "watch/c01", played.OriginUrl);
            Assert.Contains("\"play_count\":1", BackendServer.Get("video/videos/c01/"));
        }

        [Fact]
        public void LinksTheBackendCannotParseShowTheToastAndStay()
        {
            var m = Open(1);
            Wait(() => Tiles(m).Length == 12);
            Click(TabItems(m)[1].gameObject);
            Wait(() => Tiles(m).Length == 5);
            // c02 is unknown to the backend (code 5006), c03 is not a link at all (5002).
            foreach (int i in new[] { 1, 2 })
            {
                ExpectToast(m, PlayButton(Tiles(m)[i]));
                Assert.False(((SampleVideoMedia)Samples.CurrentCategory.Data[i]).IsParsed);
            }
            Assert.Equal("Test", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void FoundTabListsHotLinksPageByPageAndPlaysTheParsedOne()
        {
            var m = Open(0);
            Click(m.NavBar.found);
            Wait(() => Links(m).Length == 5);
            Assert.Equal(new[] { "Hot 1", "Hot 2", "Hot 3", "Hot 4", "Hot 5" }, Links(m).Select(l => l.title.text));
            Assert.Equal(BackendServer.Url + "hot/1", Links(m)[0].url.text);

            m.HotLinks.hotLinkMoreBtn.Click();
            Wait(() => Links(m).Length == 3 && !m.HotLinks.loading.activeSelf);
            Assert.Equal(new[] { "Hot 6", "Hot 7", "Hot 8" }, Links(m).Select(l => l.title.text));

            ExpectToast(m, Links(m)[1].play);
            Click(Links(m)[0].play);
            Wait(() => SceneManager.GetActiveScene().name == "VideoPlayer");
            Assert.Equal(BackendServer.Url + "media/6.mp4", VideoSourceManager.Instance.GetCurrentVideoMedia().Path);
            Assert.Equal("Hot 6", VideoSourceManager.Instance.ParseVideo.Name);
        }

        [Fact]
        public void TutorialVideoComesInTheDeviceLanguageAtTheLargestDefinitionBelow4K()
        {
            BackendServer.Start();
            foreach (var (language, title, prefix) in new[] { ("Chinese", "新手教程", "zh"), ("English", "Getting started", "en") })
            {
                World.Reset();
                Environment.SetEnvironmentVariable("VRPLAYER_LANGUAGE", language);
                VideoSourceManager manager = VideoSourceManager.Instance;
                manager.StartCoroutine(manager.NoviceHelpDataService.RequestNoviceVideo());
                Wait(() => manager.NoviceHelpVideo != null);
                var video = (NoviceVideoMedia)manager.NoviceHelpVideo;
                Assert.Equal(title, video.Name);
                Assert.Equal(BackendServer.Url + "media/" + prefix + "1080.mp4", video.Path);
                Assert.Equal(VideoRenderType.PANORAMIC, video.RenderType);

                video.SetDefinition(VideoDefinitionType.HD);
                Assert.Equal(BackendServer.Url + "media/" + prefix + "720.mp4", video.Path);
                video.SetDefinition(VideoDefinitionType.LD);
                Assert.Equal(VideoDefinitionType.HD, video.CurrentSource.quality);
                video.SetDefinition(VideoDefinitionType._4K);
                Assert.Equal(BackendServer.Url + "media/" + prefix + "2160.mp4", video.Path);
            }
        }

        [Fact]
        public void LocalVideosWithAHashAndNoSavedRenderTypeTakeTheBackendMode()
        {
            BackendServer.Start();
            World.Reset();
            DataServicePlugin.Instance.StopRefresh();
            string media = Directory.CreateTempSubdirectory("vrplayer-modes").FullName;
            foreach (string name in new[] { "a", "b", "c" })
            {
                File.WriteAllText(Path.Combine(media, name + ".mp4"), BackendServer.Clip(name));
            }
            Environment.SetEnvironmentVariable("VRPLAYER_MEDIA_DIR", media);
            PlayerPrefs.SetString(Path.Combine(media, "c.mp4") + ":RenderType", VideoRenderType.STEREO_OU);
            MainMenuBuilder.Build();

            var videos = VideoSourceManager.Instance.LocalDataService.Category.Data;
            Wait(() => videos.Count == 3 && videos[0].renderType != null && videos[1].renderType != null);
            Assert.Equal(VideoRenderType.PANORAMIC, videos[0].renderType);
            // b is unknown to the backend, which the setter turns into mono; c keeps its saved type.
            Assert.Equal(VideoRenderType.MONO, videos[1].renderType);
            Assert.Equal(VideoRenderType.STEREO_OU, videos[2].RenderType);
        }

        [Fact]
        public void MetadataUploadSendsTheLastChoiceTenSecondsAfterItEncrypted()
        {
            BackendServer.Start();
            World.Reset();
            int before = BackendServer.UploadLines().Length;
            var video = new LocalVideoMedia { Name = "a.mp4", ParentPath = "/media/", HashValue = BackendServer.Hash("a"), FileSize = 6 };
            video.RenderType = VideoRenderType.STEREO_SBS;
            VideoMetadataWrapper.Instance.SendMetadata(new LocalVideoMedia { Name = "x.mp4", ParentPath = "/media/" }, 3);
            VideoMetadataWrapper.Instance.SendMetadata(video, 5.5);
            Host.RunFrames(300);
            VideoMetadataWrapper.Instance.SendMetadata(video, 42.9);

            Wait(() => BackendServer.UploadLines().Length > before);
            Host.RunFrames(120);
            string[] sent = BackendServer.UploadLines().Skip(before).ToArray();
            Assert.Single(sent);
            JsonNode metadata = JsonNode.Parse(sent[0])["metadata"];
            Assert.Equal(BackendServer.Hash("a"), (string)metadata["video_hash_v1"]);
            Assert.Equal("stereo_sbs", (string)metadata["video_render_type"]);
            Assert.Equal("/media/a.mp4", (string)metadata["path"]);
            Assert.Equal(42, (int)metadata["played_seconds"]);
            Assert.Equal(6, (int)metadata["video_size"]);
        }

        // Answers every request with a page that is not JSON.
        private static IDisposable Garbage()
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(BackendServer.Url);
            listener.Start();
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context = listener.GetContext();
                    byte[] page = Encoding.UTF8.GetBytes("<html>busy</html>");
                    context.Response.OutputStream.Write(page, 0, page.Length);
                    context.Response.Close();
                }
            });
            return listener;
        }

        [Fact]
        public void BackendDownOrAnsweringGarbageListsNothingAndReportsTheParseError()
        {
            BackendServer.Stop();
            foreach (bool garbage in new[] { false, true })
            {
                using (garbage ? Garbage() : null)
                {
                    World.Reset();
                    PlayerPrefs.SetInt("LAST_TAB", 1);
                    var m = MainMenuBuilder.Build();
                    VideoSourceManager manager = VideoSourceManager.Instance;
                    manager.StartCoroutine(manager.NoviceHelpDataService.RequestNoviceVideo());
                    string error = null;
                    manager.ApiService.RequestParseUrl(BackendServer.Url + "watch/c01", r => error = "parsed", e => error = e);
                    Host.RunFrames(60);
                    Click(m.NavBar.found);
                    Wait(() => error != null);
                    var clock = Stopwatch.StartNew();
                    while (clock.Elapsed.TotalSeconds < 1.5)
                    {
                        Host.RunFrames();
                        Thread.Sleep(2);
                    }
                    Assert.StartsWith(garbage ? "parse json error" : "Connection refused", error);
                    Assert.Empty(TabItems(m));
                    Assert.True(m.NavBar.loadingArea.activeSelf);
                    Assert.Empty(Links(m));
                    Assert.Null(manager.NoviceHelpVideo);
                }
            }
        }
    }
}
