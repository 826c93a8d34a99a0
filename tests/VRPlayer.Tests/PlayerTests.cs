/*
 * Plays short test videos in the VideoPlayer scene and checks what a viewer would see. Each test
 * resets the world, fills the library or an external video, loads the scene for a frame, builds
 * the player and waits until the plugin is ready and playing. It then acts through gaze presses,
 * trigger clicks and swipes. Positions are in milliseconds and are checked in ranges that allow a
 * few frames of drift. The shared 20 s video is made once and then reused by later tests.
 */
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VRPlayer.DataModels;
using VRPlayer.i18n;
using VRPlayer.MedaiPlayer;
using Xunit;

namespace VRPlayer.Tests
{
    public class PlayerTests
    {
        /// <summary>
        /// Made, or found in the temp folder, when the class is first used, and shared by every
        /// test.
        /// </summary>
        private static readonly string A = Player.Video("a.mp4", 20);

        private static Player Play(params string[] videos)
        {
            World.Reset("VideoPlayer");
            Player.Library(videos);
            return Start();
        }

        private static Player Start()
        {
            // The scene loads and runs a frame before Build, so the built parts join an already
            // loaded scene.
            SceneManager.LoadScene("VideoPlayer");
            Host.RunFrames();
            Player p = Player.Build();
            p.Load();
            // Start returns only once playback runs, with a limit of 60.
            World.Until(() => p.Controller.IsPlaying, 60);
            return p;
        }

        [Fact]
        public void PlaysPausesSeeksAndResumesWhereItWasLeft()
        {
            Player p = Play(A);
            BaseVideoMedia video = p.Controller.CurrentVideo;
            Assert.Equal("a.mp4", p.Controller.videoTitle.text);
            // 20000 ms is the ffprobe duration that Library stored for the 20 s video.
            Assert.Equal(20000, p.Controller.VideoDuration);
            Host.RunFrames(60);
            // Sixty frames after start the position is expected near one second.
            Assert.InRange(p.Controller.SeekPosition, 900, 1100);
            Assert.True(p.Controller.dynamic2DVideoRender.activeSelf);
            Assert.False(p.Cache.progressHint.gameObject.activeSelf);

            p.ShowControls();
            p.Press(p.PlayButton);
            int paused = p.Controller.SeekPosition;
            Host.RunFrames(30);
            Assert.Equal(paused, p.Controller.SeekPosition);
            p.Press(p.PlayButton);
            Assert.True(p.Controller.IsPlaying);
            // 0.4 of 20 s is 8000 ms; the upper bound of 8100 leaves room for a frame of play.
            p.Press(p.ProgressBar, 0.4f);
            Host.RunFrames();
            Assert.InRange(p.Controller.SeekPosition, 8000, 8100);
            Assert.Equal("00:08", p.ProgressBar.videoCurrentTime.text);
            Assert.Equal("00:20", p.ProgressBar.videoTotalTime.text);

            p.Press(p.Home);
            World.Until(() => SceneManager.GetActiveScene().name == "MainMenu", 120);
            int saved = video.LastWatched;
            // LastWatched, saved on the way home, must lie at or after the seek and before the
            // scene change took too long.
            Assert.InRange(saved, 8100, 10000);
            p = Start();
            // A fresh Start resumes at the saved position, within 100 ms.
            Assert.InRange(p.Controller.SeekPosition, saved, saved + 100);
        }

        [Fact]
        public void ResumesOnlyFromFiveSecondsInToFiveSecondsBeforeTheEnd()
        {
            World.Reset("VideoPlayer");
            BaseVideoMedia video = Player.Library(A)[0];
            // Both 5000 and 15000, five seconds from either end of the 20 s video, fall outside
            // the resume range, so playback starts at 0.
            foreach (int saved in new[] { 5000, 15000 })
            {
                PlayerPrefs.SetString(video.LastWatchedHashCode, saved.ToString());
                Assert.InRange(Start().Controller.SeekPosition, 0, 100);
            }
        }

        [Fact]
        public void TheEndShowsTheControlsForReplayAndSeeksStayInsideTheVideo()
        {
            World.Reset("VideoPlayer");
            BaseVideoMedia video = Player.Library(A)[0];
            // A resume point of 3 s, read from the same prefs key, before the scene starts.
            PlayerPrefs.SetString(video.LastWatchedHashCode, "3000");
            Player p = Start();
            // The 0.9 swipe is expected to run from about 3 s to past the end, with the limit of 5
            // for reaching IsEnded.
            Player.Swipe(0.9f);
            World.Until(() => p.Controller.IsEnded, 5);
            Assert.Equal(20000, p.Controller.SeekPosition);
            Host.RunFrames(20);
            Assert.True(p.ControllerUI.activeSelf);
            Assert.Equal(1f, p.PlayButton.replayIcon.color.a);
            // Reaching the end clears the saved resume point to 0.
            Assert.Equal(0, video.LastWatched);

            // At the end the play button replays, and the reload is awaited with Load.
            p.Press(p.PlayButton);
            p.Load();
            World.Until(() => p.Controller.IsPlaying, 60);
            p.Press(p.Rewind);
            // Rewind near 0 stays at or above 0.
            Assert.InRange(p.Controller.SeekPosition, 0, 100);
            p.Press(p.Forward);
            // Forward from about 0 is expected to land at about 15 s.
            Assert.InRange(p.Controller.SeekPosition, 15000, 15200);
            Player.Swipe(-0.3f);
            // The -0.3 swipe is expected to take about 10 s off, from 15 s to 5 s.
            Assert.InRange(p.Controller.SeekPosition, 5000, 5200);
        }

