using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace VRStandardAssets.Utils
{
    // This class fades the image in front of the camera in and out,
    // for example when leaving a scene.
    public class VRCameraFade : MonoBehaviour
    {
        public event Action OnFadeComplete;                             // Called when a fade finishes.

        public Image m_FadeImage;                                       // Reference to the image that covers the screen.
        public Color m_FadeColor = Color.black;                         // The colour the image fades out to.
        public float m_FadeDuration = 2.0f;                             // How long it takes to fade in seconds.
        public bool m_FadeInOnSceneLoad = false;                        // Whether a fade in should happen as soon as the scene is loaded.
        public bool m_FadeInOnStart = false;                            // Whether a fade in should happen just but Updates start.

        private bool m_IsFading;                                        // Whether the screen is currently fading.

        public bool IsFading { get { return m_IsFading; } }

        private void Start()
        {
            if (m_FadeInOnStart || m_FadeInOnSceneLoad)
            {
                m_FadeImage.color = m_FadeColor;
                FadeIn(m_FadeDuration);
            }
        }

        public void FadeOut(float duration, bool fadeAudio = false)
        {
            if (m_IsFading)
                return;
            StartCoroutine(BeginFade(new Color(m_FadeColor.r, m_FadeColor.g, m_FadeColor.b, 0f), m_FadeColor, duration));
        }

        public void FadeIn(float duration)
        {
            if (m_IsFading)
                return;
            StartCoroutine(BeginFade(m_FadeColor, new Color(m_FadeColor.r, m_FadeColor.g, m_FadeColor.b, 0f), duration));
        }

        private IEnumerator BeginFade(Color startCol, Color endCol, float duration)
        {
            m_IsFading = true;

            float timer = 0f;
            while (timer <= duration)
            {
                m_FadeImage.color = Color.Lerp(startCol, endCol, timer / duration);
                timer += Time.deltaTime;
                yield return null;
            }
            m_FadeImage.color = endCol;

            m_IsFading = false;

            if (OnFadeComplete != null)
                OnFadeComplete();
        }
    }
}
