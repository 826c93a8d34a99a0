/*
 * Tests the file manager panel. Each test points VRPLAYER_DATA_DIR at a fresh temporary folder and
 * reloads the collection, so favourites start empty. It then builds a temporary tree holding two
 * subfolders, two videos and a text file, opens the panel at a saved working path, and checks
 * listing, navigation, favourites and sort order. The tests share state through the PlayerPrefs
 * keys FILE_MANAGER_WORKING_PATH and FILE_MANAGER_LIST_ORDER and the Collection singleton. Dispose
 * puts the variable back and reloads before deleting both folders.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

namespace VRPlayer.Tests
{
    public class FileManagerTests : IDisposable
    {
        /// <summary>
        /// Field initialisers run before the constructor body changes the variable, so this holds
        /// the value from before the test, possibly null, for Dispose to put back.
        /// </summary>
        private readonly string savedDataDir = Environment.GetEnvironmentVariable("VRPLAYER_DATA_DIR");
        private readonly string dataDir;
        private readonly string folder;

        public FileManagerTests()
        {
            World.Reset();
            dataDir = Directory.CreateTempSubdirectory("fm-data-").FullName;
            Environment.SetEnvironmentVariable("VRPLAYER_DATA_DIR", dataDir);
            // Reloading after the variable is set makes the collection read from the new, empty
            // data directory; the first test expects Collections to be empty.
            FileManagerScene.ReloadCollection();
            // Made in this order so that newest first gives Beta, Alpha and b.mp4, a.mp4.
            folder = Directory.CreateTempSubdirectory("fm-").FullName;
            // Inner is Alpha's only child; the navigation test lists it and the favourites test
            // uses it as an uncollected subfolder.
            Directory.CreateDirectory(Path.Combine(folder, "Alpha", "Inner"));
            File.WriteAllBytes(Path.Combine(folder, "a.mp4"), new byte[16]);
            // A non-video file that the listings are expected to leave out, so only folders and
            // .mp4 files show up as rows.
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "not a video");
            // The 30 ms gap gives Beta and b.mp4 later creation times than Alpha and a.mp4, which
            // the time-order test depends on.
            Thread.Sleep(30);
            Directory.CreateDirectory(Path.Combine(folder, "Beta"));
            File.WriteAllBytes(Path.Combine(folder, "b.mp4"), new byte[16]);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("VRPLAYER_DATA_DIR", savedDataDir);
            // Reloading after the variable is restored keeps the next test from seeing this test's
            // temporary favourites.
            FileManagerScene.ReloadCollection();
            Directory.Delete(folder, true);
            Directory.Delete(dataDir, true);
        }

        /// <summary>
        /// Stores the start path before Build so the new panel opens there, runs frames so the
        /// scene settles, checks that the panel starts hidden, then clicks the file manager button
        /// to show it.
        /// </summary>
        private FileManagerScene Open(string savedPath)
        {
            PlayerPrefs.SetString("FILE_MANAGER_WORKING_PATH", savedPath);
            var scene = FileManagerScene.Build();
            Host.RunFrames();
            Assert.False(scene.Top.fileManagerInterfaces.activeSelf);
            World.Click(scene.Top.fileManager);
            return scene;
        }

        [Fact]
        public void OpensOnTheDrivesAndHomeAndUpAtARootGoBackThere()
        {
            // This path does not exist, so the panel is expected to fall back to the drive list
            // titled "This PC".
            var scene = Open(Path.Combine(folder, "gone"));
            Assert.True(scene.Top.fileManagerInterfaces.activeSelf);
            Assert.False(scene.Top.mainInterfaces.activeSelf);
            Assert.False(scene.Top.listCylinder.activeSelf);
            // The rows must match the logical drives one for one and in the same order, each with
            // the Disk icon.
            string[] drives = Directory.GetLogicalDrives();
            Assert.Equal(drives, scene.RowNames);
            Assert.All(scene.Rows, r => Assert.Equal("Disk", r.Icon.sprite.name));
            Assert.Equal("This PC", scene.Manager.Address.text);

            // The top bar's collect does nothing on the drive list.
            World.Click(scene.TopCtrl.Collect);
            Assert.True(scene.TopCtrl.NotCollected.activeSelf);
            Assert.Empty(Collection.Instance.Collections);

            // Opening the root of the temporary folder must list the folder's parent by name, and
            // must save the root as the working path.
            string root = Path.GetPathRoot(folder);
            scene.ClickName(root);
            Assert.Equal(root, scene.Manager.Address.text);
            Assert.Equal(root, PlayerPrefs.GetString("FILE_MANAGER_WORKING_PATH"));
            Assert.Contains(Path.GetFileName(Path.GetDirectoryName(folder)), scene.RowNames);
            // Going up from a root returns to the drive list and saves an empty working path.
            World.Click(scene.Manager.Up.gameObject);
            Assert.Equal(drives, scene.RowNames);
            Assert.Equal("", PlayerPrefs.GetString("FILE_MANAGER_WORKING_PATH"));

            scene.ClickName(root);
            // Home from a root also leads back to the drive list and the "This PC" title.
            World.Click(scene.TopCtrl.Home);
            Assert.Equal(drives, scene.RowNames);
            Assert.Equal("This PC", scene.Manager.Address.text);
        }

        [Fact]
        public void AFolderListsSubfoldersThenVideosAndAFolderRowOpensIt()
        {
            var scene = Open(folder);
            Assert.Equal(folder, scene.Manager.Address.text);
            // Subfolders come before videos, each group in name order by default, and notes.txt is
            // not listed.
            Assert.Equal(new[] { "Alpha", "Beta", "a.mp4", "b.mp4" }, scene.RowNames);
            Assert.Equal(new[] { "Folder", "Folder", "Video", "Video" }, scene.Rows.Select(r => r.Icon.sprite.name));
            Assert.Equal(Path.Combine(folder, "a.mp4"), scene.Row("a.mp4").FullPath);

            // Clicking a video row does not navigate; the address stays on the folder.
            scene.ClickName("a.mp4");
            Assert.Equal(folder, scene.Manager.Address.text);

            string alpha = Path.Combine(folder, "Alpha");
            scene.ClickName("Alpha");
            Assert.Equal(alpha, scene.Manager.Address.text);
            Assert.Equal(new[] { "Inner" }, scene.RowNames);
            Assert.Equal(alpha, PlayerPrefs.GetString("FILE_MANAGER_WORKING_PATH"));

            World.Click(scene.Manager.Up.gameObject);
            Assert.Equal(folder, scene.Manager.Address.text);
            // Back in the top folder, the four rows are listed again.
            Assert.Equal(4, scene.Rows.Length);
        }

        [Fact]
        public void FavouritesFollowTopBarAndRowsAndSurviveReloading()
        {
            var scene = Open(folder);
            string alpha = Path.Combine(folder, "Alpha");
            Assert.Equal("NotCollected", scene.Row("Alpha").Collect.sprite.name);
            scene.ClickName("Alpha");
            // The top bar shows the state of the current folder, so collecting here marks Alpha
            // itself.
            Assert.True(scene.TopCtrl.NotCollected.activeSelf);
            World.Click(scene.TopCtrl.Collect);
            Assert.True(scene.TopCtrl.Collected.activeSelf);
            Assert.False(scene.TopCtrl.NotCollected.activeSelf);

            // Coming back up into the folder still shows it collected.
            scene.ClickName("Inner");
            // Inner has its own state, which is not collected.
            Assert.True(scene.TopCtrl.NotCollected.activeSelf);
            World.Click(scene.Manager.Up.gameObject);
            Assert.True(scene.TopCtrl.Collected.activeSelf);
            World.Click(scene.Manager.Up.gameObject);
            Assert.Equal("Collected", scene.Row("Alpha").Collect.sprite.name);
            Assert.Equal("NotCollected", scene.Row("Beta").Collect.sprite.name);

            // After a reload the state is read back from files/collects under the data directory.
            FileManagerScene.ReloadCollection();
            // Kept with the app's own files, as the streaming assets are read-only on the device.
            Assert.True(File.Exists(Path.Combine(dataDir, "files", "collects")));
            Assert.True(Collection.Instance.IsCollected(alpha));

            // Row buttons toggle too: Alpha goes off and Beta goes on, leaving only Beta after the
            // next reload.
            scene.ClickCollect("Alpha");
            scene.ClickCollect("Beta");
            Assert.Equal("NotCollected", scene.Row("Alpha").Collect.sprite.name);
            Assert.Equal("Collected", scene.Row("Beta").Collect.sprite.name);
            FileManagerScene.ReloadCollection();
            Assert.Equal(new[] { Path.Combine(folder, "Beta") }, Collection.Instance.Collections.Keys);
        }

        [Fact]
        public void SwitchingOrderRelistsByTimeAndIsKept()
        {
            var scene = Open(folder);
            Assert.True(scene.TopCtrl.Alphabet.activeSelf);
            // Switching to time order lists newest first but still keeps folders before videos.
            World.Click(scene.TopCtrl.SwitchOrder);
            Assert.True(scene.TopCtrl.Time.activeSelf);
            Assert.False(scene.TopCtrl.Alphabet.activeSelf);
            Assert.Equal(new[] { "Beta", "Alpha", "b.mp4", "a.mp4" }, scene.RowNames);

            // Destroying the panel makes Open build a new one, which must still start in time
            // order, as read from PlayerPrefs.
            UnityEngine.Object.DestroyImmediate(scene.Top.gameObject);
            scene = Open(folder);
            Assert.True(scene.TopCtrl.Time.activeSelf);
            Assert.Equal(new[] { "Beta", "Alpha", "b.mp4", "a.mp4" }, scene.RowNames);
            World.Click(scene.TopCtrl.SwitchOrder);
            Assert.Equal(new[] { "Alpha", "Beta", "a.mp4", "b.mp4" }, scene.RowNames);
            // Switching back stores the order as "alphabet".
            Assert.Equal("alphabet", PlayerPrefs.GetString("FILE_MANAGER_LIST_ORDER"));
        }
    }
}