        [Fact]
        public void NextAndPreviousStopAtTheEndsOfTheList()
        {
            Player p = Play(A, Player.Video("b.mp4", 20));
            BaseVideoMedia first = p.Controller.CurrentVideo;
            p.ShowControls();
            // At index 0 Previous leaves the index and playback unchanged.
            p.Press(p.Previous);
            Assert.Equal(0, VideoSourceManager.Instance.Index);
            Assert.True(p.Controller.IsPlaying);

            p.Press(p.ProgressBar, 0.5f);
            p.Press(p.Next);
            Assert.Equal(1, VideoSourceManager.Instance.Index);
            Assert.Equal("b.mp4", p.Controller.videoTitle.text);
            // Leaving the first video at 0.5, about 10 s, saves that position as its resume point.
            Assert.InRange(first.LastWatched, 10000, 10200);
            p.Load();
            p.ShowControls();
            // At the last index Next leaves the index and playback unchanged.
            p.Press(p.Next);
            Assert.Equal(1, VideoSourceManager.Instance.Index);
            Assert.True(p.Controller.IsPlaying);

            p.Press(p.Previous);
            // Same instance, not merely an equal one, taken from the library.
            Assert.Same(first, p.Controller.CurrentVideo);
            p.Load();
            World.Until(() => p.Controller.IsPlaying, 60);
            // The first video resumes from the position saved when Next was pressed.
            Assert.InRange(p.Controller.SeekPosition, 10000, 10300);
        }

        [Fact]
        public void AClickShowsTheControlsAndTheyHideAfterThreeSeconds()
        {
            Player p = Play(A);
            Assert.False(p.ControllerUI.activeSelf);
            p.ShowControls();
            // Real time passes here, with one frame after it, so the hide timer is checked against
            // the clock, not frame counts.
            Thread.Sleep(2000);
            Host.RunFrames();
            Assert.True(p.ControllerUI.activeSelf);
            Thread.Sleep(1200);
            Host.RunFrames();
            // At 3.2 s the controls must be gone.
            Assert.False(p.ControllerUI.activeSelf);

            p.ShowControls();
            // A click on nothing while the controls show hides them.
            Player.Click();
            World.Until(() => !p.ControllerUI.activeSelf, 30);
        }

        [Fact]
        public void TheVolumeBarSetsTheStreamVolume()
        {
            Player p = Play(A);
            p.ShowControls();
            p.Press(p.Volume, 0.7f);
            Assert.Equal(10, PluginUtils.VolumeUtil.getStreamVolume());
            // The fill is expected to be 10/15 to three decimals, matching the stream volume of
            // 10.
            Assert.Equal(10f / 15, p.Volume.progressBarImage.fillAmount, 3);
        }

        [Fact]
        public void AStreamShowsTheLoadingHintWhileItBuffersAfterASeek()
        {
            using var server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:18734/");
            server.Start();
            Task.Run(() =>
            {
                while (server.IsListening)
                {
                    // Any request gets the whole file in one non-blocking response.
                    server.GetContext().Response.Close(File.ReadAllBytes(A), false);
                }
            });
            World.Reset("VideoPlayer");
            VideoSourceManager.Instance.ExternalVideo = new BaseVideoMedia { name = "a.mp4", path = "http://127.0.0.1:18734/a.mp4", duration = 20000 };
            Player p = Start();
            // Waits until the controller reports info code 702 and the loading hint is hidden.
            World.WaitFor(() => p.Controller.VideoInfo == 702 && !p.Cache.progressHint.gameObject.activeSelf);
            p.ShowControls();
            p.Press(p.ProgressBar, 0.5f);
            // Right after the seek the loading hint shows.
            Assert.True(p.Cache.progressHint.gameObject.activeSelf);
            World.WaitFor(() => p.Controller.VideoInfo == 702 && !p.Cache.progressHint.gameObject.activeSelf);
            // The stream resumes past the 10 s seek point.
            Assert.True(p.Controller.SeekPosition > 10000);
        }

        [Fact]
        public void OnTheWebTabWithNoParsedVideoThePlayerStartsWithNothingToPlay()
        {
            World.Reset("VideoPlayer");
            VideoSourceManager.Instance.CurrentTabType = TabType.WEB;
            // Built without Start, since there is nothing to play or wait for.
            Player p = Player.Build();
            Host.RunFrames();
            Assert.Null(p.Controller.CurrentVideo);
            Assert.Equal(4.2f, p.Controller.dynamic2DVideoRender.transform.position.z);
        }

        [Fact]
        public void AFileThatCannotBeReadEndsInTheLoadFailedToast()
        {
            World.Reset("VideoPlayer");
            Player.Library("/nonexistent/missing.mp4");
            Player p = Player.Build();
            // Load returns here because ERROR also counts as leaving NOT_READY.
            p.Load();
            Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.ERROR, p.Media.GetCurrentState());
            Text toast = p.Toast.GetComponentInChildren<Text>();
            // The toast must show the translated load-failed text, with a limit of 4000.
            World.Until(() => toast.text == Translation.GetLanguage("LOAD_FAILED"), 4000);
            Host.RunFrames(30);
            // Thirty frames later the loading hint stays hidden.
            Assert.False(p.Cache.progressHint.gameObject.activeSelf);
        }
    }
}
