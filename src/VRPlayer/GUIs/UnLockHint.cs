/*
 * Sets its Text, cached in Awake from the same object, to the translated exit-lock-mode hint once
 * in Start.
 */
using VRPlayer.i18n;

namespace VRPlayer.GUIs
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// 退出锁定模式提示
    /// </summary>
    public class UnLockHint : MonoBehaviour
    {

        private Text textHint;
        private void Awake()
        {
            textHint = GetComponent<Text>();
        }

        void Start()
        {
            textHint.text = Translation.GetLanguage("SETTING_EXIT_LOCK_MODE");
        }
    }
}
