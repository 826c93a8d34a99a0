/*
 * Keeps the video container, and the UI trigger holder that turns with it, aligned with where the
 * viewer is looking. A click from the scene's VR input calls Rotate, which copies the camera's
 * yaw, pitch and roll onto both transforms according to the render type and what the gaze is on.
 * In non-cinema scenes, a repeating invoke every 0.2 s fades in a reposition hint while
 * repositioning would apply to a 2D video, and hides it otherwise. Scene switches start or cancel
 * that invoke, and lock mode blocks both the rotation and the hint.
 */
using System;
using VRPlayer.Constants;
using VRPlayer.Scenes;
using VRPlayer.Utils;
using VRPlayer.DataModels;
using VRPlayer.i18n;
using VRStandardAssets.Utils;
using UnityEngine.VR;
using Fabric.Answers;

namespace VRPlayer.MedaiPlayer
{
    public class VideoContainer : UnityEngine.MonoBehaviour
    {
        public VideoPlayScene videoPlayScene;
        public VideoPlayController videoController;

        /// <summary>
        /// Assigned from outside; Start throws if it is still null, so it must be set before Start
        /// runs.
        /// </summary>
        public UnityEngine.UI.Text repositionHintPanel { get; set; }
        /// <summary>
        /// Turned together with the container, and deactivated in Awake.
        /// </summary>
        public UnityEngine.GameObject videoUITriggerHolder;

        /// <summary>
        /// These hold quaternion components, not Euler angles, captured after each applied
        /// rotation.
        /// </summary>
        private float lastCameraRotationX;
        private float lastCameraRotationY;

        /// <summary>
        /// Passed to UIUtils.ChangeTextAlpha on each 0.2 s tick while the hint is below full
        /// opacity.
        /// </summary>
        private float hintPopupSpeed = 0.1f;

        void Awake()
        {
            // This runs before the null checks and is unguarded, so videoUITriggerHolder must be
            // assigned in the inspector.
            videoUITriggerHolder.SetActive(false);
            if (videoPlayScene == null)
            {
                throw new UnityEngine.MissingComponentException("VideoPlayScene not attached!");
            }
            if (videoController == null)
            {
                throw new UnityEngine.MissingComponentException("VideoController not attached!");
            }
        }

        void OnEnable()
        {
            // Subscriptions are guarded against missing sources, and OnDisable mirrors them
            // exactly, so enabling and disabling do not stack handlers.
            if (videoPlayScene.UsedVRInput != null)
                videoPlayScene.UsedVRInput.OnClick += Rotate;
            if (videoController.ScenesController != null)
            {
                videoController.ScenesController.OnClickCinema += HandleSwitchCinema;
                videoController.ScenesController.OnClickDark += HandleSwitchDark;
                videoController.ScenesController.OnClickStars += HandleSwitchStars;
            }
        }

        void OnDisable()
        {
            if (videoPlayScene.UsedVRInput != null)
                videoPlayScene.UsedVRInput.OnClick -= Rotate;
            if (videoController.ScenesController != null)
            {
                videoController.ScenesController.OnClickCinema -= HandleSwitchCinema;
                videoController.ScenesController.OnClickDark -= HandleSwitchDark;
                videoController.ScenesController.OnClickStars -= HandleSwitchStars;
            }
        }

        void HandleSwitchStars()
        {
            StartInvokeRepeatingShowHideHint();
        }

        void HandleSwitchCinema()
        {
            // Stops the ticking only; the hint keeps whatever alpha it had at that moment.
            CancelInvoke("ShowHideHint");
        }

        void HandleSwitchDark()
        {
            // The dark scene behaves like the stars scene and runs the hint.
            HandleSwitchStars();
        }

        /// <summary>
        /// Snapshots the camera rotation as the initial last-known values, and starts the hint
        /// unless the scene is the cinema type.
        /// </summary>
        void Start()
        {
            if (repositionHintPanel == null)
            {
                throw new UnityEngine.MissingComponentException("OVR Reposition Hint Text not attached!");
            }

            repositionHintPanel.text = Translation.GetLanguage("TAP_TO_REPOSITION");

            lastCameraRotationX = CameraRotationX;
            lastCameraRotationY = CameraRotationY;

            if (!videoController.ScenesController.IsCinemaType)
            {
                StartInvokeRepeatingShowHideHint();
            }
        }

        private void StartInvokeRepeatingShowHideHint()
        {
            // Cancelling first keeps repeated scene switches from stacking several invokes. The
            // first tick comes after 1 s, then one every 0.2 s.
            CancelInvoke("ShowHideHint");
            InvokeRepeating("ShowHideHint", 1, 0.2f);
        }

