/*
 * A singleton that tracks whether an Oculus tracked remote, left or right, is connected and tells
 * listeners when handle input becomes usable or unusable. Update acts only when the connection
 * state changes, so events fire on transitions, not every frame. The first connection ever, with
 * no FIRST_HANDLE_MODE key saved, turns the SETTING_INTERACTION preference on; later connections
 * announce usability only while that preference is 1.
 */
using VRPlayer.Utils;
using UnityEngine;

namespace VRPlayer.GUIs {
    public class HandleController : Singleton<HandleController> {

        /// <summary>
        /// This delegate takes the remote id: 0 for left, 1 for right, and -1 for no handle.
        /// </summary>
        public delegate void Action(int target);

        public event Action OnHandleCanBeUsed;
        public event Action OnHandleNotBeUsed;

        /// <summary>
        /// Starts false, so a remote that is already connected raises a change on the first Update.
        /// </summary>
        bool prevControllerConnected;

        public bool IsUseHandle {
            get {
                // True only when the interaction preference is 1 and a remote is connected.
                return PlayerPrefs.GetInt("SETTING_INTERACTION", 0) == 1 && IsControllerConnected;
            }
        }

        public bool IsControllerConnected {
            get {
                return IsLeftHandle || IsRightHandle;
            }
        }

        bool IsLeftHandle {
            get {
                return OVRInput.IsControllerConnected(OVRInput.Controller.LTrackedRemote);
            }
        }

        bool IsRightHandle {
            get {
                return OVRInput.IsControllerConnected(OVRInput.Controller.RTrackedRemote);
            }
        }

        public void Update() {
            if (IsControllerConnected && !prevControllerConnected) {
                prevControllerConnected = true;
                OnHandleChange(prevControllerConnected);
            }

            if (!IsControllerConnected && prevControllerConnected) {
                prevControllerConnected = false;
                OnHandleChange(prevControllerConnected);
            }
        }

        public void OnApplicationFocus(bool hasFocus) {
        }

        public void OnApplicationPause(bool pauseStatus) {
        }

        void OnHandleChange(bool isUseHandle) {
            // The first connection records FIRST_HANDLE_MODE and enables SETTING_INTERACTION, so
            // handle mode switches on by default once. Later, a user who set the preference to 0
            // gets no usable event.
            if (isUseHandle && !PlayerPrefs.HasKey("FIRST_HANDLE_MODE")) {
                PlayerPrefs.SetInt("FIRST_HANDLE_MODE", 1);
                PlayerPrefs.SetInt("SETTING_INTERACTION", 1);
                HandleCanBeUsed();
            } else if (isUseHandle && PlayerPrefs.GetInt("SETTING_INTERACTION", 0) == 1) {
                HandleCanBeUsed();
            }

            // A disconnection always raises the not-usable event, whatever the preference.
            if (!isUseHandle) {
                HandleNotCanBeUsed();
            }
        }

        public void HandleCanBeUsed() {
            if (OnHandleCanBeUsed != null) {
                // With both remotes connected, listeners are called twice, with 0 and then 1.
                if (IsLeftHandle) {
                    OnHandleCanBeUsed(0);
                }
                if (IsRightHandle) {
                    OnHandleCanBeUsed(1);
                }
            }
        }

        public void HandleNotCanBeUsed() {
            if (OnHandleNotBeUsed != null) {
                OnHandleNotBeUsed(-1);
            }
        }
    }
}
