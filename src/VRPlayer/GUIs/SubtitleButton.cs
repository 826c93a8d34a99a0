/*
 * Subtitle button that is dimmed and unclickable when subtitles are unavailable. Other code sets
 * SubtitleEnable. Every frame, Update calls RenderUI, which acts only when the value differs from
 * the last rendered state. It then sets full or half alpha, enables or disables the box collider,
 * and attaches or detaches the click handler. A click logs analytics events and asks the
 * SubtitleController to toggle the subtitle function.
 */
namespace VRPlayer.GUIs
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Analytics;
    using System.Collections.Generic;
    using VRPlayer.MedaiPlayer;
    using VRStandardAssets.Utils;
    using VRPlayer.i18n;

    /// <summary>
    /// 字幕按钮
    /// </summary>
    [RequireComponent(typeof(VRVideoGUIInteractiveItem))]
    public class SubtitleButton : MonoBehaviour
    {
        private const float SOLID_ALPHA = 1.0f;
        private const float TRANSPARANT_ALPHA = 0.5f;
        /// <summary>
        /// Starts false, so while SubtitleEnable stays false RenderUI does nothing and the button
        /// keeps its look from the scene. The first change to true applies full alpha and attaches
        /// HandleClick.
        /// </summary>
        private bool oldEnableState;

        public bool SubtitleEnable { get; set; }
        public SubtitleController subtitleController;

        private CanvasGroup m_CanvasGroup;
        private VRVideoGUIInteractiveItem m_VRInteractiveItem;
        private BoxCollider boxCollider;

        private void RenderUI()
        {
            // Acting only on a change pairs each += with a later -=, so HandleClick is subscribed
            // at most once. Without this check, it would be added again every frame.
            if (m_CanvasGroup == null || oldEnableState == SubtitleEnable)
            {
                return;
            }

            if (SubtitleEnable)
            {
                m_CanvasGroup.alpha = SOLID_ALPHA;
                boxCollider.enabled = true;
                m_VRInteractiveItem.OnClick += HandleClick;
            }
            else
            {
                boxCollider.enabled = false;
                m_CanvasGroup.alpha = TRANSPARANT_ALPHA;
                m_VRInteractiveItem.OnClick -= HandleClick;
            }

            oldEnableState = SubtitleEnable;
        }

        private void Awake()
        {
            if (subtitleController == null)
            {
                throw new MissingComponentException("SubtitleController not attached!");
            }
            // GetComponentInChildren also checks this object. If no CanvasGroup is found, RenderUI
            // always returns early and the button never changes state.
            m_CanvasGroup = GetComponentInChildren<CanvasGroup>();
            boxCollider = GetComponent<BoxCollider>();
        }

        // Update is called once per frame
        void Update()
        {
            // m_VRInteractiveItem is assigned in OnEnable, which runs before the first Update.
            if (m_VRInteractiveItem.IsOver)
            {
                VideoControllerUIStateWrapper.Instance.ActivateUIInteractive();
            }
            RenderUI();
        }


        void OnEnable()
        {
            m_VRInteractiveItem = GetComponent<VRVideoGUIInteractiveItem>();
        }

        /// <summary>
        /// 处理字幕被Click
        /// </summary>
        private void HandleClick()
        {
            Analytics.CustomEvent("subtitle_click", new Dictionary<string, object>());
            PluginUtils.Umeng.Event("unity_subtitle_ui");
            PluginUtils.Umeng.Event("unity_click_subtitle");
            subtitleController.ToggleSubtitleFunction();
        }
    }
}
