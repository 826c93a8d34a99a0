/*
 * Shows one of three icons for the stereo layout named in a render-type string. The normal icon
 * stands for mono, one_eighty and panoramic, the left-right icon for the _sbs types, and the
 * up-down icon for the _ou types. SetRenderType ignores null and repeated values, so only a change
 * reaches RenderUI, which clears all the icons before turning one on.
 */
using UnityEngine;
using VRPlayer.GUIs;
using VRPlayer.MedaiPlayer;

namespace VRPlayer.GUIs
{
    public class VideoStereoPanel : MonoBehaviour
    {
        public GameObject normalIcon;
        public GameObject leftRightIcon;
        public GameObject upDownIcon;

        private string renderType;

        public void SetRenderType(string renderType)
        {
            if (renderType == null)
                return;

            if (this.renderType != null && renderType.Equals(this.renderType))
                return;

            this.renderType = renderType;
            RenderUI();
        }

        private void RenderUI()
        {

            // Each branch covers the plain, 180 and 360 form of one layout. An unrecognised string
            // is stored but leaves the icons unchanged, and a later call with the same string will
            // not redraw.
            if (renderType == "mono" || renderType == "one_eighty" || renderType == "panoramic")
            {
                DisableAllIcons();
                normalIcon.SetActive(true);
            }
            else if (renderType == "stereo_sbs" || renderType == "one_eighty_stereo_sbs" || renderType == "panoramic_stereo_sbs")
            {
                DisableAllIcons();
                leftRightIcon.SetActive(true);
            }
            else if (renderType == "stereo_ou" || renderType == "one_eighty_stereo_ou" || renderType == "panoramic_stereo_ou")
            {
                DisableAllIcons();
                upDownIcon.SetActive(true);
            }
        }

        /// <summary>
        /// The activeSelf checks avoid calling SetActive on icons that are already off.
        /// </summary>
        private void DisableAllIcons()
        {
            if (normalIcon.activeSelf)
            {
                normalIcon.SetActive(false);
            }
            if (leftRightIcon.activeSelf)
            {
                leftRightIcon.SetActive(false);
            }
            if (upDownIcon.activeSelf)
            {
                upDownIcon.SetActive(false);
            }
        }

        /// <summary>
        /// Fails fast with MissingComponentException if any icon reference is empty.
        /// </summary>
        void Awake()
        {
            if (normalIcon == null)
            {
                throw new MissingComponentException("NormalIcon not attached!");
            }
            if (leftRightIcon == null)
            {
                throw new MissingComponentException("LeftRightIcon not attached!");
            }
            if (upDownIcon == null)
            {
                throw new MissingComponentException("UpDownIcon not attached!");
            }
        }
    }
}