        private void ShowHideHint()
        {
            if (videoController.UnLockController.IsLockMode)
            {
                return;
            }
            // Applies only to 2D render types; for them ShouldRotateX holds whenever the gaze
            // isn't over the render, so the hint fades in step by step until alpha reaches 1, and
            // otherwise snaps to 0.
            if ((ShouldRecenter() || ShouldRotateX())
                && Constants.VideoRenderType.Is2DRenderType(videoController.CurrentVideo.RenderType))
            {
                if (repositionHintPanel.color.a < 1)
                {
                    Utils.UIUtils.ChangeTextAlpha(repositionHintPanel, hintPopupSpeed);
                }
            }
            else if (repositionHintPanel.color.a > 0)
            {
                Utils.UIUtils.SetTextAlpha(repositionHintPanel, 0);
            }
        }

        /// <summary>
        /// Needs the render's interactive item to exist and not be gazed at, the gaze to be off
        /// controller UI, and a 2D or 180 render type; a missing item gives false here.
        /// </summary>
        bool ShouldRecenter()
        {
            var renderInteractiveItem = GetRenderInteractiveItem();

            if (renderInteractiveItem != null && !renderInteractiveItem.IsOver && !IsInteractiveControllerUi)
            {
                if (Constants.VideoRenderType.Is2DRenderType(videoController.CurrentVideo.RenderType)
                    || Constants.VideoRenderType.Is180RenderType(videoController.CurrentVideo.RenderType))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike ShouldRecenter, a missing interactive item counts as not gazed at; yaw is copied
        /// only for 180 and 360 render types, never for 2D.
        /// </summary>
        bool ShouldRotateY()
        {
            var renderInteractiveItem = GetRenderInteractiveItem();
            if ((renderInteractiveItem != null && !renderInteractiveItem.IsOver) || (renderInteractiveItem == null))
            {
                if (IsInteractiveControllerUi == false)
                {
                    if (Constants.VideoRenderType.Is180RenderType(videoController.CurrentVideo.RenderType)
                        || Constants.VideoRenderType.Is360RenderType(videoController.CurrentVideo.RenderType))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The same as ShouldRotateY, except that 2D render types also qualify for pitch.
        /// </summary>
        bool ShouldRotateX()
        {
            var renderInteractiveItem = GetRenderInteractiveItem();
            if ((renderInteractiveItem != null && !renderInteractiveItem.IsOver) || (renderInteractiveItem == null))
            {
                if (IsInteractiveControllerUi == false)
                {
                    if (Constants.VideoRenderType.Is180RenderType(videoController.CurrentVideo.RenderType)
                        || Constants.VideoRenderType.Is360RenderType(videoController.CurrentVideo.RenderType)
                        || Constants.VideoRenderType.Is2DRenderType(videoController.CurrentVideo.RenderType))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// For 180 render types the item is searched in the render's children, and for other types
        /// on the render object itself; the result is null without a controller or a current
        /// render.
        /// </summary>
        VRSampleInteractiveItem GetRenderInteractiveItem()
        {
            if (videoController == null || videoController.CurrentRender == null)
            {
                return null;
            }
            if (Constants.VideoRenderType.Is180RenderType(videoController.CurrentVideo.RenderType))
            {
                return videoController.CurrentRender.gameObject.GetComponentInChildren<VRSampleInteractiveItem>();
            }
            else
            {
                return videoController.CurrentRender.GetComponent<VRSampleInteractiveItem>();
            }
        }

        /// <summary>
        /// Walks the gazed object and all of its ancestors, since GetComponentsInParent includes
        /// the object itself. It returns true if any of them is named exactly one of six
        /// controller-UI names. The match is case-sensitive, so renaming those scene objects
        /// changes this result.
        /// </summary>
        public bool IsInteractiveControllerUi
        {
            get
            {
                var interactiveItem = videoPlayScene.SampleVREyeRaycaster.CurrentInteractible;
                if (interactiveItem == null)
                {
                    return false;
                }
                var gameObject = interactiveItem.gameObject;
                var parents = gameObject.GetComponentsInParent<UnityEngine.Transform>();
                foreach (var p in parents)
                {
                    if (p.name == "VR Controller UI")
                    {
                        return true;
                    }
                    if (p.name == "Trigger UI Controller")
                    {
                        return true;
                    }
                    if (p.name == "Image Controller UI")
                    {
                        return true;
                    }
                    if (p.name == "Center Controller Area")
                    {
                        return true;
                    }
                    if (p.name == "CC Canvas")
                    {
                        return true;
                    }
                    if (p.name == "CC Controller UI")
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Resets the VR tracking origin to the headset's current pose.
        /// </summary>
        public void Recenter()
        {
            UnityEngine.VR.InputTracking.Recenter();
        }

        /// <summary>
        /// Copies the camera's full yaw and roll and offsets the pitch, regardless of render type
        /// or cinema mode; only lock mode blocks it. A camera pitch of 350° with anglesX 10 gives
        /// 340°.
        /// </summary>
        public void ForceRotate(int anglesX = 0)
        {
            if (videoController.UnLockController.IsLockMode)
            {
                return;
            }

            UnityEngine.Vector3 euler = new UnityEngine.Vector3(0, 0, 0);
            euler.y = CameraEulerAnglesY;
            euler.x = CameraEulerAnglesX - anglesX;
            euler.z = CameraEulerAnglesZ;

            transform.rotation = UnityEngine.Quaternion.Euler(euler);
            videoUITriggerHolder.transform.rotation = UnityEngine.Quaternion.Euler(euler);

            lastCameraRotationY = CameraRotationY;
            lastCameraRotationX = CameraRotationX;
        }

        /// <summary>
        /// Rotates only for 360 render types and leaves every other type untouched.
        /// </summary>
        public void Rotate_360()
        {
            if (Constants.VideoRenderType.Is360RenderType(videoController.CurrentVideo.RenderType))
            {
                Rotate();
            }
        }

        /// <summary>
        /// The three gaze checks decide which camera axes are copied, and an axis that isn't
        /// selected stays 0. Roll is kept only when it lies strictly between 30° and 330°, so a
        /// tilt of 20° or 345° is levelled to 0 while 90° is kept. For a 2D video gazed away from
        /// the render, recentering and pitch apply but yaw does not.
        /// </summary>
        public void Rotate()
        {
            if (videoController.UnLockController.IsLockMode || videoController.ScenesController.IsCinemaType)
            {
                return;
            }
            UnityEngine.Vector3 euler = new UnityEngine.Vector3(0, 0, 0);

            bool shouldRecenter = ShouldRecenter();
            bool shouldRotateY = ShouldRotateY();
            bool shouldRotateX = ShouldRotateX();

            if (shouldRecenter && Constants.VideoRenderType.Is2DRenderType(videoController.CurrentVideo.renderType))
            {
                Recenter();
            }

            if (shouldRotateY)
            {
                euler.y = CameraEulerAnglesY;
            }
            if (shouldRotateX)
            {
                euler.x = CameraEulerAnglesX;
            }
            if (Math.Abs(CameraEulerAnglesZ) > 30 && Math.Abs(CameraEulerAnglesZ) < 330)
            {
                euler.z = CameraEulerAnglesZ;
            }
            else
            {
                euler.z = 0;
            }

            // Nothing is changed unless at least one check applied; the last-known rotations are
            // updated only together with the applied rotation.
            if (shouldRotateY || shouldRotateX || shouldRecenter)
            {
                transform.rotation = UnityEngine.Quaternion.Euler(euler);
                videoUITriggerHolder.transform.rotation = UnityEngine.Quaternion.Euler(euler);

                lastCameraRotationY = CameraRotationY;
                lastCameraRotationX = CameraRotationX;
            }
        }

        /// <summary>
        /// Returns the quaternion x component rather than degrees, and 0 when no camera is set.
        /// </summary>
        public float CameraRotationX
        {
            get
            {
                if (videoPlayScene.UsedCamera != null)
                {
                    return videoPlayScene.UsedCamera.transform.rotation.x;
                }
                return 0;
            }
        }

        public float LastCameraRotationX
        {
            get
            {
                return lastCameraRotationX;
            }
        }

        public float CameraRotationY
        {
            get
            {
                return videoPlayScene.UsedCamera.transform.rotation.y;
            }
        }

        public float LastCameraRotationY
        {
            get { return lastCameraRotationY; }
        }

        /// <summary>
        /// Euler angles in degrees, in the 0–360 range Unity reports.
        /// </summary>
        public float CameraEulerAnglesX
        {
            get
            {
                return videoPlayScene.UsedCamera.transform.eulerAngles.x;
            }
        }

        public float CameraEulerAnglesY
        {
            get
            {
                return videoPlayScene.UsedCamera.transform.eulerAngles.y;
            }
        }

        public float CameraEulerAnglesZ
        {
            get
            {
                return videoPlayScene.UsedCamera.transform.eulerAngles.z;
            }
        }
    }
}
