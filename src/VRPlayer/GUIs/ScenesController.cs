/*
 * Switches the viewing environment between three scenes, cinema, dark and stars, identified by the
 * ScenesType integer constants. Each click handler records the chosen type in CurrentSceneType,
 * shows or hides the cinema objects, assigns a material from the skybox array to
 * RenderSettings.skybox and updates the highlights, then raises its public event for other
 * components. Awake validates the inspector links and applies the stars scene, so the view starts
 * in the state that CurrentSceneType's initial value describes. Start fills the three labels from
 * the translation table. Hover handlers show a notice only on a button whose scene is not the
 * current one.
 */
namespace VRPlayer.GUIs
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using VRPlayer.i18n;
    using VRStandardAssets.Utils;
    using VRPlayer.MedaiPlayer;

    /// <summary>
    /// 场景类型
    /// </summary>
    public class ScenesType
    {
        /// <summary>
        /// 类型为影院
        /// </summary>
        public const int TYPE_CINEMA = 0;

        /// <summary>
        /// 类型为黑暗
        /// </summary>
        public const int TYPE_DARK = 1;

        /// <summary>
        /// 类型为星空
        /// </summary>
        public const int TYPE_STARS = 2;
    }

    /// <summary>
    /// 场景控制器
    /// 点击的时候，切换高亮状态
    /// 鼠标滑过的时候显示提示
    /// </summary>
    public class ScenesController : MonoBehaviour
    {
        /// <summary>
        /// 当影院按钮被按下
        /// </summary>
        public event Action OnClickCinema;

        /// <summary>
        /// 当黑暗按钮被按下
        /// </summary>
        public event Action OnClickDark;

        /// <summary>
        /// 当星空按钮被按下
        /// </summary>
        public event Action OnClickStars;

        /// <summary>
        /// SkyBox
        /// </summary>
        public Material[] skybox;

        /// <summary>
        /// 影院
        /// </summary>
        public GameObject cinema;

        /// <summary>
        /// 影院Render
        /// </summary>
        public GameObject cinemaRenderer;

        /// <summary>
        /// Cinema Text
        /// </summary>
        public Text cinemaText;

        /// <summary>
        /// Dark Text
        /// </summary>
        public Text darkText;

        /// <summary>
        /// Stars Text
        /// </summary>
        public Text starsText;

        /// <summary>
        /// 鼠标Over的时候显示的黑色文字阴影
        /// </summary>
        public GameObject darkNotice;

        /// <summary>
        /// 鼠标Click的时候显示的文字阴影
        /// </summary>
        public GameObject darkSelected;

        /// <summary>
        /// Stars经过时候的显示
        /// </summary>
        public GameObject starsNotice;

        /// <summary>
        /// Stars点击显示
        /// </summary>
        public GameObject starsSelected;

        /// <summary>
        /// 影院按钮
        /// </summary>
        public VRVideoGUIInteractiveItem interactiveCinema;

        /// <summary>
        /// 黑暗按钮
        /// </summary>
        public VRVideoGUIInteractiveItem interactiveDark;

        /// <summary>
        /// Stars按钮
        /// </summary>
        public VRVideoGUIInteractiveItem interactiveStars;

        /// <summary>
        /// LockButton Script
        /// </summary>
        public LockButton LockButton;

        /// <summary>
        /// 当前场景类型
        /// </summary>
        private int CurrentSceneType = ScenesType.TYPE_STARS;

        /// <summary>
        /// 是否是影院类型
        /// </summary>
        public bool IsCinemaType
        {
            // At most one of IsCinemaType, IsBlackType and IsStarBlackType is true, since each
            // compares the single CurrentSceneType field with a different constant.
            get
            {
                return CurrentSceneType == ScenesType.TYPE_CINEMA;
            }
        }

        /// <summary>
        /// 判断是否是黑暗类型
        /// </summary>
        public bool IsBlackType
        {
            get
            {
                return CurrentSceneType == ScenesType.TYPE_DARK;
            }
        }

        /// <summary>
        /// 评估是否是Star
        /// </summary>
        public bool IsStarBlackType
        {
            get
            {
                return CurrentSceneType == ScenesType.TYPE_STARS;
            }
        }

        private void Awake()
        {
            if (LockButton == null)
            {
                throw new MissingComponentException("LockButton not attached!");
            }

            //初始化skybox
            if (skybox == null)
            {
                // The array must hold at least two materials: HandleStars reads index 0, and
                // HandleCinema and HandleDark read index 1. This check rejects only a null array.
                throw new MissingComponentException("SkyBox not attached!");
            }

            //初始化影院
            if (cinema == null)
            {
                throw new MissingComponentException("Cinema not attached");
            }

            //初始化影院Render
            if (cinemaRenderer == null)
            {
                throw new MissingComponentException("CinemaRenderer not attached");
            }

            if (cinemaText == null)
            {
                throw new MissingComponentException("cinemaText not attached");
            }

            if (darkText == null)
            {
                throw new MissingComponentException("darkText not attached");
            }

            if (starsText == null)
            {
                throw new MissingComponentException("starsText not attached");
            }

            //初始化黑暗按钮
            if (interactiveDark == null)
            {
                throw new MissingComponentException("interactiveDark not attached");
            }

            //初始化影院按钮
            if (interactiveCinema == null)
            {
                throw new MissingComponentException("interactiveCinema not attached");
            }

            //初始化星空按钮
            if (interactiveStars == null)
            {
                throw new MissingComponentException("interactiveStars not attached");
            }


            // Applies the stars scene at startup, including its analytics event. Because this runs
            // in Awake, OnClickStars reaches only subscribers that attached before this point.
            HandleStars();
        }

        /// <summary>
        /// Start
        /// </summary>
        private void Start()
        {
            cinemaText.text = Translation.GetLanguage("SCENE_CINEMA");
            darkText.text = Translation.GetLanguage("SCENE_DARK");
            starsText.text = Translation.GetLanguage("SCENE_STARTS");
        }

        void OnEnable()
        {
            // Handlers are attached only while enabled and removed in OnDisable, so a disabled
            // panel ignores clicks and hovers. Cinema gets no hover handlers because it has no
            // notice object.
            interactiveCinema.OnClick += HandleCinema;
            interactiveDark.OnClick += HandleDark;
            interactiveStars.OnClick += HandleStars;

            interactiveDark.OnOver += HandleDarkOver;
            interactiveStars.OnOver += HandleStarOver;

            interactiveDark.OnOut += HandleDarkOut;
            interactiveStars.OnOut += HandleStarOut;
        }

        void OnDisable()
        {
            interactiveCinema.OnClick -= HandleCinema;
            interactiveDark.OnClick -= HandleDark;
            interactiveStars.OnClick -= HandleStars;

            interactiveDark.OnOver -= HandleDarkOver;
            interactiveStars.OnOver -= HandleStarOver;

            interactiveDark.OnOut -= HandleDarkOut;
            interactiveStars.OnOut -= HandleStarOut;
        }


        /// <summary>
        /// 处理影院被Click
        /// </summary>
        private void HandleCinema()
        {
            // Cinema is the only scene that shows the cinema model and its renderer. It uses
            // skybox 1, like dark.
            CurrentSceneType = ScenesType.TYPE_CINEMA;
            cinema.SetActive(true);
            cinemaRenderer.SetActive(true);
            RenderSettings.skybox = skybox[1];
            // The lock button is reset and then its parent is hidden, so lock mode is unavailable
            // in the cinema. SceneButton.HideScenesArea keeps it hidden for the same case.
            LockButton.Reset();
            LockButton.gameObject.transform.parent.gameObject.SetActive(false);
            if (OnClickCinema != null)
            {
                OnClickCinema();
            }
        }

        /// <summary>
        /// 处理Dark被Click
        /// </summary>
        private void HandleDark()
        {
            PluginUtils.Umeng.Event("unity_scenes_dark");
            // Dark hides the cinema objects but shares skybox 1 with the cinema. It then marks its
            // own button selected, clears its own hover notice and clears the stars selection, so
            // only one of the two highlights stays on.
            CurrentSceneType = ScenesType.TYPE_DARK;
            cinema.SetActive(false);
            cinemaRenderer.SetActive(false);
            RenderSettings.skybox = skybox[1];
            darkSelected.SetActive(true);
            darkNotice.SetActive(false);
            starsSelected.SetActive(false);
            if (OnClickDark != null)
            {
                OnClickDark();
            }
        }

        /// <summary>
        /// 处理星空被Click
        /// </summary>
        private void HandleStars()
        {
            PluginUtils.Umeng.Event("unity_scenes_stars");
            CurrentSceneType = ScenesType.TYPE_STARS;
            cinema.SetActive(false);
            cinemaRenderer.SetActive(false);
            // Stars is the only scene that uses skybox 0. The highlight updates below mirror
            // HandleDark with the roles reversed.
            RenderSettings.skybox = skybox[0];
            starsSelected.SetActive(true);
            starsNotice.SetActive(false);
            darkSelected.SetActive(false);

            if (OnClickStars != null)
            {
                OnClickStars();
            }
        }

        /// <summary>
        /// Update
        /// </summary>
        void Update()
        {
            // Called every frame while the scenes panel is enabled, so ActivateUIInteractive keeps
            // being refreshed for as long as the panel is shown.
            VideoControllerUIStateWrapper.Instance.ActivateUIInteractive();
        }

        /// <summary>
        /// 处理星空移出事件
        /// </summary>
        private void HandleStarOut()
        {
            // On the button of the current scene, the selected marker is shown instead, so the
            // notice is not toggled there.
            if (CurrentSceneType != ScenesType.TYPE_STARS)
            {
                starsNotice.SetActive(false);
            }
        }

        /// <summary>
        /// 处理星空移入事件
        /// </summary>
        private void HandleStarOver()
        {
            if (CurrentSceneType != ScenesType.TYPE_STARS)
            {
                starsNotice.SetActive(true);
            }
        }

        /// <summary>
        /// 处理黑暗超出
        /// </summary>
        private void HandleDarkOut()
        {
            if (CurrentSceneType != ScenesType.TYPE_DARK)
            {
                darkNotice.SetActive(false);
            }
        }

        /// <summary>
        /// 处理黑暗悬浮
        /// </summary>
        private void HandleDarkOver()
        {
            // Same rule as the stars hover: no notice for the scene already chosen, which keeps
            // darkSelected as the only marker on that button.
            if (CurrentSceneType != ScenesType.TYPE_DARK)
            {
                darkNotice.SetActive(true);
            }
        }
    }
}
