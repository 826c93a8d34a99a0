/*
 * Click handler that returns one linked progress bar to its midpoint of 0.5. ProcessBarName picks
 * the bar type: size, dis or light.
 */
using UnityEngine;
using VRStandardAssets.Utils;

namespace VRPlayer.GUIs {
    public class ImageReset : MonoBehaviour {
        // This is the name of the progress bar
        public string ProcessBarName;
        
        public BaseProgressBar ProcessBar;
        
        /// Below are private members
        private VRVideoGUIInteractiveItem interactive;

        private void Awake() {
            interactive = GetComponent<VRVideoGUIInteractiveItem>();
        }

        private void OnEnable() {
            interactive.OnClick += Reset;
        }

        private void OnDisable() {
            interactive.OnClick -= Reset;
        }

        public void Reset() {
            // Any other name changes no bar but still refreshes UI interactivity.
            if(ProcessBarName == "size") {
                (ProcessBar as ImageSizeProcessBar).SetValue(0.5f);
            }
            else if (ProcessBarName == "dis") {
                (ProcessBar as VideoScreenProgress).SetValue(0.5f);
            }
            else if (ProcessBarName == "light") {
                (ProcessBar as ImageLightProcessBar).SetValue(0.5f);
            }
            MedaiPlayer.VideoControllerUIStateWrapper.Instance.ActivateUIInteractive();
        }
    }
}
