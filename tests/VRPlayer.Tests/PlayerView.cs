/*
 * Adds the view controls to the built player: projection and stereo choice, the screen and VR
 * panels, settings with the lock, the scenes area and recenter. PlayView passes AddView as Build's
 * callback, so these parts are wired while the tree still sleeps. The new buttons continue the
 * shared column row, so the first one sits at column 13 and every panel's controls get their own x
 * even while hidden. The mono screen becomes a gaze target, and at the end every interactive item
 * under the control UI is also marked as a sample interactive item. Head sets absolute head
 * angles.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VRPlayer.Constants;
using VRPlayer.GUIs;
using VRPlayer.MedaiPlayer;
using VRStandardAssets.Utils;

namespace VRPlayer.Tests
{
    /// <summary>
    /// The player view's parts of the VideoPlayer scene: projection, stereo, screen and VR panels,
    /// scenes area, lock and recenter (asleep until shown). The 2D screen is a gaze target.
    /// </summary>
    public partial class Player
    {
        /// <summary>
        /// Projection buttons for 2D, 180 and 360; P2D keeps the default projection type.
        /// </summary>
        public VideoProjectionButton P2D, P180, P360;
        public VideoStereoButton Normal, LeftRight, UpDown;
        public ImageButton ScreenButton;
        public GameObject ScreenUI, VRUI;
        public ImageSizeProcessBar Size;
        public ImageLightProcessBar Light;
        public VideoScreenProgress Distance;
        public ImageRateButton Wide;
        public ImageRotateUI Rotate;
        public ImageReset SizeReset;
        public ProgressBarPlus Farther;
        public ImageBackButton ScreenBack;
        public VRPlayButton VRButton;
        public MirrorButton Mirror;
        public SwapEyeButton Swap;
        public SingleEyeButton Single;
        public VRPlayReset VRReset;
        public VRPlayBackButton VRBack;
        /// <summary>
        /// Text components on the Cinema, Dark and Stars row buttons, shared with the scenes
        /// controller.
        /// </summary>
        public Text Cinema, Dark, Stars;
        public SettingButton Setting;
        public LockButton Lock;
        public RecenterController Recenter;

        /// <summary>Plays the video in a VideoPlayer scene that has the view's parts.</summary>
        public static Player PlayView(string video)
        {
            World.Reset("VideoPlayer");
            Library(video);
            SceneManager.LoadScene("VideoPlayer");
            Host.RunFrames();
            // The callback runs before the tree wakes, so the view's parts take part in the first
            // Awake.
            Player p = Build(v => v.AddView());
            p.Load();
            World.Until(() => p.Controller.IsPlaying, 60);
            return p;
        }

        private void AddView()
        {
            VideoPlayController c = Controller;
            // ui is the centre controller area, the parent of the screen adjust button.
            GameObject v = c.gameObject, ui = c.screenAdjustButton.transform.parent.gameObject;
            var screen = c.monoRenderer;
            // A flat 4 by 2.25 m collider, a 16:9 screen for the gaze to hit.
            screen.AddComponent<BoxCollider>().size = new Vector3(4, 2.25f, 0);
            screen.AddComponent<VRSampleInteractiveItem>();
            // Both the mono and the panoramic renderer get a mesh renderer and a SphereMirror.
            foreach (GameObject s in new[] { screen, c.panoramicRenderer })
            {
                s.AddComponent<MeshRenderer>();
                s.AddComponent<SphereMirror>();
            }

            // Its buttons come right after the track button, at columns 13 to 15, x 6.5 to 7.5.
            var projection = Add<VideoProjectionController>("Projection Controller", ui);
            projection.VideoPlayController = c;
            projection.Projection2DButton = P2D = Button<VideoProjectionButton>("2D Button", ui);
            projection.Projection180Button = P180 = Button<VideoProjectionButton>("180 Button", ui);
            projection.Projection360Button = P360 = Button<VideoProjectionButton>("360 Button", ui);
            // Only 180 and 360 set a type; the 2D button keeps the default.
            P180.ProjectionType = VideoProjectionType._180;
            P360.ProjectionType = VideoProjectionType._360;
            projection.CanvasGroup2D = P2D.gameObject.AddComponent<CanvasGroup>();
            projection.CanvasGroup180 = P180.gameObject.AddComponent<CanvasGroup>();
            projection.CanvasGroup360 = P360.gameObject.AddComponent<CanvasGroup>();
            projection.RecenterButton = c.recenterButton;
            projection.TopLockButton = c.lockButtons[0];
            projection.TopScenesButton = c.topSceneButton.gameObject;
            projection.BottomScenesButton = Make("Bottom Scenes Button", ui);
            // The stereo buttons take columns 16 to 18, each with a CanvasGroup set by
            // StereoButton.
            var types = Add<RendererTypeController>("Stereo Controller", ui);
            types.videoPlayController = c;
            types.videoNormalButton = Normal = StereoButton("Normal Button", ui, VideoStereoType.NONE);
            types.videoLeftRightButton = LeftRight = StereoButton("Left Right Button", ui, VideoStereoType.LeftRight);
            types.videoUpDownButton = UpDown = StereoButton("Up Down Button", ui, VideoStereoType.UpDown);

            // The screen panel: each bar's label is the first Text in the bar's group.
            ScreenUI = Make("Image Controller UI", ControllerUI, false);
            // The screen button lives on the main area; its panel, ScreenUI, starts asleep under
            // the control UI.
            ScreenButton = Labelled<ImageButton>("Image Button", ui);
            ScreenButton.VideoPlayController = c;
            ScreenButton.videoPlayerControllerUI = ui;
            ScreenButton.imageControllerUI = ScreenUI;
            // Size, Light and Distance each take a column, at columns 20 to 22.
            Size = Group<ImageSizeProcessBar>("Size");
            Size.videoProjectionController = projection;
            Light = Group<ImageLightProcessBar>("Light");
            Distance = Group<VideoScreenProgress>("Distance");
            // Auto keeps the default ratio fields; only Wide sets 16 by 9.
            ImageRateButton auto = Button<ImageRateButton>("Auto Button", ScreenUI);
            Wide = Button<ImageRateButton>("16:9 Button", ScreenUI);
            Wide.mWidth = 16;
            Wide.mHeight = 9;
            foreach (ImageRateButton rate in new[] { auto, Wide })
            {
                rate.videoController = c;
                (rate.selectHint, rate.noticeHint) = Hints(rate);
            }
            Rotate = Labelled<ImageRotateUI>("Rotate Button", ScreenUI);
            Rotate.videoProjectionController = projection;
            Rotate.videoPlayController = c;
            // The reset is bound to the size bar under the name size.
            SizeReset = Button<ImageReset>("Size Reset", ScreenUI);
            SizeReset.ProcessBarName = "size";
            SizeReset.ProcessBar = Size;
            // A plus button bound to the distance bar.
            Farther = Button<ProgressBarPlus>("Distance Plus", ScreenUI);
            Farther.ProgressBar = Distance;
            ScreenBack = Button<ImageBackButton>("Image Back Button", ScreenUI);
            ScreenBack.videoPlayerControllerUI = ui;
            ScreenBack.imageControllerUI = ScreenUI;
            // The back button gets both bars and the rotate control.
            ScreenBack.sizeProcessBar = Size;
            ScreenBack.lightProcessBar = Light;
            ScreenBack.rotateUI = Rotate;
            ScreenBack.VideoPlayController = c;

            // The VR panel sleeps under the control UI like the screen panel.
            VRUI = Make("VR Play Controller UI", ControllerUI, false);
            VRButton = Labelled<VRPlayButton>("VR Play Button", ui);
            VRButton.VideoPlayController = c;
            VRButton.videoPlayerControllerUI = ui;
            VRButton.VRPlayControllerUI = VRUI;
            Mirror = Button<MirrorButton>("Mirror Button", VRUI);
            Mirror.VideoPlayController = c;
            (Mirror.Select, Mirror.Notice) = Hints(Mirror);
            Swap = Button<SwapEyeButton>("Swap Eye Button", VRUI);
            Swap.videoPlayController = c;
            (Swap.Select, Swap.Notice) = Hints(Swap);
            Single = Button<SingleEyeButton>("Single Eye Button", VRUI);
            Single.videoPlayController = c;
            (Single.Select, Single.Notice) = Hints(Single);
            // The VR reset is given all three VR buttons.
            VRReset = Labelled<VRPlayReset>("VR Reset Button", VRUI);
            VRReset.mMirrorButton = Mirror;
            VRReset.mSwapEyeButton = Swap;
            VRReset.mSingleEyeButton = Single;
            VRBack = Button<VRPlayBackButton>("VR Back Button", VRUI);
            VRBack.VideoPlayController = c;
            VRBack.VideoPlayerControllerUI = ui;
            VRBack.VRPlayControllerUI = VRUI;

            Setting = Button<SettingButton>("Setting Button", ui);
            // The lock area sleeps under the main area; it becomes the projection controller's
            // bottom lock button and holds the Lock button.
            Setting.lockModeButton = Make("Lock Area", ui, false);
            projection.BottomLockButton = Setting.lockModeButton;
            Lock = Button<LockButton>("Bottom Lock Button", Setting.lockModeButton);
            Lock.unLockController = c.UnLockController;
            Lock.videoController = c;
            // The lock button gets both the trigger holder's and the Video Controller's
            // transforms.
            Lock.triggerRectTransform = v.GetComponent<VideoContainer>().videoUITriggerHolder.transform;
            Lock.videoControllerRectTransform = v.transform;
            // The unlock hint made in Build gets its Text and script here.
            c.UnLockController.unlockHint.AddComponent<Text>();
            c.UnLockController.unlockHint.AddComponent<UnLockHint>();

            // Home stays in reach while the scenes area takes the control area's place.
            Home.transform.SetParent(ControllerUI.transform, false);
            ScenesController scenes = c.ScenesController;
            GameObject area = scenes.gameObject;
            // The scenes area gets its tag here, before the tree wakes.
            area.tag = "ScenesController";
            // Two skyboxes, made from the Stars and Dark shaders in that order.
            scenes.skybox = new[] { new Material(Shader.Find("Stars")), new Material(Shader.Find("Dark")) };
            scenes.cinema = Make("Cinema", v, false);
            scenes.cinemaRenderer = Make("Cinema Renderer", scenes.cinema);
            // Each scene button is a row target whose Text and interactive item both go to the
            // controller.
            scenes.cinemaText = Cinema = Button<Text>("Cinema Button", area);
            scenes.darkText = Dark = Button<Text>("Dark Button", area);
            scenes.starsText = Stars = Button<Text>("Stars Button", area);
            scenes.interactiveCinema = Cinema.GetComponent<VRVideoGUIInteractiveItem>();
            scenes.interactiveDark = Dark.GetComponent<VRVideoGUIInteractiveItem>();
            scenes.interactiveStars = Stars.GetComponent<VRVideoGUIInteractiveItem>();
            scenes.darkNotice = Make("Dark Notice", area, false);
            scenes.darkSelected = Make("Dark Selected", area, false);
            scenes.starsNotice = Make("Stars Notice", area, false);
            scenes.starsSelected = Make("Stars Selected", area, false);
            scenes.LockButton = Lock;

            // Recenter sleeps under the Video Controller until shown.
            Recenter = Add<RecenterController>("Recenter UI Controller", v, false);
            Recenter.hint = Add<Text>("Hint", Recenter.gameObject);
            Recenter.progress = Add<CountDownCircularProgress>("Count Down", Recenter.gameObject);
            Recenter.progress.image = Add<Image>("Circle", Recenter.progress.gameObject);
            Recenter.progress.text = Add<Text>("Seconds", Recenter.progress.gameObject);
            Recenter.videoContainer = v.GetComponent<VideoContainer>();

            // The controls are seen as controller UI, so that clicking them does not turn the video.
            foreach (VRVideoGUIInteractiveItem item in ControllerUI.GetComponentsInChildren<VRVideoGUIInteractiveItem>(true))
            {
                // The search includes inactive objects, so the sleeping screen, VR, lock and
                // scenes controls are marked too.
                item.gameObject.AddComponent<VRSampleInteractiveItem>();
            }
        }

        private VideoStereoButton StereoButton(string name, GameObject parent, VideoStereoType type)
        {
            var button = Button<VideoStereoButton>(name, parent);
            button.stereoType = type;
            // The CanvasGroup is added here and given to the button's own field.
            button.m_CanvasGroup = button.gameObject.AddComponent<CanvasGroup>();
            return button;
        }

        private static (GameObject, GameObject) Hints(Component button)
        {
            // The tuple order is select then notice, and callers deconstruct it in that order.
            return (Make("Select", button.gameObject, false), Make("Notice", button.gameObject, false));
        }

        // A button with its text label as a child.
        private T Labelled<T>(string name, GameObject parent) where T : Component
        {
            // Takes a column like any Button, then adds a Text child named Label.
            T button = Button<T>(name, parent);
            Add<Text>("Label", button.gameObject);
            return button;
        }

        // A bar of the screen panel in its group, with the group's label.
        private T Group<T>(string name) where T : BaseProgressBar
        {
            // The group sits at the panel's origin; only the bar inside it is placed along the
            // row.
            GameObject group = Make(name, ScreenUI);
            Add<Text>("Label", group);
            // The bar is 0.4 m long at the current column; Size at column 20 is centred at x 10.
            return Bar<T>(name + " Bar", Make("Bar", group), 0.5f * m_Column++, 0.4f);
        }

        /// <summary>Turns the head (the centre eye) to the angles, as the headset would.</summary>
        public void Head(float pitch, float yaw)
        {
            // Pitch turns about x and yaw about y, with roll 0; the result replaces any rotation
            // set before, such as one from Gaze.
            Scene.UsedCamera.transform.rotation = Quaternion.Euler(pitch, yaw, 0);
        }
    }
}
