/*
 * At Start, sets the loading dialog's progress text to the localized DIALOG_LOADING_OPEING string,
 * throwing if no ProgressAnim is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using VRPlayer.i18n;

namespace VRPlayer.GUIs {

    public class LoadingDialog : MonoBehaviour {

        public ProgressAnim progressAnim;

        void Start() {
            if (progressAnim == null) {
                throw new MissingComponentException("ProgressAnim not attached!");
            }

            progressAnim.text.text = Translation.GetLanguage("DIALOG_LOADING_OPEING");
		}
    }
}
