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
using UnityEngine.UI;
using VRPlayer.Constants;
using VRPlayer.DataModels;
using VRPlayer.GUIs;
using VRPlayer.MedaiPlayer;
using VRStandardAssets.Utils;
using Xunit;

namespace VRPlayer.Tests
{
    /// <summary>
    /// The jobs that talk to the video backend: the featured catalogue, hot links, the tutorial
    /// video, best play mode and the metadata upload, against the backend stand-in (BackendServer).
    /// </summary>
    public class BackendTests : IClassFixture<BackendServer.Running>
    {
        /// <summary>
        /// Read through VideoSourceManager.Instance on every access rather than kept in a field, so
        /// a test never holds a service from before World.Reset.
        /// </summary>
        private static SampleDataService Samples
        {
            get { return VideoSourceManager.Instance.SampleDataService; }
        }

        /// <summary>
        /// The Text inside the toast that Open builds; ExpectToast clears and then waits on it.
        /// </summary>
        private static Text toast;

        /// <summary>MainMenu, with a toast, opening on the tab saved last (0 local, 1 featured).</summary>
        private static MainMenuBuilder Open(int lastTab)
        {
            // Brings the backend back if an earlier test stopped it.
            BackendServer.Start();
            World.Reset();
            // Set before the menu is built, because the menu picks its opening tab from this saved
            // value.
            PlayerPrefs.SetInt("LAST_TAB", lastTab);
            // The toast is built before the menu so that errors raised while the menu starts have
            // a toast to show in.
            toast = SettingsAndTutorialBuilder.Toast().GetComponentInChildren<Text>();
            var m = MainMenuBuilder.Build();
            Host.RunFrames();
            return m;
        }

        private static MainMenuVideoItem[] Tiles(MainMenuBuilder m)
        {
            // Only the first page's canvas is read. Before any featured data has arrived there is
            // no "Page 0" child, and an empty array is returned so that waits can compare lengths.
            Transform canvas = m.List.featuredList.Find("Page 0");
            return canvas == null ? new MainMenuVideoItem[0] : canvas.GetComponentsInChildren<MainMenuVideoItem>(true);
        }

        private static TabItem[] TabItems(MainMenuBuilder m)
        {
            // The true argument counts inactive tab items as well.
            return m.Tabs.GetComponentsInChildren<TabItem>(true);
        }

        private static HotLinkItem[] Links(MainMenuBuilder m)
        {
            // Inactive items are counted too, so a length check sees every listed link.
            return m.HotLinks.hotLinkList.GetComponentsInChildren<HotLinkItem>(true);
        }

        private static string Label(MainMenuBuilder m)
        {
            return m.Pages.pageText.text;
        }

        // The play button shows while the gaze is over the tile.
        private static GameObject PlayButton(MainMenuVideoItem tile)
        {
            // Gaze entering the tile is simulated, and the frames let the tile show its play
            // button.
            tile.GetComponent<VRInteractiveItem>().Over();
            Host.RunFrames();
            return tile.playButtonScript.gameObject;
        }

        private static void ExpectToast(GameObject button)
        {
            // Cleared first, so that the wait below sees only a toast raised by this click.
            // Otherwise a toast with the same text from an earlier step would pass it at once.
            toast.text = "";
            World.Click(button, 60);
            World.WaitFor(() => toast.text != "");
            // The error must show the translated text and must not open the page dialog.
            Assert.Equal(i18n.Translation.GetLanguage("HOT_LINK_PARSE_ERROR"), toast.text);
            Assert.False(GameObject.Find("Main").transform.Find("Open Page Dialog").gameObject.activeSelf);
        }

