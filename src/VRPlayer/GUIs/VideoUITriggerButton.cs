/*
 * Toggles the video control menu from a gazed button and keeps its icons and tool panel in step
 * with the VideoPlayController on the "Video Controller" object. A click flips the menu, but
 * Update reapplies ActiveMenu or InactiveMenu every frame from the controller's own UI flag, so
 * that flag decides what is shown. For 180 and 360 render types the TriggerTools panel is hidden
 * whenever the menu is closed. Projection-change events from VideoProjectionController apply the
 * same rule, and 2D projection shows the panel.
 */
using PluginUtils;
using UnityEngine;
using UnityEngine.UI;
using VRPlayer;
using VRPlayer.MedaiPlayer;
using VRPlayer.Scenes;
using VRPlayer.GUIs;
using VRStandardAssets.Utils;

namespace VRPlayer.GUIs
{
    [RequireComponent(typeof(VRVideoGUIInteractiveItem))]
    public class VideoUITriggerButton : MonoBehaviour
    {
        private VideoPlayController videoController;
        public GameObject ShowUIIcon;
        public GameObject HideUIIcon;
        public GameObject TriggerTools;
        public VideoProjectionController VideoProjectionController;

        private VRVideoGUIInteractiveItem vrInteractiveItem;

        /// <summary>
        /// Each missing inspector reference throws MissingComponentException here, so a
        /// misconfigured button fails at load rather than on the first click.
        /// </summary>
        private void Awake()
        {
            this.videoController = GameObject.Find("Video Controller").GetComponent<VideoPlayController>();
            if (this.videoController == null)
            {
                throw new MissingComponentException("VideoPlayController not attached!");
            }
            if (this.ShowUIIcon == null)
            {
                throw new MissingComponentException("Hint Show UI Icon not attached!");
            }
            if (this.HideUIIcon == null)
            {
                throw new MissingComponentException("Hint Hide UI Icon not attached!");
            }
            if (this.TriggerTools == null)
            {
                throw new MissingComponentException("TriggerTools not attached!");
            }
            if (this.VideoProjectionController == null)
            {
                throw new MissingComponentException("VideoProjectionController not attached!");
            }
        }

        /// <summary>
        /// The initial state is a closed menu: the show icon is visible, and the tool panel is
        /// hidden for spherical render types.
        /// </summary>
        private void Start()
        {
            if (Singleton<VideoSourceManager>.Instance.Is180RenderType() || Singleton<VideoSourceManager>.Instance.Is360RenderType())
            {
                TriggerTools.SetActive(false);
            }

            ShowUIIcon.SetActive(true);
            HideUIIcon.SetActive(false);
        }

        /// <summary>
        /// The item is cached here, not in Awake, and every subscription is paired with OnDisable,
        /// so a disabled button receives no click or projection events.
        /// </summary>
        private void OnEnable()
        {
            this.vrInteractiveItem = GetComponent<VRVideoGUIInteractiveItem>();

            this.vrInteractiveItem.OnClick += HandleClick;
            this.VideoProjectionController.On2DProjection += Handle2DProjection;
            this.VideoProjectionController.On180Projection += Handle180Projection;
            this.VideoProjectionController.On360Projection += Handle360Projection;
        }

        private void OnDisable()
        {
            this.vrInteractiveItem.OnClick -= HandleClick;
            this.VideoProjectionController.On2DProjection -= Handle2DProjection;
            this.VideoProjectionController.On180Projection -= Handle180Projection;
            this.VideoProjectionController.On360Projection -= Handle360Projection;
        }

        /// <summary>
        /// Switching to 360 projection hides the tools only while the menu is closed; an open menu
        /// keeps them visible until InactiveMenu runs.
        /// </summary>
        private void Handle360Projection()
        {
            if (!this.videoController.IsControllerUIActive())
            {
                TriggerTools.SetActive(false);
            }
        }

        private void Handle180Projection()
        {
            if (!this.videoController.IsControllerUIActive())
            {
                TriggerTools.SetActive(false);
            }
        }

        private void Handle2DProjection()
        {
            TriggerTools.SetActive(true);
        }

        private void Update()
        {
            // Gazing at the button counts as interaction, which refreshes the timestamp used by
            // VideoControllerUIInteractiveState to auto-hide the controller UI.
            if (this.vrInteractiveItem.IsOver)
            {
                VideoControllerUIStateWrapper.Instance.ActivateUIInteractive();
            }

            // This runs every frame, so the icons and tools follow the controller's state even
            // when something other than this button opens or closes the UI.
            if (this.videoController.IsControllerUIActive())
            {
                this.ActiveMenu();
            }
            else
            {
                this.InactiveMenu();
            }
        }

        /// <summary>
        /// Returns null until OnEnable has run at least once.
        /// </summary>
        public VRInteractiveItem GetVRInteractiveItem
        {
            get { return this.vrInteractiveItem; }
        }

        private void HandleClick()
        {
            // A hidden show icon means the menu is open, so the click closes it. While the
            // NOVICEING preference key exists, closing is refused and no analytics event is sent.
            if (!ShowUIIcon.activeSelf)
            {
                if (PlayerPrefs.HasKey("NOVICEING"))
                {
                    return;
                }

                this.InactiveMenu();
            }
            else
            {
                this.ActiveMenu();
            }
            Umeng.Event("unity_menu");
        }

        private void InactiveMenu()
        {
            this.videoController.DeactivateControllerUI(true);
            ShowUIIcon.SetActive(true);
            HideUIIcon.SetActive(false);
            if (Singleton<VideoSourceManager>.Instance.Is180RenderType() || Singleton<VideoSourceManager>.Instance.Is360RenderType())
            {
                TriggerTools.SetActive(false);
            }
        }

        /// <summary>
        /// Besides opening the controller UI, this also restamps the interaction time, and Update
        /// calls it every frame while the UI is active.
        /// </summary>
        private void ActiveMenu()
        {
            this.videoController.ActivateControllerUI(true);
            VideoControllerUIStateWrapper.Instance.ActivateUIInteractive();
            ShowUIIcon.SetActive(false);
            HideUIIcon.SetActive(true);
            TriggerTools.SetActive(true);
        }
    }
}
