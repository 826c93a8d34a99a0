using UnityEngine;
using VRPlayer.GUIs;

namespace PluginUtils
{
    /// <summary>
    /// Toast entry point: hands each toast to the ToastController that registered itself.
    /// </summary>
    public class ToastUtils
    {
        private static readonly ToastUtils instance = new ToastUtils();

        public static ToastUtils Instance
        {
            get { return instance; }
        }

        public ToastController ToastController { get; set; }

        public void ShowToast(string content)
        {
            Debug.Log("Toast: " + content);
            if (ToastController != null)
            {
                ToastController.ShowToast(content);
            }
        }
    }
}
