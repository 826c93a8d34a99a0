/*
 * Shows a short message and fades it out. Start registers this instance with the shared ToastUtils
 * so other code can reach it. ShowToast makes the group fully opaque, sets the text and restarts
 * the fade.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace VRPlayer.GUIs
{
    public class ToastController : MonoBehaviour
    {

        private Text text;
        private CanvasGroup canvas;
        // Use this for initialization
        void Start()
        {
            text = GetComponentInChildren<Text>();
            canvas = GetComponent<CanvasGroup>();
            PluginUtils.ToastUtils.Instance.ToastController = this;
        }

        public void ShowToast(string content)
        {
            canvas.alpha = 1;
            text.text = content;
            // Stops an earlier fade so a new toast keeps its full 2 seconds.
            StopAllCoroutines();
            StartCoroutine(FadeOut());
        }

        /// <summary>
        /// After 2 seconds the alpha drops by 0.02 per frame, reaching 0 in about 50 frames.
        /// </summary>
        private IEnumerator FadeOut()
        {
            yield return new WaitForSeconds(2f);
            while (canvas.alpha > 0)
            {
                canvas.alpha += -0.02f;
                yield return null;
            }
        }
    }
}
