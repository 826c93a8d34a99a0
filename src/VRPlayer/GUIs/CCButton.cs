/*
 * Opens the subtitle panel when its interactive item is clicked. The extended panel is shown and
 * its subtitle title initialised, and the main controller UI is hidden. The play controller is
 * then flagged as in a second menu before the UI wrapper reactivates interaction.
 */
using UnityEngine;
using VRStandardAssets.Utils;
using VRPlayer.MedaiPlayer;

namespace VRPlayer.GUIs
{
    public class CCButton : MonoBehaviour
    {
        public GameObject VideoControllerUI;
        public SubtitleController SubtitleController;

        private VRVideoGUIInteractiveItem interactive;
        public VideoPlayController VideoPlayController;

        /// <summary>
        /// Awake runs before OnEnable, so the item is already cached when OnEnable subscribes.
        /// </summary>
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

        public void OnClick()
        {
            SubtitleController.extendPanelUI.gameObject.SetActive(true);
            SubtitleController.extendPanelUI.initSubtitleTitle();
            VideoControllerUI.SetActive(false);
            VideoPlayController.IsSecondMenu = true;
            VideoControllerUIStateWrapper.Instance.ActivateUIInteractive();
        }
    }
}
