/*
 * The cancel button of the link dialog. A click hides the dialog and clears both OutsideChain and
 * ParseVideo on VideoSourceManager, dropping the pending link. Awake throws when no dialog is
 * assigned.
 */
using UnityEngine;
using VRPlayer.MedaiPlayer;
using VRPlayer.Scenes;
using VRPlayer.Utils;

namespace VRPlayer.GUIs {

    public class DialogCancelButton : BaseDialogButton {

        public GameObject dialog;

        void Awake() {
            if (dialog == null) {
                throw new MissingComponentException("Diloag Gameobject not attached!");
            }
        }

        protected override void HandleClick() {

            dialog.SetActive(false);

            VideoSourceManager.Instance.OutsideChain = null;
            VideoSourceManager.Instance.ParseVideo = null;
        }
    }
}
