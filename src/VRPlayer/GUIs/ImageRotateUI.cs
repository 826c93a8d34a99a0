/*
 * Rotates the image screen in quarter turns about its Z axis and keeps the rotation when the
 * projection changes. currentDir counts the quarter turns. A click advances it by one and rotates
 * the current render object by a further -90 degrees. Projection events and SetRotate instead set
 * the absolute angle, -90 times currentDir, on whichever render object matches the current video.
 * The back button reads currentDir for reporting.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

namespace VRPlayer.GUIs {
    public class ImageRotateUI : MonoBehaviour {
        // Just for easy render menu mode
        public VideoProjectionController videoProjectionController;
        public MedaiPlayer.VideoPlayController videoPlayController;
        private VRVideoGUIInteractiveItem interactive;
        /// <summary>
        /// Number of quarter turns applied. Starting from a value in 0..3, RotateImage keeps it in
        /// that range.
        /// </summary>
        public int currentDir;

        private void Awake() {
            interactive = GetComponent<VRVideoGUIInteractiveItem>();
            currentDir = 0;
            // The projection events are optional; without a projection controller the rotation is
            // not reapplied when the render object changes.
            if (videoProjectionController != null) {
                videoProjectionController.On2DProjection += RotateCurrent;
                videoProjectionController.On180Projection += RotateCurrent;
                videoProjectionController.On360Projection += RotateCurrent;
            }
            GetComponentInChildren<Text>().text = i18n.Translation.GetLanguage("IMAGE_ROTATE");
        }

        private void OnEnable() {
            interactive.OnClick += RotateImage;
        }

        private void OnDisable() {
            interactive.OnClick -= RotateImage;
        }

        private void OnDestroy() {
            if (videoProjectionController != null) {
                videoProjectionController.On2DProjection -= RotateCurrent;
                videoProjectionController.On180Projection -= RotateCurrent;
                videoProjectionController.On360Projection -= RotateCurrent;
            }
        }

        /// <summary>
        /// Sets world Euler angles with X and Y set to zero, so the newly active render object
        /// shows the same quarter turn; for example, currentDir 3 gives -270 degrees.
        /// </summary>
        private void RotateCurrent() {
            if (Constants.VideoRenderType.Is2DRenderType(videoPlayController.CurrentVideo.RenderType)) {
                videoPlayController.dynamic2DVideoRender.transform.eulerAngles = new Vector3(0f, 0f, -90 * currentDir);
            }
            else if (Constants.VideoRenderType.Is180RenderType(videoPlayController.CurrentVideo.RenderType)) {
                videoPlayController.dynamic180VideoRender.transform.eulerAngles = new Vector3(0f, 0f, -90 * currentDir);
            }
            else if (Constants.VideoRenderType.Is360RenderType(videoPlayController.CurrentVideo.RenderType)) {
                videoPlayController.staitc360VideoRender.transform.eulerAngles = new Vector3(0f, 0f, -90 * currentDir);
            }
        }

        public void SetRotate(int index) {
            // The C# remainder keeps the sign of the left operand, so index 5 gives 1 but index -1
            // gives -1, which turns the screen by +90 degrees.
            currentDir = index % 4;
            if (Constants.VideoRenderType.Is2DRenderType(videoPlayController.CurrentVideo.RenderType)) {
                videoPlayController.dynamic2DVideoRender.transform.eulerAngles = new Vector3(0f, 0f, -90 * currentDir);
            }
            else if (Constants.VideoRenderType.Is180RenderType(videoPlayController.CurrentVideo.RenderType)) {
                videoPlayController.dynamic180VideoRender.transform.eulerAngles = new Vector3(0f, 0f, -90 * currentDir);
            }
            else if (Constants.VideoRenderType.Is360RenderType(videoPlayController.CurrentVideo.RenderType)) {
                videoPlayController.staitc360VideoRender.transform.eulerAngles = new Vector3(0f, 0f, -90 * currentDir);
            }
        }

        public void RotateImage() {
            PluginUtils.Umeng.Event("unity_screensetting_rot");
            currentDir++;
            // The count wraps after four clicks: 3 becomes 4 and then 0.
            currentDir = currentDir % 4;
            if (Constants.VideoRenderType.Is2DRenderType(videoPlayController.CurrentVideo.RenderType)) {
                // Rotate adds -90 degrees about the local Z axis to the current rotation instead
                // of setting an absolute angle, so it builds on whatever rotation the object
                // already has.
                videoPlayController.dynamic2DVideoRender.transform.Rotate(new Vector3(0f, 0f, -90f));
            }
            else if (Constants.VideoRenderType.Is180RenderType(videoPlayController.CurrentVideo.RenderType)) {
                videoPlayController.dynamic180VideoRender.transform.Rotate(new Vector3(0f, 0f, -90f));
            }
            else if (Constants.VideoRenderType.Is360RenderType(videoPlayController.CurrentVideo.RenderType)) {
                videoPlayController.staitc360VideoRender.transform.Rotate(new Vector3(0f, 0f, -90f));
            }
            MedaiPlayer.VideoControllerUIStateWrapper.Instance.ActivateUIInteractive();
        }
    }
}
