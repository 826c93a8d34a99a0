/*
 * Shows a smoothed frame rate in the Text on this object and toggles its visibility with the F
 * key.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VRStandardAssets.Utils
{

    public class VRFPSCounter : MonoBehaviour // Attach this to a Canvas/Text game object to display the number of frames rendered per second.
    {
        private const float k_SmoothingCoef =
            0.1f; // Controls how responsive the performance indicator is to fluctuations in the framerate.

        private float m_DeltaTime; // Smoothed average frame time.
        private Text m_Text; // Used to display frame rate on screen.

        private void Start()
        {
            m_Text = GetComponent<Text>();
        }


        /// <summary>
        /// Keeps an exponential average of frame time: from 0.0167 s, a 0.0333 s frame moves it to
        /// 0.0184 s, about 54 fps. Starting at zero, the first frame reads ten times the real rate.
        /// </summary>
        private void Update()
        {
            // Add this frame's time to the smoothed average.
            m_DeltaTime += (Time.deltaTime - m_DeltaTime)*k_SmoothingCoef;

            // Convert the smoothed average frame time to a framerate.
            float frameRate = 1.0f/m_DeltaTime;
            
            m_Text.text = Mathf.FloorToInt(frameRate) + " fps";

            // Hiding only disables the Text; the value keeps updating.
            if (Input.GetKeyDown(KeyCode.F))
            {
                m_Text.enabled = !m_Text.enabled;
            }
        }
    }
}
