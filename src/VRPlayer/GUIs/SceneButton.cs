/*
 * Swaps the center control panel for the scene selection panel and back again. Awake checks the
 * inspector links, caches the interactive item on this object and finds the VideoPlayController on
 * the object named "Video Controller". While enabled, a click calls ShowScenesArea, which hides
 * this button and the lock button, shows the scenes area and raises IsShowSceensController.
 * HideScenesArea reverses this, but restores the lock button only when an object tagged
 * ScenesController is found and its scene is not the cinema.
 */
using UnityEngine;

namespace VRPlayer.GUIs
{
    using VRStandardAssets.Utils;
    using VRPlayer.MedaiPlayer;

    /// <summary>
    /// 显示场景按钮
    /// </summary>
    public class SceneButton : MonoBehaviour
    {
        public VideoExtendUICanvas videoExtendUiCanvas;

        private VRVideoGUIInteractiveItem interactive;

        private VideoPlayController videoController;

        /// <summary>
        /// 顶部控制区域
        /// </summary>
        public GameObject centerControllerArea;

        /// <summary>
        /// 场景界面
        /// </summary>
        public GameObject centerScenesArea;

        /// <summary>
        /// Lock按钮
        /// </summary>
        public GameObject lockButton;

        /// <summary>
        /// 主页按钮
        /// </summary>
        public GameObject homeButton;

        /// <summary>
        /// True between ShowScenesArea and HideScenesArea; only those two methods in this class set
        /// it.
        /// </summary>
        public bool IsShowSceensController { get; set; }

        private void Awake()
        {
            if (videoExtendUiCanvas == null)
            {
                throw new MissingComponentException("videoExtendUiCanvas not attached");
            }

            //初始化Lock按钮
            if (lockButton == null)
            {
                throw new MissingComponentException("LockButton not attached");
            }

            //初始化Home按钮
            if (homeButton == null)
            {
                throw new MissingComponentException("homeButton not attached");
            }

            if (centerControllerArea == null)
            {
                throw new MissingComponentException("centerControllerArea not attached");
            }

            if (centerScenesArea == null)
            {
                throw new MissingComponentException("centerScenesArea not attached");
            }

            interactive = GetComponent<VRVideoGUIInteractiveItem>();
            // GameObject.Find only returns an active object with that exact name, so that object
            // must exist and be active when Awake runs, or GetComponent is called on null.
            videoController = GameObject.Find("Video Controller").GetComponent<VideoPlayController>();
        }

        /// <summary>
        /// OnEnable
        /// </summary>
        void OnEnable()
        {
            interactive.OnClick += ShowScenesArea;
        }

        /// <summary>
        /// OnDisable
        /// </summary>
        void OnDisable()
        {
            interactive.OnClick -= ShowScenesArea;
        }

        /// <summary>
        /// 场景button被点击
        /// </summary>
        public void ShowScenesArea()
        {
            IsShowSceensController = true;
            PluginUtils.Umeng.Event("unity_scenes_button");
            // Deactivating this button runs OnDisable, which removes the click handler, so it
            // cannot fire again until HideScenesArea re-enables it.
            gameObject.SetActive(false);

            lockButton.SetActive(false);
            VideoControllerUIStateWrapper.Instance.ActivateUIInteractive();
            centerControllerArea.SetActive(false);
            centerScenesArea.SetActive(true);
        }

        public void HideScenesArea()
        {
            IsShowSceensController = false;

            GameObject scenesControllerGo = GameObject.FindWithTag("ScenesController");
            if (scenesControllerGo != null)
            {
                ScenesController scenesController = scenesControllerGo.GetComponent<ScenesController>();
                // The lock button stays hidden in the cinema scene, matching
                // ScenesController.HandleCinema, which hides its parent. For dark or stars it is
                // shown again. If no tagged object is found, the lock button keeps its current
                // state.
                lockButton.SetActive(scenesController.IsCinemaType == false);
            }

            // Re-enabling runs OnEnable, which subscribes ShowScenesArea to clicks again.
            gameObject.SetActive(true);

            centerControllerArea.SetActive(true);
            centerScenesArea.SetActive(false);
        }
    }
}