        [Fact]
        public void FeaturedTabPagesThroughACategoryAndPlaysTheSampleTheBackendParses()
        {
            var m = Open(1);
            // Nature, the first tab, fills the first page with 12 tiles.
            World.WaitFor(() => Tiles(m).Length == 12);
            Assert.Equal(new[] { "Nature", "City" }, TabItems(m).Select(t => t.hint.text));
            // 36 of Nature's 40 videos came (3 pages of 12); its 4 pages are cut to max_page_num 3.
            Assert.Equal(36, Samples.CurrentCategory.Data.Count);
            // The label counts pages against max_page_num (3), not against Nature's 40 videos,
            // which would make 4 pages.
            Assert.Equal("1/3", Label(m));
            // The first page has no previous-page button.
            Assert.False(m.Center.PrePage.activeSelf);

            // Two pages before the end of what has come, the next URL is asked.
            World.Click(m.Center.NextPage, 60);
            // The second request brings Nature's last 4 videos (36 + 4 = 40), yet the label still
            // reads 3 pages.
            World.WaitFor(() => Samples.CurrentCategory.Data.Count == 40);
            Assert.Equal("2/3", Label(m));
            Assert.True(m.Center.PrePage.activeSelf);
            World.Click(m.Center.NextPage, 60);
            Assert.Equal("3/3", Label(m));
            // The last page hides the next-page button.
            Assert.False(m.Center.NextPage.activeSelf);
            World.Click(m.Center.PrePage, 60);
            Assert.Equal("2/3", Label(m));

            // City has 5 videos, so one page of 5 tiles and the label "1/1".
            World.Click(TabItems(m)[1].gameObject, 60);
            World.WaitFor(() => Tiles(m).Length == 5);
            Assert.Equal("1/1", Label(m));
            // The picked tab's hint turns white and the other tab's hint does not.
            Assert.Equal(Color.white, TabItems(m)[1].hint.color);
            Assert.NotEqual(Color.white, TabItems(m)[0].hint.color);

            // c02 is unknown to the backend (code 5006), c03 is not a link at all (5002).
            foreach (int i in new[] { 1, 2 })
            {
                // Tiles 1 and 2 are c02 and c03. Neither is in the backend's links list.
                ExpectToast(PlayButton(Tiles(m)[i]));
                // A failed parse leaves the sample unparsed, so a later click asks the backend
                // again.
                Assert.False(((SampleVideoMedia)Samples.CurrentCategory.Data[i]).IsParsed);
            }
            // Tile 0 is c01, which the backend's links list maps to /media/c01.mp4, so playing it
            // switches to the VideoPlayer scene.
            World.Click(PlayButton(Tiles(m)[0]), 60);
            World.WaitFor(() => SceneManager.GetActiveScene().name == "VideoPlayer");
            var played = (SampleVideoMedia)VideoSourceManager.Instance.GetCurrentVideoMedia();
            // The relative media link and origin URL are both made absolute against the backend
            // URL.
            Assert.Equal(BackendServer.Url + "media/c01.mp4", played.Path);
            Assert.Equal(BackendServer.Url + "watch/c01", played.OriginUrl);
            // Playing raised c01's play_count on the backend from 0 to 1, read straight from the
            // backend.
            Assert.Contains("\"play_count\":1", BackendServer.Get("video/videos/c01/"));
        }

