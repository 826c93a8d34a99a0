/*
 * Drives an example scene. Awake throws unless the player control and all three camera objects are
 * assigned. Start begins VideoSourceManager loading and, after one second, selects entry 16, loads
 * its path and plays it. Each frame, unless the OVR camera is active, it follows the device
 * orientation, switching screen orientation and the active camera.
 */
using UnityEngine;
using System.Collections;
using VRPlayer.MedaiPlayer;
using VRPlayer.DataModels;

namespace VRPlayer.Example {

    public class VideoPlayExample : MonoBehaviour {

        public MediaPlayerCtrl mediaPlayCtrl;

        public GameObject mainCamera;
        public GameObject ovrCamera;
        public GameObject gvrCamera;

        private BaseVideoMedia video;

        void Awake() {
            if (mediaPlayCtrl == null) {
                throw new MissingComponentException("MediaPlayerCtrl not attached!");
            }

            if (mainCamera == null) {
                throw new MissingComponentException("MainCamera not attached!");
            }

            if (ovrCamera == null) {
                throw new MissingComponentException("OVRCamera not attached!");
            }

            if (gvrCamera == null) {
                throw new MissingComponentException("GVRCamera not attached!");
            }
        }

        void Start() {
            VideoSourceManager.Instance.StartLoading();
            StartCoroutine(TryPlayVideo());
        }

        IEnumerator TryPlayVideo() {
            // A fixed one-second wait follows StartLoading; this coroutine does not itself check
            // that loading finished.
            yield return new WaitForSeconds(1);
            VideoSourceManager.Instance.Index = 16;
            mediaPlayCtrl.Load(VideoSourceManager.Instance.GetCurrentVideoMedia().Path);
            mediaPlayCtrl.Play();
        }

        void EnableGVRCamera() {
            mainCamera.SetActive(false);
            gvrCamera.SetActive(true);
        }

        void EnableMainCamera() {
            mainCamera.SetActive(true);
            gvrCamera.SetActive(false);
        }

        void Update() {
            // While the OVR camera is active, the orientation and camera switching below is
            // skipped.
            if (ovrCamera.activeSelf) {
                return;
            }
            // Landscape left or right sets the screen to that orientation and shows the GVR
            // camera. Every other reading, including face up, face down and unknown, forces
            // portrait and shows the main camera.
            if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft) {
                Screen.orientation = ScreenOrientation.LandscapeLeft;
                EnableGVRCamera();
            }
            else if (Input.deviceOrientation == DeviceOrientation.LandscapeRight) {
                Screen.orientation = ScreenOrientation.LandscapeRight;
                EnableGVRCamera();
            }
            else {
                Screen.orientation = ScreenOrientation.Portrait;
                EnableMainCamera();
            }
        }

    }

}
