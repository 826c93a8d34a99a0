/*
 * Main menu scene that requires a dialog and a list controller and clears the manager's current
 * video controller. It polls the outside-chain service every 3 seconds after a 2 second delay, and
 * shows the dialog whenever an outside chain is present.
 */
using UnityEngine;
using VRPlayer.MedaiPlayer;

namespace VRPlayer.Scenes
{
    public class MainMenuScene : VRInteractionScene
    {
        public GUIs.Dialog dialog;
        public GUIs.CylinderListController cylinderListController;

        override protected void Awake()
        {
            base.Awake();

            if (dialog == null)
            {
                throw new MissingComponentException("Dialog not attached!");
            }
            if (cylinderListController == null)
            {

                throw new MissingComponentException("cylinderListController not attached!");
            }
        }

        override protected void Start()
        {
            base.Start();
            Singleton<VideoSourceManager>.Instance.VideoPlayController = null;
            // Invoked calls keep firing while the component is disabled, which is why
            // RequestOutsideChain checks isActiveAndEnabled.
            InvokeRepeating("RequestOutsideChain", 2f, 3f);
        }

        private void RequestOutsideChain()
        {
            if (isActiveAndEnabled)
                Singleton<VideoSourceManager>.Instance.AirPlayDataService.RequestOutsideChainWrapper();
        }

        protected override void Update()
        {
            base.Update();

            // Checked every frame; the dialog is only ever activated here, never hidden.
            if(Singleton<VideoSourceManager>.Instance.OutsideChain != null)
            {
                dialog.gameObject.SetActive(true);
            }
        }
    }
}
