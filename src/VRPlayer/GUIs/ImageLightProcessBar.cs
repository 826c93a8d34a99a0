/*
 * Brightness slider for the image screen that writes its value into the materials of every mesh
 * under the controller's 2D, 180 and 360 render objects. Awake collects those materials once and
 * tags each with the way it takes brightness. Each click then writes the new offset to all of
 * them, and the last value is kept so the bar's fill can be restored when it is re-enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

namespace VRPlayer.GUIs {
    [RequireComponent(typeof(VRVideoGUIInteractiveItem))]
    public class ImageLightProcessBar : BaseProgressBar {
        /// <summary>
        /// Current slider position. It starts at 0.5, which means no brightness change, and the
        /// back button also reads it for reporting.
        /// </summary>
        public float lastProgress;

        private Dictionary<Material, int> matList;

        protected override void OnEnable() {
            base.OnEnable();
            progressBarImage.fillAmount = lastProgress;
        }

        protected override void OnDisable() {
            base.OnDisable();
        }

        protected override void Awake() {
            base.Awake();
            lastProgress = 0.5f;
            matList = new Dictionary<Material, int>();
            MeshRenderer[] renders = null;
            // Inactive children are included, so materials of render objects that are hidden at
            // startup are collected too.
            renders = videoController.dynamic2DVideoRender.GetComponentsInChildren<MeshRenderer>(true);
            for(int i=0; i<renders.Length; i++) {
                Material mat = renders[i].material;
                // A material that is already collected keeps its first tag, so one shared between
                // a 2D or 180 mesh and a 360 mesh is treated as tag 0.
                if (!matList.ContainsKey(mat)) {
                    matList.Add(mat, 0);
                }
            }
            renders = videoController.dynamic180VideoRender.GetComponentsInChildren<MeshRenderer>(true);
            for(int i=0; i<renders.Length; i++) {
                Material mat = renders[i].material;
                if (!matList.ContainsKey(mat)) {
                    matList.Add(mat, 0);
                }
            }
            renders = videoController.staitc360VideoRender.GetComponentsInChildren<MeshRenderer>(true);
            for(int i=0; i<renders.Length; i++) {
                Material mat = renders[i].material;
                if (!matList.ContainsKey(mat)) {
                    // Tag 1 marks 360 materials, which take brightness as a grey colour instead of
                    // a float parameter.
                    matList.Add(mat, 1);
                }
            }

            this.transform.parent.parent.GetComponentInChildren<Text>().text = i18n.Translation.GetLanguage("SCREEN_LIGHT");
        }

        private void OnDestroy() {
            matList.Clear();
            matList = null;
        }

        protected override void ProcessClick(float progress) {
            PluginUtils.Umeng.Event("unity_screensetting_light");
            lastProgress = progress;
            foreach (KeyValuePair<Material, int> de in matList) {
                if (de.Value == 0) {  // 图片类模式
                    // The offset is centred on the middle of the slider: progress 0.8 gives 0.3,
                    // 0.5 gives 0 and 0.2 gives -0.3, both here and in each channel of the colour
                    // below.
                    de.Key.SetFloat("_LightParam", lastProgress - 0.5f);
                } else {  // 全景类模式
                    de.Key.SetColor("_LightColor", new Color(lastProgress-0.5f, lastProgress-0.5f, lastProgress-0.5f));
                }
            }
            MedaiPlayer.VideoControllerUIStateWrapper.Instance.ActivateUIInteractive();
        }

        protected override void PostStart() {
        }
    }
}
