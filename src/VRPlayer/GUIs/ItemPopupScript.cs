/*
 * Grows this object's x and y scale while gaze is over its VRInteractiveItem or an optional second
 * item, and shrinks it back toward originScale otherwise; z is untouched. With the defaults, the
 * target is 0.1 × 1.1 = 0.11, reached in about ten frames at 0.001 per frame.
 */
using UnityEngine;
using VRStandardAssets.Utils;

namespace VRPlayer.GUIs {

    [RequireComponent(typeof(VRInteractiveItem))]
    public class ItemPopupScript : MonoBehaviour {

        public VRInteractiveItem VrInteractiveItem { get; set; }

        public VRInteractiveItem VrInteractiveItem2 { get; set; }

        public float originScale = 0.1f;

        public float scaleChangeSize = 1.1f;

        public float scaleChangeSpeed = 0.001f;

        private float targetScale;

        void OnEnable() {
            // The target is recomputed on each enable, so inspector changes to originScale or
            // scaleChangeSize apply the next time the object is enabled.
            targetScale = originScale * scaleChangeSize;

            if (VrInteractiveItem == null) {
                VrInteractiveItem = GetComponent<VRInteractiveItem>();
            }
        }

        void OnUpdateScale(Vector3 scale) {
            gameObject.transform.localScale = scale;
        }

        void Update() {
            if (VrInteractiveItem.IsOver || (VrInteractiveItem2 != null && VrInteractiveItem2.IsOver)) {
                // Only x is checked, and each step is a fixed amount per frame, so the scale can
                // pass the target or origin by up to one step.
                if (gameObject.transform.localScale.x < targetScale) {
                    gameObject.transform.localScale += new Vector3(scaleChangeSpeed, scaleChangeSpeed, 0);
                }
            }
            else {
                if (gameObject.transform.localScale.x > originScale) {
                    gameObject.transform.localScale -= new Vector3(scaleChangeSpeed, scaleChangeSpeed, 0);
                }
            }
        }
    }
}
