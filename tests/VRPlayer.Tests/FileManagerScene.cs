/*
 * Builds in code the MainMenu's top bar with its file manager panel, filling the fields of
 * TopController, FileManagerTopCtrl and FileManager with freshly made children, and then gives
 * tests ways to read the listed rows and click them. Build does all of its wiring inside the
 * callback handed to World.Create and keeps the three components in its own fields. The panel
 * starts inactive, beside the main interfaces and list cylinder it shares with the top bar's
 * controller. Rows reads whatever sits under the scroll content at call time. ClickName and
 * ClickCollect call a row's handlers and then run frames, while ReloadCollection clears the
 * favourites singleton by reflection.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using VRPlayer.GUIs;
using VRStandardAssets.Utils;

namespace VRPlayer.Tests
{
    /// <summary>
    /// The main menu's top bar with its file manager, as the MainMenu scene holds them: the file
    /// manager's panel starts hidden and opens from the top bar's file manager button.
    /// </summary>
    public class FileManagerScene
    {
        public TopController Top;
        public FileManagerTopCtrl TopCtrl;
        public FileManager Manager;

        public static FileManagerScene Build()
        {
            var scene = new FileManagerScene();
            // Every field is filled inside the setup callback handed to World.Create.
            scene.Top = World.Create<TopController>("TopController", top =>
            {
                GameObject root = top.gameObject;
                // The navigation bar is another part of the menu; the top bar only holds it.
                var nav = new GameObject("NavigationBar");
                nav.SetActive(false);
                nav.transform.SetParent(root.transform, false);
                top.navgiationBarController = nav.AddComponent<NavgiationBarController>();
                top.back = World.Child(root, "Back", typeof(VRInteractiveItem));
                top.breakAirPlay = World.Child(root, "BreakAirPlay", typeof(VRInteractiveItem));
                // The break button's VRInteractiveItem is kept both as a child object and as its
                // component.
                top.breakInteractive = top.breakAirPlay.GetComponent<VRInteractiveItem>();
                top.refresh = World.Child(root, "Refresh", typeof(VRInteractiveItem));
                top.switchMode = World.Child(root, "SwitchMode", typeof(VRInteractiveItem));
                top.folder = World.Child(root, "Folder", typeof(Text));
                top.tabs = World.Child(root, "Tabs");
                top.webHome = World.Child(root, "WebHome", typeof(VRInteractiveItem));
                top.webPrev = World.Child(root, "WebPrev", typeof(VRInteractiveItem));
                top.webNext = World.Child(root, "WebNext", typeof(VRInteractiveItem));
                top.fileManager = World.Child(root, "FileManagerButton", typeof(VRInteractiveItem));
                // The icons are wired as Image components, not as objects.
                top.folderIcon = World.Child(root, "FolderIcon", typeof(Image)).GetComponent<Image>();
                top.flatIcon = World.Child(root, "FlatIcon", typeof(Image)).GetComponent<Image>();
                top.mainInterfaces = World.Child(root, "MainInterfaces");
                top.listCylinder = World.Child(root, "ListCylinder");
                top.fileManagerInterfaces = World.Child(root, "FileManagerInterfaces");
                top.fileManagerInterfaces.SetActive(false);
                GameObject panel = top.fileManagerInterfaces;

                // The file manager's own bar lives inside the hidden panel.
                GameObject bar = World.Child(panel, "TopCtrl");
                var ctrl = scene.TopCtrl = bar.AddComponent<FileManagerTopCtrl>();
                ctrl.Close = World.Child(bar, "Close", typeof(VRInteractiveItem));
                ctrl.Home = World.Child(bar, "Home", typeof(VRInteractiveItem));
                ctrl.Collect = World.Child(bar, "Collect", typeof(VRInteractiveItem));
                ctrl.SwitchOrder = World.Child(bar, "SwitchOrder", typeof(VRInteractiveItem));
                // Collected and NotCollected sit under Collect, and Alphabet and Time sit under
                // SwitchOrder, as child objects of those buttons.
                ctrl.Collected = World.Child(ctrl.Collect, "Collected");
                ctrl.NotCollected = World.Child(ctrl.Collect, "NotCollected");
                ctrl.Alphabet = World.Child(ctrl.SwitchOrder, "Alphabet");
                ctrl.Time = World.Child(ctrl.SwitchOrder, "Time");
                // The bar's controller shares the top bar's main interfaces, panel and list
                // cylinder, so both controllers act on the same objects.
                ctrl.MainInterfaces = top.mainInterfaces;
                ctrl.FileManagerInterfaces = panel;
                ctrl.ListCylinder = top.listCylinder;

                GameObject list = World.Child(panel, "FileManager");
                var fm = scene.Manager = list.AddComponent<FileManager>();
                fm.Address = World.Child(list, "Address", typeof(Text)).GetComponent<Text>();
                // Rows are added under Viewport/Content, and Rows reads the children of this
                // object.
                fm.FilesScrollRectContent = World.Child(World.Child(list, "Viewport"), "Content");
                fm.FilesScrollRectElement = RowPrefab();
                // Each icon is a distinct sprite whose texture is named after its role, so a test
                // can tell which icon a row shows from the texture's name.
                fm.DiskIcon = Icon("Disk");
                fm.FolderIcon = Icon("Folder");
                fm.VideoIcon = Icon("Video");
                fm.Collected = Icon("Collected");
                fm.NotCollected = Icon("NotCollected");
                fm.Back = World.Child(list, "Back", typeof(VRInteractiveItem)).GetComponent<VRInteractiveItem>();
                fm.Forward = World.Child(list, "Forward", typeof(VRInteractiveItem)).GetComponent<VRInteractiveItem>();
                fm.Up = World.Child(list, "Up", typeof(VRInteractiveItem)).GetComponent<VRInteractiveItem>();
                fm.TopCtrl = ctrl;
            });
            return scene;
        }

        /// <summary>The row prefab: an icon, the name and the collect icon. The code never activates its copies.</summary>
        private static GameObject RowPrefab()
        {
            var row = new GameObject("FileListElement");
            var element = row.AddComponent<FileListElement>();
            // Each row has the three children that FileListElement's fields expect.
            element.Icon = World.Child(row, "Icon", typeof(Image)).GetComponent<Image>();
            element.Name = World.Child(row, "Name", typeof(Text)).GetComponent<Text>();
            element.Collect = World.Child(row, "Collect", typeof(Image)).GetComponent<Image>();
            return row;
        }

        private static Sprite Icon(string name)
        {
            // A blank 32x32 texture; the sprite covers all of it, with a centred pivot.
            return Sprite.Create(new Texture2D(32, 32) { name = name }, new Rect(0, 0, 32, 32), new Vector2(0.5f, 0.5f));
        }

        /// <summary>The rows listed now.</summary>
        public FileListElement[] Rows
        {
            get
            {
                // Enumerates the direct children of the content object in order. A child without a
                // FileListElement gives null.
                return Manager.FilesScrollRectContent.transform.Cast<Transform>().Select(t => t.GetComponent<FileListElement>()).ToArray();
            }
        }

        public string[] RowNames
        {
            get { return Rows.Select(r => r.Name.text).ToArray(); }
        }

        public FileListElement Row(string name)
        {
            // Single throws unless exactly one row has this name.
            return Rows.Single(r => r.Name.text == name);
        }

        /// <summary>Clicks a row's name, as its button does.</summary>
        public void ClickName(string name)
        {
            // The handler is called directly instead of through gaze input, and frames then let
            // the list update.
            Row(name).OnClickName();
            Host.RunFrames();
        }

        /// <summary>Clicks a row's collect icon, as its button does.</summary>
        public void ClickCollect(string name)
        {
            Row(name).OnClickCollect();
            Host.RunFrames();
        }

        /// <summary>Drops the favourites singleton, as a restart does, so that the next use reads its file again.</summary>
        public static void ReloadCollection()
        {
            // Sets Collection's private static field "instance" to null, so the next access builds
            // a new one from the saved file.
            typeof(Collection).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }
}
