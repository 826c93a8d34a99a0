/*
 * Caption settings button that selects the subtitle page. On click it logs an analytics event,
 * shows the subtitle background, hides the audio track background, asks SubtitleController to
 * toggle its function and calls ActivateUIInteractive. The handler is attached only while the
 * object is enabled. TrackSelectButton does the mirror image for the track page.
 */
using UnityEngine;
using VRStandardAssets.Utils;
using VRPlayer.MedaiPlayer;

namespace VRPlayer.GUIs
{
    /// <summary>
    /// 字幕选择按钮
    /// </summary>
    public class SubtitleSelectButton : MonoBehaviour
    {
        /// <summary>
        /// Subtitle背景
        /// </summary>
        public GameObject CCBackground;

        /// <summary>
        /// 声轨背景
        /// </summary>
        public GameObject TrackBackground;

        public SubtitleController SubtitleController;

        private VRVideoGUIInteractiveItem interactive;

        private void Awake()
        {
            interactive = GetComponent<VRVideoGUIInteractiveItem>();
        }

        private void OnEnable()
        {
            interactive.OnClick += OnClick;
        }

        private void OnDisable()
        {
            interactive.OnClick -= OnClick;
        }

        /// <summary>
        /// 当按钮被点击
        /// </summary>
        public void OnClick()
        {
            PluginUtils.Umeng.Event("unity_ccsetting_subtitleclick");
            CCBackground.SetActive(true);
            TrackBackground.SetActive(false);
            SubtitleController.ToggleSubtitleFunction();
            VideoControllerUIStateWrapper.Instance.ActivateUIInteractive();
        }
    }
}