        [Fact]
        public void FeaturedPagesStayWithTheirTabWhenTabsChangeOrFailAndAFailedTabLoadsWhenPickedAgain()
        {
            var m = Open(1);
            // Both tabs are listed before the featured button is clicked again.
            World.WaitFor(() => TabItems(m).Length == 2);
            // While Nature's first page comes, the featured button asks for the same categories again.
            TabCategories first = Samples.TabCategories;
            World.Click(m.NavBar.local, 0);
            World.Click(m.NavBar.sample, 0);
            // A new TabCategories object shows that the second request was answered. The tab
            // count, still 2, shows that its answer replaced the tabs instead of adding to them.
            World.WaitFor(() => Samples.TabCategories != first && Tiles(m).Length == 12);
            Assert.Equal(2, TabItems(m).Length);

            // City's first page fails with the backend down, and loads when City is picked again.
            BackendServer.Stop();
            // City is picked while nothing listens on the port, so its first page request fails.
            World.Click(TabItems(m)[1].gameObject, 0);
            var clock = Stopwatch.StartNew();
            // Waits 1.5 real seconds so the failed request has come back before the backend
            // restarts.
            World.WaitFor(() => clock.Elapsed.TotalSeconds > 1.5);
            BackendServer.Start();
            // Nature and then City are picked again, so City's failed first page is asked for once
            // more.
            World.Click(TabItems(m)[0].gameObject, 0);
            World.Click(TabItems(m)[1].gameObject, 0);
            // City's first page, and then Nature's next page, come after the other tab is picked.
            World.Click(TabItems(m)[0].gameObject, 0);
            // Back on Nature, which still holds only its first 36 videos.
            World.WaitFor(() => !m.NavBar.loadingArea.activeSelf);
            Assert.Equal(36, Samples.CurrentCategory.Data.Count);
            // The next page asks for Nature's rest, and City is picked before that answer lands.
            World.Click(m.Center.NextPage, 0);
            World.Click(TabItems(m)[1].gameObject, 0);
            World.WaitFor(() => !m.NavBar.loadingArea.activeSelf);
            Assert.Equal(5, Samples.CurrentCategory.Data.Count);
            World.Click(TabItems(m)[0].gameObject, 0);
            // Nature's late page went into Nature's data (36 + 4 = 40) and not into City's, which
            // was shown when it arrived.
            Assert.Equal(40, Samples.CurrentCategory.Data.Count);
        }

        [Fact]
        public void FoundTabListsHotLinksPageByPageAndPlaysTheParsedOne()
        {
            Directory.CreateDirectory(BackendServer.TutorialMedia);
            // ffmpeg writes one 8x6 frame as hot1.png beside the data file, so the backend can
            // serve hot link 1's icon. Its width of 8 is checked below.
            Process.Start("ffmpeg", new[] { "-v", "error", "-y", "-f", "lavfi", "-i", "color=size=8x6", "-frames:v", "1", Path.Combine(BackendServer.TutorialMedia, "hot1.png") }).WaitForExit();
            var m = Open(0);
            World.Click(m.NavBar.found, 60);
            // The backend has 8 hot links, and the first page lists 5 of them.
            World.WaitFor(() => Links(m).Length == 5);
            Assert.Equal(new[] { "Hot 1", "Hot 2", "Hot 3", "Hot 4", "Hot 5" }, Links(m).Select(l => l.title.text));
            // The relative /hot/1 is shown as an absolute backend URL.
            Assert.Equal(BackendServer.Url + "hot/1", Links(m)[0].url.text);
            // Only hot1.png exists, so only the first link's icon is awaited.
            World.WaitFor(() => Links(m)[0].image.sprite != null);
            Assert.Equal(8, Links(m)[0].image.sprite.texture.width);

            m.HotLinks.hotLinkMoreBtn.Click();
            // The second page holds the remaining 3 (8 - 5).
            World.WaitFor(() => Links(m).Length == 3 && !m.HotLinks.loading.activeSelf);
            Assert.Equal(new[] { "Hot 6", "Hot 7", "Hot 8" }, Links(m).Select(l => l.title.text));
            // More on the last page starts again from the first.
            m.HotLinks.hotLinkMoreBtn.Click();
            World.WaitFor(() => Links(m).Length == 5 && !m.HotLinks.loading.activeSelf);
            Assert.Equal("Hot 1", Links(m)[0].title.text);
            // Once the last answer's hide has run, More answered with no list keeps the links and
            // hides the loading too.
            Host.RunFrames(30);
            // The backend is stopped so that Garbage can take its URL.
            BackendServer.Stop();
            using (Garbage())
            {
                m.HotLinks.hotLinkMoreBtn.Click();
                World.WaitFor(() => !m.HotLinks.loading.activeSelf);
            }
            // The backend is restarted before parsing and playing, which need it.
            BackendServer.Start();
            // The failed More left the 5 listed links in place.
            Assert.Equal(5, Links(m).Length);

            // The third link, /hot/3, is not in the backend's links list, so it fails with the
            // toast.
            ExpectToast(Links(m)[2].play);
            // /hot/2 parses to /media/2.mp4, the id being the part after "/hot/".
            World.Click(Links(m)[1].play, 60);
            World.WaitFor(() => SceneManager.GetActiveScene().name == "VideoPlayer");
            Assert.Equal(BackendServer.Url + "media/2.mp4", VideoSourceManager.Instance.GetCurrentVideoMedia().Path);
            Assert.Equal("Hot 2", VideoSourceManager.Instance.ParseVideo.Name);
        }

