/*
 * Turns on the referenced canvas at wake-up and gives it the top sorting order so its content
 * renders above every other canvas.
 */
using UnityEngine;

namespace VRStandardAssets.Utils
{
    // This script enables the canvas containing the VRInput and draws it on top of everything else.

    public class VRCameraUI : MonoBehaviour
    {
        [SerializeField] private Canvas m_Canvas;                           // Reference.

        private void Awake ()
        {
            // Enable this canvas and give it the highest sorting order.
            m_Canvas.enabled = true;
            // 32767 is the largest sorting order a canvas accepts; ForceUpdateCanvases applies the
            // change at once instead of at the next canvas update.
            m_Canvas.sortingOrder = 32767;
            Canvas.ForceUpdateCanvases();
        }
    }
}
