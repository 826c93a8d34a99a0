/*
 * Aspect-ratio buttons for the image screen, one per ratio given by mWidth:mHeight, where 0:0
 * means automatic. The static fields hold the selection that all buttons share: the chosen button,
 * its ratio and the video controller. Selecting a button records its ratio, moves the selection
 * highlight and calls ChangeRate, which recomputes the Y scale of the current render object from
 * its X scale. The size bar also calls ChangeRate after every resize, so the ratio is reapplied on
 * top of the new size.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

namespace VRPlayer.GUIs {
    public class ImageRateButton : MonoBehaviour {
        /*
         * 在很多时候，图片原大小并不是16：9，这时就需要此按钮来调整以保证图片不变形
         * 默认按钮为自动匹配，这时不改变图片大小，左右尺寸比例的调节可通过尺寸控住条改变。
         * 当改变1：1等的时候，左右的尺寸一样，图片会裁剪上下部分，但这没有关系因为图片到头部和脚下时也是被隐藏了的。
         */
        public MedaiPlayer.VideoPlayController videoController;
        /// <summary>
        /// Used by the static ChangeRate. Each instance's Awake overwrites it, so it holds the
        /// controller of the last button to wake.
        /// </summary>
        static MedaiPlayer.VideoPlayController mStaticvideoController;
        private VRVideoGUIInteractiveItem interactive;
        public static ImageRateButton DefaultImageRateButton = null;
        public GameObject selectHint;
        public GameObject noticeHint;
        public static ImageRateButton NowImageRateButton = null;
        /// <summary>
        /// Ratio of the selected button; a width and height of 0 and 0 mean the automatic button is
        /// selected.
        /// </summary>
        public static int NowWidth = 0;
        public static int NowHeight = 0;

        public int mWidth = 0; // 图像的宽度(与高度结合起来相当于分子分母)
        public int mHeight = 0; // 图像的高度(与宽度结合起来相当于分子分母)

        private void Awake() {
            mStaticvideoController = videoController;
            interactive = GetComponent<VRVideoGUIInteractiveItem>();
            // 初始化时只有Auto按钮能设置
            if(mWidth==0&& mHeight == 0) {
                DefaultImageRateButton = this;
                SelectRate();
                Text[] texts = GetComponentsInChildren<Text>(true);
                for(int i=0; i<texts.Length; i++) {
                    texts[i].text = i18n.Translation.GetLanguage("AUTO");
                }
            }
        }

        private void OnEnable() {
            interactive.OnClick += SelectRate;
            interactive.OnOver += HandleOver;
            interactive.OnOut += HandleOut;
        }

        private void OnDisable() {
            interactive.OnClick -= SelectRate;
            interactive.OnOver -= HandleOver;
            interactive.OnOut -= HandleOut;
        }

        public void SetSelected(bool selected) {
            selectHint.SetActive(selected);
            noticeHint.SetActive(false);
        }

        public static void ChangeRate() {
            // Automatic mode sets the Y scale equal to the X scale, so the render object is scaled
            // uniformly in X and Y.
            if ((NowHeight == 0) && (NowWidth == 0)) { // 表明没有选择按钮
                if (Constants.VideoRenderType.Is2DRenderType(mStaticvideoController.CurrentVideo.RenderType)) {
                    Vector3 scale = mStaticvideoController.dynamic2DVideoRender.transform.localScale;
                    scale.y = scale.x;
                    mStaticvideoController.dynamic2DVideoRender.transform.localScale = scale;

                }
                else if (Constants.VideoRenderType.Is180RenderType(mStaticvideoController.CurrentVideo.RenderType)) {
                    Vector3 scale = mStaticvideoController.dynamic180VideoRender.transform.localScale;
                    scale.y = scale.x;
                    mStaticvideoController.dynamic180VideoRender.transform.localScale = scale;

                }
                else if (Constants.VideoRenderType.Is360RenderType(mStaticvideoController.CurrentVideo.RenderType)) {
                    Vector3 scale = mStaticvideoController.staitc360VideoRender.transform.localScale;
                    scale.y = scale.x;
                    mStaticvideoController.staitc360VideoRender.transform.localScale = scale;
                }
            }
            else {
                // 还要与当前还原之前比例相乘得到之前比例
                int videoWidth = mStaticvideoController.VideoWidth;
                int videoHeight = mStaticvideoController.VideoHeight;
                // Worked example: a 1920x1080 video gives lastRate 0.5625, and a 1:1 button gives
                // nowRate 1. changeRate is then about 1.78, so a render object with X scale 1 gets
                // a Y scale of about 1.78.
                float lastRate = (float)videoHeight / (float)videoWidth;
                float nowRate = (float)NowHeight / (float)NowWidth;
                float changeRate = nowRate / lastRate;

                // Only the render object that matches the current video's render family is
                // rescaled; the other render objects are left as they are.
                if (Constants.VideoRenderType.Is2DRenderType(mStaticvideoController.CurrentVideo.RenderType)) {
                    Vector3 scale = mStaticvideoController.dynamic2DVideoRender.transform.localScale;
                    scale.y = scale.x * changeRate;
                    mStaticvideoController.dynamic2DVideoRender.transform.localScale = scale;

                }
                else if (Constants.VideoRenderType.Is180RenderType(mStaticvideoController.CurrentVideo.RenderType)) {
                    Vector3 scale = mStaticvideoController.dynamic180VideoRender.transform.localScale;
                    scale.y = scale.x * changeRate;
                    mStaticvideoController.dynamic180VideoRender.transform.localScale = scale;

                }
                else if (Constants.VideoRenderType.Is360RenderType(mStaticvideoController.CurrentVideo.RenderType)) {
                    Vector3 scale = mStaticvideoController.staitc360VideoRender.transform.localScale;
                    scale.y = scale.x * changeRate;
                    mStaticvideoController.staitc360VideoRender.transform.localScale = scale;
                }
            }
        }

        public void SelectRate() {
            // The event name appends the ratio digits with no separator: 16:9 becomes
            // unity_screensetting_169 and 0:0 becomes unity_screensetting_auto.
            string _event = "unity_screensetting_";
            if((mHeight == 0)&& (mWidth == 0)) {
                _event += "auto";
            }
            else {
                _event += mWidth.ToString();
                _event += mHeight.ToString();
            }
            PluginUtils.Umeng.Event(_event);
            // NowWidth and NowHeight must be set before the ChangeRate call below, because it
            // reads them.
            NowHeight = mHeight;
            NowWidth = mWidth;
            // This is null only before the first selection; the previous button loses its
            // highlight before this one takes it.
            if (NowImageRateButton != null) {
                NowImageRateButton.SetSelected(false);
            }
            NowImageRateButton = this;
            NowImageRateButton.SetSelected(true);
            ChangeRate();
            MedaiPlayer.VideoControllerUIStateWrapper.Instance.ActivateUIInteractive();
        }

        private void HandleOut() {
            // The hover hint appears only on buttons that are not selected, and SetSelected hides
            // it when a button becomes selected.
            if (NowImageRateButton != this) {
                noticeHint.SetActive(false);
            }
        }

        private void HandleOver() {
            if (NowImageRateButton != this) {
                noticeHint.SetActive(true);
            }
        }

    }
}
