/*
 * Click handler that lowers the linked progress bar by 0.1 through ChangeValue and then refreshes
 * UI interactivity. Awake throws if no bar is linked, so a missing reference shows up at startup
 * instead of on the first click.
 */
using UnityEngine;
using VRStandardAssets.Utils;

namespace VRPlayer.GUIs {
    public class ProgressBarJian : MonoBehaviour {
        public BaseProgressBar ProgressBar;
        private VRVideoGUIInteractiveItem interactive;

        private void Awake() {
            if (ProgressBar == null) {
                throw new MissingComponentException("ProgressBar not attached");
            }
            interactive = GetComponent<VRVideoGUIInteractiveItem>();
        }

        private void OnEnable() {
            interactive.OnClick += JianValue;
        }

        private void OnDisable() {
            interactive.OnClick -= JianValue;
        }

        public void JianValue() {
            ProgressBar.ChangeValue(-0.1f);
            MedaiPlayer.VideoControllerUIStateWrapper.Instance.ActivateUIInteractive();
        }
    }
}
