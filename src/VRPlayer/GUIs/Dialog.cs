/*
 * Fills a confirmation dialog. Awake throws if any of the four Text fields is unassigned, and
 * Start sets the localized title and button labels. Each OnEnable shows the origin_url of
 * VideoSourceManager's current OutsideChain as the body, so reopening the dialog picks up a new
 * link. When OutsideChain is null, the previous body text stays.
 */
using UnityEngine;
using UnityEngine.UI;
using VRPlayer.MedaiPlayer;
using VRPlayer.i18n;

namespace VRPlayer.GUIs {

    public class Dialog : MonoBehaviour {

        public Text title;
        public Text content;

        public Text cancel;
        public Text ok;

        void Awake() {
            if (title == null) {
                throw new MissingComponentException("Dialog Title not attached!");
            }

            if (content == null) {
                throw new MissingComponentException("Dialog Content not attached!");
            }

            if (cancel == null) {
                throw new MissingComponentException("Dialog Cancel not attached!");
            }

            if (ok == null) {
                throw new MissingComponentException("Dialog Ok not attached!");
            }
        }

        void Start() {
            title.text = Translation.GetLanguage("DIALOG_TITLE");
            cancel.text = Translation.GetLanguage("DIALOG_CANCEL");
            ok.text = Translation.GetLanguage("DIALOG_OK");
        }

        void OnEnable() {
            if(VideoSourceManager.Instance.OutsideChain != null) {
                content.text = VideoSourceManager.Instance.OutsideChain.origin_url;
            }
        }
    }
}
