/*
 * Swaps which eye sees which half of a stereo video. Swap flips the static IsNowSwaped flag. For
 * the same six renderer pairs that SingleEyeButton handles, it then puts the second half on the
 * left layer when swapped and on the right layer otherwise, and puts the first half on LeftLayer.
 * Because LeftLayer combines both static flags, the first half's layer also depends on single-eye
 * mode. Finally, it enables per-eye cameras when either mode is on, passes the new flag to the
 * rig's ChangeLeftAndRight and updates Select and Notice.
 */
using UnityEngine;
using VRPlayer.i18n;

namespace VRPlayer.GUIs
{
    using UnityEngine.UI;
    using VRStandardAssets.Utils;
    using VRPlayer.MedaiPlayer;
    public class SwapEyeButton : MonoBehaviour
    {
        /// <summary>
        /// 视频2D投
        /// </summary>
        public VideoProjectionController videoProjectionController;
        public MedaiPlayer.VideoPlayController videoPlayController;
        private VRVideoGUIInteractiveItem interactive;

        //渲染Mesh
        public MeshRenderer[] GoogleMesh;

        //是否已交换
        public static bool IsNowSwaped = false;

        public GameObject Select;
        public GameObject Notice;
        /// <summary>
        /// Found in Awake from the grandparent of the used camera's transform.
        /// </summary>
        private OVRCameraRig cameraRig;

        private void Awake()
        {
            interactive = GetComponent<VRVideoGUIInteractiveItem>();
            Text[] texts = GetComponentsInChildren<Text>(true);
            for(int i = 0; i < texts.Length; i++)
            {
                texts[i].text = Translation.GetLanguage("SWAP_EYES");
            }
            //获取如何设置主摄像头为左眼
            cameraRig = videoPlayController.videoPlayScene.UsedCamera.transform.parent.parent.GetComponent<OVRCameraRig>();
            // Reset on each Awake because the static flag outlives the instance that set it.
            IsNowSwaped = false;
        }

        void OnEnable()
        {
            Select.SetActive(IsNowSwaped);
            Notice.SetActive(false);
            interactive.OnClick += Swap;
            interactive.OnOver += HandleOver;
            interactive.OnOut += HandleOut;
        }
        void OnDisable()
        {
            interactive.OnClick -= Swap;
            interactive.OnOver -= HandleOver;
            interactive.OnOut -= HandleOut;
        }

        /// <summary>
        /// 设置交换眼睛，供global Init调用
        /// </summary>
        /// <param name="isSwap"></param>
        public void SetSwap(bool isSwap)
        {
            // Same set-by-toggle pattern as SingleEyeButton.SetSingle: Swap runs only when the
            // requested state differs.
            if (IsNowSwaped != isSwap) {
                Swap();
            }
        }
        private void SwapLayer(GameObject left,GameObject right) 
        {
            // When swapped, the left half goes to RIGHT and the right half to LEFT; when
            // unswapped, they go to LEFT and RIGHT. In single mode the left half goes to BOTH
            // either way.
            right.layer = IsNowSwaped ? (int)RENDER_LAYER.LEFT : (int)RENDER_LAYER.RIGHT;
            left.layer = LeftLayer;
        }

        /// <summary>
        /// 左侧渲染层，单眼时两眼都显示，交换时显示在右眼
        /// </summary>
        public static int LeftLayer
        {
            // Single-eye mode takes precedence, then swap. Both buttons use this for the first
            // renderer of each pair, so whichever button acts last applies the combined state of
            // both flags.
            get { return SingleEyeButton.IsNowSingle ? (int)RENDER_LAYER.BOTH : IsNowSwaped ? (int)RENDER_LAYER.RIGHT : (int)RENDER_LAYER.LEFT; }
        }

        /// <summary>
        /// 交换眼睛
        /// </summary>
        public void Swap()
        {
            PluginUtils.Umeng.Event("unity_vrsetting_swap");
            // Flipped first because SwapLayer and LeftLayer read the new value.
            IsNowSwaped = !IsNowSwaped;
            GameObject dLeft, dRight;
            Transform dynamic2DTransform = videoPlayController.dynamic2DVideoRender.transform.Find("Video Stereo Renderer");
            dLeft = dynamic2DTransform.Find("Left Renderer").gameObject;
            dRight = dynamic2DTransform.Find("Right Renderer").gameObject;
            SwapLayer(dLeft,dRight);

            Transform dynamic180Transform = videoPlayController.dynamic180VideoRender.transform.Find("Video 180 Degree Stereo Renderer");
            dLeft = dynamic180Transform.Find("Left Renderer").gameObject;
            dRight = dynamic180Transform.Find("Right Renderer").gameObject;
            SwapLayer(dLeft, dRight);

            Transform static360Transform = videoPlayController.staitc360VideoRender.transform.Find("Video Stereo Panoramic Renderer SBS");
            dLeft = static360Transform.Find("Left Renderer").gameObject;
            dRight = static360Transform.Find("Right Renderer").gameObject;
            SwapLayer(dLeft, dRight);

            Transform dynamic2DUpDownTransform = videoPlayController.dynamic2DVideoRender.transform.Find("Video Stereo Renderer OU");
            // In over-under layouts, the up half plays the left role and the down half plays the
            // right role, as in SingleEyeButton.
            dLeft = dynamic2DUpDownTransform.Find("Up Renderer").gameObject;
            dRight = dynamic2DUpDownTransform.Find("Down Renderer").gameObject;

            SwapLayer(dLeft, dRight);

            Transform dynamic180UpDownTransform = videoPlayController.dynamic180VideoRender.transform.Find("Video 180 Degree Stereo Renderer OU");
            dLeft = dynamic180UpDownTransform.Find("Up Renderer").gameObject;
            dRight = dynamic180UpDownTransform.Find("Down Renderer").gameObject;
            SwapLayer(dLeft, dRight);

            Transform static360UpDownTransform = videoPlayController.staitc360VideoRender.transform.Find("Video Stereo Panoramic Renderer");
            dLeft = static360UpDownTransform.Find("Up Renderer").gameObject;
            dRight = static360UpDownTransform.Find("Down Renderer").gameObject;

            SwapLayer(dLeft, dRight);

            // Per-eye cameras stay on while either flag is set, matching the same line in
            // SingleEyeButton.Single.
            cameraRig.usePerEyeCameras = IsNowSwaped || SingleEyeButton.IsNowSingle;

            cameraRig.ChangeLeftAndRight(IsNowSwaped);
            Select.SetActive(IsNowSwaped);
            Notice.SetActive(!IsNowSwaped);
            VideoControllerUIStateWrapper.Instance.ActivateUIInteractive();
        }

        private void OnDestroy()
        {
            // Returns the rig to shared cameras and unswapped eyes, regardless of single mode.
            // IsNowSwaped itself is cleared only in Awake.
            cameraRig.usePerEyeCameras = false;
            cameraRig.ChangeLeftAndRight(false);
        }

        private void HandleOut()
        {
            // The notice is toggled only while not swapped. When swapped, Select marks the button
            // instead.
            if (!IsNowSwaped) {
                Notice.SetActive(false);
            }
        }

        private void HandleOver() 
        {
            if (!IsNowSwaped) {
                Notice.SetActive(true);
            }
        }
    }
}
