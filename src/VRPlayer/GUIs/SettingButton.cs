/*
 * Button that activates the lock mode button object when clicked. The interactive item is fetched
 * on every OnEnable, where the click handler is attached, and the handler is detached in
 * OnDisable, so clicks count only while enabled. This class never hides the lock mode button
 * again.
 */
using UnityEngine;
using VRStandardAssets.Utils;
using VRPlayer.MedaiPlayer;

namespace VRPlayer.GUIs
{
    /// <summary>
    /// 看电影模式设置界面显示按钮
    /// </summary>
    public class SettingButton : MonoBehaviour
    {
        public GameObject lockModeButton;

        private VRVideoGUIInteractiveItem vrInteractiveItem;

        private void Awake()
        {
            if (lockModeButton == null)
            {
                throw new MissingComponentException("LockModeButton Button not attached!");
            }
        }

        private void OnEnable()
        {
            vrInteractiveItem = GetComponent<VRVideoGUIInteractiveItem>();

            vrInteractiveItem.OnClick += HandleClick;
        }


        private void OnDisable()
        {
            vrInteractiveItem.OnClick -= HandleClick;
        }

        /// <summary>
        /// 处理点击事件
        /// </summary>
        private void HandleClick()
        {
            lockModeButton.SetActive(true);
        }

    }

}
