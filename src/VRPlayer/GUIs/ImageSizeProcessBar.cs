/*
 * Size slider for the image screen. It scales the current render object uniformly in X and Y by
 * the slider value plus 0.5, then lets ImageRateButton.ChangeRate reshape Y for the chosen aspect
 * ratio. Clicks apply a new value. Projection events reapply the stored value to the newly active
 * render object, so size and ratio carry over when the render type changes. lastProgress keeps the
 * value for restoring the bar fill and for the back button's report.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

namespace VRPlayer.GUIs {
    [RequireComponent(typeof(VRVideoGUIInteractiveItem))]
    public class ImageSizeProcessBar : BaseProgressBar {
        public VideoProjectionController videoProjectionController;
        /// <summary>
        /// Slider value, starting at 0.5, which maps to a scale of 1.
        /// </summary>
        public float lastProgress;

        /*
         * 记录了视频初始的大小， 当大小改变后再乘上它即为新的数值
         */
        private Vector3 startScale = Vector3.zero;

        protected override void OnEnable() {
            base.OnEnable();
            progressBarImage.fillAmount = lastProgress;
        }

        protected override void OnDisable() {
            base.OnDisable();
        }

        protected override void Awake() {
            base.Awake();
            // The base scale is 1 on every axis, so the resulting scale depends only on the slider
            // value and Z stays at 1.
            startScale = new Vector3(1f, 1f, 1f);
            lastProgress = 0.5f;
            // It subscribes in Awake and unsubscribes in OnDestroy, so the size is reapplied on
            // projection changes even while the bar is disabled.
            videoProjectionController.On180Projection += ChangeCurrentImageSize;
            videoProjectionController.On2DProjection += ChangeCurrentImageSize;
            videoProjectionController.On360Projection += ChangeCurrentImageSize;
            this.transform.parent.parent.GetComponentInChildren<Text>().text = i18n.Translation.GetLanguage("SCREEN_SIZE");
        }

        private void OnDestroy() {
            videoProjectionController.On180Projection -= ChangeCurrentImageSize;
            videoProjectionController.On2DProjection -= ChangeCurrentImageSize;
            videoProjectionController.On360Projection -= ChangeCurrentImageSize;
        }

        /// <summary>
        /// Uses the same mapping as ProcessClick but reads the stored lastProgress; it runs when
        /// the projection switches.
        /// </summary>
        private void ChangeCurrentImageSize() {
            if (Constants.VideoRenderType.Is2DRenderType(videoController.CurrentVideo.RenderType)) {
                Vector3 newScale = startScale;
                newScale.x *= lastProgress + 0.5f;
                newScale.y *= lastProgress + 0.5f;
                videoController.dynamic2DVideoRender.transform.localScale = newScale;
            }
            else if (Constants.VideoRenderType.Is180RenderType(videoController.CurrentVideo.RenderType)) {
                Vector3 newScale = startScale;
                newScale.x *= lastProgress + 0.5f;
                newScale.y *= lastProgress + 0.5f;
                videoController.dynamic180VideoRender.transform.localScale = newScale;
            }
            else if (Constants.VideoRenderType.Is360RenderType(videoController.CurrentVideo.RenderType)) {
                Vector3 newScale = startScale;
                newScale.x *= lastProgress + 0.5f;
                newScale.y *= lastProgress + 0.5f;
                videoController.staitc360VideoRender.transform.localScale = newScale;
            }
            // This must come after the uniform scale is set, because ChangeRate derives Y from the
            // X scale just written.
            ImageRateButton.ChangeRate();
        }

        protected override void ProcessClick(float progress) {
            PluginUtils.Umeng.Event("unity_screensetting_size");
            // The raw value is stored before the shift. The scale factor is progress + 0.5, so 0.5
            // gives 1, 0.2 gives 0.7 and 1 gives 1.5.
            lastProgress = progress;
            progress += 0.5f;
            if (Constants.VideoRenderType.Is2DRenderType(videoController.CurrentVideo.RenderType)) {
                Vector3 newScale = startScale;
                newScale.x *= progress;
                newScale.y *= progress;
                videoController.dynamic2DVideoRender.transform.localScale = newScale;
            }
            else if (Constants.VideoRenderType.Is180RenderType(videoController.CurrentVideo.RenderType)) {
                Vector3 newScale = startScale;
                newScale.x *= progress;
                newScale.y *= progress;
                videoController.dynamic180VideoRender.transform.localScale = newScale;
            }
            else if (Constants.VideoRenderType.Is360RenderType(videoController.CurrentVideo.RenderType)) {
                Vector3 newScale = startScale;
                newScale.x *= progress;
                newScale.y *= progress;
                videoController.staitc360VideoRender.transform.localScale = newScale;
            }
            ImageRateButton.ChangeRate();
            MedaiPlayer.VideoControllerUIStateWrapper.Instance.ActivateUIInteractive();
        }

        protected override void PostStart() {
        }
    }
}
