using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

namespace VRPlayer.GUIs {
    /// This class is used when click on the "Image Display" button
    public class ImageButton : MonoBehaviour {

        // This is the GUI object which will be activated
        public GameObject videoPlayerControllerUI;
        // This is the GUI object which will be deactivated
        public GameObject imageControllerUI;
        public MedaiPlayer.VideoPlayController VideoPlayController;
        private VRVideoGUIInteractiveItem interactive;

        private void Awake() {
            if (videoPlayerControllerUI == null) {
                throw new MissingComponentException("videoPlayerControllerUI not attached");
            }
            if (imageControllerUI == null) {
                throw new MissingComponentException("imageControllerUI not attached");
            }
            GetComponentInChildren<Text>().text = i18n.Translation.GetLanguage("IMAGE_DISPLAY");
            interactive = GetComponent<VRVideoGUIInteractiveItem>();
        }

        private void OnEnable() {
            interactive.OnClick += ShowImageControllerUI;
        }

        private void OnDisable() {
            interactive.OnClick -= ShowImageControllerUI;
        }

        public void ShowImageControllerUI() {
            videoPlayerControllerUI.SetActive(false);
            imageControllerUI.SetActive(true);
            VideoPlayController.IsSecondMenu = true;
            MedaiPlayer.VideoControllerUIStateWrapper.Instance.ActivateUIInteractive();
        }
    }
}
