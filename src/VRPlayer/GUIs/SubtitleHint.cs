/*
 * Fades the hint out linearly over hintShowTime seconds and then deactivates it. Update
 * accumulates elapsed time, divides it by hintShowTime and sets the canvas alpha to 1 minus that
 * ratio. With the default of 3 seconds, alpha is 0.5 after 1.5 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VRPlayer.GUIs
{
    [RequireComponent(typeof(CanvasGroup))]
    public class SubtitleHint : MonoBehaviour
    {

        private float m_HintShowedTime = 0;
        public float hintShowTime = 3;

        void Start()
        {
            Reset();
        }

        void Update()
        {
            m_HintShowedTime += Time.deltaTime;
            float alpha = m_HintShowedTime / hintShowTime;
            if (alpha >= 1)
            {
                gameObject.SetActive(false);
                Reset();
            }
            GetComponent<CanvasGroup>().alpha = 1 - alpha;
        }

        private void Reset()
        {
            GetComponent<CanvasGroup>().alpha = 1;
            m_HintShowedTime = 0;
        }
    }
}
