/*
 * Tests the Local tab of the MainMenu scene. Each test fills a fresh media folder with copies of
 * three generated source videos, opens the scene on it, and polls with World.WaitFor until
 * LocalDataService and the curved list have caught up. The checks cover flat and folder views,
 * paging, thumbnails, the empty state, refresh and browse-style switching. Tiles reads tiles from
 * the list's "Page n" canvases, while Swipe, World.Click and VRInteractiveItem.Click drive the
 * input. Sources is lazy, so ffmpeg runs once per test run and every test copies from the same
 * files.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VRPlayer.DataModels;
using VRPlayer.GUIs;
using VRPlayer.MedaiPlayer;
using VRStandardAssets.Utils;
using Xunit;

namespace VRPlayer.Tests
{
    /// <summary>
    /// The Local tab: the data service stand-in scans a media folder, LocalDataService fills the
    /// flat and folder views, and the curved list shows them page by page.
    /// </summary>
    public class LocalLibraryTests
    {
        // Three small videos whose thumbnails differ in height: 320x240, 320x180, 320x320.
        private static readonly Lazy<string> Sources = new Lazy<string>(() =>
        {
            // The generated files go in a temporary folder that each Put copies from.
            string dir = Directory.CreateTempSubdirectory("vrplayer-src").FullName;
            foreach (var (name, size) in new[] { ("std", "160x120"), ("wide", "160x90"), ("square", "120x120") })
            {
                // Each clip is one second of ffmpeg's lavfi test pattern at 10 fps and the listed
                // size. Waiting for exit makes every file complete before the lazy value returns.
                Process.Start("ffmpeg", "-v error -f lavfi -i testsrc=duration=1:size=" + size + ":rate=10 " + Path.Combine(dir, name + ".mp4")).WaitForExit();
            }
            return dir;
        });

        private static LocalDataService Local
        {
            get { return VideoSourceManager.Instance.LocalDataService; }
        }

        /// <summary>A new media folder; each file is "folder/name.mp4" or "kind:folder/name.mp4".</summary>
        private static string Media(params string[] files)
        {
            string dir = Directory.CreateTempSubdirectory("vrplayer-media").FullName;
            foreach (string file in files)
            {
                // Each entry is placed with Put, so its parent folders are created on the way.
                Put(dir, file);
            }
            return dir;
        }

        // Copied under another name and then renamed, so that no scan sees half a file.
        private static void Put(string dir, string file)
        {
            // Example: "wide:X/Clips/c1.mp4" splits into "wide" and "X/Clips/c1.mp4", so wide.mp4
            // is copied to X/Clips/c1.mp4. Without a colon, the source is std.mp4.
            string[] parts = file.Split(':');
            string target = Path.Combine(dir, parts[parts.Length - 1]);
            // Creates any missing parent folders, such as X/Clips, before the copy.
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(Path.Combine(Sources.Value, (parts.Length > 1 ? parts[0] : "std") + ".mp4"), target + ".part");
            File.Move(target + ".part", target);
        }

        /// <summary>
        /// The MainMenu scene on a media folder, as the Loading scene leaves things: the data service
        /// started and the browse style restored. The refresh pass a previous test started is stopped;
        /// best play mode requests go to a port on this machine where nothing listens.
        /// </summary>
        private static MainMenuBuilder Open(string media, VideoBrowseStyle style = VideoBrowseStyle.FlatStyle)
        {
            World.Reset();
            MainMenuBuilder.Media(media);
            VideoSourceManager.Instance.VideoBrowseStyle = style;
            return MainMenuBuilder.Build();
        }

        private static T[] Tiles<T>(MainMenuBuilder m, int page) where T : MainMenuBaseItem
        {
            // Pages are canvases named "Page 0", "Page 1" and so on; a page with no canvas yields
            // an empty array instead of throwing.
            Transform canvas = m.List.localList.Find("Page " + page);
            // Passing true includes tiles on inactive objects.
            return canvas == null ? new T[0] : canvas.GetComponentsInChildren<T>(true);
        }

        private static string Label(MainMenuBuilder m)
        {
            return m.Pages.pageText.text;
        }

        private static void Swipe(OVRInput.Button direction)
        {
            // A swipe is a touch held with the direction button, then the button alone once the
            // touch ends, then nothing; the 60 frames let the list finish turning.
            OVRInput.SetState(new OVRInput.State { touches = OVRInput.Touch.PrimaryTouchpad, buttons = direction });
            Host.RunFrames();
            OVRInput.SetState(new OVRInput.State { buttons = direction });
            Host.RunFrames();
            OVRInput.SetState(new OVRInput.State());
            Host.RunFrames(60);
        }

        private static string Title(MainMenuBaseItem tile)
        {
            return ((Text)MainMenuBuilder.Get(tile, "nameTitle")).text;
        }

        [Fact]
        public void LocalTabListsTheVideosFlatAndByFolderAndPicksUpNewOnes()
        {
            // Thirteen videos in A and two in B make 15; at 12 per page that is 12 on page 0 and 3
            // on page 1, so the label reads "1/2".
            var files = Enumerable.Range(1, 13).Select(i => "A/a" + i.ToString("00") + ".mp4").Concat(new[] { "B/b1.mp4", "B/b2.mp4" });
            var m = Open(Media(files.ToArray()));
            // Waits until all 15 are listed, page 0 is full and the first thumbnail has loaded.
            World.WaitFor(() => Local.Category.Data.Count == 15 && Tiles<MainMenuVideoItem>(m, 0).Length == 12 && Local.Category.Data[0].Thumbnail != null);
            Assert.Equal("1/2", Label(m));
            Assert.Equal(3, Tiles<MainMenuVideoItem>(m, 1).Length);
            Assert.Equal(240, Local.Category.Data[0].Thumbnail.height);
            Assert.Equal("a01.mp4", Title(Tiles<MainMenuVideoItem>(m, 0)[0]));
            // Waits for the last tile on page 0 to get its background sprite.
            World.WaitFor(() => ((Image)MainMenuBuilder.Get(Tiles<MainMenuVideoItem>(m, 0)[11], "background")).sprite != null);

            // Switching to folder view gives one tile per folder, A and B on a single page,
            // holding 13 and 2 videos.
            World.Click(m.Top.switchMode, 60);
            World.WaitFor(() => Tiles<MainMenuFolderItem>(m, 0).Length == 2);
            Assert.Equal("1/1", Label(m));
            Assert.Equal(new[] { "A", "B" }, Tiles<MainMenuFolderItem>(m, 0).Select(Title));
            Assert.Equal(new[] { 13, 2 }, Local.FolderCategory.Data.Select(f => f.VideoMediaList.Count));

            // Clicking A's first thumbnail opens the folder: 13 videos over two pages, A's name in
            // the top bar, the back button shown and the local nav button hidden.
            World.Click(Tiles<MainMenuFolderItem>(m, 0)[0].canvas[0].gameObject, 60);
            World.WaitFor(() => Tiles<MainMenuVideoItem>(m, 0).Length == 12);
            Assert.Equal("1/2", Label(m));
            Assert.Equal("A", m.Top.folder.GetComponentInChildren<Text>().text);
            Assert.True(m.Top.back.activeSelf);
            Assert.False(m.NavBar.local.activeSelf);

            // The new file goes into the media folder named by VRPLAYER_MEDIA_DIR. It shows up
            // without a refresh, making page 1 hold 3 + 1 = 4 − 2… rather, page 1 then holds 2 of
            // A's 14 videos, and the total becomes 16.
            Put(Environment.GetEnvironmentVariable("VRPLAYER_MEDIA_DIR"), "A/a14.mp4");
            World.WaitFor(() => Tiles<MainMenuVideoItem>(m, 1).Length == 2);
            Assert.Equal(16, Local.Category.Data.Count);

            // Back returns to the folder list and clears CurrentFolder.
            World.Click(m.Top.back, 60);
            World.WaitFor(() => Tiles<MainMenuFolderItem>(m, 0).Length == 2);
            Assert.Null(VideoSourceManager.Instance.CurrentFolder);
            Assert.True(m.NavBar.local.activeSelf);
            Assert.Equal("1/1", Label(m));
        }
        [Fact]
        public void PagesHoldTwelveTilesAndTurnByButtonsAndSwipesWithinTheirLimits()
        {
            // Twenty-five videos at 12 per page make three pages: 12, 12 and 1.
            var m = Open(Media(Enumerable.Range(1, 25).Select(i => "P/p" + i.ToString("00") + ".mp4").ToArray()));
            World.WaitFor(() => Local.Category.Data.Count == 25 && Tiles<MainMenuVideoItem>(m, 0).Length == 12);
            Assert.Equal("1/3", Label(m));
            Assert.False(m.Center.PrePage.activeSelf);

            // Two clicks one frame apart turn only one page, so the label reads "2/3" rather than
            // "3/3".
            m.Center.NextPage.GetComponent<VRInteractiveItem>().Click();
            Host.RunFrames();
            m.Center.NextPage.GetComponent<VRInteractiveItem>().Click();
            Host.RunFrames(60);
            Assert.Equal("2/3", Label(m));
            Assert.True(m.Center.PrePage.activeSelf);

            // A left swipe moves forward. Page 2 sits at 240°, which is 2 × 120° per page, and the
            // next button hides on the last page.
            Swipe(OVRInput.Button.Left);
            Assert.Equal("3/3", Label(m));
            Assert.False(m.Center.NextPage.activeSelf);
            Assert.Equal(240f, m.List.localList.localEulerAngles.y, 1);
            // At the last page the list holds the canvases Page 1 to Page 3, and page 2 has the
            // single leftover tile.
            Assert.Equal(new[] { "Page 1", "Page 2", "Page 3" }, m.List.localList.Cast<Transform>().Select(t => t.name).OrderBy(n => n));
            Assert.Single(Tiles<MainMenuVideoItem>(m, 2));
            // Swiping past the last page leaves it at 3/3.
            Swipe(OVRInput.Button.Left);
            Assert.Equal("3/3", Label(m));

            World.Click(m.Center.PrePage, 60);
            Assert.Equal("2/3", Label(m));
            // A right swipe moves back a page; at the first page only Page 0 and Page 1 are kept.
            Swipe(OVRInput.Button.Right);
            Assert.Equal("1/3", Label(m));
            Assert.False(m.Center.PrePage.activeSelf);
            Assert.Equal(new[] { "Page 0", "Page 1" }, m.List.localList.Cast<Transform>().Select(t => t.name).OrderBy(n => n));
        }

        [Fact]
        public void FoldersGroupByParentPathAndShowTheirFirstThreeThumbnails()
        {
            // Three clips of different sizes in X/Clips, one in Y/Clips, and one at the top of the
            // media folder.
            string media = Media("wide:X/Clips/c1.mp4", "std:X/Clips/c2.mp4", "square:X/Clips/c3.mp4", "Y/Clips/d.mp4", "top.mp4");
            var m = Open(media, VideoBrowseStyle.FolderStyle);
            World.WaitFor(() => Tiles<MainMenuFolderItem>(m, 0).Length == 3);
            // Folders are grouped by full parent path, so X/Clips and Y/Clips stay separate
            // despite sharing a name. The top-level video forms a folder named after the media
            // folder.
            Assert.Equal(new[] { "Clips", "Clips", Path.GetFileName(media) }, Local.FolderCategory.Data.Select(f => f.FolderName));
            Assert.Equal(new[] { 3, 1, 1 }, Local.FolderCategory.Data.Select(f => f.VideoMediaList.Count));
            Assert.Equal(Path.Combine(media, "X"), Local.FolderCategory.Data[0].PathName);

            Image[] canvas = Tiles<MainMenuFolderItem>(m, 0)[0].canvas;
            World.WaitFor(() => canvas.All(c => c.sprite != null));
            // The canvas order follows c1, c2 and c3, so the thumbnail heights come from wide, std
            // and square in that order.
            Assert.Equal(new[] { 180f, 240f, 320f }, canvas.Select(c => c.sprite.rect.height));
        }

        [Fact]
        public void EmptyFolderShowsTheEmptyTextAndRefreshAddsOnlyNewFiles()
        {
            string media = Media();
            var m = Open(media);
            // With no videos, the empty text shows once loading ends, and the label reads "0/0".
            World.WaitFor(() => m.NavBar.emptArea.activeSelf && !m.NavBar.loadingArea.activeSelf);
            Assert.Equal(i18n.Translation.GetLanguage("EMPTY_LOCAL_VIDEO"), m.Center.EmptyText.text);
            Assert.Equal("0/0", Label(m));

            // A file added later is picked up without a refresh, and the label becomes "1/1".
            Put(media, "C/c1.mp4");
            World.WaitFor(() => Local.Category.Data.Count == 1 && !m.NavBar.emptArea.activeSelf);
            Assert.Equal("1/1", Label(m));
            BaseVideoMedia first = Local.Category.Data[0];

            // A refresh starts the icon rotating, and the test waits for it to stop before adding
            // another file.
            m.Top.refresh.GetComponent<VRInteractiveItem>().Click();
            Assert.True(m.Top.RefreshScript.IsRotate);
            World.WaitFor(() => !m.Top.RefreshScript.IsRotate);
            Put(media, "C/c0.mp4");
            World.WaitFor(() => Local.Category.Data.Count == 2);
            // The existing entry keeps its object and its place, while c0.mp4 is appended after it
            // even though its name sorts first. Both are in C, so there is still a single folder.
            Assert.Same(first, Local.Category.Data[0]);
            Assert.Equal("c0.mp4", Local.Category.Data[1].Name);
            Assert.Single(Local.FolderCategory.Data);
        }

        [Fact]
        public void SwitchTogglesTheBrowseStyleSavesItAndIsHiddenInsideAFolder()
        {
            var m = Open(Media("A/a.mp4", "B/b.mp4"));
            World.WaitFor(() => Tiles<MainMenuVideoItem>(m, 0).Length == 2);
            // In flat style the switch shows the folder icon; one click saves "FolderStyle" and
            // flips the icons.
            Assert.True(m.Top.folderIcon.gameObject.activeSelf);
            Assert.False(m.Top.flatIcon.gameObject.activeSelf);

            World.Click(m.Top.switchMode, 60);
            Assert.Equal("FolderStyle", PlayerPrefs.GetString("BROWSE_STYLE_PREF_KEY"));
            Assert.True(m.Top.flatIcon.gameObject.activeSelf);
            Assert.False(m.Top.folderIcon.gameObject.activeSelf);
            World.WaitFor(() => Tiles<MainMenuFolderItem>(m, 0).Length == 2);

            // Inside folder B the switch is hidden, and only b.mp4 is listed; back shows the
            // switch again.
            World.Click(Tiles<MainMenuFolderItem>(m, 0)[1].canvas[0].gameObject, 60);
            Assert.False(m.Top.switchMode.activeSelf);
            Assert.Equal("b.mp4", Title(Tiles<MainMenuVideoItem>(m, 0).Single()));
            World.Click(m.Top.back, 60);
            Assert.True(m.Top.switchMode.activeSelf);

            World.Click(m.Top.switchMode, 60);
            // Switching back saves "FlatStyle" and lists the two videos with no folder tiles left.
            Assert.Equal("FlatStyle", PlayerPrefs.GetString("BROWSE_STYLE_PREF_KEY"));
            World.WaitFor(() => Tiles<MainMenuVideoItem>(m, 0).Length == 2);
            Assert.Empty(Tiles<MainMenuFolderItem>(m, 0));
        }
    }
}
