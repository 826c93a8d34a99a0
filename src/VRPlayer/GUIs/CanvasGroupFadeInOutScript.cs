/*
 * Moves the CanvasGroup alpha toward fully visible or hidden, depending on isVisible. It steps by
 * fadeSpeed per frame, not per second, so at 0.1 a full fade takes about ten frames. The group is
 * fetched on first use.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VRPlayer.GUIs {
    [RequireComponent(typeof(CanvasGroup))]
    public class CanvasGroupFadeInOutScript : MonoBehaviour {

        CanvasGroup m_Group;

        public float fadeSpeed = 0.1f;

        /// <summary>
        /// 当前是否可见
        /// </summary>
        public bool isVisible = true;

        void Start() {
        
        }

        CanvasGroup Group {
            get {
                if (m_Group == null) {
                    m_Group = GetComponent<CanvasGroup>();
                }
                return m_Group;
            }
        }

        void Update() {

            if (isVisible && Group.alpha < 1) {
                Group.alpha += fadeSpeed;
            }
            else if(!isVisible && Group.alpha > 0){
                Group.alpha -= fadeSpeed;
            }
        }
    }
}
