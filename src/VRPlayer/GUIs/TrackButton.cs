/*
 * Audio track button built like SubtitleButton. TrackController sets TrackEnable every frame, and
 * RenderUI turns changes into full or half alpha, an enabled or disabled collider, and an attached
 * or detached click handler. A click calls ActivateUIInteractive, opens the track panel through
 * TrackController and logs an analytics event.
 */
using UnityEngine;
using VRStandardAssets.Utils;
using VRPlayer.MedaiPlayer;
namespace VRPlayer.GUIs
{
    [RequireComponent(typeof(VRVideoGUIInteractiveItem))]
    public class TrackButton : MonoBehaviour
    {
        private const float SOLID_ALPHA = 1.0f;
        private const float TRANSPARANT_ALPHA = 0.5f;
        /// <summary>
        /// Starts false, so the first change to true subscribes HandleClick. The change check keeps
        /// the handler subscribed at most once.
        /// </summary>
        private bool oldEnableState;

        public bool TrackEnable { get; set; }

        private CanvasGroup canvasGroup;

        private VRVideoGUIInteractiveItem vrInteractiveItem;

        private BoxCollider boxCollider;

        public TrackController trackController;


        private void Awake()
        {
            if (trackController == null)
            {
                throw new MissingComponentException("Track Controller not attached!");
            }

            canvasGroup = GetComponentInChildren<CanvasGroup>();
            boxCollider = GetComponent<BoxCollider>();
        }
        void OnEnable()
        {
            // Searches this object first and then its children. RequireComponent guarantees an
            // item on this object, so that is the one found.
            vrInteractiveItem = GetComponentInChildren<VRVideoGUIInteractiveItem>();
        }

        /// <summary>
        /// 处理点击函数
        /// </summary>
        private void HandleClick()
        {
            VideoControllerUIStateWrapper.Instance.ActivateUIInteractive();
            trackController.ToggleTrackFunction();
            PluginUtils.Umeng.Event("unity_audio_track_ui");
        }
        // Update is called once per frame
        void Update()
        {
            // vrInteractiveItem is assigned in OnEnable, which runs before the first Update.
            if (vrInteractiveItem.IsOver)
            {
                VideoControllerUIStateWrapper.Instance.ActivateUIInteractive();
            }

            RenderUI();
        }

        /// <summary>
        /// 渲染UI的显示，如果可用，则允许点击
        /// </summary>
        private void RenderUI()
        {
            if (canvasGroup == null || oldEnableState == TrackEnable)
            {
                return;
            }
            if (TrackEnable)
            {
                canvasGroup.alpha = SOLID_ALPHA;
                boxCollider.enabled = true;
                vrInteractiveItem.OnClick += HandleClick;
            }
            else
            {
                boxCollider.enabled = false;
                canvasGroup.alpha = TRANSPARANT_ALPHA;
                vrInteractiveItem.OnClick -= HandleClick;
            }

            oldEnableState = TrackEnable;
        }
    }
}
