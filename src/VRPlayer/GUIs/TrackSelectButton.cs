/*
 * Caption settings button that selects the audio track page. On click it logs an analytics event,
 * hides the subtitle background, shows the track background, opens the track panel through
 * TrackController and calls ActivateUIInteractive. The handler is attached only while the object
 * is enabled.
 */
using UnityEngine;
using VRStandardAssets.Utils;
using VRPlayer.MedaiPlayer;
namespace VRPlayer.GUIs
{
    public class TrackSelectButton : MonoBehaviour
    {
        /// <summary>
        /// Subtitle背景
        /// </summary>
        public GameObject CCBackground;

        /// <summary>
        /// 声轨背景
        /// </summary>
        public GameObject TrackBackground;

        public TrackController TrackController;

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

            PluginUtils.Umeng.Event("unity_ccsetting_trackclick");
            CCBackground.SetActive(false);
            TrackBackground.SetActive(true);
            TrackController.ToggleTrackFunction();
            VideoControllerUIStateWrapper.Instance.ActivateUIInteractive();
        }
    }
}