        // The extend panel's right group with its definition buttons, and the label on the controls.
        private static ExtendRightButtonGroup Definitions(Player p, out DefinitionTypeController label)
        {
            // Every part hangs under the player controller's object.
            GameObject v = p.Controller.gameObject;
            var right = Player.Add<ExtendRightButtonGroup>("Extend Right", v);
            right.videoPlayController = p.Controller;
            right.SubtitleText = Player.Add<Text>("Subtitle Text", right.SubtitleButton = Player.Make("Subtitle Button", v));
            right.TrackText = Player.Add<Text>("Track Text", right.TrackButton = Player.Make("Track Button", v));
            right.ImageUI = Player.Make("Image UI", v);
            right.VRUI = Player.Make("VR UI", v);
            right.CCUI = Player.Make("CC UI", v);
            label = Player.Add<DefinitionTypeController>("Definition", v);
            label.videoPlayController = p.Controller;
            label.videoDefinitionButton = Player.Add<Text>("Definition Text", v);
            // Buttons are indexed by VideoDefinitionType value 0 to 4, in the order LD, SD, HD,
            // FHD, 4K, as the tuple assignments below pair them.
            var buttons = new VideoDefinitionButton[5];
            for (int q = 0; q < 5; q++)
            {
                buttons[q] = Player.Add<VideoDefinitionButton>("Definition " + q, right.gameObject, false, typeof(Text));
                buttons[q].videoDefinitionType = (VideoDefinitionType)q;
                buttons[q].cacheProgressController = p.Cache;
                // Each button gets a CanvasGroup child, whose alpha the test reads to see which
                // definition is selected.
                Player.Make("Alpha", buttons[q].gameObject, true, typeof(CanvasGroup));
            }
            // The right group is given the buttons' Text components, while the label controller is
            // given the buttons themselves.
            Text[] texts = buttons.Select(b => b.GetComponent<Text>()).ToArray();
            (right.buttonLD, right.buttonSD, right.buttonHD, right.buttonFHD, right.button4k) = (texts[0], texts[1], texts[2], texts[3], texts[4]);
            (label.videoLDButton, label.videoSDButton, label.videoHDButton, label.videoFHDButton, label.video4KButton) = (buttons[0], buttons[1], buttons[2], buttons[3], buttons[4]);
            return right;
        }

