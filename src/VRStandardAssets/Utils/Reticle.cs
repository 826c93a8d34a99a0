/*
 * Places the gaze reticle in front of the camera or at a raycast hit, scales it with distance, and
 * on focus doubles its size and tints it. Every method returns early when HandleController reports
 * IsUseHandle, so the reticle is left untouched in handle mode. The transform, image, camera and
 * distance are plain properties that other code must assign. The baseline scale is captured lazily
 * in SetPosition, and the colour in SetFocusOn, when Start ran before they were set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VRStandardAssets.Utils
{
    // This script places and scales the gaze reticle and highlights it on focus.
    public class Reticle : MonoBehaviour                            
    {
        private Vector3 originalScale;                      
        private Vector3 targetScale;                        

        private Color originalColor;
        /// <summary>
        /// Tint applied while focused; unfocusing restores originalColor.
        /// </summary>
        private readonly Color FOCUS_ON_COLOR = new Color(0.92f, 0.79f, 0.46f);
        private const float SCALE_CHANGE_SPEED = 0.1f;      
        //numerical value
        private const float SCALE_MULTIPLY_FACTOR = 2.0f;   // Multiple factor of the circular progress while pointer is entering the object
        private const float SCALE_NORMAL_FACTOR = 1.0f;
        //is is showing pages
        public bool IsPageStatus
        {
            get;
            set;
        }
                                                                                                            
        public float DefaultDistance { get; set; }          
        public Image Image { get; set; }                    
        public Transform ReticleTransform { get; set; }     
        public Transform Camera { get; set; }               

        #region Private Members

        private void Start()                                
        {
            // When this returns early, originalScale stays zero, which SetPosition later treats as
            // "not yet captured". originalColor stays transparent black, which SetFocusOn treats
            // the same way.
            if (VRPlayer.GUIs.HandleController.Instance.IsUseHandle || ReticleTransform == null || Image == null)
            {
                return;
            }

            originalScale = ReticleTransform.localScale;        
            originalColor = Image.color;                        
        }

        public void SetPosition()                           
        {
            if (VRPlayer.GUIs.HandleController.Instance.IsUseHandle || ReticleTransform == null)
            {
                return;
            }
            // Camera is not null-checked, so it must be assigned before this is called.
            ReticleTransform.position = Camera.position + Camera.forward * DefaultDistance;
            // A zero baseline means Start skipped the capture, so the current scale becomes the
            // baseline now. The second check still guards against a transform whose own scale is
            // zero.
            if (originalScale == Vector3.zero)
            {
                originalScale = ReticleTransform.localScale;        
            }
            if (!IsPageStatus && originalScale != Vector3.zero)
            {
                // For example, a baseline of 0.01 at distance 5 gives 0.05, which keeps the
                // on-screen size constant as the distance changes.
                ReticleTransform.localScale = originalScale * DefaultDistance;
            }
        }

        /// <summary>
        /// Same capture rule as the other overload, but the scale follows the hit distance, so a
        /// hit 3 units away gives three times the baseline.
        /// </summary>
        public void SetPosition(RaycastHit hit)             
        {
            if (VRPlayer.GUIs.HandleController.Instance.IsUseHandle)
            {
                return;
            }
            if (ReticleTransform != null)
            {
                ReticleTransform.position = hit.point;
                if (originalScale == Vector3.zero)
                {
                    originalScale = ReticleTransform.localScale;        
                }
                if (!IsPageStatus && originalScale != Vector3.zero)
                {
                    ReticleTransform.localScale = originalScale * hit.distance;
                }
            }
        }


        /// <summary>
        /// Doubles the current scale on focus and keeps it on unfocus, so repeated focus calls
        /// compound until SetPosition rescales from the baseline. The colour switches between
        /// FOCUS_ON_COLOR and the colour captured in Start or on the first call.
        /// </summary>
        public void SetFocusOn(bool focus)
        {
            if (IsPageStatus || VRPlayer.GUIs.HandleController.Instance.IsUseHandle || ReticleTransform == null || Image == null)
            {
                return;
            }
            if (originalColor == new Color(0f, 0f, 0f, 0f))
            {
                originalColor = Image.color;
            }
            if (focus)
            {
                targetScale = new Vector3(ReticleTransform.localScale.x * SCALE_MULTIPLY_FACTOR, ReticleTransform.localScale.y * SCALE_MULTIPLY_FACTOR, ReticleTransform.localScale.z * SCALE_MULTIPLY_FACTOR);
                Image.color = FOCUS_ON_COLOR;
            }
            else
            {
                targetScale = new Vector3(ReticleTransform.localScale.x * SCALE_NORMAL_FACTOR, ReticleTransform.localScale.y * SCALE_NORMAL_FACTOR, ReticleTransform.localScale.z * SCALE_NORMAL_FACTOR);
                Image.color = originalColor;
            }
            ReticleTransform.localScale = targetScale;
        }

        #endregion
    }
}
