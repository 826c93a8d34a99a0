/*
 * Builds the video player's object tree in code, wires the inspector fields its scripts read, and
 * drives it the way a viewer would, by turning the head, pulling the trigger and swiping the
 * touchpad. Build makes every part under a sleeping holder, so that no script wakes before all its
 * references are set. After the optional callback it wakes the holder and leaves the parts as root
 * objects. Gaze targets are placed along one row by the shared column counter, so each button gets
 * its own x. The static helpers fill the library and make test videos by running ffprobe and
 * ffmpeg.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using VRPlayer.DataModels;
using VRPlayer.GUI;
using VRPlayer.GUIs;
using VRPlayer.MedaiPlayer;
using VRPlayer.Scenes;
using VRStandardAssets.Utils;

namespace VRPlayer.Tests
{
    /// <summary>
    /// The VideoPlayer scene with the inspector fields its scripts need: "Scene/Video Play Scene",
    /// the "Video Controller" (tag VideoController) with renderers, control UI and helpers, the
    /// trigger holder and the toast. Parts that sleep until used (extend panel and canvas, scenes
    /// area, subtitle hint, cinema) are inactive. Clickable items have thin box colliders in a row
    /// at eye height, 3 m ahead.
    /// </summary>
    public partial class Player
    {
        /// <summary>
        /// The fields below keep the parts that tests press or inspect, so a test does not have to
        /// search the tree for them.
        /// </summary>
        public VideoPlayScene Scene;
        public VideoPlayController Controller;
        public MediaPlayerCtrl Media;
        public GameObject ControllerUI;
        public VideoPlayButton PlayButton;
        public VideoProgressBar ProgressBar;
        public VideoVolumeProgress Volume;
        public FastButton Rewind, Forward;
        public VideoNextButton Previous, Next;
        public HomeButton Home;
        public SubtitleController Subtitles;
        public CacheProgressController Cache;
        public ToastController Toast;
        /// <summary>
        /// Column index of the next Button in the row, each step half a metre; Bar takes its x
        /// directly and does not use it, and PlayerView's Group advances it too.
        /// </summary>
        private int m_Column;

        /// <summary>
        /// Builds under a sleeping holder, lets <paramref name="before"/> change it, then wakes it
        /// as a scene load does (all active before any Awake, the scene script first).
        /// </summary>
        public static Player Build(Action<Player> before = null)
        {
            // Parts built under an inactive holder stay asleep until the holder is activated.
            var holder = new GameObject("VideoPlayer");
            holder.SetActive(false);
            var p = new Player();
            p.Scene = Add<VideoPlayScene>("Video Play Scene", Make("Scene", holder));
            GameObject v = Make("Video Controller", holder);
            v.tag = "VideoController";
            var container = v.AddComponent<VideoContainer>();
            // Controller, its play control and the plugin wrapper all sit on the Video Controller
            // object, chained controller to play control to plugin.
            VideoPlayController c = p.Controller = v.AddComponent<VideoPlayController>();
            c.mediaPlayCtrl = v.AddComponent<PlayCtrl>();
            c.mediaPlayCtrl.mediaPlayCtrl = p.Media = v.AddComponent<MediaPlayerCtrl>();
            // The controller and the container share the same scene script instance.
            c.videoPlayScene = container.videoPlayScene = p.Scene;
            container.videoController = c;
            container.videoUITriggerHolder = Make("Trigger UI Controller", holder);

            c.dynamic2DVideoRender = Make("Dynamic 2D Video Render", v);
            c.monoRenderer = Make("Video Mono Renderer", c.dynamic2DVideoRender);
            c.stereoRenderer = Eyes("Video Stereo Renderer", c.dynamic2DVideoRender, "Left", "Right");
            c.stereoRendererOU = Eyes("Video Stereo Renderer OU", c.dynamic2DVideoRender, "Up", "Down");
            c.dynamic180VideoRender = Make("Dynamic 180 Video Render", v);
            c.oneEightyRenderer = Make("Video 180 Degree Renderer", c.dynamic180VideoRender);
            c.oneEightyStereoRenderer = Eyes("Video 180 Degree Stereo Renderer", c.dynamic180VideoRender, "Left", "Right");
            c.oneEightyStereoRendererOU = Eyes("Video 180 Degree Stereo Renderer OU", c.dynamic180VideoRender, "Up", "Down");
            c.staitc360VideoRender = Make("Static 360 Video Render", v);
            c.panoramicRenderer = Make("Video Panoramic Renderer", c.staitc360VideoRender);
            c.panoramicStereoRenderer = Eyes("Video Stereo Panoramic Renderer", c.staitc360VideoRender, "Up", "Down");
            c.panoramicStereoRendererSBS = Eyes("Video Stereo Panoramic Renderer SBS", c.staitc360VideoRender, "Left", "Right");
            // The cinema renderers start inactive and are not shown until cinema is chosen.
            c.cinemaMonoRenderer = Make("Cinema Mono Renderer", v, false);
            c.cinemaStereoRenderer = Make("Cinema Stereo Renderer", v, false);
            c.cinemaStereoRendererOU = Make("Cinema Stereo Renderer OU", v, false);

            // The subtitle line is the first Text under the subtitle controller.
            c.subtitleCtl = p.Subtitles = Add<SubtitleController>("Subtitle", v, true, typeof(Text));
            p.Subtitles.videoController = c;
            // ShowControls waits on this CanvasGroup's alpha, so the control UI needs one.
            c.vrControllerUI = p.ControllerUI = Make("VR Controller UI", v, true, typeof(Canvas), typeof(CanvasGroup));
            c.vrBackgroundUI = Make("Background UI", v, true, typeof(Canvas), typeof(CanvasGroup));
            // Every control below is a child of this area, so their row positions are local to it.
            GameObject ui = Make("Center Controller Area", p.ControllerUI);
            c.videoTitle = Add<Text>("Video Title", ui);
            c.videoUrl = Add<Text>("Video Url", ui);
            c.screenAdjustButton = Make("Screen Adjust Button", ui);
            c.recenterButton = Make("Recenter Button", ui);
            // One lock button; the scene button and PlayerView's projection controller both take
            // element 0.
            c.lockButtons = new[] { Make("Lock Button", ui) };
            var projection = c.videoProjectionPanel = Add<VideoProjectionPanel>("Projection Panel", ui);
            projection.Label3D = Make("3D Label", projection.gameObject);
            projection.Label180 = Make("180 Label", projection.gameObject);
            projection.Label360 = Make("360 Label", projection.gameObject);
            var stereo = c.videoStereoPanel = Add<VideoStereoPanel>("Stereo Panel", ui);
            stereo.normalIcon = Make("Normal Icon", stereo.gameObject);
            stereo.leftRightIcon = Make("Left Right Icon", stereo.gameObject);
            stereo.upDownIcon = Make("Up Down Icon", stereo.gameObject);

            // At x 0 with length 2, the progress bar spans from -1 to 1 in the row.
            var progress = c.videoProgressBar = p.ProgressBar = p.Bar<VideoProgressBar>("Progress Bar", ui, 0f, 2f);
            progress.videoCurrentTime = Add<Text>("Current Time", progress.gameObject);
            progress.videoTotalTime = Add<Text>("Total Time", progress.gameObject);
            // At x -2.5 with length 1, the volume bar spans from -3 to -2, left of the progress
            // bar.
            p.Volume = p.Bar<VideoVolumeProgress>("Volume Progress", ui, -2.5f, 1f);
            // Starting at column 3 puts the play button at x 1.5, spanning 1.3 to 1.7, just clear
            // of the progress bar's right end at 1.
            p.m_Column = 3;
            var play = c.videoPlayButton = p.PlayButton = p.Button<VideoPlayButton>("Play Button", ui);
            play.videoController = c;
            play.videoPlayScene = p.Scene;
            play.pauseIcon = Add<RawImage>("Pause Icon", play.gameObject);
            play.playIcon = Add<RawImage>("Play Icon", play.gameObject);
            play.replayIcon = Add<RawImage>("Replay Icon", play.gameObject);
            p.Rewind = p.Button<FastButton>("Rewind Button", ui);
            p.Forward = p.Button<FastButton>("Forward Button", ui);
            p.Rewind.VideoPlayController = p.Forward.VideoPlayController = c;
            // Rewind keeps the default IsForward; only Forward sets it.
            p.Forward.IsForward = true;
            p.Previous = p.Button<VideoNextButton>("Previous Button", ui);
            p.Next = p.Button<VideoNextButton>("Next Button", ui);
            p.Previous.videoController = p.Next.videoController = c;
            p.Previous.videoPlayScene = p.Next.videoPlayScene = p.Scene;
            // Next keeps its default forward value; only Previous sets it to false.
            p.Previous.forward = false;

            // The scenes area is a sleeping sibling of the centre controller area under the
            // control UI, not a child of it.
            var scenes = c.ScenesController = Add<ScenesController>("Center Scenes Area", p.ControllerUI, false);
            var sceneButton = c.topSceneButton = p.Button<SceneButton>("Scene Button", ui);
            p.Home = p.Button<HomeButton>("Home Button", ui);
            p.Home.sceneButton = sceneButton;
            p.Home.videoPlayController = c;
            // The extend UI canvas sleeps under the Video Controller object.
            sceneButton.videoExtendUiCanvas = Add<VideoExtendUICanvas>("Extend UI Canvas", v, false);
            sceneButton.lockButton = c.lockButtons[0];
            sceneButton.homeButton = p.Home.gameObject;
            sceneButton.centerControllerArea = ui;
            sceneButton.centerScenesArea = scenes.gameObject;

            p.Subtitles.subtitleButton = p.Button<SubtitleButton>("Subtitle Button", ui);
            p.Subtitles.subtitleButton.subtitleController = p.Subtitles;
            var extend = p.Subtitles.extendPanelUI = Add<VideoExtendPanelUI>("Extend Panel", v, false);
            c.extendPanel = extend.gameObject;
            var canvas = p.Subtitles.subtitleCanvas = extend.extendCanvas = Add<ExtendCanvas>("Extend Canvas", c.extendPanel);
            extend.videoPlayScene = canvas.videoPlayScene = p.Scene;
            canvas.videoPlayController = c;
            canvas.extendPanel = c.extendPanel;
            p.Subtitles.subtitleHint = Add<SubtitleHint>("Subtitle Hint", v, false);
            // Adds the subtitle and track parts; their CC and track buttons take the next two
            // columns, 11 and 12.
            p.BuildExtend(v, ui);

            var cache = p.Cache = Add<CacheProgressController>("Cache Progress", v);
            cache.videoPlayController = c;
            cache.progressHint = Add<Text>("Progress Hint", cache.gameObject);
            cache.loadingAnim = Make("Loading Anim", cache.gameObject);
            c.UnLockController = Add<UnLockController>("UnLock Controller", v);
            c.UnLockController.unlockHint = Make("Unlock Hint", c.UnLockController.gameObject, false);
            c.ViveHelp = Make("Vive Help", v, false);
            // The toast sits under the holder, not the controller, and its Text is the one the
            // load-failure test reads.
            p.Toast = Add<ToastController>("Toast", holder, true, typeof(CanvasGroup));
            Add<Text>("Toast Text", p.Toast.gameObject);

            // The callback sees a fully wired tree that is still asleep, so parts it adds are in
            // place before any Awake.
            before?.Invoke(p);
            holder.SetActive(true);
            // Each move takes child 0 again, because reparenting removes it from the holder's
            // list; the loop ends when the holder is empty.
            while (holder.transform.childCount > 0)
            {
                // With worldPositionStays true each part keeps its world pose as it becomes a
                // root.
                holder.transform.GetChild(0).SetParent(null, true);
            }
            UnityEngine.Object.DestroyImmediate(holder);
            return p;
        }

        /// <summary>A child made while its parent sleeps, so that its scripts wake with the scene.</summary>
        public static GameObject Make(string name, GameObject parent, bool active = true, params Type[] components)
        {
            var go = new GameObject(name);
            // Passing false keeps the new object's local pose, so it starts at the parent's
            // origin.
            go.transform.SetParent(parent.transform, false);
            // Set before the parent wakes; an inactive child stays asleep even after the parent
            // wakes.
            go.SetActive(active);
            foreach (Type type in components)
            {
                go.AddComponent(type);
            }
            return go;
        }

        /// <summary>
        /// The listed components are added first, so T is the last component on the new object.
        /// </summary>
        public static T Add<T>(string name, GameObject parent, bool active = true, params Type[] components) where T : Component
        {
            return Make(name, parent, active, components).AddComponent<T>();
        }

        /// <summary>
        /// A renderer object with one child per eye, named after the two given halves, such as Left
        /// and Right or Up and Down.
        /// </summary>
        private static GameObject Eyes(string name, GameObject parent, string first, string second)
        {
            GameObject renderer = Make(name, parent);
            Make(first + " Renderer", renderer);
            Make(second + " Renderer", renderer);
            return renderer;
        }

        // A gaze target at x in the row, 3 m ahead at eye height.
        private static T Item<T>(string name, GameObject parent, float x, float width, float height) where T : Component
        {
            // Each target has the interactive item that the eye raycaster reports and a box
            // collider for it to hit.
            GameObject go = Make(name, parent, true, typeof(VRVideoGUIInteractiveItem), typeof(BoxCollider));
            go.transform.localPosition = new Vector3(x, 0, 3);
            // Zero depth gives a flat collider facing the viewer, width by height.
            go.GetComponent<BoxCollider>().size = new Vector3(width, height, 0);
            return go.AddComponent<T>();
        }

        // The next button in the row, half a metre apart.
        private T Button<T>(string name, GameObject parent) where T : Component
        {
            // Postfix increment: column 3 gives x 1.5 and leaves the counter at 4.
            return Item<T>(name, parent, 0.5f * m_Column++, 0.4f, 0.4f);
        }

        /// <summary>
        /// A gaze bar of the given length whose end points let Press(bar, fraction) aim at a place
        /// along it.
        /// </summary>
        private T Bar<T>(string name, GameObject parent, float x, float length) where T : BaseProgressBar
        {
            T bar = Item<T>(name, parent, x, length, 0.1f);
            bar.videoController = Controller;
            bar.videoPlayScene = Scene;
            // The hint starts inactive, so a bar shows no hint until the bar's own script shows
            // it.
            bar.hint = Add<RawImage>("Hint", bar.gameObject, false);
            bar.progressBarImage = Add<Image>("Progress", bar.gameObject);
            bar.progressBarHint = Add<Image>("Progress Hint", bar.gameObject);
            bar.progressBarLeftPoint = Make("Left Point", bar.gameObject);
            // The end points sit at plus and minus half the length; for the 2 m progress bar they
            // are at -1 and 1 from its centre.
            bar.progressBarLeftPoint.transform.localPosition = new Vector3(-length / 2, 0, 0);
            bar.progressBarRightPoint = Make("Right Point", bar.gameObject);
            bar.progressBarRightPoint.transform.localPosition = new Vector3(length / 2, 0, 0);
            return bar;
        }

        /// <summary>Waits until the plugin has read the source.</summary>
        public void Load()
        {
            // Returns once the plugin state leaves NOT_READY, which may be an error state, as the
            // unreadable-file test relies on.
            World.WaitFor(() => Media.GetCurrentState() != MediaPlayerCtrl.MEDIAPLAYER_STATE.NOT_READY);
        }

        /// <summary>Turns the head (the centre eye) towards a point.</summary>
        public void Gaze(Vector3 point)
        {
            // Only the camera's rotation changes; its position stays where the scene put it.
            Transform eye = Scene.UsedCamera.transform;
            eye.rotation = Quaternion.LookRotation(point - eye.position);
        }

        /// <summary>Looks behind, where nothing can be hit.</summary>
        public void LookAway()
        {
            // Vector3.back is world -z, behind a camera that faces the row at +z, and the frame
            // lets the raycaster drop its target.
            Gaze(Scene.UsedCamera.transform.position + Vector3.back);
            Host.RunFrames();
        }

        /// <summary>A trigger click: down one frame, up the next.</summary>
        public static void Click()
        {
            // Replacing the whole state leaves every other button and touch released.
            OVRInput.SetState(new OVRInput.State { buttons = OVRInput.Button.PrimaryIndexTrigger });
            Host.RunFrames();
            // A default State releases the trigger.
            OVRInput.SetState(new OVRInput.State());
            Host.RunFrames();
        }

        /// <summary>Shows the control UI, as a click on nothing does, if it is hidden.</summary>
        public void ShowControls()
        {
            // Does nothing when the control UI is already active, because a click on nothing while
            // shown would toggle it.
            if (!ControllerUI.activeSelf)
            {
                LookAway();
                Click();
                // Waits, with a limit of 60, until the fade has brought the group fully opaque, so
                // presses hit live controls.
                World.Until(() => ControllerUI.GetComponent<CanvasGroup>().alpha == 1f, 60);
            }
        }

        /// <summary>Looks at the item until the gaze finds it, clicks, and looks away.</summary>
        public void Press(Component item)
        {
            Press(item, item.transform.position);
        }

        /// <summary>Clicks a progress bar at a fraction of its length.</summary>
        public void Press(BaseProgressBar bar, float fraction)
        {
            Vector3 left = bar.progressBarLeftPoint.transform.position;
            // Interpolates in world space between the end points; 0.4 on the progress bar aims 0.8
            // m from the left end, which is 8 s of a 20 s video.
            Press(bar, left + (bar.progressBarRightPoint.transform.position - left) * fraction);
        }

        private void Press(Component item, Vector3 point)
        {
            Gaze(point);
            // Clicks only once the raycaster reports this item's interactive item, with a limit of
            // 60.
            World.Until(() => Scene.UsedVREyeRaycaster.CurrentInteractible == item.GetComponent<VRInteractiveItem>(), 60);
            Click();
            // Looking away afterwards leaves nothing under the gaze, so the next Press or
            // ShowControls starts from a clean hit.
            LookAway();
        }

        /// <summary>A horizontal swipe on the touchpad: touch, move by dx, release.</summary>
        public static void Swipe(float dx)
        {
            // First frame touches at the pad's default zero position, second moves to dx, third
            // releases.
            OVRInput.SetState(new OVRInput.State { touches = OVRInput.Touch.PrimaryTouchpad });
            Host.RunFrames();
            OVRInput.SetState(new OVRInput.State { touches = OVRInput.Touch.PrimaryTouchpad, touchpad = new Vector2(dx, 0) });
            Host.RunFrames();
            OVRInput.SetState(new OVRInput.State());
            Host.RunFrames();
        }

        /// <summary>
        /// The local library as the data service fills it (duration by ffprobe, in ms), flat style
        /// on the Local tab, the first video current.
        /// </summary>
        public static LocalVideoMedia[] Library(params string[] paths)
        {
            // The manager is set to the Local tab, flat style and index 0 before the videos are
            // added, so the first one becomes current.
            VideoSourceManager manager = VideoSourceManager.Instance;
            manager.CurrentTabType = TabType.LOCAL;
            manager.VideoBrowseStyle = VideoBrowseStyle.FlatStyle;
            manager.Index = 0;
            var media = new LocalVideoMedia[paths.Length];
            for (int i = 0; i < paths.Length; i++)
            {
                var ffprobe = Process.Start(new ProcessStartInfo("ffprobe", new[] { "-v", "error", "-show_entries", "format=duration", "-of", "csv=p=0", paths[i] }) { RedirectStandardOutput = true });
                // ffprobe prints the duration in seconds; invariant culture reads the dot as a
                // decimal point, and if parsing fails, as for a missing file, seconds stays 0.
                double.TryParse(ffprobe.StandardOutput.ReadToEnd(), NumberStyles.Float, CultureInfo.InvariantCulture, out double seconds);
                // The id is the position as text, and the folder ends in a slash: a 20.0 s file
                // gives 20000 ms, and /nonexistent/missing.mp4 gives folder /nonexistent/.
                media[i] = new LocalVideoMedia(i.ToString(), Path.GetFileName(paths[i]), Path.GetDirectoryName(paths[i]) + "/", null, null, (long)(seconds * 1000), 0);
                manager.LocalDataService.Category.AddVideo(media[i]);
            }
            return media;
        }

        /// <summary>A small test video of the given length with a sine sound, made by ffmpeg once.</summary>
        public static string Video(string name, int seconds)
        {
            // One folder per length, so a.mp4 of 20 s and one of 10 s do not collide.
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "vrplayer-test-videos", seconds + "s")).FullName;
            // ffmpeg writes to a name prefixed with this process's id, so another test process
            // never sees a half-written file at the final path.
            string path = Path.Combine(dir, name), made = Path.Combine(dir, Environment.ProcessId + name);
            if (!File.Exists(path))
            {
                // A 64x48 test pattern at 5 frames a second with a sine tone; faststart moves the
                // index to the front, so playback can start before the whole file is read.
                Process.Start("ffmpeg", new[] { "-v", "error", "-y", "-f", "lavfi", "-i", "testsrc=duration=" + seconds + ":size=64x48:rate=5",
                    "-f", "lavfi", "-i", "sine=duration=" + seconds, "-shortest", "-movflags", "+faststart", made }).WaitForExit();
                // Overwriting lets a process that finishes second replace the file instead of
                // failing.
                File.Move(made, path, true);
            }
            return path;
        }
    }
}
