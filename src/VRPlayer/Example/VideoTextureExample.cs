/*
 * Copies the controller's VideoTexture onto the RawImage every frame, so the image follows any
 * texture change. Awake throws if either reference is missing.
 */
using UnityEngine;
using UnityEngine.UI;
using VRPlayer.MedaiPlayer;

namespace VRPlayer.Example {
    public class VideoTextureExample : MonoBehaviour {

        public VideoPlayController videoController;
        public RawImage rawImage;

        void Awake() {
            if (videoController == null) {
                throw new MissingComponentException("VideoPlayController not attached!");
            }

            if (rawImage == null) {
                throw new MissingComponentException("RawImage not attached!");
            }
        }

        void Update () {

            rawImage.texture = videoController.VideoTexture;
        }
    }
}
