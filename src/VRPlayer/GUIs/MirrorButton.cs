/*
 * Toggle that mirrors the current render object and shows the toggle state. IsMirror is static, so
 * every instance shares the state, and each Awake resets it to false. Mirror flips the flag and
 * passes the new value to every SphereMirror under the render object that matches the current
 * video. SetMirror calls Mirror only when the requested state differs from the current one.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

namespace VRPlayer.GUIs {
    public class MirrorButton : MonoBehaviour {
        public VideoProjectionController VideoProjectionController;
        public MedaiPlayer.VideoPlayController VideoPlayController;
        public GameObject Notice;
        private VRVideoGUIInteractiveItem interactive;
        public GameObject Select;
        public static bool IsMirror = false;

        private void Awake() {
            interactive = GetComponent<VRVideoGUIInteractiveItem>();
            IsMirror = false;
            Text[] texts = GetComponentsInChildren<Text>(true);
            for(int i=0; i<texts.Length; i++) {
                texts[i].text = i18n.Translation.GetLanguage("MIRROR");
            }
        }

        private void OnEnable() {
            interactive.OnClick += Mirror;
            interactive.OnOver += HandleOver;
            interactive.OnOut += HandleOut;
            // Brings the highlight in line with the shared flag whenever the button is enabled
            // again, and clears any hover notice.
            Select.SetActive(IsMirror);
            Notice.SetActive(false);
        }

        private void OnDisable() {
            interactive.OnClick -= Mirror;
            interactive.OnOver -= HandleOver;
            interactive.OnOut -= HandleOut;
        }

        public void SetMirror(bool isMirror) {
            if(isMirror != IsMirror) {
                Mirror();
            }
        }

        public void Mirror() {
            PluginUtils.Umeng.Event("unity_vrsetting_mirror");
            IsMirror = !IsMirror;
            GameObject obj = null;
            // If the render type matches none of the families, obj stays null and the flag still
            // flips without mirroring anything.
            if (Constants.VideoRenderType.Is2DRenderType(VideoPlayController.CurrentVideo.RenderType)) {
                obj = VideoPlayController.dynamic2DVideoRender;
            }
            else if (Constants.VideoRenderType.Is180RenderType(VideoPlayController.CurrentVideo.RenderType)) {
                obj = VideoPlayController.dynamic180VideoRender;
            }
            else if (Constants.VideoRenderType.Is360RenderType(VideoPlayController.CurrentVideo.RenderType)) {
                obj = VideoPlayController.staitc360VideoRender;
            }
            if(obj != null) {
                // Inactive children are included, so every mirror component under the render
                // object receives the new state.
                SphereMirror[] sphereMirrors = obj.GetComponentsInChildren<SphereMirror>(true);
                for(int i=0; i<sphereMirrors.Length; i++) {
                    sphereMirrors[i].Mirror(IsMirror);
                }
            }
            // The selection highlight ends up shown exactly when mirroring is on.
            Select.SetActive(!IsMirror);
            Select.SetActive(IsMirror);
            MedaiPlayer.VideoControllerUIStateWrapper.Instance.ActivateUIInteractive();
        }

        private void HandleOut() {
            // The hover notice appears only while mirroring is off.
            if (!IsMirror) {
                Notice.SetActive(false);
            }
        }

        private void HandleOver() {
            if (!IsMirror) {
                Notice.SetActive(true);
            }
        }
    }
}
