using UnityEngine;
using VRPlayer.i18n;

namespace VRPlayer.GUIs
{
    using VRStandardAssets.Utils;
    using VRPlayer.MedaiPlayer;
    using UnityEngine.UI;
    /// <summary>
    /// Toggles single-eye viewing. The left half of each stereo pair goes on the layer for both
    /// eyes, and the right half is hidden.
    /// </summary>
    public class SingleEyeButton : MonoBehaviour
    {
        /// <summary>
        /// 视频2D投
        /// </summary>
        public VideoProjectionController videoProjectionController;
        public MedaiPlayer.VideoPlayController videoPlayController;
        private VRVideoGUIInteractiveItem interactive;

        //是否为单眼模式
        public static bool IsNowSingle = false;
        //渲染Mesh
        public MeshRenderer[] GoogleMesh;

        /// <summary>
        /// Selected marker, shown while single mode is on.
        /// </summary>
        public GameObject Select;
        /// <summary>
        /// Hover hint. It is shown while single mode is off and the pointer is over the button, and
        /// also right after leaving single mode, since Single sets it to !IsNowSingle.
        /// </summary>
        public GameObject Notice;

        //CameraRig的类
        private OVRCameraRig cameraRig;

        private void Awake()
        {
            interactive = GetComponent<VRVideoGUIInteractiveItem>();
            // Passing true includes inactive children, so every Text under the button, hidden or
            // not, gets the same translated label.
            Text[] texts = GetComponentsInChildren<Text>(true);
            for (int i = 0; i < texts.Length; i++)
            {
                texts[i].text = Translation.GetLanguage("SINGLE_EYE");
            }
            //获取如何设置主摄像头为左眼
            cameraRig = videoPlayController.videoPlayScene.UsedCamera.transform.parent.parent.GetComponent<OVRCameraRig>();
            // The camera rig above is taken from the grandparent of the used camera's transform.
            // The static flag is reset on each Awake because it outlives the instance that set it,
            // so a reloaded scene starts in two-eye mode.
            IsNowSingle = false;
        }

        /// <summary>
        /// OnEnable
        /// </summary>
        void OnEnable() 
        {
            // Syncs the marker with the shared flag on each enable, since SetSingle may have
            // changed it while the object was inactive.
            Select.SetActive(IsNowSingle);
            Notice.SetActive(false);
            interactive.OnClick += Single;
            interactive.OnOver += HandleOver;
            interactive.OnOut += HandleOut;
        }


        void OnDisable()
        {
            interactive.OnClick -= Single;
            interactive.OnOver -= HandleOver;
            interactive.OnOut -= HandleOut;
        }

        /// <summary>
        /// 设置单眼规则，global调用
        /// </summary>
        /// <param name="isSingle"></param>
        public void SetSingle(bool isSingle)
        {
            // Single toggles, so calling it only on a mismatch turns the toggle into a set. For
            // example, SetSingle(true) when already single does nothing and logs no analytics
            // event.
            if (IsNowSingle != isSingle)
            {
                Single();
            }
        }

        private void SwapLayer(GameObject left, GameObject right)
        {
            // LeftLayer reads the already flipped IsNowSingle: with single on the left half goes
            // to BOTH; with single off it goes to LEFT, or to RIGHT if eyes are swapped.
            left.layer = SwapEyeButton.LeftLayer;
            // The second half is hidden in single mode and shown again otherwise. Its layer stays
            // as SwapEyeButton last set it.
            right.SetActive(!IsNowSingle);
        }

        /// <summary>
        /// 单眼模式
        /// </summary>
        public void Single()
        {
            PluginUtils.Umeng.Event("unity_vrsetting_single");
            // Flipped before the renderers are updated, because SwapLayer and
            // SwapEyeButton.LeftLayer read the new value.
            IsNowSingle = !IsNowSingle;
            GameObject dLeft, dRight;
            // Child names must match the scene hierarchy exactly. Transform.Find returns null for
            // a missing child, and the next Find call would then fail.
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
            // right role.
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

            // Per-eye cameras stay on while either single or swapped mode is on. Turning single
            // off leaves them on if eyes are still swapped.
            cameraRig.usePerEyeCameras = IsNowSingle || SwapEyeButton.IsNowSwaped;
            cameraRig.ChangeToLeft(IsNowSingle);
            Select.SetActive(IsNowSingle);
            Notice.SetActive(!IsNowSingle);
            VideoControllerUIStateWrapper.Instance.ActivateUIInteractive();
        }

        private void OnDestroy()
        {
            // Takes the rig out of left-only mode when this button goes away. IsNowSingle itself
            // is cleared only in Awake.
            cameraRig.ChangeToLeft(false);
        }

        private void HandleOut()
        {
            // The notice is toggled only while single mode is off. When single mode is on, Select
            // marks the button instead.
            if (!IsNowSingle)
            {
                Notice.SetActive(false);
            }
        }

        private void HandleOver()
        {
            if (!IsNowSingle)
            {
                Notice.SetActive(true);
            }
        }
    }
}