        [Fact]
        public void TutorialVideoComesInTheDeviceLanguageAndThePlayerSwitchesItsDefinition()
        {
            BackendServer.Start();
            Directory.CreateDirectory(BackendServer.TutorialMedia);
            // The three English sources differ in width (128, 192, 256), so the width of the
            // loaded video tells which source played.
            foreach (var (height, size) in new[] { (720, "128x72"), (1080, "192x108"), (2160, "256x144") })
            {
                string file = Path.Combine(BackendServer.TutorialMedia, "en" + height + ".mp4");
                if (!File.Exists(file))
                {
                    // Written under a name that carries the process id and then moved into place,
                    // so the final path only ever holds a finished file. A file made by an earlier
                    // run is kept.
                    Process.Start("ffmpeg", "-v error -y -f lavfi -i testsrc=duration=20:size=" + size + ":rate=5 " + file + "." + Environment.ProcessId + ".mp4").WaitForExit();
                    File.Move(file + "." + Environment.ProcessId + ".mp4", file, true);
                }
            }
            foreach (var (language, title, prefix) in new[] { ("Chinese", "新手教程", "zh"), ("English", "Getting started", "en") })
            {
                World.Reset("NoviceHelp");
                // Chinese must pick the guide under "0" (新手教程, zh files) and English the one under
                // "1".
                Environment.SetEnvironmentVariable("VRPLAYER_LANGUAGE", language);
                NoviceHelpController help = SettingsAndTutorialBuilder.Tutorial();
                // The video item shows once the tutorial data has come.
                World.WaitFor(() => help.videoItem.gameObject.activeSelf);
                Assert.Equal(title, VideoSourceManager.Instance.NoviceHelpVideo.Name);
                // The largest source below 4K comes first.
                Assert.Equal(BackendServer.Url + "vrplayer-tutorial/" + prefix + "1080.mp4", VideoSourceManager.Instance.NoviceHelpVideo.Path);
            }

            // With NOVICEING set, the player scene plays the NoviceHelpVideo chosen above, the
            // English 1080 source.
            PlayerPrefs.SetString("NOVICEING", "NOVICEING");
            SceneManager.LoadScene("VideoPlayer");
            Host.RunFrames();
            ExtendRightButtonGroup right = null;
            DefinitionTypeController label = null;
            // right and label are caught by the callback so the test can use them after Build.
            Player p = Player.Build(x => right = Definitions(x, out label));
            p.Load();
            // A width of 192 is the en1080 file, shown as FHD.
            Assert.Equal(192, p.Media.GetVideoWidth());
            Assert.Equal("FHD", label.videoDefinitionButton.text);
            right.ActiveDefinition();
            // The tutorial's sources have qualities 2, 4 and 3, so only the HD, FHD and 4K buttons
            // show.
            Assert.Equal(new[] { false, false, true, true, true }, new[] { right.buttonLD, right.buttonSD, right.buttonHD, right.buttonFHD, right.button4k }.Select(b => b.gameObject.activeSelf));

            right.buttonHD.GetComponent<VRInteractiveItem>().Click();
            Host.RunFrames();
            p.Load();
            // Picking HD reloads the en720 file, which is 128 wide.
            Assert.Equal(128, p.Media.GetVideoWidth());
            Assert.Equal("HD", label.videoDefinitionButton.text);
            // The picked button is fully opaque and the others are drawn at half alpha.
            Assert.Equal(1f, right.buttonHD.GetComponentInChildren<CanvasGroup>().alpha);
            Assert.Equal(0.5f, right.buttonFHD.GetComponentInChildren<CanvasGroup>().alpha);

            // A video with other definitions lists its own from the top.
            p.Controller.CurrentVideo = JsonUtility.FromJson<NoviceVideoMedia>("{\"sources\":[{\"quality\":1},{\"quality\":0}]}");
            right.ActiveDefinition();
            // With only qualities 1 and 0, LD and SD take the top two places, at y 0.1 and 0.05.
            Assert.Equal((0.1f, 0.05f), (right.buttonLD.transform.localPosition.y, right.buttonSD.transform.localPosition.y));
        }

