/*
 * Puts the player into lock mode. On click it records the world pose of the trigger and controller
 * UI transforms, then parents both to the scene camera with zero local offset so they follow the
 * camera. It also hides the controller UI and sets the lock flag on UnLockController, which is
 * handed this instance on each click. UnLock unparents both transforms and restores the recorded
 * poses, while Reset moves them to the origin. getAngle compares the camera's current rotation
 * with the recorded trigger rotation.
 */
using UnityEngine;
using VRStandardAssets.Utils;
using VRPlayer.MedaiPlayer;
using VRPlayer.Scenes;

namespace VRPlayer.GUIs {
    /// This class is used to lock the position of video image
    /// 
    /// Notice: "Lock" doesn't mean the scene's camera's position and orientation
    /// will lock, but the VRInteractive trigger will NOT move and video render rotate.
    public class LockButton : MonoBehaviour {
        public UnLockController unLockController;
        public VideoPlayController videoController;

        // The RectTransform's parent will be VideoPlaySene.UsedCamera
        // make the parent localTransform = 0 to set RectTransform's position
        public Transform triggerRectTransform;

        // The RectTransform's parent will be VideoPlaySene.UsedCamera
        // make the parent localTransform = 0 to set VideoController's position
        public Transform videoControllerRectTransform;

        VRVideoGUIInteractiveItem vrInteractiveItem;

        /// <summary>
        /// All four references are required, and a missing one throws at startup.
        /// </summary>
        private void Awake() {
            if (unLockController == null) {
                throw new MissingComponentException("UnLockController not attached!");
            }
            if (videoController == null) {
                throw new MissingComponentException("VideoPlayController not attached!");
            }
            if(triggerRectTransform == null) {
                throw new MissingComponentException("TriggerRectTransform not attached!");
            }
            if(videoControllerRectTransform == null) {
                throw new MissingComponentException("VideoControllerRectTransform not attached!");
            }
        }

        private void OnEnable() {
            // The component is fetched on each enable, and OnDisable uses it to unsubscribe.
            vrInteractiveItem = GetComponent<VRVideoGUIInteractiveItem>();
            vrInteractiveItem.OnClick += HandleClick;
        }

        private void HandleClick() {
            unLockController.LockButton = this;
            PluginUtils.Umeng.Event("unity_lock_mode");
            // The poses must be captured before Lock reparents the transforms, because Lock zeroes
            // their local pose.
            OldTriggerPosition = triggerRectTransform.transform.position;
            OldTriggerRotation = triggerRectTransform.transform.rotation;
            OldVideoControllerPosition = videoControllerRectTransform.transform.position;
            OldVideoControllerRotation = videoControllerRectTransform.transform.rotation;
            Lock();
        }

        private void Lock() {
            Transform videoCameraTransform = videoController.videoPlayScene.UsedCamera.transform;
            // SetParent keeps the world pose, so the local rotation and position are zeroed
            // afterwards to place each transform exactly at the camera.
            triggerRectTransform.SetParent(videoCameraTransform);
            triggerRectTransform.transform.localRotation = Quaternion.identity;
            triggerRectTransform.transform.localPosition = Vector3.zero;
            videoControllerRectTransform.SetParent(videoCameraTransform);
            videoControllerRectTransform.transform.localRotation = Quaternion.identity;
            videoControllerRectTransform.transform.localPosition = Vector3.zero;
            videoController.DeactivateControllerUI(false);
            unLockController.IsLockMode = true;
            PluginUtils.ToastUtils.Instance.ShowToast(i18n.Translation.GetLanguage("DOUBLE_CLICK_EXIT_LOCK_MODE"));
        }

        private Quaternion OldVideoControllerRotation {
            get; set;
        }

        private Vector3 OldVideoControllerPosition {
            get; set;
        }

        private Quaternion OldTriggerRotation {
            get; set;
        }

        private Vector3 OldTriggerPosition {
            get; set;
        }

        /// <summary>
        /// Returns nonzero only when the camera rotation's X component is larger in magnitude than
        /// its Y component. The unsigned angle between the recorded trigger rotation and the camera
        /// is then negated when X is zero or negative. Example: X 0.3 and Y 0.1 give the positive
        /// angle, X -0.3 gives the negative angle, and X 0.1 with Y 0.3 gives 0.
        /// </summary>
        public float getAngle {
            get {
                Quaternion curRotation = videoController.videoPlayScene.UsedCamera.transform.rotation;
                if (Mathf.Abs(curRotation.x) > Mathf.Abs(curRotation.y)) {
                    if (curRotation.x <= 0) {
                        return -Quaternion.Angle(OldTriggerRotation, curRotation);
                    }
                    else {
                        return Quaternion.Angle(OldTriggerRotation, curRotation);
                    }
                }
                else {
                    return 0;
                }
            }
        }

        private void OnDisable() {
            vrInteractiveItem.OnClick -= HandleClick;
        }

        public void UnLock() {
            // With no parent, local position and rotation equal the world ones, so assigning the
            // recorded world pose puts each transform back where it was at lock time.
            triggerRectTransform.SetParent(null);
            triggerRectTransform.transform.localPosition = OldTriggerPosition;
            triggerRectTransform.transform.localRotation = OldTriggerRotation;
            videoControllerRectTransform.SetParent(null);
            videoControllerRectTransform.transform.localPosition = OldVideoControllerPosition;
            videoControllerRectTransform.transform.localRotation = OldVideoControllerRotation;
            videoController.ActivateControllerUI(true);
            unLockController.IsLockMode = false;
        }

        /// <summary>
        /// Unparents both transforms and places them at the world origin with no rotation, without
        /// touching the controller UI or the lock flag.
        /// </summary>
        public void Reset() {
            triggerRectTransform.SetParent(null);
            triggerRectTransform.transform.localPosition = Vector3.zero;
            triggerRectTransform.transform.localRotation = Quaternion.identity;
            videoControllerRectTransform.SetParent(null);
            videoControllerRectTransform.transform.localPosition = Vector3.zero;
            videoControllerRectTransform.transform.localRotation = Quaternion.identity;
        }
    }
}
