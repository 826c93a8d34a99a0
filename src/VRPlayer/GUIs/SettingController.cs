/*
 * Drives the settings panel. Awake checks every serialized reference and fills the labels with
 * translated text, and Start sets the switches from saved PlayerPrefs values. Each handler reports
 * an analytics event and saves its change. The interaction switch also turns the handle controller
 * on or off, and it stays on only while a controller is connected. Handlers are added in OnEnable
 * and removed in OnDisable, and entering the tutorial switches scenes once a camera fade ends.
 */
using VRPlayer.Scenes;
using VRPlayer.Utils;
using VRPlayer.i18n;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

namespace VRPlayer.GUIs
{
    public class SettingController : MonoBehaviour
    {
        /// <summary>
        /// 主菜单场景
        /// </summary>
        public MainMenuScene mainMenuScene;

        /// <summary>
        /// 版本
        /// </summary>
        public GameObject versionItem;

        /// <summary>
        /// 交互工具
        /// </summary>
        public GameObject interactionItem;

        /// <summary>
        /// 交互控制按钮
        /// </summary>
        public SwitchButton interactionButton;

        /// <summary>
        /// 自动识别视频按钮
        /// </summary>
        public SwitchButton autoRecognizeVideoButton;

        /// <summary>
        /// 字幕按钮
        /// </summary>
        public SwitchButton subtitleButton;

        /// <summary>
        /// 新手引导按钮
        /// </summary>
        public VRInteractiveItem noviceHelperButton;

        /// <summary>
        /// 电脑连接提示界面
        /// </summary>
        public GameObject PCHintItem;
        
        /// <summary>
        /// 版本号文本
        /// </summary>
        public Text versionText;

        /// <summary>
        /// 交互工具文本
        /// </summary>
        public Text interactionText;

        /// <summary>
        /// 自动识别视频文本
        /// </summary>
        public Text autoRecognizeVideoText;

        /// <summary>
        /// 字幕文本
        /// </summary>
        public Text subtitleText;

        /// <summary>
        /// 新手引导文本
        /// </summary>
        public Text noviceHelperText;

        /// <summary>
        /// 进入新手引导文本
        /// </summary>
        public Text enterText;

        /// <summary>
        /// 电脑连接提示文本
        /// </summary>
        public Text pcHintText;
        
        /// <summary>
        /// 电脑连接提示小文本
        /// </summary>
        public Text pcHintSmallText;

        private void Awake()
        {
            // Any missing reference throws MissingComponentException, so the component fails in
            // Awake instead of at first use.
            if (interactionItem == null)
            {
                throw new MissingComponentException("interactionItem not attached!");
            }
            if (versionItem == null)
            {
                throw new MissingComponentException("versionItem not attached!");
            }
            if (mainMenuScene == null)
            {
                throw new MissingComponentException("mainMenuScene not attached!");
            }
            if (interactionButton == null)
            {
                throw new MissingComponentException("interactionButton not attached!");
            }
            if (autoRecognizeVideoButton == null)
            {
                throw new MissingComponentException("AutoRecognizeVideoButton not attached!");
            }
            if (subtitleButton == null)
            {
                throw new MissingComponentException("subtitleButton not attached!");
            }
            if (noviceHelperButton == null)
            {
                throw new MissingComponentException("NoviceHelperButton not attached!");
            }
            if (PCHintItem == null)
            {
                throw new MissingComponentException("PC Hint Item not attached!");
            }
           if (versionText == null)
            {
                throw new MissingComponentException("versionText not attached!");
            }
            if (interactionText == null)
            {
                throw new MissingComponentException("interactionText not attached!");
            }
            if (autoRecognizeVideoText == null)
            {
                throw new MissingComponentException("autoRecognizeVideoText not attached!");
            }
            if (subtitleText == null)
            {
                throw new MissingComponentException("subtitleText not attached!");
            }
            if (noviceHelperText == null)
            {
                throw new MissingComponentException("noviceHelperText not attached!");
            }
            if (enterText == null)
            {
                throw new MissingComponentException("enterText not attached!");
            }
            if (pcHintText == null)
            {
                throw new MissingComponentException("PC Hint Text not attached!");
            }
            if (pcHintSmallText == null)
            {
                throw new MissingComponentException("PC Hint Small Text not attached!");
            }
            // The version row is hidden and the interaction row shown each time the panel wakes.
            versionItem.SetActive(false);
            interactionItem.SetActive(true);
            // The labels are filled from translation keys once, in Awake.
            interactionText.text = Translation.GetLanguage("SETTING_INTERACTION_HANDSHANK");
            autoRecognizeVideoText.text = Translation.GetLanguage("SETTING_AUTO_RECOGNIZE");
            subtitleText.text = Translation.GetLanguage("SETTING_SUBTITLE");
            noviceHelperText.text = Translation.GetLanguage("NOVICE_HELP");
            enterText.text = Translation.GetLanguage("SETTING_ENTER_NOVICE");
            pcHintText.text = Translation.GetLanguage("PC_HINT_TEXT");
            pcHintSmallText.text = Translation.GetLanguage("PC_HINT_SMALL_TEXT");
        }

