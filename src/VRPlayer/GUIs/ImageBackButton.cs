/*
 * Closes the image-settings panel and returns to the video controller panel, reporting the final
 * screen settings first. On each click it reads the current size and light progress and the
 * rotation step from the three linked controls. It sorts the current video's render type into a
 * play mode and a stereo layout, and sends all five values as one analytics event. It then swaps
 * the two panels, clears the controller's second-menu flag and refreshes UI interactivity. Awake
 * must run first, because it checks both panel references and builds the reused value map.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

namespace VRPlayer.GUIs {
    /// This class is used to back to previous GUI
    public class ImageBackButton : MonoBehaviour {
        // This is the GUI object which will be activated
        public GameObject videoPlayerControllerUI;
        // This is the GUI object which will be deactivated
        public GameObject imageControllerUI;
        public ImageSizeProcessBar sizeProcessBar;
        public ImageLightProcessBar lightProcessBar;
        public ImageRotateUI rotateUI;

        private VRVideoGUIInteractiveItem interactive;
        public MedaiPlayer.VideoPlayController VideoPlayController;

        /// <summary>
        /// Event payload reused on every click; its five keys are created once in Awake, so later
        /// clicks only overwrite values through the indexer.
        /// </summary>
        private Dictionary<string, string> map;

        private void Awake() {
            if (videoPlayerControllerUI == null) {
                throw new MissingComponentException("videoPlayerControllerUI not attached");
            }
            if (imageControllerUI == null) {
                throw new MissingComponentException("imageControllerUI not attached");
            }
            interactive = GetComponent<VRVideoGUIInteractiveItem>();
            map = new Dictionary<string, string>();
            // These defaults match the starting state of the linked controls: both sliders begin
            // at 0.5 and the rotation step at 0.
            map.Add("size_value", "0.5");
            map.Add("light_value", "0.5");
            map.Add("rot_value", "0");
            map.Add("play_mode", "3D");
            map.Add("video_mode", "normal");
        }

        /// <summary>
        /// The subscription follows the enabled state, so a disabled button does not react to
        /// clicks.
        /// </summary>
        private void OnEnable() {
            interactive.OnClick += ShowVideoPlayerControllerUI;
        }

        private void OnDisable() {
            interactive.OnClick -= ShowVideoPlayerControllerUI;
        }

        private void OnDestroy() {
            map.Clear();
            map = null;
        }

        public void ShowVideoPlayerControllerUI() {
            map["size_value"] = sizeProcessBar.lastProgress.ToString();
            map["light_value"] = lightProcessBar.lastProgress.ToString();
            map["rot_value"] = rotateUI.currentDir.ToString();
            // The 2D family is reported under the label 3D. If the render type matches none of the
            // three families, play_mode keeps the value from the previous click, which is 3D at
            // first.
            if (Constants.VideoRenderType.Is2DRenderType(VideoPlayController.CurrentVideo.RenderType)) {
                map["play_mode"] = "3D";
            }
            else if (Constants.VideoRenderType.Is180RenderType(VideoPlayController.CurrentVideo.RenderType)) {
                map["play_mode"] = "180";
            }
            else if (Constants.VideoRenderType.Is360RenderType(VideoPlayController.CurrentVideo.RenderType)) {
                map["play_mode"] = "360";
            }

            // The layout comes from exact render-type strings: the three side-by-side names give
            // SBS, the three over-under names give OU, and any other type resets it to normal.
            if (VideoPlayController.CurrentVideo.RenderType == "one_eighty_stereo_sbs"|| VideoPlayController.CurrentVideo.RenderType == "panoramic_stereo_sbs"|| VideoPlayController.CurrentVideo.RenderType == "stereo_sbs") {
                map["video_mode"] = "SBS";
            }
            else if (VideoPlayController.CurrentVideo.RenderType == "panoramic_stereo_ou"|| VideoPlayController.CurrentVideo.RenderType == "stereo_ou"|| VideoPlayController.CurrentVideo.RenderType == "one_eighty_stereo_ou") {
                map["video_mode"] = "OU";
            }else {
                map["video_mode"] = "normal";
            }


            PluginUtils.Umeng.Event("unity_screensetting_final", map);
            // The controller panel is activated before this panel is hidden; IsSecondMenu is then
            // cleared to record that the second-level menu is closed.
            videoPlayerControllerUI.SetActive(true);
            imageControllerUI.SetActive(false);
            VideoPlayController.IsSecondMenu = false;
            MedaiPlayer.VideoControllerUIStateWrapper.Instance.ActivateUIInteractive();
        }
    }
}
