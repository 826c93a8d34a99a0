/*
 * Closes the extended panel when its interactive item is clicked and returns to the main video
 * controller UI. It clears the second-menu flag and reactivates the controller UI, reversing the
 * CCButton click path.
 */
using UnityEngine;
using VRStandardAssets.Utils;

namespace VRPlayer.GUIs
{
    public class ExtendBackButton : MonoBehaviour
    {
        public GameObject extendPanel;
        public MedaiPlayer.VideoPlayController videoPlayController;
        public GameObject VideoPlayControllerUI;

        private VRInteractiveItem vrInteractiveItem;

        public void Awake()
        {
            if (extendPanel == null)
            {
                throw new MissingComponentException("Extend Panel not attached!");
            }
			if(videoPlayController == null)
			{
				throw new MissingComponentException("Video Play Controller not attached!");
			}
        }

        /// <summary>
        /// The item is looked up on each enable and the handler removed on disable, so repeated
        /// enabling does not stack handlers.
        /// </summary>
        private void OnEnable()
        {
            vrInteractiveItem = GetComponent<VRInteractiveItem>();
            vrInteractiveItem.OnClick += HandleClick;
        }

        void OnDisable()
        {
            vrInteractiveItem.OnClick -= HandleClick;
        }

        private void HandleClick()
        {
            extendPanel.SetActive(false);
            VideoPlayControllerUI.SetActive(true);
            videoPlayController.IsSecondMenu = false;
            videoPlayController.ActivateControllerUI(true);
        }
    }
}
