/*
 * Keeps the three stereo-mode buttons in step with the video being played. Every frame it reads
 * the current video's render type string and passes the same value to the normal, left-right and
 * up-down buttons, and each button decides its own look from it. Awake rejects any missing
 * controller or button with MissingComponentException.
 */
using UnityEngine;

namespace VRPlayer.GUIs
{
    public class RendererTypeController : MonoBehaviour
    {


        /// <summary>
        /// Video Play Controller
        /// </summary>
        public MedaiPlayer.VideoPlayController videoPlayController;

        /// <summary>
        /// Video Normal Button
        /// </summary>
        public VideoStereoButton videoNormalButton;

        /// <summary>
        /// Video LeftRight Button
        /// </summary>
        public VideoStereoButton videoLeftRightButton;

        /// <summary>
        /// Video UpDown Button
        /// </summary>
        public VideoStereoButton videoUpDownButton;


        private void Awake()
        {


            if (videoPlayController == null)
            {

                throw new MissingComponentException("VideoPlayController not attached!");
            }

            if (videoNormalButton == null)
            {
                throw new MissingComponentException("VideoNormalButton not attached!");
            }

            if (videoLeftRightButton == null)
            {
                throw new MissingComponentException("VideoLeftRightButton not attached!");
            }

            if (videoUpDownButton == null)
            {
                throw new MissingComponentException("VideoUpDownButton not attached!");
            }
        }

        private void Update()
        {
            // Read every frame without a check, so CurrentVideo is expected to be set whenever
            // this component is active.
            string renderType = videoPlayController.CurrentVideo.RenderType;

            videoNormalButton.SetRenderType(renderType);
            videoLeftRightButton.SetRenderType(renderType);
            videoUpDownButton.SetRenderType(renderType);
        }
    }
}
