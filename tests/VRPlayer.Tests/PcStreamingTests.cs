/*
 * Drives the main menu's PC streaming tab against real server processes on loopback; each
 * server-backed test uses its own port so that servers do not collide. Helpers build a shared
 * folder from one generated clip, reopen the menu on the tab, and connect by waiting for a single
 * selected SSDP row and clicking connect; most tests start from Connect. Device history is kept in
 * PlayerPrefs as JSON, which tests read back with SavedHistory and seed either through Open or by
 * writing the key directly. The last two tests check SsdpUtil and the stream URL rules directly,
 * without building the menu.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using VRPlayer.DataModels;
using VRPlayer.GUIs;
using VRPlayer.i18n;
using VRPlayer.MedaiPlayer;
using VRStandardAssets.Utils;
using Xunit;

namespace VRPlayer.Tests
{
    /// <summary>
    /// The AirPlay tab against the PC server stand-in on loopback: discovery by SSDP, the forced
    /// scan, history, connect and list, disconnect, the pushed link and a failed connect.
    /// </summary>
    public class PcStreamingTests
    {
        // A 2 s clip with sound, copied under each name a share needs.
        private static readonly Lazy<string> Clip = new Lazy<string>(() =>
        {
            // Lazy means the clip is generated at most once per test run, on the first Put of a
            // non-.srt name; the encoder call blocks until it exits. It is a 160x120, 10 fps test
            // pattern with a sine tone, and -shortest ends the output when the shorter input ends.
            string file = Path.Combine(Directory.CreateTempSubdirectory("vrplayer-clip").FullName, "clip.mp4");
            Process.Start("ffmpeg", "-v error -f lavfi -i testsrc=duration=2:size=160x120:rate=10 -f lavfi -i sine=duration=2 -shortest " + file).WaitForExit();
            return file;
        });

        /// <summary>
        /// Read through the singleton on every access instead of being cached, so each use sees
        /// whatever service the manager holds at that moment, including after World.Reset.
        /// </summary>
        private static AirPlayDataService AirPlay
        {
            get { return VideoSourceManager.Instance.AirPlayDataService; }
        }

        /// <summary>A new folder for the PC to share; ".srt" names get a one-line subtitle.</summary>
        private static string Share(params string[] files)
        {
            // Every call makes a fresh temporary directory, so servers in different tests never
            // share files.
            string dir = Directory.CreateTempSubdirectory("vrplayer-pc").FullName;
            foreach (string file in files)
            {
                Put(dir, file);
            }
            return dir;
        }

        private static void Put(string dir, string file)
        {
            // Names may include subfolders, as in "Films/f1.mp4", so the parent directory is
            // created first.
            string target = Path.Combine(dir, file);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            if (file.EndsWith(".srt"))
            {
                File.WriteAllText(target, "1\n00:00:00,000 --> 00:00:10,000\nHello from the PC\n");
                return;
            }
            // The copy is written under a ".part" name and then renamed, so a server already
            // running on the folder, as in the refresh test, only ever sees the video under its
            // final name once it is complete.
            File.Copy(Clip.Value, target + ".part");
            File.Move(target + ".part", target);
        }

        /// <summary>MainMenu reopened on the AirPlay tab, the last one used.</summary>
        private static MainMenuBuilder Open(string history = null)
        {
            // Preferences are written after Reset and before Build so that the rebuilt menu reads
            // them when it starts; LAST_TAB 2 is the tab index it restores.
            World.Reset();
            PlayerPrefs.SetInt("LAST_TAB", 2);
            // Without a history argument the key is not written here.
            if (history != null)
            {
                PlayerPrefs.SetString("HISTORY_DEVICES_JSON", history);
            }
            // Flat style gives one video tile per file, which is what the tile counts in Connect
            // and in the tests expect before any mode switch.
            VideoSourceManager.Instance.VideoBrowseStyle = VideoBrowseStyle.FlatStyle;
            return MainMenuBuilder.Build();
        }

        /// <summary>Finds the PC by SSDP, connects to it and waits for its list of the given size.</summary>
        private static MainMenuBuilder Connect(int videos)
        {
            var m = Open();
            // Connect acts on the selected device, so the wait needs exactly one row and needs
            // that row selected.
            World.WaitFor(() => Rows(m).Length == 1 && Rows(m)[0].isSelected);
            World.Click(m.NavBar.AirPlayController.connectButton.gameObject, 60);
            // Loaded, and the refresh that follows the load is over.
            World.WaitFor(() => AirPlay.AirPlayConnected() && Tiles<MainMenuVideoItem>(m).Length == videos && !m.Top.RefreshScript.IsRotate);
            return m;
        }

        /// <summary>The PCs' history as the panel last saved it.</summary>
        private static HistoryDevices SavedHistory()
        {
            // Reads the same key that Open seeds, so tests can check what the app wrote after a
            // connect.
            return HistoryDevices.CreateDevices(PlayerPrefs.GetString("HISTORY_DEVICES_JSON"));
        }

        private static AirPlayComputerItem[] Rows(MainMenuBuilder m)
        {
            return m.NavBar.AirPlayController.deviceList.GetComponentsInChildren<AirPlayComputerItem>();
        }

        private static T[] Tiles<T>(MainMenuBuilder m) where T : MainMenuBaseItem
        {
            // Only tiles on the first page are counted, inactive ones included; before any list
            // has loaded the page is absent and the count is zero rather than an exception.
            Transform page = m.List.airplayList.Find("Page 0");
            return page == null ? new T[0] : page.GetComponentsInChildren<T>(true);
        }

        private static string Title(MainMenuBaseItem tile)
        {
            // The title label is fetched by its field name through MainMenuBuilder.Get and then
            // cast to a Text.
            return ((UnityEngine.UI.Text)MainMenuBuilder.Get(tile, "nameTitle")).text;
        }

        private static string Tr(string key)
        {
            return i18n.Translation.GetLanguage(key);
        }

        [Fact]
        public void SsdpFindsThePcAndItsRowShowsTheServerName()
        {
            // --name sets the name the server announces, which the row has to show.
            using (var pc = PcServerProcess.Start(Share("a.mp4"), 20071, "--name", "Study PC"))
            {
                var m = Open();
                AirPlayController panel = m.NavBar.AirPlayController;
                World.WaitFor(() => Rows(m).Length == 1 && Rows(m)[0].text.text == "Study PC");
                Assert.Equal(Tr("PHONE_IP_ADDRESS") + "127.0.0.1", panel.line0.text);
                Assert.Equal(pc.Location, Rows(m)[0].Device.Location);
                Assert.True(Rows(m)[0].isSelected);
                // The discovered-device line is formatted with a count of 1 and an empty second
                // argument.
                Assert.Equal(string.Format(Tr("AIR_PLAY_DISCOVERED_DEVICE"), 1, ""), panel.line1.text);
                Assert.Equal(Tr("AIR_PLAY_DEVICE_SELECTED"), panel.line2.text);
                Assert.False(panel.noDevicesText.activeSelf);
                Assert.True(panel.connectButton.GetComponent<BoxCollider>().enabled);
            }
        }

        [Fact]
        public void SearchButtonScansTheSubnetOnPort20066WithProgress()
        {
            // Port 1901 is taken, so SsdpUtil cannot listen: only the scan can find the PC.
            World.Reset();
            using (var pc = PcServerProcess.Start(Share("a.mp4"), 20066, "--name", "Scanned PC"))
            using (var taken = new UdpClient(1901))
            {
                var m = Open();
                AirPlayController panel = m.NavBar.AirPlayController;
                // Five seconds of frames for the sockets: nothing is found.
                World.RunFramesInRealTime(300);
                Assert.Empty(Rows(m));
                Assert.False(panel.connectButton.GetComponent<BoxCollider>().enabled);

                panel.searchButton.GetComponent<VRInteractiveItem>().Click();
                var shown = new List<string>();
                // Samples the progress text on each poll and finishes only once at least one
                // sample has been taken and the text is hidden again, so a scan that never shows
                // progress keeps this waiting.
                World.WaitFor(() =>
                {
                    if (panel.progressText.gameObject.activeSelf)
                    {
                        shown.Add(panel.progressText.text);
                    }
                    return shown.Count > 0 && !panel.progressText.gameObject.activeSelf;
                });
                // Each sample must be the translated prefix followed by digits and a percent sign,
                // for example the prefix plus "37%".
                Assert.All(shown, text => Assert.Matches("^" + Tr("SEARCH_PROGRESS") + "[0-9]+%$", text));
                Assert.Equal("", panel.progressText.text);
                World.WaitFor(() => Rows(m).Length == 1 && Rows(m)[0].text.text == "Scanned PC");
                Assert.Equal(pc.Location, Rows(m)[0].Device.Location);
            }
        }

        [Fact]
        public void ConnectedPcIsSavedAndTheNextStartReconnectsToTheLastOneThatAnswers()
        {
            using (var pc = PcServerProcess.Start(Share("a.mp4"), 20072))
            {
                Connect(1);
                HistoryDevices saved = SavedHistory();
                // After one connect the history holds only this PC.
                Assert.Equal(new[] { pc.Location }, saved.devices.Select(d => d.Location));

                // A second PC saved later is switched off now: the probe skips it.
                saved.devices.Add(new AirPlayDevice { Location = "http://127.0.0.1:20079/config" });
                // Serialised now and passed to Open after Reset, so that the next start reads the
                // two-entry history.
                string history = HistoryDevices.ToJson(saved);
                World.Reset();
                // With 1901 occupied SSDP cannot find the PC, so the reconnect that follows can
                // only come from probing the history.
                using (var taken = new UdpClient(1901))
                {
                    var m = Open(history);
                    World.WaitFor(() => AirPlay.AirPlayConnected() && Tiles<MainMenuVideoItem>(m).Length == 1);
                    Assert.Equal(pc.Location, AirPlay.ConnectedServer.address + "/config");
                    // The PC used now moves to the end, as the most recent one.
                    saved = SavedHistory();
                    Assert.Equal(new[] { "http://127.0.0.1:20079/config", pc.Location }, saved.devices.Select(d => d.Location));
                }

                // The tab is picked again and probes a history whose last PC holds its answer until a
                // connect, made meanwhile from the SSDP row, has moved the PC used to the end.
                World.Reset();
                // A listener that accepts connections but never replies acts as the history entry
                // whose probe hangs; Pending shows that the probe has reached it.
                using (var held = new TcpListener(IPAddress.Loopback, 20070))
                {
                    held.Start();
                    var m = Open();
                    World.WaitFor(() => Rows(m).Length == 1 && Rows(m)[0].isSelected);
                    // Written after the menu is built and before the tab click, so only the reload
                    // triggered by the click sees the three-entry history.
                    saved.devices.Add(new AirPlayDevice { Location = "http://127.0.0.1:20070/config" });
                    PlayerPrefs.SetString("HISTORY_DEVICES_JSON", HistoryDevices.ToJson(saved));
                    World.Click(m.NavBar.airplay, 60);
                    World.WaitFor(() => held.Pending());
                    TcpClient probe = held.AcceptTcpClient();
                    // The connect from the SSDP row is made while the held probe is still open.
                    World.Click(m.NavBar.AirPlayController.connectButton.gameObject, 60);
                    string[] order = { "http://127.0.0.1:20079/config", "http://127.0.0.1:20070/config", pc.Location };
                    // The PC that was used moves from the middle to the end: 20079 first, 20070
                    // second, pc.Location last.
                    World.WaitFor(() => SavedHistory().devices.Select(d => d.Location).SequenceEqual(order));
                    // Closing the probe connection lets the held probe end without an answer; the
                    // ten seconds of frames after it check that this late result changes neither
                    // the connection nor the saved order.
                    probe.Close();
                    World.RunFramesInRealTime(600);
                    Assert.True(AirPlay.AirPlayConnected());
                    Assert.Equal(order, SavedHistory().devices.Select(d => d.Location));
                }
            }
        }

        [Fact]
        public void ConnectListsTheVideosFlatAndByFolderAndRefreshPicksUpNewOnes()
        {
            // Four files in two folders; the .srt file is not a video, so the flat list should
            // show three tiles.
            string share = Share("Films/f1.mp4", "Films/f2.mp4", "Clips/c1.mp4", "Clips/c1.srt");
            using (var pc = PcServerProcess.Start(share, 20073, "--name", "Den PC"))
            {
                var m = Connect(3);
                Assert.Equal("Den PC", AirPlay.ConnectedServer.serverName);
                // Tiles are ordered by file name across folders, so c1 from Clips comes before f1
                // and f2 from Films.
                Assert.Equal(new[] { "c1.mp4", "f1.mp4", "f2.mp4" }, Tiles<MainMenuVideoItem>(m).Select(Title));
                Assert.False(m.NavBar.airplayArea.activeSelf);
                Assert.True(m.Top.breakAirPlay.activeSelf && m.Top.refresh.activeSelf && m.Top.switchMode.activeSelf);
                // Data[0] is c1, matching the first tile.
                BaseVideoMedia c1 = AirPlay.Category.Data[0];
                // Duration is in milliseconds: 2000 for the 2 s clip.
                Assert.Equal(2000, c1.Duration);
                Assert.Equal(new[] { "c1.srt" }, c1.Subtitles);
                Assert.Equal(new FileInfo(Path.Combine(share, "Clips/c1.mp4")).Length, c1.FileSize);
                World.WaitFor(() => c1.Thumbnail != null);
                Assert.Equal(240, c1.Thumbnail.height);

                World.Click(m.Top.switchMode, 60);
                // Folder mode shows one tile per folder, Clips before Films.
                World.WaitFor(() => Tiles<MainMenuFolderItem>(m).Length == 2);
                Assert.Equal(new[] { "Clips", "Films" }, Tiles<MainMenuFolderItem>(m).Select(Title));

                // A file added while connected must appear after refresh: the flat data grows from
                // 3 to 4, and Films, at index 1 after Clips, holds 3 videos.
                Put(share, "Films/f3.mp4");
                World.Click(m.Top.refresh, 60);
                World.WaitFor(() => AirPlay.Category.Data.Count == 4);
                Assert.Equal(3, AirPlay.FolderCategory.Data[1].VideoMediaList.Count);
            }
        }

        [Fact]
        public void AStreamedVideoPlaysFromItsUrlWithTheSubtitleChosenFromThePc()
        {
            // The space in "my clip" checks URL encoding; it shows up as my%20clip in the URLs
            // asserted below.
            string share = Share("Sub/my clip.srt");
            // A longer video than the shared clip, whose duration the player reports as 20000
            // below.
            File.Copy(Player.Video("a.mp4", 20), Path.Combine(share, "Sub/my clip.mp4"));
            using (var pc = PcServerProcess.Start(share, 20081))
            {
                var m = Connect(1);
                BaseVideoMedia video = AirPlay.Category.Data[0];
                MainMenuVideoItem tile = Tiles<MainMenuVideoItem>(m)[0];
                tile.GetComponent<VRInteractiveItem>().Over(); // the gaze on the tile shows its play button
                Host.RunFrames(2);
                World.Click(tile.playButtonScript.gameObject, 60);
                World.WaitFor(() => SceneManager.GetActiveScene().name == "VideoPlayer");

                Player p = Player.Build();
                p.Load();
                World.WaitFor(() => p.Controller.IsPlaying);
                Assert.Same(video, p.Controller.CurrentVideo);
                // The stream URL is the server address plus /files/, the folder and the encoded
                // file name.
                Assert.Equal("http://127.0.0.1:20081/files/Sub/my%20clip.mp4", video.Path);
                Assert.Equal(20000, p.Controller.VideoDuration);

                p.ShowControls();
                p.Press(p.CC);
                // The subtitle list shows "None" first and then the PC's subtitle by name.
                World.Until(() => string.Join("|", p.ListItems.Select(i => i.nameText.text)) == "None|my clip.srt", 10);
                p.Press(p.ListItems[1]);
                // The chosen subtitle's URL sits beside the video's URL, with the same encoding.
                Assert.Equal("http://127.0.0.1:20081/files/Sub/my%20clip.srt", video.CurrentSubtitle);
                World.WaitFor(() => p.Subtitles.GetComponentInChildren<UnityEngine.UI.Text>().text == "Hello from the PC");

                // A subtitle from the PC that does not parse gives the error toast.
                File.WriteAllText(Path.Combine(share, "Sub/my clip.srt"), "no subtitles here\n");
                // Fires the extend-item click event again; the test then expects the rewritten,
                // unparsable file to produce the error toast.
                Singleton<EventManager>.Instance.TriigerExtendItemClickEvent();
                World.WaitFor(() => p.Toast.GetComponentInChildren<UnityEngine.UI.Text>().text == Translation.GetLanguage("SUBTITLE_LOAD_ERROR"));

                // Home rebuilds the menu with the panel hidden: its disconnect does not reconnect to this PC.
                p.Press(p.Home);
                World.Until(() => SceneManager.GetActiveScene().name == "MainMenu", 120);
                // The scene was reloaded, so a new builder is needed to reach the rebuilt menu.
                m = MainMenuBuilder.Build();
                World.WaitFor(() => Tiles<MainMenuVideoItem>(m).Length == 1);
                World.Click(m.Top.breakAirPlay, 60);
                // Ten seconds of frames give any reconnect time to happen before asserting that
                // none did.
                World.RunFramesInRealTime(600);
                Assert.False(AirPlay.AirPlayConnected());
            }
        }

        [Fact]
        public void DisconnectClearsTheListShowsThePanelAndDoesNotReconnectToThatPc()
        {
            using (var pc = PcServerProcess.Start(Share("a.mp4", "b.mp4"), 20074))
            {
                var m = Connect(2);
                World.Click(m.Top.breakAirPlay, 60);
                // The effects of the disconnect are checked straight after the click, without
                // waiting.
                Assert.False(AirPlay.AirPlayConnected());
                Assert.Empty(AirPlay.Category.Data);
                Assert.Empty(Tiles<MainMenuVideoItem>(m));
                Assert.True(m.NavBar.airplayArea.activeSelf);
                Assert.False(m.Top.breakAirPlay.activeSelf);

                // The tab reloads its history, which holds this PC, and SSDP lists it again.
                World.RunFramesInRealTime(600);
                Assert.Single(Rows(m));
                Assert.False(AirPlay.AirPlayConnected());

                World.Click(m.NavBar.AirPlayController.connectButton.gameObject, 60);
                World.WaitFor(() => AirPlay.AirPlayConnected() && Tiles<MainMenuVideoItem>(m).Length == 2);

                // The panel, hidden and shown again meanwhile, takes the next break once.
                var log = new StringWriter();
                // Console output is captured only around the one click, so that the event lines it
                // logs can be counted; the previous writer is restored right after.
                TextWriter console = Console.Out;
                Console.SetOut(log);
                World.Click(m.Top.breakAirPlay, 60);
                Console.SetOut(console);
                // Exactly one line must carry the break event, so a single click produces a single
                // break.
                Assert.Single(log.ToString().Split('\n'), line => line.Trim() == "Umeng unity_airplay_break_connect");
            }
        }

        [Fact]
        public void PushedLinkShowsTheDialogAndOkOpensThePlayerOnIt()
        {
            const string link = "http://127.0.0.1:20075/files/a.mp4";
            // --link makes the server offer this address, which the app shows in a dialog once
            // connected.
            using (var pc = PcServerProcess.Start(Share("a.mp4"), 20075, "--link", link))
            {
                var m = Connect(1);
                World.WaitFor(() => m.Scene.dialog.gameObject.activeSelf);
                Host.RunFrames();
                Assert.Equal(link, m.Scene.dialog.content.text);

                m.Scene.dialog.ok.GetComponent<VRInteractiveItem>().Click();
                // Checked right after the click: the dialog is closed, OutsideChain is cleared and
                // the camera fade has begun, and the scene change follows.
                Assert.False(m.Scene.dialog.gameObject.activeSelf);
                Assert.Null(VideoSourceManager.Instance.OutsideChain);
                Assert.True(m.Scene.UsedCameraFade.IsFading);
                World.WaitFor(() => SceneManager.GetActiveScene().name == "VideoPlayer");

                Player p = Player.Build();
                p.Load();
                World.WaitFor(() => p.Controller.IsPlaying);
                Assert.Equal(link, p.Controller.CurrentVideo.Path);
                // The pushed link is the 2 s shared clip, hence 2000.
                Assert.Equal(2000, p.Controller.VideoDuration);
            }
        }

        [Fact]
        public void CancelDropsThePushedLinkCode5006ShowsNoDialogAndTheNextLinkShowsItsOwnAddress()
        {
            // next.mp4 is not in the share; only the dialog text is checked for it, never
            // playback.
            string share = Share("a.mp4"), next = "http://127.0.0.1:20076/files/next.mp4";
            using (var pc = PcServerProcess.Start(share, 20076, "--link", "http://127.0.0.1:20076/files/a.mp4"))
            {
                var m = Connect(1);
                World.WaitFor(() => m.Scene.dialog.gameObject.activeSelf);
                World.Click(m.Scene.dialog.cancel.gameObject, 60);
                Assert.False(m.Scene.dialog.gameObject.activeSelf);
                // Cancel leaves ParseVideo null, so nothing is queued to play.
                Assert.Null(VideoSourceManager.Instance.ParseVideo);

                // The link was given once: the next polls answer 5006.
                World.RunFramesInRealTime(420);
                Assert.False(m.Scene.dialog.gameObject.activeSelf);
                Assert.Null(VideoSourceManager.Instance.OutsideChain);
                Assert.Null(VideoSourceManager.Instance.ParseVideo);

                // The PC pushes another link.
                pc.Dispose();
                using (PcServerProcess.Start(share, 20076, "--link", next))
                {
                    World.WaitFor(() => m.Scene.dialog.gameObject.activeSelf);
                    Assert.Equal(next, m.Scene.dialog.content.text);
                }
            }
        }

        [Fact]
        public void AFailedConnectKeepsItsMessageOnLine2UntilARowIsClicked()
        {
            // Declared outside the using block so the menu outlives the server.
            MainMenuBuilder m;
            using (var pc = PcServerProcess.Start(Share("a.mp4"), 20077))
            {
                m = Open();
                World.WaitFor(() => Rows(m).Length == 1 && Rows(m)[0].isSelected);
            }
            // The server has been killed by now, so the row is still listed but the connect must
            // fail.
            AirPlayController panel = m.NavBar.AirPlayController;
            World.Click(panel.connectButton.gameObject, 60);
            World.WaitFor(() => panel.line2.text == Tr("AIR_PLAY_CONNECT_FAILED"));
            // Sixty more frames show that the failure message is not overwritten shortly
            // afterwards.
            Host.RunFrames(60);
            Assert.Equal(Tr("AIR_PLAY_CONNECT_FAILED"), panel.line2.text);
            Assert.False(AirPlay.AirPlayConnected());

            World.Click(Rows(m)[0].gameObject, 60);
            Assert.Equal(Tr("AIR_PLAY_DEVICE_SELECTED"), panel.line2.text);
        }

        [Fact]
        public void SsdpTakesTheLocationOfEachOkReplyOnce()
        {
            World.Reset();
            using (var pc = new UdpClient())
            {
                // ReuseAddress lets this socket share UDP 1900, the SSDP port, and joining the
                // SSDP multicast group on loopback lets it receive the M-SEARCH that StartSsdp
                // sends.
                pc.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                pc.Client.Bind(new IPEndPoint(IPAddress.Any, 1900));
                pc.JoinMulticastGroup(IPAddress.Parse("239.255.255.250"), IPAddress.Loopback);
                SsdpUtil ssdp = World.Create<SsdpUtil>("Ssdp");
                List<AirPlayDevice> found = null;
                ssdp.OnReceiveFinish += devices => found = devices;
                ssdp.StartSsdp();

                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                Assert.StartsWith("M-SEARCH * HTTP/1.1\r\n", Encoding.UTF8.GetString(pc.Receive(ref from)));
                // If the sender comes back as the any-address, replies are sent to loopback on the
                // same port instead.
                if (from.Address.Equals(IPAddress.Any))
                {
                    from = new IPEndPoint(IPAddress.Loopback, from.Port);
                }
                string ok = "HTTP/1.1 200 OK\r\nCACHE-CONTROL: max-age=1800\r\nEXT:\r\nLOCATION: http://127.0.0.1:20078/config\r\nUSN: uuid:1\r\n\r\n";
                // Two identical 200 OK replies followed by a NOTIFY: only 20078 may be found, so
                // the duplicate counts once and the NOTIFY's location is not taken.
                foreach (string reply in new[] { ok, ok, "NOTIFY * HTTP/1.1\r\nLOCATION: http://127.0.0.1:20079/config\r\n\r\n" })
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(reply);
                    pc.Send(bytes, bytes.Length, from);
                }
                World.WaitFor(() => found != null);
                Assert.Equal(new[] { "http://127.0.0.1:20078/config" }, found.Select(d => d.Location));
                Assert.Equal(1, ssdp.SsdpCount);
            }
        }

        [Fact]
        public void StreamUrlsFollowTheServerVersionAndSubtitlesSitBesideTheVideo()
        {
            var subtitles = new List<string> { "other.srt", "my clip.srt" };
            // Versions 1 and 5 sit at the ends of the /files/ range; 6 and 0 fall outside it and
            // use filePath's directory under /v6/.
            foreach (int version in new[] { 1, 5, 6, 0 })
            {
                var server = new LocalStreamingServerConfig { version = version, address = "http://127.0.0.1:20080" };
                AirPlayVideoMedia media = AirPlayVideoMedia.Create("1", "my clip.mp4", "/files/Sub/my%20clip.mp4", null, server, subtitles);
                // filePath is given a /v6/ URL that differs from the /files/ path passed to
                // Create, so each assert shows which of the two Path used.
                media.filePath = "http://127.0.0.1:20080/v6/Sub/my%20clip.mp4";
                string dir = version >= 1 && version <= 5 ? "http://127.0.0.1:20080/files/Sub/" : "http://127.0.0.1:20080/v6/Sub/";
                Assert.Equal(dir + "my%20clip.mp4", media.Path);
                Assert.Equal(dir + "my%20clip.srt", media.CurrentSubtitle);
            }
        }
    }
}
