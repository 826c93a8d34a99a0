/*
 * Drives playback of a single video in a VR scene and keeps the on-screen controls, the active
 * renderer and the camera setup matched to the current media. Awake checks the inspector
 * references, OnEnable subscribes to touch-pad, click and scene-switch events, and Start begins
 * playback. Every frame, Update polls the player's state to show or auto-hide the controller UI,
 * picks the renderer through RenderUI, counts played seconds and reloads on quality changes.
 * Touch-pad swipes seek or move the screen. Stop, reached through UnLoadStop, sends playback
 * analytics and saves the resume position before the player is unloaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VRPlayer.Constants;
using VRPlayer.DataModels;
using VRPlayer.GUIs;
using VRPlayer.Scenes;
using VRPlayer.Utils;
using VRStandardAssets.Utils;
using UnityEngine.UI;
using UnityEngine.Analytics;

namespace VRPlayer.MedaiPlayer
{
    public class VideoPlayController : MonoBehaviour
    {

        /// <summary>
        /// Deactivated one by one when the cinema scene is chosen.
        /// </summary>
        public GameObject[] lockButtons;
        public SceneButton topSceneButton;
        public ScenesController ScenesController;
        public SubtitleController subtitleCtl;
        public UnLockController UnLockController;
        public VideoPlayScene videoPlayScene;

        public PlayCtrl mediaPlayCtrl;
        public GameObject screenAdjustButton;
        public Text videoTitle;
        public Text videoUrl;
        public VideoPlayButton videoPlayButton;
        public VideoProgressBar videoProgressBar;
        public VideoProjectionPanel videoProjectionPanel;
        public VideoStereoPanel videoStereoPanel;
        public GameObject vrControllerUI;
        public GameObject vrBackgroundUI;
        public GameObject extendPanel;
        public GameObject recenterButton;

        /// <summary>
        /// Parent objects that AdjustDistance and vertical swipes move along z. Play hides them and
        /// the first-frame callback shows them again.
        /// </summary>
        public GameObject dynamic2DVideoRender;
        public GameObject dynamic180VideoRender;
        public GameObject staitc360VideoRender;
        public GameObject monoRenderer;
        public GameObject stereoRenderer;
        public GameObject stereoRendererOU;
        public GameObject GoogleStereoRendererSBS;
        public GameObject GoogleStereoRendererOU;
        public GameObject cinemaMonoRenderer;
        public GameObject cinemaStereoRenderer;
        public GameObject cinemaStereoRendererOU;

        public GameObject panoramicRenderer;
        public GameObject panoramicStereoRenderer;
        public GameObject panoramicStereoRendererSBS;
        public GameObject GooglePanoramicStereoRendererSBS;
        public GameObject GooglePanoramicStereoRendererOU;

        public GameObject oneEightyRenderer;
        public GameObject oneEightyStereoRenderer;
        public GameObject oneEightyStereoRendererOU;
        public GameObject GoogleOneEightyStereoRendererSBS;
        public GameObject GoogleOneEightyStereoRendererOU;

        /// <summary>
        /// The renderer set currently in use. HandleSwitchStars, HandleSwitchDark and
        /// HandleSwitchCinema swap it, and RenderUI looks renderers up through these fields rather
        /// than the public ones.
        /// </summary>
        private GameObject usedMonoRenderer;
        private GameObject usedStereoRendererSBS;
        private GameObject usedStereoRendererOU;

        private GameObject usedPanoramicStereoRendererOU;
        private GameObject usedPanoramicStereoRendererSBS;
        private GameObject usedOneEightyStereoRendererSBS;
        private GameObject usedOneEightyStereoRendererOU;

        /// <summary>
        /// Copy of ReticleImage taken in Start; all show and hide calls go through this field.
        /// </summary>
        private GameObject usedReticleImage;
        public GameObject ReticleImage
        { get; set; }

        /// <summary>
        /// Activated by RenderUI only while the current video reports a stereo render type.
        /// </summary>
        public GameObject stereoCamera { get; set; }


        /// <summary>
        /// True while a fade coroutine runs; it serialises fades and blocks click toggling
        /// meanwhile.
        /// </summary>
        private bool controllerUITransition = false;
        /// <summary>
        /// Fast-forward state. Update resets all three whenever no finger is on the pad, and the
        /// -1000 sentinel lets the first swipe pass the 0.2 s throttle at once.
        /// </summary>
        private float lastFastForwardSeekTime = 0.0f;
        private float firstFastForwardSeekTime = 0.0f;
        private int expectedFastForwardTime = 0;

        /// <summary>
        /// Per-frame alpha step for fades (about ten frames from 0 to 1), and the z step for one
        /// vertical swipe.
        /// </summary>
        const float UI_ALPHA_CHANGE_SPEED = 0.1f;
        const float TRANSLATE_RENDER_VALUE = 0.08f;
        private double validAbsolutePlayedSeconds = 60;

        /// <summary>
        /// playedSeconds counts seconds spent in the PLAYING state since Play or the last
        /// render-type change, which lastRenderType detects.
        /// </summary>
        private string lastRenderType = null;
        private double playedSeconds = 0;
        /// <summary>
        /// Quality of the novice video's current source when last checked; a difference triggers a
        /// reload in Update.
        /// </summary>
        private VideoDefinitionType lastDefinitionType;
        /// <summary>
        /// The renderer RenderUI last chose; HandleClick compares gaze hits against its name.
        /// </summary>
        public GameObject CurrentRender { get; set; }

        private BaseVideoMedia currentVideo;

        public GameObject ViveHelp;
        /// <summary>
        /// While true, Update does not auto-hide the controller UI.
        /// </summary>
        public bool IsSecondMenu;

        /// <summary>
        /// Fails fast with MissingComponentException when a required inspector reference is unset,
        /// so OnEnable, which runs after Awake and uses videoPlayScene, mediaPlayCtrl and
        /// ScenesController, never meets a missing one.
        /// </summary>
        private void Awake()
        {
            if (lockButtons == null)
            {
                throw new MissingComponentException("lockButtons not attached!");
            }

            if (topSceneButton == null)
            {
                throw new MissingComponentException("topSceneButton not attached!");
            }

            if (ScenesController == null)
            {
                throw new MissingComponentException("ScenesController not attached!");
            }

            if (screenAdjustButton == null)
            {
                throw new MissingComponentException("screenAdjustButton not attached!");
            }

            if (extendPanel == null)
            {
                throw new MissingComponentException("ExtendPanel not attached!");
            }

            if (mediaPlayCtrl == null)
            {
                throw new MissingComponentException("MediaPlayerCtrl not attached!");
            }

            if (videoTitle == null)
            {
                throw new MissingComponentException("Video title text not attached!");
            }

            if (videoUrl == null)
            {
                throw new MissingComponentException("Video Url text not attached!");
            }

            if (vrControllerUI == null)
            {
                throw new MissingComponentException("Video Controller UI not attached!");
            }

            if (vrBackgroundUI == null)
            {
                throw new MissingComponentException("Background UI not attached!");
            }

            if (videoPlayScene == null)
            {
                throw new MissingComponentException("VideoPlayScene not attached!");
            }

            if (UnLockController == null)
            {
                throw new MissingComponentException("UnLockController not attached!");
            }

            if (dynamic2DVideoRender == null)
            {
                throw new MissingComponentException("Dynamic2DVideoRender not attached!");
            }

            if (dynamic180VideoRender == null)
            {
                throw new MissingComponentException("dynamic180VideoRender not attached!");
            }

            if (dynamic180VideoRender == null)
            {
                throw new MissingComponentException("dynamic180VideoRender not attached!");
            }

            if (cinemaMonoRenderer == null)
            {
                throw new MissingComponentException("cinemaMonoRenderer not attached!");
            }

            if (cinemaStereoRenderer == null)
            {
                throw new MissingComponentException("cinemaStereoRenderer not attached!");
            }

            if (cinemaStereoRendererOU == null)
            {
                throw new MissingComponentException("cinemaStereoRendererOU not attached!");
            }

            if (monoRenderer == null)
            {
                throw new MissingComponentException("MonoRenderer not attached!");
            }

            if (panoramicRenderer == null)
            {
                throw new MissingComponentException("PanoramicRenderer not attached!");
            }

            if (oneEightyRenderer == null)
            {
                throw new MissingComponentException("OneEightyRenderer not attached!");
            }

            if (videoPlayButton == null)
            {
                throw new MissingComponentException("VideoPlayButton not attached!");
            }

            if (videoProgressBar == null)
            {
                throw new MissingComponentException("VideoProgressBar not attached!");
            }

            if (videoProjectionPanel == null)
            {
                throw new MissingComponentException("VideoProjectionPanel not attached!");
            }

            if (videoStereoPanel == null)
            {
                throw new MissingComponentException("VideoStereoPanel not attached!");
            }

            if (stereoRenderer == null)
            {
                throw new MissingComponentException("StereoRenderer not attached!");
            }

            if (stereoRendererOU == null)
            {
                throw new MissingComponentException("StereoRenderer OU not attached!");
            }

            if (oneEightyStereoRenderer == null)
            {
                throw new MissingComponentException("OneEightyStereoRenderer not attached!");
            }

            if (oneEightyStereoRendererOU == null)
            {
                throw new MissingComponentException("OneEightyStereoRenderer OU not attached!");
            }

            if (panoramicStereoRenderer == null)
            {
                throw new MissingComponentException("PanoramicStereoRenderer not attached!");
            }

            if (panoramicStereoRendererSBS == null)
            {
                throw new MissingComponentException("PanoramicStereoRenderer SBS not attached!");
            }

            if (ViveHelp == null)
            {
                throw new MissingComponentException("ViveHelp not attached!");
            }


            // Must come before the next line, since usedMonoRenderer is still null until
            // InitDefaultRenderer fills it.
            InitDefaultRenderer();

            CurrentRender = usedMonoRenderer;
            IsSecondMenu = false;
        }

        /// <summary>
        /// Forces a fresh fetch from VideoSourceManager, replacing any cached media.
        /// </summary>
        public void UpdateCurrentVideo()
        {
            currentVideo = VideoSourceManager.Instance.GetCurrentVideoMedia();
        }

        /// <summary>
        /// Lazily fetched from VideoSourceManager on first read while the cached value is null;
        /// later reads return the cache until UpdateCurrentVideo or the setter replaces it.
        /// </summary>
        public BaseVideoMedia CurrentVideo
        {
            get
            {
                if (currentVideo == null)
                {
                    currentVideo = VideoSourceManager.Instance.GetCurrentVideoMedia();
                }
                return currentVideo;
            }
            set
            {
                currentVideo = value;
            }
        }

        /// <summary>
        /// Does nothing if the UI is already active. The transition form fades in through a
        /// coroutine; the other shows both canvases at full alpha at once. Either way the extend
        /// panel is hidden.
        /// </summary>
        public void ActivateControllerUI(bool transition)
        {
            if (!IsControllerUIActive())
            {
                if (transition)
                {
                    StartCoroutine(FadeInControllerUI());
                }
                else
                {
                    vrControllerUI.GetComponent<CanvasGroup>().alpha = 1.0f;
                    vrBackgroundUI.GetComponent<CanvasGroup>().alpha = 1.0f;
                    vrControllerUI.SetActive(true);
                    vrBackgroundUI.SetActive(true);
                }
                // Called on both paths, so showing the UI always goes through the wrapper's
                // interactive activation.
                VideoControllerUIStateWrapper.Instance.ActivateUIInteractive();
                extendPanel.SetActive(false);
            }
        }

        /// <summary>
        /// Does nothing if the UI is already inactive. With no transition, it hides the reticle
        /// (unless a handle controller is in use) and both canvases at once, zeroing alpha so a
        /// later fade-in starts from transparent.
        /// </summary>
        public void DeactivateControllerUI(bool transition)
        {
            if (IsControllerUIActive())
            {
                if (transition)
                {
                    StartCoroutine(FadeOutControllerUI());
                }
                else
                {
                    if (usedReticleImage != null && !HandleController.Instance.IsUseHandle)
                    {
                        usedReticleImage.gameObject.SetActive(false);
                    }
                    vrControllerUI.SetActive(false);
                    vrBackgroundUI.SetActive(false);
                    vrControllerUI.GetComponent<CanvasGroup>().alpha = 0.0f;
                    vrBackgroundUI.GetComponent<CanvasGroup>().alpha = 0.0f;
                }
            }
        }

        public bool IsControllerUITransition()
        {
            return controllerUITransition;
        }

        /// <summary>
        /// Reads activeSelf, so it reports true during a fade-out until the coroutine deactivates
        /// the object at the end.
        /// </summary>
        public bool IsControllerUIActive()
        {
            return vrControllerUI.activeSelf;
        }

        /// <summary>
        /// These three flags all read the player's state at call time; nothing is cached.
        /// </summary>
        public bool IsPaused
        {
            get
            {
                return VideoCurrentState == PlayCtrl.PLAYER_STATE.PAUSED;
            }
        }

        public bool IsEnded
        {
            get
            {
                return VideoCurrentState == PlayCtrl.PLAYER_STATE.END;
            }
        }

        public bool IsPlaying
        {
            get
            {
                return VideoCurrentState == PlayCtrl.PLAYER_STATE.PLAYING;
            }
        }

        /// <summary>
        /// Picks the renderer for the current render type, activates it, deactivates the rest and
        /// syncs the play button, progress bar and projection and stereo panels. Update calls it
        /// every frame, and Play calls it twice.
        /// </summary>
        private void RenderUI()
        {

            if (CurrentVideo == null)
                return;


            Dictionary<string, GameObject> rendererMaps = new Dictionary<string, GameObject>()
            {
                {"mono", usedMonoRenderer},
                {"stereo_sbs", usedStereoRendererSBS},
                {"stereo_ou", usedStereoRendererOU},
                {"panoramic", panoramicRenderer},
                {"panoramic_stereo_sbs", usedPanoramicStereoRendererSBS},
                {"panoramic_stereo_ou", usedPanoramicStereoRendererOU},
                {"one_eighty", oneEightyRenderer},
                {"one_eighty_stereo_sbs", usedOneEightyStereoRendererSBS},
                {"one_eighty_stereo_ou", usedOneEightyStereoRendererOU},
            };

            var renderType = CurrentVideo.RenderType;

            // In the cinema scene, a video that VideoRenderType does not class as 2D is drawn on
            // the mono entry, which after HandleSwitchCinema is the cinema mono renderer. The
            // panels below still receive the video's real render type.
            if (ScenesController.IsCinemaType && !VideoRenderType.Is2DRenderType(CurrentVideo.RenderType))
            {
                renderType = "mono";
            }

            // Dictionary indexing throws KeyNotFoundException for a render type outside these nine
            // keys.
            GameObject renderer = rendererMaps[renderType];
            GameObject[] renderers = new GameObject[]
            {
                usedMonoRenderer,usedStereoRendererSBS,usedStereoRendererOU,
                panoramicRenderer,usedPanoramicStereoRendererSBS,usedPanoramicStereoRendererOU,
                oneEightyRenderer,usedOneEightyStereoRendererSBS,usedOneEightyStereoRendererOU};
            // Stops after the first renderer whose state changes, so one call flips at most one
            // renderer. Switching from A to B therefore takes successive frames: one to turn one
            // off and one to turn the other on, in array order. CurrentRender is set at the first
            // change.
            foreach (GameObject rend in renderers)
            {
                if (rend != null)
                {
                    bool isRenderCurrentShow = rend == renderer;
                    if (rend.activeSelf != isRenderCurrentShow)
                    {
                        rend.SetActive(isRenderCurrentShow);
                        CurrentRender = renderer;
                        break;
                    }
                }
            }

            // Toggled only on a change, so the camera object is not re-activated every frame.
            var stereoTyped = CurrentVideo.IsStereoRenderType;
            if (stereoCamera.activeSelf != stereoTyped)
            {
                stereoCamera.SetActive(stereoTyped);
            }

            videoPlayButton.SetPropType(VideoCurrentState, IsPaused, IsEnded);
            videoProgressBar.SetPropType(VideoCurrentState, SeekPosition, VideoDuration);

            string renderValue = CurrentVideo.RenderType;

            videoProjectionPanel.SetRenderType(renderValue);
            videoStereoPanel.SetRenderType(renderValue);
        }

        /// <summary>
        /// True only when the UI is hidden and no fade is running.
        /// </summary>
        private bool ShouldActivateControllerUI()
        {
            if (!IsControllerUIActive() &&
                !controllerUITransition)
                return true;

            return false;
        }

        /// <summary>
        /// True when the UI is shown, no fade is running, and the gazed item is either absent or
        /// marked CanDeactivateWhenGazing. Gazing at a control thus keeps the UI open on click.
        /// </summary>
        private bool ShouldDeactivateControllerUI()
        {
            VRVideoGUIInteractiveItem item = (VRVideoGUIInteractiveItem)videoPlayScene.UsedVREyeRaycaster.CurrentInteractible;
            if (IsControllerUIActive())
            {
                if (item == null ||
                    item.CanDeactivateWhenGazing)
                {
                    if (!controllerUITransition)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sets the menu's Y-axis angle check flag before loading the menu scene.
        /// </summary>
        public void HandleBack()
        {
            MainMenuContainer.IsOpenYAxisAngleCheck = true;
            videoPlayScene.LoadMenuScene();
        }

        /// <summary>
        /// Every subscription here is removed in OnDisable, so enabling the object again does not
        /// double-register handlers.
        /// </summary>
        private void OnEnable()
        {
            videoPlayScene.UsedVRInput.OnTouchDown += HandleTouchPadPress;
            videoPlayScene.UsedVRInput.OnTouchUp += HandleTouchPadUp;
            videoPlayScene.UsedVRInput.OnSwipeHorizontal += HandleSwipeHorizontal;
            videoPlayScene.UsedVRInput.OnSwipeVertical += HandleSwipeVertical;
            videoPlayScene.UsedVRInput.OnClick += HandleClick;
            videoPlayScene.UsedVRInput.OnDoubleClick += HandleDoubleClick;
            mediaPlayCtrl.OnReady += HandleMediaPlayerCtrlReady;

            ScenesController.OnClickCinema += HandleSwitchCinema;
            ScenesController.OnClickDark += HandleSwitchDark;
            ScenesController.OnClickStars += HandleSwitchStars;

        }

        /// <summary>
        /// Reports the watched share for parsed videos, clears the external, parsed, novice-help
        /// and outside-chain entries in VideoSourceManager, stops and unloads the player, then
        /// detaches every handler.
        /// </summary>
        private void OnDisable()
        {
            if (mediaPlayCtrl.GetDuration() > 0)
            {
                // Duration is in milliseconds, so seconds divided by it, times 1000, times 100
                // gives a percent. For example, 30 s watched of 60000 ms gives 30/60000*1000*100 =
                // 50.
                float percent = (float)(playedSeconds * 1.0 / mediaPlayCtrl.GetDuration() * 1000 * 100);
                if (VideoSourceManager.Instance != null && VideoSourceManager.Instance.IsParseVideoType)
                {
                    var additions = new Dictionary<string, string>();
                    additions.Add("percent", percent.ToString("0"));
                    PluginUtils.Umeng.Event("unity_hot_link_video_percent", additions);
                }
            }

            if (VideoSourceManager.Instance != null)
            {
                VideoSourceManager.Instance.ExternalVideo = null;
                VideoSourceManager.Instance.ParseVideo = null;
                VideoSourceManager.Instance.NoviceHelpVideo = null;
                VideoSourceManager.Instance.OutsideChain = null;
            }
            UnLoadStop();
            videoPlayScene.UsedVRInput.OnTouchDown -= HandleTouchPadPress;
            videoPlayScene.UsedVRInput.OnTouchUp -= HandleTouchPadUp;
            videoPlayScene.UsedVRInput.OnSwipeHorizontal -= HandleSwipeHorizontal;
            videoPlayScene.UsedVRInput.OnSwipeVertical -= HandleSwipeVertical;
            videoPlayScene.UsedVRInput.OnClick -= HandleClick;
            videoPlayScene.UsedVRInput.OnDoubleClick -= HandleDoubleClick;
            mediaPlayCtrl.OnReady -= HandleMediaPlayerCtrlReady;
            // This callback is assigned with = in Play rather than added, so it is cleared by
            // nulling.
            mediaPlayCtrl.OnVideoFirstFrameReady = null;

            ScenesController.OnClickCinema -= HandleSwitchCinema;
            ScenesController.OnClickDark -= HandleSwitchDark;
            ScenesController.OnClickStars -= HandleSwitchStars;

        }


        /// <summary>
        /// In lock mode a double click is the only input here that leaves it.
        /// </summary>
        private void HandleDoubleClick()
        {
            if (UnLockController.IsLockMode)
            {
                UnLockController.UnLock();
            }
        }

        /// <summary>
        /// Toggles the controller UI on a click, unless lock mode, the novice flag, a fade, or an
        /// open scene chooser applies. A click that hits an interactive item other than the current
        /// screen is left to that item.
        /// </summary>
        private void HandleClick()
        {
            if (UnLockController.IsLockMode)
            {
                DeactivateControllerUI(true);
                return;
            }

            // The NOVICEING preference key alone suppresses click toggling, whatever value it
            // holds.
            if (PlayerPrefs.HasKey("NOVICEING"))
            {
                return;
            }
            bool isInteractiveOfCurrentRender = true;
            bool hitItem = videoPlayScene.UsedVREyeRaycaster.IsInteractive;
            // For 2D types, the click counts as on the screen only when the gazed object's name
            // equals the current renderer's name.
            if (CurrentRender != null && videoPlayScene.UsedVREyeRaycaster.CurrentInteractible != null)
            {
                if (VideoRenderType.Is2DRenderType(currentVideo.RenderType))
                {
                    isInteractiveOfCurrentRender = videoPlayScene.UsedVREyeRaycaster.CurrentInteractible.gameObject.name == CurrentRender.name;
                }
            }

            // For 180 and 360 types, the comparison is against the first VRVideoGUIInteractiveItem
            // found under the current renderer. If there is none, the click is treated as not on
            // the screen.
            if (CurrentRender != null && videoPlayScene.UsedVREyeRaycaster.CurrentInteractible != null && (VideoRenderType.Is180RenderType(currentVideo.RenderType) || VideoRenderType.Is360RenderType(currentVideo.RenderType)))
            {
                var itemCurrentRender = CurrentRender.gameObject.GetComponentInChildren<VRVideoGUIInteractiveItem>();
                isInteractiveOfCurrentRender = itemCurrentRender != null &&
                                               videoPlayScene.UsedVREyeRaycaster.CurrentInteractible.gameObject.name ==
                                               itemCurrentRender.gameObject.name;
            }


            // hitItem false (nothing interactive gazed) still falls through and toggles the UI.
            if (hitItem && !isInteractiveOfCurrentRender)
            {
                return;
            }

            if (controllerUITransition)
            {
                return;
            }

            if (topSceneButton.IsShowSceensController)
            {
                return;
            }

            // Shows the UI if hidden. Otherwise it hides it only when ShouldDeactivateControllerUI
            // allows.
            if (ShouldActivateControllerUI())
            {
                ActivateControllerUI(true);
            }
            else
            {
                if (ShouldDeactivateControllerUI())
                {
                    DeactivateControllerUI(true);
                }
            }
        }

        /// <summary>
        /// Registers with VideoSourceManager, checks the two properties (not inspector fields, so
        /// code must set them before Start), hides the UI at once and starts playback. Then it
        /// places the 2D screen at the saved distance or 8.4/2 = 4.2.
        /// </summary>
        void Start()
        {
            VideoSourceManager.Instance.VideoPlayController= this;
            if (stereoCamera == null)
            {
                throw new MissingComponentException("StereoCamera not attached!");
            }

            if (ReticleImage == null)
            {
                throw new MissingComponentException("Reticle Image not attached!");
            }


            usedReticleImage = ReticleImage;
            // Non-fading, so the video opens with no controller UI and no fade coroutine pending.
            DeactivateControllerUI(false);


            Play();
            float default2DRenderTranlate = Mathf.Abs(-8.4f) / 2;
            if (PlayerPrefs.HasKey("VIDEO_RENDERER_TRANSLATE"))
            {
                default2DRenderTranlate = PlayerPrefs.GetFloat("VIDEO_RENDERER_TRANSLATE");
            }
            dynamic2DVideoRender.transform.position = new Vector3(0, 0, default2DRenderTranlate);
        }

        /// <summary>
        /// The media name is percent-unescaped before display, so an escaped name such as
        /// "my%20clip" shows as "my clip".
        /// </summary>
        private void SetVideoTitle()
        {
            if (CurrentVideo != null && videoTitle != null)
            {
                string sourceName = CurrentVideo.Name;
                videoTitle.text = System.Uri.UnescapeDataString(sourceName);
            }
        }

        /// <summary>
        /// Only SampleVideoMedia carries an origin URL; for every other media type the URL text is
        /// hidden.
        /// </summary>
        private void SetVideoUrl()
        {
            if (CurrentVideo is SampleVideoMedia)
            {
                videoUrl.text = ((SampleVideoMedia)CurrentVideo).OriginUrl;
                videoUrl.gameObject.SetActive(true);
            }
            else
            {
                videoUrl.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Per-frame polling: handles end of playback and UI auto-hide, resets fast-forward state,
        /// shows the reticle on gaze, refreshes the renderer, counts played time, reloads on a
        /// novice quality change and fills in audio tracks for local and AirPlay media.
        /// </summary>
        void Update()
        {
            // At END this runs every frame. It unlocks, shows the UI (a no-op once it is shown),
            // and with the novice key set, restarts playback.
            if (VideoCurrentState == PlayCtrl.PLAYER_STATE.END)
            {
                if (UnLockController.IsLockMode)
                {
                    UnLockController.UnLock();
                }

                ActivateControllerUI(true);
                if (PlayerPrefs.HasKey("NOVICEING"))
                {
                    Play();
                }
            }
            else
            {
                if (IsControllerUIActive())
                {
                    if (VideoControllerUIStateWrapper.Instance != null)
                    {
                        // Auto-hides the UI only when the wrapper says so, the circular progress
                        // is CLEAR, the novice key is absent and no second menu is open.
                        if (VideoControllerUIStateWrapper.Instance.ShouldDeactivateControllerUI()
                            && (videoPlayScene.UsedCircularProgress != null &&
                            videoPlayScene.UsedCircularProgress.CurrentProgressState == CircularProgress.ProgressState.CLEAR)
                            && !PlayerPrefs.HasKey("NOVICEING")&&!IsSecondMenu)
                        {
                            DeactivateControllerUI(false);
                        }
                    }
                }
            }


            // Lifting the finger ends any fast-forward gesture, so the next press starts fresh.
            if (!videoPlayScene.UsedVRInput.IsFingerOn)
            {
                lastFastForwardSeekTime = -1000.0f;
                firstFastForwardSeekTime = -1000.0f;
                expectedFastForwardTime = 0;
            }

            // The reticle follows gaze, but it is not re-shown while a handle controller is in
            // use.
            VRVideoGUIInteractiveItem item = (VRVideoGUIInteractiveItem)videoPlayScene.UsedVREyeRaycaster.CurrentInteractible;
            if (item != null)
            {
                if (usedReticleImage != null && !usedReticleImage.gameObject.activeSelf && !HandleController.Instance.IsUseHandle)
                {
                    usedReticleImage.gameObject.SetActive(true);
                }
            }
            else
            {
                if (usedReticleImage != null && usedReticleImage.gameObject.activeSelf)
                {
                    usedReticleImage.gameObject.SetActive(false);
                }
            }

            // update UI
            RenderUI();

            // A render-type change restarts the played-seconds count, so time is counted per
            // render type.
            if (CurrentVideo != null && lastRenderType != CurrentVideo.RenderType)
            {
                lastRenderType = CurrentVideo.RenderType;
                playedSeconds = 0;
            }

            if (IsPlaying)
            {
                playedSeconds += Time.deltaTime;
            }

            // A change of the novice source's quality restarts playback: Pause, UnLoadStop and
            // Play load the new source. UnLoadStop also saves LastWatched, which the ready handler
            // may resume from.
            if (CurrentVideo is NoviceVideoMedia)
            {
                NoviceVideoMedia noviceVideo = (NoviceVideoMedia)CurrentVideo;
                if (noviceVideo.CurrentSource !=null && lastDefinitionType != noviceVideo.CurrentSource.quality)
                {
                    lastDefinitionType = noviceVideo.CurrentSource.quality;
                    Pause();
                    UnLoadStop();
                    Play();
                }
            }

            // Tries again each frame until the media holds a non-empty track list, because the
            // player may not report tracks right after loading.
            if (CurrentVideo is LocalVideoMedia || CurrentVideo is AirPlayVideoMedia)
            {
                if (CurrentVideo.AudioTracks == null || CurrentVideo.AudioTracks.Length == 0)
                {
                    InitAudioTrackInfo();
                }
            }
        }


        /// <summary>
        /// Resumes from LastWatched only when it is over 5 s from either end. With a 600000 ms
        /// duration, 3000 starts from the beginning, 300000 seeks there, and 597000 starts from the
        /// beginning.
        /// </summary>
        private void HandleMediaPlayerCtrlReady()
        {
            if (CurrentVideo.LastWatched > 5 * 1000 && CurrentVideo.LastWatched < CurrentVideo.Duration - 5 * 1000)
            {
                SeekTo(CurrentVideo.LastWatched);
            }
        }

        /// <summary>
        /// Shows the three screens that Play hid, once the player has a first frame to draw.
        /// </summary>
        private void HandleMediaPlayerCtrlFirstFrameReady()
        {
            dynamic2DVideoRender.SetActive(true);
            dynamic180VideoRender.SetActive(true);
            staitc360VideoRender.SetActive(true);
        }

        /// <summary>
        /// Maps a slider progress to a z offset for the screen of the current type. The 2D distance
        /// is saved in preferences for Start to restore, and for 180 and 360 types, the field of
        /// view of every camera is set from progress with bounds 80 and 100.
        /// </summary>
        public void AdjustDistance(float progress)
        {
            VideoControllerUIStateWrapper.Instance.ActivateUIInteractive();
            if (VideoRenderType.Is2DRenderType(CurrentVideo.RenderType))
            {
                float translateValue = VideoScreenProgress.Get2DRenderDistance(progress);

                dynamic2DVideoRender.transform.localPosition = new Vector3(0, 0, translateValue);
                PlayerPrefs.SetFloat("VIDEO_RENDERER_TRANSLATE", translateValue);
            }
            else if (VideoRenderType.Is180RenderType(CurrentVideo.RenderType))
            {
                dynamic180VideoRender.transform.localPosition = new Vector3(0, 0, VideoScreenProgress.Get180RenderDistance(progress));
                foreach (var cam in Camera.allCameras)
                {
                    cam.fieldOfView = VideoScreenProgress.GetDistance(progress, 80, 100);
                }
            }
            else if (VideoRenderType.Is360RenderType(CurrentVideo.RenderType))
            {
                staitc360VideoRender.transform.localPosition = new Vector3(0, 0, VideoScreenProgress.Get360RenderDistance(progress));
                foreach (var cam in Camera.allCameras)
                {
                    cam.fieldOfView = VideoScreenProgress.GetDistance(progress, 80, 100);
                }
            }
        }

        /// <summary>
        /// Raised at the start of each Play that has a current video.
        /// </summary>
        public event System.Action OnPlay;
        /// <summary>
        /// Loads and starts the current video, hides the screens until the first frame, resets
        /// per-video counters and asks the subtitle controller to re-find its index. Without a
        /// current video, it returns before raising OnPlay.
        /// </summary>
        public void Play()
        {
            if (CurrentVideo == null)
            {
                return;
            }

            if (OnPlay != null)
            {
                OnPlay();
            }

            // The first-play event is sent once per install; later plays find the key already set.
            if (!PlayerPrefs.HasKey("FIRST_PLAY_VR_VIDEO"))
            {
                PlayerPrefs.SetString("FIRST_PLAY_VR_VIDEO", "FIRST_PLAY_VR_VIDEO");
                PluginUtils.Umeng.Event("unity_first_play_vr_video");
            }

            mediaPlayCtrl.Load(CurrentVideo.Path);

            SetVideoTitle();
            SetVideoUrl();
            RenderUI();

            dynamic2DVideoRender.SetActive(false);
            dynamic180VideoRender.SetActive(false);
            staitc360VideoRender.SetActive(false);

            // Set before Play so the first-frame callback cannot be missed.
            mediaPlayCtrl.OnVideoFirstFrameReady = HandleMediaPlayerCtrlFirstFrameReady;
            mediaPlayCtrl.Play();
            RenderUI();

            // Seeds lastDefinitionType so Update does not treat the first frame as a quality
            // change.
            if (CurrentVideo is NoviceVideoMedia && ((NoviceVideoMedia)CurrentVideo).CurrentSource != null)
            {
                lastDefinitionType = ((NoviceVideoMedia)CurrentVideo).CurrentSource.quality;
            }
            lastRenderType = CurrentVideo.RenderType;
            playedSeconds = 0;
            subtitleCtl.needFixSubtitleIndex = true;
        }

        /// <summary>
        /// Clamps to [0, duration] in milliseconds before seeking. For example, -5000 becomes 0,
        /// and 700000 on a 600000 ms video becomes 600000. Subtitles are flagged to re-sync after
        /// any seek.
        /// </summary>
        public void SeekTo(int time)
        {
            if (time <= 0)
            {
                time = 0;
            }
            else if (time >= VideoDuration)
            {
                time = VideoDuration;
            }

            mediaPlayCtrl.SeekTo(time);
            subtitleCtl.needFixSubtitleIndex = true;
        }
        public int SeekPosition
        {
            get
            {
                return mediaPlayCtrl.GetSeekPosition();
            }
        }

        public void Pause()
        {
            mediaPlayCtrl.Pause();
        }

        public void Resume()
        {
            mediaPlayCtrl.Resume();
        }


        /// <summary>
        /// Stores the player's audio tracks on local or AirPlay media and names the selected one.
        /// If no track index matches the selected one, CurrentAudioTrack keeps its old value.
        /// </summary>
        private void InitAudioTrackInfo()
        {

            var tracks = mediaPlayCtrl.getAudioTrackInfo();
            if (tracks == null)
            {
                return;
            }

            if (!(CurrentVideo is LocalVideoMedia) &&
               !(CurrentVideo is AirPlayVideoMedia))
            {
                return;
            }

            CurrentVideo.AudioTracks = tracks;
            var curSelectd = mediaPlayCtrl.getAudioSelectedTrack();
            foreach (var track in tracks)
            {
                if (track.Index == curSelectd)
                {
                    CurrentVideo.CurrentAudioTrack = track.InfoInline;
                    break;
                }
            }
        }

        /// <summary>
        /// Skips reselecting the active track. After switching, it seeks to the position just read
        /// so playback carries on from the same point.
        /// </summary>
        public void SelectTrack(int stream)
        {
            if (mediaPlayCtrl.getAudioSelectedTrack() == stream)
                return;

            mediaPlayCtrl.selectTrack(stream);
            mediaPlayCtrl.SeekTo(mediaPlayCtrl.GetCurrentPosition());


        }

        /// <summary>
        /// Sends metadata with played seconds only for local or AirPlay media that have a hash
        /// value.
        /// </summary>
        public void UploadMetadata()
        {
            if (CurrentVideo == null)
            {
                return;
            }

            if ((CurrentVideo is LocalVideoMedia || CurrentVideo is AirPlayVideoMedia) && !string.IsNullOrEmpty(CurrentVideo.HashValue))
            {
                VideoMetadataWrapper.Instance.SendMetadata(CurrentVideo, playedSeconds);
            }
        }


        /// <summary>
        /// Stop runs first because it reads the seek position for LastWatched and sends analytics,
        /// which need the loaded player.
        /// </summary>
        public void UnLoadStop()
        {
            Stop();
            mediaPlayCtrl.UnLoad();
        }

        /// <summary>
        /// Reloads whatever VideoSourceManager now reports as current, replacing the cached media.
        /// </summary>
        public void RePlayExternalVideo()
        {
            UnLoadStop();
            UpdateCurrentVideo();
            Play();
        }

        public int GetCurrentPosition
        {
            get
            {
                return mediaPlayCtrl.GetCurrentPosition();
            }
        }

        public int VideoDuration
        {
            get
            {
                return mediaPlayCtrl.GetDuration();
            }
        }

        public Texture2D VideoTexture
        {
            get
            {
                return mediaPlayCtrl.GetVideoTexture();
            }
        }


        public int VideoWidth
        {
            get
            {
                return mediaPlayCtrl.GetVideoWidth();
            }
        }

        public int VideoHeight
        {
            get
            {
                return mediaPlayCtrl.GetVideoHeight();
            }
        }

        public PlayCtrl.PLAYER_STATE VideoCurrentState
        {
            get
            {
                return mediaPlayCtrl.GetCurrentState();
            }
        }

        public int VideoInfo
        {
            get
            {
                return mediaPlayCtrl.GetVideoInfo();
            }
        }

        /// <summary>
        /// Puts every camera back to a 90° field of view and moves the 180 or 360 screen back to
        /// the origin. The 2D screen's distance is left as set.
        /// </summary>
        public void ResetFov()
        {
            foreach (var cam in Camera.allCameras)
            {
                cam.fieldOfView = 90;
            }

            if (VideoRenderType.Is180RenderType(CurrentVideo.RenderType))
            {
                dynamic180VideoRender.transform.position = new Vector3(0, 0, 0);
            }
            else if (VideoRenderType.Is360RenderType(CurrentVideo.RenderType))
            {
                staitc360VideoRender.transform.position = new Vector3(0, 0, 0);
            }
        }

        /// <summary>
        /// Turns off the current flat renderers and restores the default ones, bringing back the
        /// recenter, screen-adjust and projection controls. RenderUI activates the new renderer on
        /// later frames.
        /// </summary>
        private void HandleSwitchStars()
        {
            usedMonoRenderer.SetActive(false);
            usedStereoRendererSBS.SetActive(false);
            usedStereoRendererOU.SetActive(false);

            usedMonoRenderer = monoRenderer;
            usedStereoRendererSBS = stereoRenderer;
            usedStereoRendererOU = stereoRendererOU;
            recenterButton.gameObject.SetActive(true);
            screenAdjustButton.SetActive(true);
            videoProjectionPanel.gameObject.SetActive(true);
        }

        /// <summary>
        /// Same switch as HandleSwitchStars: default flat renderers and the adjustment controls
        /// come back.
        /// </summary>
        private void HandleSwitchDark()
        {
            usedMonoRenderer.SetActive(false);
            usedStereoRendererSBS.SetActive(false);
            usedStereoRendererOU.SetActive(false);

            usedMonoRenderer = monoRenderer;
            usedStereoRendererSBS = stereoRenderer;
            usedStereoRendererOU = stereoRendererOU;
            recenterButton.gameObject.SetActive(true);
            screenAdjustButton.SetActive(true);
            videoProjectionPanel.gameObject.SetActive(true);
        }

        /// <summary>
        /// Swaps in the cinema renderers and hides recenter, screen adjust, projection and lock
        /// buttons. The old renderers are turned off first because RenderUI only sees the new set
        /// after the swap.
        /// </summary>
        private void HandleSwitchCinema()
        {
            usedMonoRenderer.SetActive(false);
            usedStereoRendererSBS.SetActive(false);
            usedStereoRendererOU.SetActive(false);

            usedMonoRenderer = cinemaMonoRenderer;
            usedStereoRendererSBS = cinemaStereoRenderer;
            usedStereoRendererOU = cinemaStereoRendererOU;

            recenterButton.gameObject.SetActive(false);
            screenAdjustButton.SetActive(false);
            videoProjectionPanel.gameObject.SetActive(false);

            foreach (var lockbtn in lockButtons)
            {
                lockbtn.SetActive(false);
            }
        }

        /// <summary>
        /// Only the flat renderers are changed by the scene handlers later; the panoramic and 180
        /// fields keep these values. The panoramic OU slot takes panoramicStereoRenderer, and the
        /// SBS slot takes panoramicStereoRendererSBS.
        /// </summary>
        private void InitDefaultRenderer()
        {
            usedMonoRenderer = monoRenderer;
            usedStereoRendererSBS = stereoRenderer;
            usedStereoRendererOU = stereoRendererOU;
            usedOneEightyStereoRendererSBS = oneEightyStereoRenderer;
            usedOneEightyStereoRendererOU = oneEightyStereoRendererOU;
            usedPanoramicStereoRendererSBS = panoramicStereoRendererSBS;
            usedPanoramicStereoRendererOU = panoramicStereoRenderer;
        }

        /// <summary>
        /// Waits for any running fade to finish, then raises both canvases from 0 by
        /// UI_ALPHA_CHANGE_SPEED per frame. It snaps alpha to 1 at the end, since repeated float
        /// steps may stop just below it.
        /// </summary>
        private IEnumerator FadeInControllerUI()
        {
            while (controllerUITransition == true)
            {
                yield return null;
            }
            controllerUITransition = true;
            vrControllerUI.SetActive(true);
            vrBackgroundUI.SetActive(true);
            vrControllerUI.GetComponent<CanvasGroup>().alpha = 0.0f;
            vrBackgroundUI.GetComponent<CanvasGroup>().alpha = 0.0f;
            while (vrControllerUI.GetComponent<CanvasGroup>().alpha < 1.0f)
            {
                vrControllerUI.GetComponent<CanvasGroup>().alpha += UI_ALPHA_CHANGE_SPEED;
                vrBackgroundUI.GetComponent<CanvasGroup>().alpha += UI_ALPHA_CHANGE_SPEED;
                yield return null;
            }
            vrControllerUI.GetComponent<CanvasGroup>().alpha = 1.0f;
            vrBackgroundUI.GetComponent<CanvasGroup>().alpha = 1.0f;
            controllerUITransition = false;
        }

        /// <summary>
        /// Mirrors FadeInControllerUI. The reticle is hidden before the fade, and both objects are
        /// deactivated only after alpha reaches 0, so IsControllerUIActive stays true during the
        /// fade.
        /// </summary>
        private IEnumerator FadeOutControllerUI()
        {
            while (controllerUITransition == true)
            {
                yield return null;
            }
            controllerUITransition = true;

            if (usedReticleImage != null && !HandleController.Instance.IsUseHandle)
            {
                usedReticleImage.gameObject.SetActive(false);
            }

            while (vrControllerUI.GetComponent<CanvasGroup>().alpha > 0.0f)
            {
                vrControllerUI.GetComponent<CanvasGroup>().alpha -= UI_ALPHA_CHANGE_SPEED;
                vrBackgroundUI.GetComponent<CanvasGroup>().alpha -= UI_ALPHA_CHANGE_SPEED;
                yield return null;
            }
            vrControllerUI.GetComponent<CanvasGroup>().alpha = 0.0f;
            vrBackgroundUI.GetComponent<CanvasGroup>().alpha = 0.0f;
            vrControllerUI.SetActive(false);
            vrBackgroundUI.SetActive(false);
            controllerUITransition = false;
        }

        /// <summary>
        /// Sends the playback analytics events, stores the seek position as LastWatched for the
        /// next resume, then stops the player and resets subtitle loading.
        /// </summary>
        void Stop()
        {
            if (CurrentVideo != null)
            {
                // Same seconds-to-percent conversion as OnDisable, against the media's own
                // Duration in milliseconds. For example, 45 s of 90000 ms gives 50.
                double percent = playedSeconds / CurrentVideo.Duration * 1000 * 100;

                var parameters = new Dictionary<string, string>();

                parameters.Add("video_path", CurrentVideo.Path);

                PluginUtils.Umeng.Event("unity_player_video", parameters);

                // Local, AirPlay and novice media each send their own time and count events. Other
                // media types only get the video_path event above.
                if (CurrentVideo is LocalVideoMedia)
                {
                    parameters = new Dictionary<string, string>();
                    parameters.Add("totalTime", playedSeconds + string.Empty);
                    PluginUtils.Umeng.Event("unity_play_local_time", parameters);
                    PluginUtils.Umeng.Event("unity_local_plays");
                }
                else if (CurrentVideo is AirPlayVideoMedia)
                {
                    parameters = new Dictionary<string, string>();
                    parameters.Add("totalTime", playedSeconds + string.Empty);
                    PluginUtils.Umeng.Event("unity_play_airplay_time", parameters);
                    PluginUtils.Umeng.Event("unity_airplay_plays");
                }
                else if (CurrentVideo is NoviceVideoMedia)
                {
                    parameters = new Dictionary<string, string>();
                    parameters.Add("totalTime", playedSeconds + string.Empty);
                    PluginUtils.Umeng.Event("unity_play_sample_time", parameters);
                    PluginUtils.Umeng.Event("unity_smaple_plays");
                }

                // Unity Analytics events follow, one with the video's properties, and two with
                // played seconds and percent keyed by render type.
                var eventDic = new Dictionary<string, object>()
                {
                    {"duration", CurrentVideo.Duration },
                    {"renderType", CurrentVideo.RenderType },
                    {"sdk", ClientDeviceUtils.GetVRSDKType() },
                    {"device", ClientDeviceUtils.GetDeviceType() },
                    {"is_airplay", (VideoSourceManager.Instance != null && VideoSourceManager.Instance.IsAirPlayType) }
                };

                Analytics.CustomEvent("play_video", eventDic);

                var eventSeconds = new Dictionary<string, object>()
                {
                    {CurrentVideo.RenderType, playedSeconds },
                    {"is_airplay", (VideoSourceManager.Instance != null && VideoSourceManager.Instance.IsAirPlayType) }
                };
                Analytics.CustomEvent("video_played_seconds", eventSeconds);

                var eventPercentage = new Dictionary<string, object>()
                {
                    {CurrentVideo.RenderType,percent }
                };
                Analytics.CustomEvent("video_played_percentage", eventPercentage);

                CurrentVideo.LastWatched = SeekPosition;
            }

            if (mediaPlayCtrl != null)
            {
                mediaPlayCtrl.Stop();
            }

            if (subtitleCtl != null)
            {
                subtitleCtl.ResetLoadingSubtitleState();
            }
        }

        /// <summary>
        /// Returns the screen parent for 2D or 180 types; any other render type falls back to the
        /// 360 screen.
        /// </summary>
        private GameObject GetCurrentVideoRender()
        {
            if (VideoRenderType.Is2DRenderType(CurrentVideo.RenderType))
            {
                return dynamic2DVideoRender;
            }
            else if (VideoRenderType.Is180RenderType(CurrentVideo.RenderType))
            {
                return dynamic180VideoRender;
            }

            return staitc360VideoRender;
        }

        /// <summary>
        /// isPress and pressTime record the current touch and its start time; the skip gesture must
        /// begin within 1.5 s of it.
        /// </summary>
        bool isPress;
        float pressTime;

        /// <summary>
        /// isSkipControllerActive marks an active fast-forward gesture; lastSwipDelta holds its
        /// latest offset in milliseconds, applied on touch-up.
        /// </summary>
        bool isSkipControllerActive;
        int lastSwipDelta;

        void HandleTouchPadPress()
        {
            isPress = true;
            pressTime = Time.time;
        }

        /// <summary>
        /// Ends a skip gesture by seeking to the start position plus the last swipe offset. Swipes
        /// replace the offset rather than add to it.
        /// </summary>
        void HandleTouchPadUp()
        {
            if (isSkipControllerActive)
            {
                SeekTo(expectedFastForwardTime + lastSwipDelta);
                VideoControllerUIStateWrapper.Instance.ActivateUIInteractive();
            }

            isPress = false;
            isSkipControllerActive = false;
        }

        /// <summary>
        /// Turns horizontal swipes into a pending seek offset, ignored at END and throttled to one
        /// update per 0.2 s.
        /// </summary>
        void HandleSwipeHorizontal(float delta)
        {
            if (VideoCurrentState != PlayCtrl.PLAYER_STATE.END)
            {
                if (Time.time - lastFastForwardSeekTime > 0.2)
                {
                    float absDelta = System.Math.Abs(delta);
                    // A skip starts only for a swipe over 0.18 within 1.5 s of the press, and it
                    // records the position at that moment as the base.
                    if (isPress && (Time.time - pressTime) <= 1.5f && absDelta > 0.18f && !isSkipControllerActive)
                    {
                        isSkipControllerActive = true;
                        expectedFastForwardTime = SeekPosition;
                    }

                    if (isSkipControllerActive)
                    {
                        // Below 0.4 the step is 10 s; above, it grows by 60 s per unit of delta
                        // and is capped at 20. For example, delta 0.55 gives 19 s, delta 0.7 gives
                        // 27, clamped to 20, and a negative delta makes it negative.
                        int swipDeltaSec = 0;
                        if (absDelta < 0.4)
                        {
                            swipDeltaSec = 10;
                        }
                        else
                        {
                            swipDeltaSec = (int)((absDelta - 0.4f) * 60) + 10;
                        }

                        if (swipDeltaSec > 20)
                        {
                            swipDeltaSec = 20;
                        }
                        swipDeltaSec = swipDeltaSec * (delta > 0 ? 1 : -1);

                        lastSwipDelta = swipDeltaSec * 1000;
                        lastFastForwardSeekTime = Time.time;
                    }
                }
            }
        }

        /// <summary>
        /// Moves the current screen 0.08 along z per swipe above the 0.3 dead zone. The new z is
        /// turned back into a progress ratio and passed to AdjustDistance, so 2D distances are
        /// saved the same way as slider changes.
        /// </summary>
        void HandleSwipeVertical(float delta)
        {
            if (Mathf.Abs(delta) < 0.3f)
            {
                return;
            }
            Vector3 currentTranlate = GetCurrentVideoRender().transform.localPosition;
            var is2DRender = VideoRenderType.Is2DRenderType(CurrentVideo.RenderType);
            var is180Render = VideoRenderType.Is180RenderType(CurrentVideo.RenderType);

            // Positive delta decreases z only while z is above the type's limit: -0.4 for 2D, -1.8
            // for 180 and -3 for 360. For example, a 2D screen at 4.2 moves to 4.12.
            var isNearest = is2DRender ? currentTranlate.z > -0.4f :
                                                        is180Render ?
                                                        currentTranlate.z > -1.8f :
                                                        currentTranlate.z > -3f;
            if (delta > 0 && isNearest)
            {
                float translateValue = currentTranlate.z - 1f * TRANSLATE_RENDER_VALUE;
                if (is2DRender)
                {
                    AdjustDistance(VideoScreenProgress.Get2DRenderRatio(translateValue));
                }
                else if (is180Render)
                {
                    AdjustDistance(VideoScreenProgress.Get180RenderRatio(translateValue));
                }
                else
                {
                    AdjustDistance(VideoScreenProgress.Get360RenderRatio(translateValue));
                }
            }

            // Negative delta increases z only while z is below 8 for 2D or 3 for other types. The
            // two branches cannot both run, since they need opposite signs of delta.
            var isFarMost = is2DRender ? currentTranlate.z < 8f :
                                                    is180Render ? currentTranlate.z < 3f : currentTranlate.z < 3f;
            if (delta < 0 && isFarMost)
            {
                float translateValue = currentTranlate.z + 1f * TRANSLATE_RENDER_VALUE;
                if (is2DRender)
                {
                    AdjustDistance(VideoScreenProgress.Get2DRenderRatio(translateValue));
                }
                else if (is180Render)
                {
                    AdjustDistance(VideoScreenProgress.Get180RenderRatio(translateValue));
                }
                else
                {
                    AdjustDistance(VideoScreenProgress.Get360RenderRatio(translateValue));
                }
            }
        }
    }

}
