/*
 * Represents one stereo-layout choice, none, left-right or up-down, as a button. The button is
 * drawn solid when the current render type uses its layout and half transparent otherwise. A click
 * uploads metadata and sets the button's stereoType on the current media, and SetRenderType,
 * called from outside, redraws the alpha. The controller is found at Awake through the
 * "VideoController" tag rather than through an inspector reference.
 */
using VRStandardAssets.Utils;
using VRPlayer.Constants;
using UnityEngine;
using VRPlayer.Utils;
using VRPlayer.GUIs;
using VRPlayer.MedaiPlayer;

namespace VRPlayer.GUIs
{
    public class VideoStereoButton : MonoBehaviour
    {
        private const float SOLID_ALPHA = 1F;
        private const float TRANSPARANT_ALPHA = 0.5F;

        private string renderType;
        VRVideoGUIInteractiveItem m_VRInteractiveItem;
        public VideoStereoType stereoType;
        public CanvasGroup m_CanvasGroup;
        private VideoPlayController videoPlayController;

        /// <summary>
        /// Unlike the panels, this redraws on every call and accepts null, which matches no layout
        /// and dims the button.
        /// </summary>
        public void SetRenderType(string renderType)
        {
            this.renderType = renderType;
            RenderUI();
        }

        private void RenderUI()
        {
            if (m_CanvasGroup == null)
                return;
            // For example, "panoramic_stereo_sbs" makes only a LeftRight button solid, and
            // "one_eighty" makes only a NONE button solid.
            if (stereoType == VideoStereoType.NONE)
            {
                if (renderType == "mono" || renderType == "one_eighty" || renderType == "panoramic")
                {
                    m_CanvasGroup.alpha = SOLID_ALPHA;
                }
                else
                {
                    m_CanvasGroup.alpha = TRANSPARANT_ALPHA;
                }
            }
            else if (stereoType == VideoStereoType.LeftRight)
            {
                if (renderType == "stereo_sbs" || renderType == "panoramic_stereo_sbs" || renderType == "one_eighty_stereo_sbs")
                {
                    m_CanvasGroup.alpha = SOLID_ALPHA;
                }
                else
                {
                    m_CanvasGroup.alpha = TRANSPARANT_ALPHA;
                }
            }
            else if (stereoType == VideoStereoType.UpDown)
            {
                if (renderType == "stereo_ou" || renderType == "one_eighty_stereo_ou" || renderType == "panoramic_stereo_ou")
                {
                    m_CanvasGroup.alpha = SOLID_ALPHA;
                }
                else
                {
                    m_CanvasGroup.alpha = TRANSPARANT_ALPHA;
                }
            }
        }

        void Awake()
        {
            videoPlayController = GameObject.FindWithTag("VideoController").GetComponent<VideoPlayController>();
            if (videoPlayController == null)
            {
                throw new MissingComponentException("VideoPlayController not attached!");
            }
            if (m_CanvasGroup == null)
            {
                throw new MissingComponentException("m_CanvasGroup not attached!");
            }
        }

        /// <summary>
        /// Gazing at the button keeps the shared controller UI active for that frame.
        /// </summary>
        void Update()
        {
            if (m_VRInteractiveItem.IsOver)
            {
                VideoControllerUIStateWrapper.Instance.ActivateUIInteractive();
            }
        }

        /// <summary>
        /// The click handler is attached on enable and detached on disable, so a disabled button
        /// ignores clicks.
        /// </summary>
        void OnEnable()
        {
            m_VRInteractiveItem = GetComponent<VRVideoGUIInteractiveItem>();
            m_VRInteractiveItem.OnClick += HandleClick;
        }

        void OnDisable()
        {
            m_VRInteractiveItem.OnClick -= HandleClick;
        }

        void HandleClick()
        {
            // Metadata is uploaded first, then the layout is set on VideoSourceManager's current
            // media, and the controller UI is kept active.
            videoPlayController.UploadMetadata();
            VideoSourceManager.Instance.GetCurrentVideoMedia().SetStereo(stereoType);
            VideoControllerUIStateWrapper.Instance.ActivateUIInteractive();
        }

    }

}
