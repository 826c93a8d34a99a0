/*
 * Plays the test video from a fresh temporary folder beside given subtitle files. It checks
 * subtitle discovery and decoding, cue timing, the subtitle and audio track lists on the extend
 * panel, and switching between them. Folder lays out the files, Srt builds a one-cue SubRip body,
 * and Play resets to the VideoPlayer scene, registers the library, loads and waits for playback.
 * Line, Names and Toast read the shown subtitle line, the visible list names joined by "|", and
 * the toast text.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VRPlayer.GUIs;
using VRPlayer.i18n;
using Xunit;

namespace VRPlayer.Tests
{
    public class SubtitleTrackTests
    {
        private const string Line1 = "今天天气很好，我们一起去公园散步吧。";
        private const string Line2 = "晚上我们在家里看电影，吃中国菜。";
        /// <summary>
        /// Code page 936 comes from CodePagesEncodingProvider because .NET Core does not include
        /// it.
        /// </summary>
        private static readonly Encoding Gbk = CodePagesEncodingProvider.Instance.GetEncoding(936);

        /// <summary>movie.mp4 in a folder of its own, beside the given subtitle files.</summary>
        private static string Folder(params (string name, byte[] bytes)[] files)
        {
            // A new GUID per call gives each test its own folder, so no test sees another's
            // subtitle files.
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "vrplayer-subtitles", Guid.NewGuid().ToString("N"))).FullName;
            File.Copy(Player.Video("a.mp4", 20), Path.Combine(dir, "movie.mp4"));
            foreach (var file in files)
            {
                File.WriteAllBytes(Path.Combine(dir, file.name), file.bytes);
            }
            // Returns the video's path, not the folder's; the subtitles are found beside it.
            return Path.Combine(dir, "movie.mp4");
        }

        private static byte[] Srt(Encoding encoding, string text, string start = "00:00:01,500", string end = "00:00:02,250")
        {
            // Uses CRLF line ends; the default cue runs from 1.5 s to 2.25 s, the window the
            // timing test probes.
            return encoding.GetBytes("1\r\n" + start + " --> " + end + "\r\n" + text + "\r\n");
        }

        private static Player Play(params string[] videos)
        {
            World.Reset("VideoPlayer");
            // The videos become the library in the given order, which the Next test relies on.
            Player.Library(videos);
            SceneManager.LoadScene("VideoPlayer");
            Host.RunFrames();
            Player p = Player.Build();
            p.Load();
            World.Until(() => p.Controller.IsPlaying, 60);
            return p;
        }

        private static Text Line(Player p)
        {
            return p.Subtitles.GetComponentInChildren<Text>();
        }

        private static string Names(Player p)
        {
            // Covers only the items currently in p.ListItems, so a scrolled list shows just its
            // visible window.
            return string.Join("|", p.ListItems.Select(i => i.nameText.text));
        }

        private static string Toast(Player p)
        {
            return p.Toast.GetComponentInChildren<Text>().text;
        }

        [Fact]
        public void AGbkSubtitleBesideTheVideoIsFoundDecodedAndShownInTime()
        {
            // Built with LF line ends and two cues, unlike Srt's single CRLF cue.
            byte[] srt = Gbk.GetBytes("1\n00:00:01,000 --> 00:00:02,000\n" + Line1 + "\n\n2\n00:00:03,000 --> 00:00:04,500\n" + Line2 + "\n");
            Player p = Play(Folder(("movie.srt", srt), ("other.vtt", Encoding.UTF8.GetBytes("WEBVTT\n"))));
            // Every subtitle file in the folder is listed, even one named after a different file,
            // but movie.srt is the one selected.
            Assert.Equal(new[] { "movie.srt", "other.vtt" }, p.Controller.CurrentVideo.Subtitles);
            Assert.Equal("movie.srt", p.Controller.CurrentVideo.CurrentSubtitle);
            Text line = Line(p);
            World.WaitFor(() => line.text == Line1);
            Assert.InRange(p.Controller.SeekPosition, 1000, 2000);
            Assert.Equal(Translation.GetLanguage("SUBTITLE_LOAD_SUCCESS"), Toast(p));
            World.Until(() => line.text == "", 90);
            // The first cue ends at 2000 ms, so the blank line appears only past 2000.
            Assert.InRange(p.Controller.SeekPosition, 2001, 2100);
            World.Until(() => line.text == Line2, 90);
            Assert.InRange(p.Controller.SeekPosition, 3000, 3100);
            World.Until(() => line.text == "", 120);
            Assert.InRange(p.Controller.SeekPosition, 4501, 4600);
        }

        [Fact]
        public void AnotherSubtitleOrNoneIsPickedOnTheExtendPanel()
        {
            string english = "WEBVTT\n\n00:00.000 --> 00:20.000\nThe English line\n";
            Player p = Play(Folder(("movie.srt", Srt(Encoding.UTF8, "中文字幕", "00:00:00,000", "00:00:20,000")), ("movie.vtt", Encoding.UTF8.GetBytes(english))));
            Text line = Line(p);
            World.WaitFor(() => line.text == "中文字幕");
            p.ShowControls();
            p.Press(p.CC);
            Assert.False(p.ControllerUI.activeSelf);
            Assert.Equal(Translation.GetLanguage("SUBTITLE_TITLE"), p.ExtendPanel.extendTitle.text);
            // The list starts with "None", followed by the subtitle files; the selection marker is
            // on movie.srt.
            World.Until(() => Names(p) == "None|movie.srt|movie.vtt", 10);
            Assert.True(p.ListItems[1].select.activeSelf);

            // The tab swaps the list to the audio tracks and retitles the panel.
            p.Press(p.TrackTab);
            Assert.Equal(Translation.GetLanguage("TRACK_TITLE"), p.ExtendPanel.extendTitle.text);
            Assert.True(p.TrackTab.TrackBackground.activeSelf);
            Assert.False(p.TrackTab.CCBackground.activeSelf);
            World.Until(() => Names(p) == p.Controller.CurrentVideo.AudioTracks[0].InfoInline, 10);
            p.Press(p.SubtitleTab);
            Assert.True(p.TrackTab.CCBackground.activeSelf);
            World.Until(() => Names(p) == "None|movie.srt|movie.vtt", 10);
            // Picking an item closes the panel and switches to that subtitle.
            p.Press(p.ListItems[2]);
            Assert.False(p.ExtendPanel.gameObject.activeSelf);
            World.WaitFor(() => line.text == "The English line");

            p.ShowControls();
            p.Press(p.Subtitles.subtitleButton);
            World.Until(() => Names(p) == "None|movie.srt|movie.vtt", 10);
            Assert.True(p.ListItems[2].select.activeSelf);
            // "None" clears CurrentSubtitle to null and blanks the line.
            p.Press(p.ListItems[0]);
            Assert.Null(p.Controller.CurrentVideo.CurrentSubtitle);
            Host.RunFrames(30);
            Assert.Equal("", line.text);

            p.ShowControls();
            p.Press(p.CC);
            World.Until(() => Names(p) == "None|movie.srt|movie.vtt", 10);
            Assert.True(p.ListItems[0].select.activeSelf);
            // Back closes the panel and restores the controls without leaving the second menu flag
            // set.
            p.Press(p.Back);
            Assert.False(p.ExtendPanel.gameObject.activeSelf);
            Assert.True(p.ControllerUI.activeSelf);
            Assert.False(p.Controller.IsSecondMenu);
        }

        [Fact]
        public void ALongListShowsSixItemsAndLookingDownScrollsToTheRest()
        {
            Player p = Play(Folder(Enumerable.Range(1, 7).Select(i => ("s" + i + ".srt", Srt(Encoding.UTF8, "Line"))).ToArray()));
            p.ShowControls();
            p.Press(p.CC);
            // Seven files plus "None" give 8 items, counted with inactive ones included.
            World.Until(() => p.Subtitles.subtitleCanvas.GetComponentsInChildren<ExtendListItem>(true).Length == 8, 20);
            Assert.Equal("None|s1.srt|s2.srt|s3.srt|s4.srt|s5.srt", Names(p));
            // Looking down scrolls the window by one, to the last six items.
            p.Head(60, 0);
            Host.RunFrames(10);
            Assert.Equal("s2.srt|s3.srt|s4.srt|s5.srt|s6.srt|s7.srt", Names(p));
        }

        [Fact]
        public void NextLoadsTheSubtitleOfTheNextVideoInsteadOfReplayingTheLastOne()
        {
            Player p = Play(Folder(("movie.srt", Srt(Encoding.UTF8, "Delta", "00:00:00,000", "00:00:20,000"))),
                Folder(("movie.srt", Srt(Encoding.UTF8, "Foxtrot", "00:00:00,500", "00:00:20,000"))));
            Text line = Line(p);
            World.WaitFor(() => line.text == "Delta");
            p.ShowControls();
            p.Press(p.Next);
            // Next blanks the line at once, before the next video has loaded.
            Assert.Equal("", line.text);
            // Load is needed to start the next video; its cue begins at 0.5 s.
            p.Load();
            World.WaitFor(() => line.text == "Foxtrot");
            Assert.Equal("movie.srt", p.Controller.CurrentVideo.CurrentSubtitle);
        }

        [Fact]
        public void ACueIsShownFromItsStartToItsEndArabicShapedAndAFileThatFailsGivesTheErrorToast()
        {
            var cases = new (string file, byte[] bytes, string shown)[]
            {
                ("a.srt", Srt(Encoding.UTF8, "SubRip line"), "SubRip line"),
                // Shaped into joined forms in visual order: seen initial, lam-alef final, meem
                // isolated (lam-alef does not join the next letter), digits as Hindu digits.
                ("b.srt", Srt(Encoding.UTF8, "سلام 25"), "\u0662\u0665 \uFEE1\uFEFC\uFEB3"),
                // UTF-8 whose only non-ASCII letter is one accented letter.
                ("d.srt", Srt(Encoding.UTF8, "Un café"), "Un café"),
            };
            // c.srt holds no cue and is read only after the loop.
            Player p = Play(Folder(cases.Select(c => (c.file, c.bytes)).Append(("c.srt", Encoding.ASCII.GetBytes("no subtitles here\n"))).ToArray()));
            // Pausing makes SeekTo the only thing that moves the position.
            p.Controller.Pause();
            Text line = Line(p);
            foreach (var c in cases)
            {
                p.Controller.CurrentVideo.CurrentSubtitle = c.file;
                // Setting CurrentSubtitle alone does not reload; the event makes the player load
                // the chosen file.
                Singleton<EventManager>.Instance.TriigerExtendItemClickEvent();
                World.WaitFor(() =>
                {
                    // The seek is repeated while polling because the file loads over later frames.
                    p.Controller.SeekTo(1500);
                    return line.text == c.shown;
                });
                foreach (int ms in new[] { 1499, 2251, 2250 })
                {
                    p.Controller.SeekTo(ms);
                    Host.RunFrames();
                    // 1499 and 2251 fall outside the cue and 2250 is its end, so both ends are
                    // inclusive. 2250 comes last, so the line must reappear after a blank.
                    Assert.Equal(ms == 2250 ? c.shown : "", line.text);
                }
            }

            p.Controller.CurrentVideo.CurrentSubtitle = "c.srt";
            Singleton<EventManager>.Instance.TriigerExtendItemClickEvent();
            World.WaitFor(() => Toast(p) == Translation.GetLanguage("SUBTITLE_LOAD_ERROR"));
            // A file that fails gives the error toast and leaves the line blank.
            Assert.Equal("", line.text);
        }

        [Fact]
        public void ASubtitlePickedWhileAnotherIsStillParsingStaysShown()
        {
            // 30000 cues make this file slow to parse.
            string slow = string.Concat(Enumerable.Range(1, 30000).Select(i => i + "\n00:00:00,000 --> 00:00:20,000\nSlow\n\n"));
            Player p = Play(Folder(("slow.srt", Encoding.ASCII.GetBytes(slow)), ("quick.srt", Srt(Encoding.UTF8, "Quick", "00:00:00,000", "00:00:20,000"))));
            p.Controller.Pause();
            foreach (string file in new[] { "slow.srt", "quick.srt" })
            {
                p.Controller.CurrentVideo.CurrentSubtitle = file;
                // Both picks are made in the same frame, so quick is chosen while slow is still
                // parsing.
                Singleton<EventManager>.Instance.TriigerExtendItemClickEvent();
            }
            Text line = Line(p);
            World.WaitFor(() => line.text == "Quick");
            World.RunFramesInRealTime(1200); // the slow file's parse ends meanwhile
            // The slow file's late result does not replace the file picked after it.
            Assert.Equal("Quick", line.text);
        }

        [Fact]
        public void TheAudioTracksAreListedWhenThereIsMoreThanOneAndTheChosenOnePlays()
        {
            Player p = Play(Player.Video("a.mp4", 20));
            Host.RunFrames(5);
            Assert.Single(p.Controller.CurrentVideo.AudioTracks);
            // With one audio track, the track button is not clickable.
            Assert.False(p.TrackButton.GetComponent<VRStandardAssets.Utils.VRVideoGUIInteractiveItem>().IsClickable);

            p = Play(TwoTracks());
            World.Until(() => p.Controller.CurrentVideo.AudioTracks != null, 10);
            var tracks = p.Controller.CurrentVideo.AudioTracks;
            // Track indices start at 1 and the first track is selected at start.
            Assert.Equal(new[] { 1, 2 }, tracks.Select(t => t.Index));
            Assert.Equal(new[] { "eng, aac, 1 ch", "fre, aac, 2 ch" }, tracks.Select(t => t.InfoInline));
            Assert.Equal(1, p.Media.getAudioSelectedTrack());
            Assert.Equal("eng, aac, 1 ch", p.Controller.CurrentVideo.CurrentAudioTrack);

            p.ShowControls();
            p.Press(p.TrackButton);
            Assert.Equal(Translation.GetLanguage("TRACK_TITLE"), p.ExtendPanel.extendTitle.text);
            World.Until(() => Names(p) == "eng, aac, 1 ch|fre, aac, 2 ch", 10);
            Assert.True(p.ListItems[0].select.activeSelf);
            int position = p.Controller.SeekPosition;
            p.Press(p.ListItems[1]);
            Assert.Equal(2, p.Media.getAudioSelectedTrack());
            Assert.Equal("fre, aac, 2 ch", p.Controller.CurrentVideo.CurrentAudioTrack);
            // Switching tracks keeps playback within 1 s of where it was.
            Assert.InRange(p.Controller.SeekPosition, position, position + 1000);
            Assert.Equal(Translation.GetLanguage("AUDIO_TRACK_LOAD_SUCCESS"), Toast(p));
            Host.RunFrames();
            Assert.True(p.ListItems[1].select.activeSelf);
            Assert.False(p.ListItems[0].select.activeSelf);
        }

        /// <summary>A 20 s video with an English mono and a French stereo sound track.</summary>
        private static string TwoTracks()
        {
            // The file is cached beside the test video, so ffmpeg runs only when it is missing.
            string path = Path.Combine(Path.GetDirectoryName(Player.Video("a.mp4", 20)), "two-tracks.mp4");
            if (!File.Exists(path))
            {
                // The process ID makes the working name unique; the overwriting move then
                // publishes the finished file.
                string made = Path.Combine(Path.GetDirectoryName(path), Environment.ProcessId + "two-tracks.mp4");
                // Makes 20 s of 64x48 test video at 5 fps with two sine tracks, the second at 880
                // Hz. The second track is made stereo, and the tracks are tagged eng and fre.
                Process.Start("ffmpeg", new[] { "-v", "error", "-y", "-f", "lavfi", "-i", "testsrc=duration=20:size=64x48:rate=5",
                    "-f", "lavfi", "-i", "sine=duration=20", "-f", "lavfi", "-i", "sine=frequency=880:duration=20", "-map", "0", "-map", "1", "-map", "2",
                    "-ac:a:1", "2", "-metadata:s:a:0", "language=eng", "-metadata:s:a:1", "language=fre", "-shortest", made }).WaitForExit();
                File.Move(made, path, true);
            }
            return path;
        }
    }
}