        [Fact]
        public void ATutorialWithOnly4KSourcesOpensThePlayerWhichReportsTheLoadFailure()
        {
            World.Reset();
            // The only source is 4K, the one the tutorial's choice of the largest source below 4K
            // skips.
            var video = JsonUtility.FromJson<NoviceVideoMedia>("{\"title\":\"Guide\",\"duration\":120,\"render_type\":0,\"sources\":[{\"url\":\"" + BackendServer.Url + "g.mp4\",\"quality\":4,\"width\":3840,\"height\":2160}]}");
            video.InitJsonConvertDefaultSource();
            VideoSourceManager.Instance.NoviceHelpVideo = video;
            PlayerPrefs.SetString("NOVICEING", "NOVICEING");
            SceneManager.LoadScene("VideoPlayer");
            Host.RunFrames();
            Player p = Player.Build(x => Definitions(x, out _));
            p.Load();
            // The player reports the failed load as its ERROR state.
            Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.ERROR, p.Media.GetCurrentState());
            // The start goes on past the tutorial's definition and puts the screen at its distance.
            Assert.Equal(4.2f, p.Controller.dynamic2DVideoRender.transform.position.z);
        }

        [Fact]
        public void LocalVideosWithAHashAndNoSavedRenderTypeTakeTheBackendMode()
        {
            BackendServer.Start();
            World.Reset();
            // A fresh folder, so that only a, b and c are listed.
            string media = Directory.CreateTempSubdirectory("vrplayer-modes").FullName;
            foreach (string name in new[] { "a", "b", "c" })
            {
                // The backend's play_modes are keyed by the SHA-1 hex of these texts: clip-a is
                // panoramic, clip-c is one_eighty, and clip-b is unknown.
                File.WriteAllText(Path.Combine(media, name + ".mp4"), BackendServer.Clip(name));
            }
            MainMenuBuilder.Media(media);
            // c has a saved render type under its path plus ":RenderType", set before the menu is
            // built.
            PlayerPrefs.SetString(Path.Combine(media, "c.mp4") + ":RenderType", VideoRenderType.STEREO_OU);
            MainMenuBuilder.Build();

            var videos = VideoSourceManager.Instance.LocalDataService.Category.Data;
            // Only a and b are awaited, since c already has a saved type.
            World.WaitFor(() => videos.Count == 3 && videos[0].renderType != null && videos[1].renderType != null);
            Assert.Equal(VideoRenderType.PANORAMIC, videos[0].renderType);
            // b is unknown to the backend, which the setter turns into mono; c keeps its saved type.
            Assert.Equal(VideoRenderType.MONO, videos[1].renderType);
            Assert.Equal(VideoRenderType.STEREO_OU, videos[2].RenderType);
        }

        [Fact]
        public void StereoChoicesInThePlayerUploadTheLastOneTenSecondsLaterAndBestModesWaitTillItStops()
        {
            BackendServer.Start();
            World.Reset();
            string path = Player.Video("upload.mp4", 30);
            LocalVideoMedia video = Player.Library(path)[0];
            // A known hash lets the upload's video_hash_v1 be checked.
            video.HashValue = BackendServer.Hash("upload");
            // The upload file collects lines from every test in the process, so only lines after
            // this count are this test's.
            int before = BackendServer.UploadLines().Length;
            var stereo = new VideoStereoButton[3];
            Player p = Player.Build(x =>
            {
                // Buttons exist for LeftRight (1) and UpDown (2) only, and index 0 stays null.
                for (int i = 1; i < 3; i++)
                {
                    stereo[i] = Player.Add<VideoStereoButton>("Stereo " + i, x.Controller.gameObject, true, typeof(VRVideoGUIInteractiveItem), typeof(CanvasGroup));
                    stereo[i].stereoType = (VideoStereoType)i;
                    stereo[i].m_CanvasGroup = stereo[i].GetComponent<CanvasGroup>();
                }
            });
            p.Load();
            Host.RunFrames(180);
            stereo[(int)VideoStereoType.LeftRight].GetComponent<VRInteractiveItem>().Click();
            Host.RunFrames(130);
            // The second choice within ten seconds replaces the first; its seconds count from the first.
            stereo[(int)VideoStereoType.UpDown].GetComponent<VRInteractiveItem>().Click();
            // The upload must come at least ten seconds after this second choice.
            float chosen = Time.time;

            // While a video plays, a mode the backend knows is kept aside and the render type stays.
            var other = new LocalVideoMedia { Name = "c.mp4", ParentPath = "/media/", HashValue = BackendServer.Hash(BackendServer.Clip("c")) };
            // Asked while the upload is still pending and another video plays.
            VideoSourceManager.Instance.ApiService.GetBestPlayMode(other);
            World.WaitFor(() => BackendServer.UploadLines().Length > before);
            Assert.True(Time.time - chosen >= 10f);
            Assert.Equal(VideoRenderType.ONE_EIGHTY, other.BestPlayModeRenderType);
            Assert.Null(other.renderType);
            // More frames and another real second pass, so that a second upload would have time to
            // show.
            Host.RunFrames(300);
            var clock = Stopwatch.StartNew();
            World.WaitFor(() => clock.Elapsed.TotalSeconds > 1);

            string[] sent = BackendServer.UploadLines().Skip(before).ToArray();
            // One line only: the LeftRight choice was replaced and never sent.
            Assert.Single(sent);
            JsonNode metadata = JsonNode.Parse(sent[0])["metadata"];
            Assert.Equal(BackendServer.Hash("upload"), (string)metadata["video_hash_v1"]);
            // The UpDown choice is sent as STEREO_OU.
            Assert.Equal(VideoRenderType.STEREO_OU, (string)metadata["video_render_type"]);
            Assert.Equal(path, (string)metadata["path"]);
            Assert.Equal("upload.mp4", (string)metadata["filename"]);
            Assert.Equal(2, (int)metadata["played_seconds"]);
        }

