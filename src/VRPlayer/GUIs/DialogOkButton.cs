/*
 * The confirm button of the link dialog. A click hides the dialog and clears OutsideChain but
 * leaves ParseVideo set. Outside the player scene, it logs an Umeng event and fades the scene
 * camera out over one second.
 */
using UnityEngine;
using VRPlayer.MedaiPlayer;
using VRPlayer.Scenes;
using VRPlayer.Utils;

namespace VRPlayer.GUIs {

    public class DialogOkButton : BaseDialogButton {

        public GameObject dialog;
        public bool isPlayerScene;
        public BaseScene scene;

        void Awake() {
            if (dialog == null) {
                throw new MissingComponentException("Diloag Gameobject not attached!");
            }
        }

        protected override void HandleClick() {

            dialog.SetActive(false);

            VideoSourceManager.Instance.OutsideChain = null;
            if (isPlayerScene) {
            }
            else {
                PluginUtils.Umeng.Event("unity_receive_success_play");
                // The loader is attached before FadeOut starts, so the video player scene loads
                // when the fade completes.
                scene.UsedCameraFade.OnFadeComplete += SceneUtils.LoadVideoPlayer;
                scene.UsedCameraFade.FadeOut(1f, false);
            }
        }
    }
}
