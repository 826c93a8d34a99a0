/*
 * Spins the RawImage found at Start, on this object or its first child with one, by the per-axis
 * degrees per second scaled by frame time. Setting clockwise to false reverses all three axes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VRPlayer.GUIs {

    public class AutoSpinningScript : MonoBehaviour {

        public float xDegreePerSecond;
        public float yDegreePerSecond;

        public float zDegreePerSecond = 360;

        public bool clockwise = true;
        public bool IsRotate { get; set; }

        Transform rawImageTr;

        void Start() {
            rawImageTr = GetComponentInChildren<RawImage>().transform;
        }

        void Update() {

            // eulerAngles.z is in 0 to 360, so once IsRotate goes false the image keeps turning
            // until z drops to 5 or less. At z = 270 it spins on past 360 and then stops near 0.
            if (IsRotate
                || System.Math.Abs(rawImageTr.eulerAngles.z) > 5) {
                int sign = clockwise ? 1 : -1;
                rawImageTr.Rotate(new Vector3(xDegreePerSecond * Time.deltaTime * sign, yDegreePerSecond * Time.deltaTime * sign, zDegreePerSecond * Time.deltaTime * sign));
            }
        }
    }
}
