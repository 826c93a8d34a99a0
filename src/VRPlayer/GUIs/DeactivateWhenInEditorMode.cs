/*
 * A behaviour whose Start and Update are empty, so attaching it changes nothing.
 */
using UnityEngine;

namespace VRPlayer.GUIs {
    public class DeactivateWhenInEditorMode : MonoBehaviour {
        void Start() {
        }

        void Update() {
        }
    }
}
