/*
 * Tints this object's renderer green while gaze is over the linked VRInteractiveItem and red when
 * gaze leaves. Awake throws when no item is assigned. The handlers are attached in OnEnable and
 * removed in OnDisable, so a disabled object gets no color changes.
 */
using UnityEngine;
using VRStandardAssets.Utils;

namespace VRPlayer.Example {
    public class GVRGazeInputExample : MonoBehaviour {

        public VRInteractiveItem vrInteractiveItem;

        void Awake() {

            if (vrInteractiveItem == null) {
                throw new MissingComponentException("VRInteractiveItem not attached!");
            }
        }

        void OnEnable() {
            vrInteractiveItem.OnOver += HandleOnOver;
            vrInteractiveItem.OnOut += HandleOnOut;
        }

        void OnDisable() {
            vrInteractiveItem.OnOver -= HandleOnOver;
            vrInteractiveItem.OnOut -= HandleOnOut;
        }

        void HandleOnOver() {
            GetComponent<Renderer>().material.color = Color.green;
        }

        void HandleOnOut() {
            GetComponent<Renderer>().material.color = Color.red;
        }
    }
}