        private void OnEnable()
        {
            // Each handler added here is removed in OnDisable, so an enable and disable cycle
            // leaves one subscription per button.
            interactionButton.OnClick += HandleInteraction;
            autoRecognizeVideoButton.OnClick += HandleAutoRecognize;
            subtitleButton.OnClick += HandlePCSubtitle;
            noviceHelperButton.OnClick += HandleEnterNovice;
        }

        /// <summary>
        /// 关闭设置界面
        /// </summary>
        private void OnDisable()
        {
            // Removing the handlers stops the switches from calling into the panel while it is
            // disabled.
            interactionButton.OnClick -= HandleInteraction;
            autoRecognizeVideoButton.OnClick -= HandleAutoRecognize;
            subtitleButton.OnClick -= HandlePCSubtitle;
            noviceHelperButton.OnClick -= HandleEnterNovice;
        }

        /// <summary>
        /// 进入教程
        /// </summary>
        private void HandleEnterNovice()
        {
            // Each handler first reports a fixed event name through PluginUtils.Umeng.
            PluginUtils.Umeng.Event("unity_setting_novice");
            // The scene switch is attached to the fade's completion, so it runs only after the
            // one-second fade out has finished.
            mainMenuScene.UsedCameraFade.OnFadeComplete += SceneUtils.NoviceHelpScene;
            mainMenuScene.UsedCameraFade.FadeOut(1f, false);
        }
        
        /// <summary>
        /// 电脑字幕开关
        /// </summary>
        /// <param name="isOpen">需要打开，true：打开，false：关闭</param>
        private void HandlePCSubtitle(bool isOpen)
        {
            PluginUtils.Umeng.Event("unity_setting_pc_subtitle");
            // Saved as 1 or 0 under the same key that Start reads, so the key spelling must match
            // in both places.
            PlayerPrefs.SetInt("SETTING_PC_SUBITLE", isOpen == true ? 1 : 0);
        }

        /// <summary>
        /// 自动识别视频开关
        /// </summary>
        /// <param name="isOpen">需要打开，true：打开，false：关闭</param>
        private void HandleAutoRecognize(bool isOpen)
        {
            PluginUtils.Umeng.Event("unity_setting_regonize_switch");
            // Uses the same 1/0 convention as the other switches; Start reads this key with a
            // default of 1.
            PlayerPrefs.SetInt("SETTING_AUTO_RECOGNIZE", isOpen == true ? 1 : 0);
        }

        /// <summary>
        /// 交互开关
        /// </summary>
        /// <param name="isOpen">需要打开，true：打开，false：关闭</param>
        private void HandleInteraction(bool isOpen)
        {
            PluginUtils.Umeng.Event("unity_setting_handle_switch");
            // Turning the switch on takes effect only when a controller is connected; then 1 is
            // saved and the handle is enabled.
            if (isOpen && HandleController.Instance.IsControllerConnected)//打开且手柄连接才可用
            {
                PlayerPrefs.SetInt("SETTING_INTERACTION", 1);
                HandleController.Instance.HandleCanBeUsed();
            }
            else if (!isOpen)
            {
                // Turning the switch off always saves 0 and disables the handle.
                PlayerPrefs.SetInt("SETTING_INTERACTION", 0);
                HandleController.Instance.HandleNotCanBeUsed();
            }
            else
            {
                // Turning it on with no controller saves nothing and flips the switch back to off.
                interactionButton.IsOpen = false;
            }
        }

        /// <summary>
        /// 初始化设置值
        /// </summary>
        private void Start()
        {
            // A missing key reads as 1. A saved 0 turns the switch and the handle off, and a 1
            // turns them on only when a controller is connected; a 1 with no controller leaves
            // both as they are.
            if (PlayerPrefs.GetInt("SETTING_INTERACTION", 1) == 0)
            {
                interactionButton.IsOpen = false;
                HandleController.Instance.HandleNotCanBeUsed();
            }
            else if (PlayerPrefs.GetInt("SETTING_INTERACTION", 1) == 1 && HandleController.Instance.IsControllerConnected)
            {
                interactionButton.IsOpen = true;
                HandleController.Instance.HandleCanBeUsed();
            }
            // Any value other than 0 counts as on, so a new install starts with auto recognition
            // on.
            if (PlayerPrefs.GetInt("SETTING_AUTO_RECOGNIZE", 1) == 0)
            {
                autoRecognizeVideoButton.IsOpen = false;
            }
            else//新装默认打开按钮
            {
                autoRecognizeVideoButton.IsOpen = true;
            }
            // The subtitle switch follows the same rule and also defaults to on.
            if (PlayerPrefs.GetInt("SETTING_PC_SUBITLE", 1) == 0)
            {
                subtitleButton.IsOpen = false;
            }
            else
            {
                subtitleButton.IsOpen = true;
            }
           
        }
    }
}
