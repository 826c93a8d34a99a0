/*
 * Drives the MainMenu, NoviceHelp and VideoPlayer scenes frame by frame. It checks what the user
 * would see and what gets saved: which tab areas and top buttons are on, which PlayerPrefs keys
 * change, which scene becomes active, and how slides and fades move over time. Each test starts
 * from World.Reset, which destroys every object and clears PlayerPrefs. It then seeds PlayerPrefs,
 * OVRInput, VideoSourceManager fields or environment variables before the scene's objects
 * activate, because the scripts read them in their first frames. Time passes only through
 * Host.RunFrames, World.Until (counted frames) and World.WaitFor (real time, for work on other
 * threads), so the frame counts in the assertions are timings.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VRPlayer.DataModels;
using VRPlayer.GUIs;
using VRPlayer.MedaiPlayer;
using VRStandardAssets.Utils;
using Xunit;

namespace VRPlayer.Tests
{
    /// <summary>
    /// Main-menu tabs, the Settings panel, the tutorial scene, the language of the texts, toasts
    /// and the small main-menu parts.
    /// </summary>
    public class MenuSettingsTutorialTests
    {
        /// <summary>The MainMenu scene on a media folder (empty unless given); before runs after the reset.</summary>
        private static MainMenuBuilder Open(Action before = null, string media = null)
        {
            // Reset must come first: it wipes PlayerPrefs and every object, so anything seeded
            // before it would be lost.
            World.Reset();
            MainMenuBuilder.Media(media);
            // Clears controller input left by an earlier test; a test that needs a connected
            // controller sets it in before.
            OVRInput.SetState(new OVRInput.State());
            // Runs between the reset and Build, so values it sets are in place when the menu's
            // scripts start.
            before?.Invoke();
            return MainMenuBuilder.Build();
        }

        private static void UntilScene(string name)
        {
            // Scene loads take several frames; this fails the test if the named scene is not
            // active within 90 counted frames.
            World.Until(() => SceneManager.GetActiveScene().name == name, 90);
        }

        // The tab areas, top buttons and lists that show, by name.
        private static string Shown(MainMenuBuilder m)
        {
            // The order of this array fixes the order of names in the string the tests compare
            // against.
            GameObject[] parts =
            {
                m.NavBar.pageHintArea, m.NavBar.settingArea, m.NavBar.foundArea, m.NavBar.airplayArea, m.NavBar.emptArea,
                m.Top.tabs, m.Top.refresh, m.Top.switchMode, m.Top.breakAirPlay, m.Top.webHome, m.Top.webPrev, m.Top.webNext,
                m.List.localList.gameObject, m.List.featuredList.gameObject, m.List.airplayList.gameObject
            };
            // Only each part's own activeSelf flag counts, not its parents'. For example, the
            // AirPlay tab yields "AirPlay Area, AirPlay List".
            return string.Join(", ", parts.Where(p => p.activeSelf).Select(p => p.name));
        }

        [Fact]
        public void LastTabAirPlayOpensAtStartAndEachTabShowsItsAreasAndTopButtons()
        {
            // LAST_TAB values seen across these tests: 0 Local, 1 Featured (sample), 2 AirPlay, 3
            // Found (web), 4 Setting.
            var m = Open(() => PlayerPrefs.SetInt("LAST_TAB", 2));
            // Added before the first frame, since the scene holds the Settings panel from the
            // start.
            SettingsAndTutorialBuilder.Settings(m);
            Host.RunFrames();
            Assert.Equal(TabType.AIRPLAY, VideoSourceManager.Instance.CurrentTabType);
            Assert.Equal("AirPlay Area, AirPlay List", Shown(m));
            // The selected tab's label is white while the others are dimmed to alpha 0.4.
            Assert.Equal(Color.white, m.NavBar.airPlayCategoryText.color);
            Assert.Equal(0.4f, m.NavBar.localVideoCategoryText.color.a);

            World.Click(m.NavBar.setting);
            Assert.Equal("Setting Area", Shown(m));
            // Each tab click saves LAST_TAB at once, without waiting for any frames.
            Assert.Equal(4, PlayerPrefs.GetInt("LAST_TAB"));

            World.Click(m.NavBar.found);
            Assert.Equal("Found Area, Web Home, Web Prev, Web Next", Shown(m));
            Assert.Equal(3, PlayerPrefs.GetInt("LAST_TAB"));

            World.Click(m.NavBar.sample);
            Assert.Equal("Page Hint Area, Tabs, Featured List", Shown(m));
            // The loading spinner is not among the parts Shown lists, so it is checked on its own
            // while the featured list loads.
            Assert.True(m.NavBar.loadingArea.activeSelf);
            Assert.Equal(1, PlayerPrefs.GetInt("LAST_TAB"));

            World.Click(m.NavBar.local);
            Assert.Equal(TabType.LOCAL, VideoSourceManager.Instance.CurrentTabType);
            // The local list loads outside the frame loop, so this waits in real time rather than
            // for a frame count.
            World.WaitFor(() => !m.NavBar.loadingArea.activeSelf);
            // With no media, the local tab shows its Empty Area beside the list.
            Assert.Equal("Page Hint Area, Empty Area, Refresh, Switch Mode, Local List", Shown(m));
            Assert.Equal(0, PlayerPrefs.GetInt("LAST_TAB"));
        }

        [Fact]
        public void LastTabFoundOpensAtStart()
        {
            var m = Open(() => PlayerPrefs.SetInt("LAST_TAB", 3));
            Host.RunFrames();
            Assert.Equal(TabType.WEB, VideoSourceManager.Instance.CurrentTabType);
            Assert.Equal("Found Area, Web Home, Web Prev, Web Next", Shown(m));
        }

        [Fact]
        public void LeavingTheFeaturedTabWhileItLoadsTakesItsSpinnerAway()
        {
            // One video in the media folder gives the local tab something to load.
            string media = Directory.CreateTempSubdirectory("vrplayer-media").FullName;
            File.Copy(Player.Video("a.mp4", 20), Path.Combine(media, "a.mp4"));
            var m = Open(media: media);
            // Waits until the first local load is done and its spinner is gone, so any spinner
            // seen next belongs to the featured tab.
            World.WaitFor(() => VideoSourceManager.Instance.LocalDataService.IsLoadedData && !m.NavBar.loadingArea.activeSelf);
            // Leaves the loading featured tab once through each of the other three tabs.
            foreach (GameObject tab in new[] { m.NavBar.setting, m.NavBar.found, m.NavBar.local })
            {
                World.Click(m.NavBar.sample);
                Assert.True(m.NavBar.loadingArea.activeSelf);
                // The 60 frames let pending loading work finish, so a spinner turned back on late
                // would still be caught.
                World.Click(tab, 60);
                Assert.False(m.NavBar.loadingArea.activeSelf, tab.name);
            }
        }

        [Fact]
        public void InsideAFolderTheTabsHideAndLeavingItShowsAllFiveAgain()
        {
            var m = Open(() =>
            {
                // Both values are set before Build, so the menu starts inside the folder.
                VideoSourceManager.Instance.VideoBrowseStyle = VideoBrowseStyle.FolderStyle;
                VideoSourceManager.Instance.CurrentFolder = new VideoFolder("/media/Trips", "Trips");
            });
            Host.RunFrames();
            GameObject[] tabs = { m.NavBar.local, m.NavBar.sample, m.NavBar.found, m.NavBar.airplay, m.NavBar.setting };
            // Inside a folder, none of the five tabs show.
            Assert.DoesNotContain(tabs, t => t.activeSelf);
            Assert.Equal("Trips", m.Top.folder.GetComponentInChildren<Text>().text);
            Assert.True(m.Top.back.activeSelf);
            Assert.False(m.Top.switchMode.activeSelf);

            // Back leaves the folder: the current folder is cleared, the tabs return and Switch
            // Mode shows again.
            World.Click(m.Top.back);
            Assert.All(tabs, t => Assert.True(t.activeSelf, t.name));
            Assert.Null(VideoSourceManager.Instance.CurrentFolder);
            Assert.True(m.Top.switchMode.activeSelf);
            Assert.False(m.Top.back.activeSelf || m.Top.folder.activeSelf);
        }

        [Fact]
        public void InteractionSwitchSlidesAndSavesTheSettingOnceTheAnimationCompletes()
        {
            var m = Open(() =>
            {
                PlayerPrefs.SetInt("LAST_TAB", 4);
                // Opens on the Setting tab with the right remote connected, so the interaction
                // switch starts open and handle use is on.
                OVRInput.SetState(new OVRInput.State { connected = OVRInput.Controller.RTrackedRemote });
            });
            SwitchButton button = SettingsAndTutorialBuilder.Settings(m).interactionButton;
            Host.RunFrames(3);
            Assert.True(button.IsOpen);
            Assert.True(HandleController.Instance.IsUseHandle);

            World.Click(button.gameObject, 6); // half of the 0.2 s slide
            // Mid-slide the circle is near x 0, between the open end at 0.11 and the closed end at
            // -0.11. The setting still reads 1, as it is saved only when the slide ends.
            Assert.InRange(button.circle.transform.localPosition.x, -0.03f, 0.03f);
            Assert.Equal(1, PlayerPrefs.GetInt("SETTING_INTERACTION"));
            // Six plus seven frames pass the slide's end, so the circle rests at -0.11 and the
            // setting and handle use switch off.
            Host.RunFrames(7);
            Assert.Equal(-0.11f, button.circle.transform.localPosition.x, 3);
            Assert.Equal(0, PlayerPrefs.GetInt("SETTING_INTERACTION"));
            Assert.False(HandleController.Instance.IsUseHandle);

            // Thirteen frames cover a whole slide in one call.
            World.Click(button.gameObject, 13);
            Assert.Equal(0.11f, button.circle.transform.localPosition.x, 3);
            Assert.True(HandleController.Instance.IsUseHandle);
        }

        [Fact]
        public void SwitchesStartFromSavedValuesInteractionNeedsAControllerAndEnterOpensTheTutorial()
        {
            var m = Open(() =>
            {
                PlayerPrefs.SetInt("LAST_TAB", 4);
                PlayerPrefs.SetInt("SETTING_INTERACTION", 0);
                PlayerPrefs.SetInt("SETTING_AUTO_RECOGNIZE", 0);
            });
            SettingController s = SettingsAndTutorialBuilder.Settings(m);
            Host.RunFrames();
            Assert.False(s.autoRecognizeVideoButton.IsOpen);
            Assert.Equal(-0.11f, s.autoRecognizeVideoButton.circle.transform.localPosition.x, 3);
            Assert.True(s.subtitleButton.IsOpen);
            Assert.Equal("Handle mode", s.interactionText.text);

            // No controller is connected, so clicking the interaction switch leaves it closed and
            // the saved value stays 0.
            World.Click(s.interactionButton.gameObject, 15);
            Assert.False(s.interactionButton.IsOpen);
            Assert.Equal(0, PlayerPrefs.GetInt("SETTING_INTERACTION"));
            World.Click(s.autoRecognizeVideoButton.gameObject, 15);
            World.Click(s.subtitleButton.gameObject, 15);
            Assert.Equal(1, PlayerPrefs.GetInt("SETTING_AUTO_RECOGNIZE"));
            // The key is read exactly as the scripts store it.
            Assert.Equal(0, PlayerPrefs.GetInt("SETTING_PC_SUBITLE"));

            Host.RunFrames(30); // the scene's fade-in is over
            // The tutorial scene loads after a delay: 50 frames after the click "Test" is still
            // active, and UntilScene waits for NoviceHelp.
            World.Click(s.noviceHelperButton.gameObject, 50);
            Assert.Equal("Test", SceneManager.GetActiveScene().name);
            UntilScene("NoviceHelp");
        }

        private static NoviceVideoMedia TutorialVideo()
        {
            // Doubled braces are literal braces for string.Format: {0} goes into the file name,
            // {1} is quality, {2} and {3} are width and height.
            string source = "{{\"url\":\"" + BackendServer.Url + "media/guide_{0}.mp4\",\"quality\":{1},\"width\":{2},\"height\":{3}}}";
            var video = JsonUtility.FromJson<NoviceVideoMedia>("{\"id\":\"guide\",\"title\":\"Getting started\",\"duration\":120,\"render_type\":0,\"sources\":["
                + string.Format(source, 720, 2, 1280, 720) + "," + string.Format(source, 2160, 4, 3840, 2160) + "," + string.Format(source, 1080, 3, 1920, 1080) + "]}");
            // JsonUtility only fills fields, so the default source is prepared in this separate
            // call before the video is used.
            video.InitJsonConvertDefaultSource();
            return video;
        }

        [Fact]
        public void TutorialShowsItsVideoTileOnStepTwoAndThePlayButtonPlaysTheTutorialVideo()
        {
            // Resets into the NoviceHelp scene, so the active scene's name matches from the start.
            World.Reset("NoviceHelp");
            NoviceHelpController help = SettingsAndTutorialBuilder.Tutorial();
            Host.RunFrames();
            Assert.True(help.progress.activeSelf);
            // Until the tutorial video is known, the progress area shows "Loading..." and the tile
            // stays hidden.
            Assert.Equal("Loading...", help.progressHint.text);
            Assert.False(help.videoItem.gameObject.activeSelf);

            // Assigning the video on the manager is enough; by the next frame the tile shows with
            // its collider enabled.
            VideoSourceManager.Instance.NoviceHelpVideo = TutorialVideo();
            Host.RunFrames();
            Assert.False(help.progress.activeSelf);
            Assert.True(help.videoItem.gameObject.activeSelf);
            Assert.True(help.videoItem.GetComponent<BoxCollider>().enabled);
            Assert.Equal("Getting started", ((Text)MainMenuBuilder.Get(help.videoItem, "nameTitle")).text);
            // The duration of 120 seconds is shown as "2:00".
            Assert.Equal("2:00", help.videoItem.durationTitle.text);

            World.Click(help.nextSetupVrItem.gameObject);
            Assert.False(help.setup1.activeSelf);
            Assert.True(help.videoItem.playButton.gameObject.activeInHierarchy);
            Host.RunFrames(60); // the scene's fade-in is over
            // The builder marks this play button as not in the main menu; its click leads to the
            // VideoPlayer scene.
            World.Click(help.videoItem.playButtonScript.gameObject);
            UntilScene("VideoPlayer");
            BaseVideoMedia current = VideoSourceManager.Instance.GetCurrentVideoMedia();
            Assert.Same(VideoSourceManager.Instance.NoviceHelpVideo, current);
            // The played path comes from the default source, the 1080 entry.
            Assert.EndsWith("guide_1080.mp4", current.Path);
        }

        [Fact]
        public void HandSlidesUpAndHidesAndSkipClearsTheTutorialFlagAndReturnsToTheMainMenu()
        {
            World.Reset("NoviceHelp");
            NoviceHelpController help = SettingsAndTutorialBuilder.Tutorial();
            // The builder starts the hand at y -0.5, and it slides up along Y.
            Transform hand = help.setup1.transform.Find("Hand");
            Host.RunFrames(60);
            // After 60 frames the hand has reached about y 0.
            Assert.InRange(hand.position.y, -0.02f, 0.02f);
            Host.RunFrames(65);
            // By 125 frames the hand has hidden itself.
            Assert.False(hand.gameObject.activeSelf);

            World.Click(help.nextSetupVrItem.gameObject);
            // Moving to step two sets the NOVICEING flag, and Skip deletes it before returning to
            // the main menu.
            Assert.True(PlayerPrefs.HasKey("NOVICEING"));
            World.Click(help.skipSetupVrItem.gameObject);
            Assert.False(PlayerPrefs.HasKey("NOVICEING"));
            UntilScene("MainMenu");
        }

        [Fact]
        public void ViveHelpInThePlayerShowsItsHintAndAClickHidesIt()
        {
            World.Reset("VideoPlayer");
            Player.Library(Player.Video("a.mp4", 20));
            ViveHelpController help = null;
            // Fields are filled in the build callback, before the player's objects activate.
            Player.Build(p =>
            {
                p.Controller.ViveHelp.SetActive(true);
                help = p.Controller.ViveHelp.AddComponent<ViveHelpController>();
                help.videoPlayScene = p.Scene;
                help.viveHelpText = Player.Add<Text>("Text", p.Controller.ViveHelp);
            });
            Host.RunFrames();
            Assert.Equal("Tap ApplicationMenu to Reposition", help.viveHelpText.text);
            // Any click on the player hides the hint.
            Player.Click();
            Assert.False(help.gameObject.activeSelf);
        }

        private static ProgressAnim Progress(GameObject parent)
        {
            ProgressAnim progress = World.Child(parent, "Progress").AddComponent<ProgressAnim>();
            progress.text = SettingsAndTutorialBuilder.Text(progress.gameObject, "Text");
            return progress;
        }

        [Fact]
        public void WithTheLanguageSetToJapaneseTextsReadInJapaneseAndAnUnknownOneFallsBackToEnglish()
        {
            World.Reset();
            // The language comes from this environment variable; World.Reset clears it at the
            // start of each test.
            Environment.SetEnvironmentVariable("VRPLAYER_LANGUAGE", "Japanese");
            var distance = World.Create<ChangDisLanguage>("Distance", d => d.gameObject.AddComponent<Text>());
            var dialog = World.Create<LoadingDialog>("Open Page Dialog", d => d.progressAnim = Progress(d.gameObject));
            // Both texts are set on creation, before any frame runs.
            Assert.Equal("距離", distance.GetComponent<Text>().text);
            // The progress first shows its generic loading text; one frame later the dialog
            // replaces it with its own.
            Assert.Equal("必死に読み込み中...", dialog.progressAnim.text.text);
            Host.RunFrames();
            Assert.Equal("ホームページを開いています…", dialog.progressAnim.text.text);

            Environment.SetEnvironmentVariable("VRPLAYER_LANGUAGE", "Spanish");
            // A language with no texts falls back to the English "Loading...".
            Assert.Equal("Loading...", World.Create<ProgressAnim>("Progress", p => p.text = SettingsAndTutorialBuilder.Text(p.gameObject, "Text")).text.text);
        }

        [Fact]
        public void AnUnreachableComputerShowsItsErrorOnTheToastWhichFadesAfterTwoSeconds()
        {
            World.Reset();
            ToastController toast = SettingsAndTutorialBuilder.Toast();
            Host.RunFrames();
            CanvasGroup group = toast.GetComponent<CanvasGroup>();
            Text text = toast.GetComponentInChildren<Text>();

            // This connection is expected to fail, and its error text is what reaches the toast.
            VideoSourceManager.Instance.AirPlayDataService.ConnectToServerWrapper("http://127.0.0.1:9/config");
            // The failure arrives outside the frame loop, hence the real-time wait.
            World.WaitFor(() => text.text != "");
            Assert.Equal(1f, group.alpha);
            float shown = Time.time;
            World.Until(() => group.alpha <= 0f, 240);
            // The toast stays at full alpha for about two seconds and then fades. Reaching 0 takes
            // between 2.5 and 3.2 seconds of game time.
            Assert.InRange(Time.time - shown, 2.5f, 3.2f);
        }

        // The MainMenu with MainMenuContainer on its scene object, the head turned as given.
        private static MainMenuContainer Menu(Quaternion head, bool openedBefore)
        {
            var m = Open(() =>
            {
                if (openedBefore)
                {
                    PlayerPrefs.SetString("FIRST_MAIN_UI", "FIRST_MAIN_UI");
                }
            });
            GameObject root = m.Scene.transform.parent.gameObject;
            // The root goes inactive so MainRoot is set before the container's first callbacks run
            // on reactivation.
            root.SetActive(false);
            MainMenuContainer container = m.Scene.gameObject.AddComponent<MainMenuContainer>();
            container.MainRoot = GameObject.Find("Main");
            root.SetActive(true);
            // The head is turned before any frame runs, so the container sees this rotation when
            // it first places the menu.
            m.Scene.UsedCamera.transform.rotation = head;
            Host.RunFrames(30);
            return container;
        }

        [Fact]
        public void FromTheSecondOpenTheMenuTurnsToWhereTheHeadLooks()
        {
            MainMenuContainer first = Menu(Quaternion.Euler(0f, 40f, 0f), false);
            // On the first open the menu keeps the identity rotation whatever the head's 40° turn.
            Assert.Equal(Quaternion.identity, first.MainRoot.transform.rotation);
            Assert.True(PlayerPrefs.HasKey("FIRST_MAIN_UI"));

            MainMenuContainer.IsOpenYAxisAngleCheck = true; // back from the player
            MainMenuContainer second = Menu(Quaternion.Euler(300f, 100f, 0f), true);
            // Euler values are compared as strings to absorb float noise. Here a yaw of 100
            // becomes 90 while the pitch of 300 is kept, and the one-shot flag is cleared after
            // use.
            Assert.Equal(new Vector3(300f, 90f, 0f).ToString(), second.MainRoot.transform.eulerAngles.ToString());
            Assert.False(MainMenuContainer.IsOpenYAxisAngleCheck);

            second.GetComponent<VRPlayer.Scenes.MainMenuScene>().UsedCamera.transform.rotation = Quaternion.Euler(20f, 100f, 0f);
            // Recenter follows the head's yaw of 100 exactly and zeroes the pitch of 20.
            second.Recenter();
            Assert.Equal(new Vector3(0f, 100f, 0f).ToString(), second.MainRoot.transform.eulerAngles.ToString());
        }

        [Fact]
        public void GazedFolderTilePopsOutAndGrowsAndSettlesBackWhenLeft()
        {
            string media = Directory.CreateTempSubdirectory("vrplayer-media").FullName;
            Directory.CreateDirectory(Path.Combine(media, "A"));
            // Writes a one-second generated clip into folder A so the menu lists a folder tile; it
            // needs ffmpeg on the path.
            Process.Start("ffmpeg", "-v error -f lavfi -i testsrc=duration=1:size=160x120:rate=10 " + Path.Combine(media, "A", "a.mp4")).WaitForExit();
            var m = Open(() => VideoSourceManager.Instance.VideoBrowseStyle = VideoBrowseStyle.FolderStyle, media);
            World.WaitFor(() => m.List.localList.GetComponentInChildren<MainMenuFolderItem>() != null);
            MainMenuFolderItem tile = m.List.localList.GetComponentInChildren<MainMenuFolderItem>();
            // Lets the tile settle for 30 frames before its resting scale is taken.
            Host.RunFrames(30);
            float scale = tile.transform.localScale.x;

            tile.canvas[0].GetComponent<VRInteractiveItem>().Over();
            Host.RunFrames(60);
            // Gazed, the tile moves to its popup position, its cover and canvas come forward to z
            // -0.19 and -0.18, and its scale grows by about 0.06.
            Assert.Equal(tile.PopupPosition.ToString(), tile.transform.localPosition.ToString());
            Assert.Equal(-0.19f, tile.coverPanel.transform.localPosition.z, 3);
            Assert.Equal(-0.18f, tile.canvas[0].transform.localPosition.z, 3);
            Assert.InRange(tile.transform.localScale.x, scale + 0.05f, scale + 0.07f);

            tile.canvas[0].GetComponent<VRInteractiveItem>().Out();
            Host.RunFrames(70);
            // Once the gaze leaves, the position, cover depth and scale return to rest.
            Assert.Equal(tile.OriginLocalPosition.ToString(), tile.transform.localPosition.ToString());
            Assert.Equal(0f, tile.coverPanel.transform.localPosition.z, 3);
            Assert.InRange(tile.transform.localScale.x, scale - 0.002f, scale);
        }

        [Fact]
        public void SpinnerTurnsWhileRefreshingAndFadersFollowTheirFlags()
        {
            World.Reset();
            var spinner = World.Create<AutoSpinningScript>("Refresh", s => World.Child(s.gameObject, "Icon", typeof(RawImage)));
            Transform icon = spinner.transform.Find("Icon");
            Host.RunFrames(5);
            // The icon does not turn until IsRotate is set.
            Assert.Equal(0f, icon.eulerAngles.z);
            spinner.IsRotate = true;
            Host.RunFrames(10);
            // Ten frames of rotation turn the icon 60°.
            Assert.Equal(60f, icon.eulerAngles.z, 1);
            spinner.IsRotate = false;
            Host.RunFrames(10);
            // After IsRotate is cleared the icon still turns another 60° over the next ten frames.
            Assert.Equal(120f, icon.eulerAngles.z, 1);

            var fader = World.Create<CanvasGroupFadeInOutScript>("Hint");
            CanvasGroup group = fader.GetComponent<CanvasGroup>();
            fader.isVisible = false;
            // Eleven frames are enough for the fader to go fully out, and eleven more to come
            // fully back.
            Host.RunFrames(11);
            Assert.True(group.alpha <= 0f);
            fader.isVisible = true;
            Host.RunFrames(11);
            Assert.True(group.alpha >= 1f);

            var hint = World.Create<SubtitleHint>("Subtitle Hint");
            CanvasGroup hintGroup = hint.GetComponent<CanvasGroup>();
            Host.RunFrames(90);
            // The subtitle hint is at about half alpha after 90 frames and has turned itself off
            // by 182.
            Assert.InRange(hintGroup.alpha, 0.48f, 0.52f);
            Host.RunFrames(92);
            Assert.False(hint.gameObject.activeSelf);
            hint.gameObject.SetActive(true);
            Host.RunFrames();
            // Turning the hint back on restores almost full alpha within one frame.
            Assert.True(hintGroup.alpha > 0.98f);
        }
    }
}