        // Answers every request with a page that is not JSON.
        private static IDisposable Garbage()
        {
            var listener = new HttpListener();
            // Same prefix as the backend, so the backend must be stopped before this is called.
            listener.Prefixes.Add(BackendServer.Url);
            listener.Start();
            // Serves the page on a background task until the caller disposes the returned
            // listener.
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
            // Returned as IDisposable: disposing the HttpListener closes it and frees the URL.
            return listener;
        }

        [Fact]
        public void BackendDownOrAnsweringGarbageListsNothingAndReportsTheParseError()
        {
            // The backend stays down for the whole test; without Garbage, connections are refused.
            BackendServer.Stop();
            foreach (bool garbage in new[] { false, true })
            {
                // using accepts null and then disposes nothing, so one body covers both cases.
                using (garbage ? Garbage() : null)
                {
                    World.Reset();
                    // The featured tab, so the menu asks for categories at once.
                    PlayerPrefs.SetInt("LAST_TAB", 1);
                    var m = MainMenuBuilder.Build();
                    VideoSourceManager manager = VideoSourceManager.Instance;
                    // The tutorial request is started directly.
                    manager.StartCoroutine(manager.NoviceHelpDataService.RequestNoviceVideo());
                    string error = null;
                    // error becomes "parsed" on success, or else the error text.
                    manager.ApiService.RequestParseUrl(BackendServer.Url + "watch/c01", r => error = "parsed", e => error = e);
                    Host.RunFrames(60);
                    // After 60 frames with no answer, the loading area still shows.
                    Assert.True(m.NavBar.loadingArea.activeSelf);
                    // The found tab makes the menu request hot links too.
                    World.Click(m.NavBar.found, 60);
                    World.WaitFor(() => error != null);
                    var clock = Stopwatch.StartNew();
                    // Another 1.5 real seconds let every late answer land before the checks on
                    // empty lists.
                    World.WaitFor(() => clock.Elapsed.TotalSeconds > 1.5);
                    // A refused connection and a non-JSON page give different error prefixes.
                    Assert.StartsWith(garbage ? "parse json error" : "Connection refused", error);
                    Assert.Empty(TabItems(m));
                    Assert.Empty(Links(m));
                    Assert.Null(manager.NoviceHelpVideo);
                }
            }
        }
    }
}
