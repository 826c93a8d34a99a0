/*
 * Keeps one VRDeviceManager alive across scene loads and switches VR rendering on at its render
 * scale. Awake claims the static instance or destroys a later duplicate's object. Instance falls
 * back to a scene search when it is read before any Awake has run.
 */
using UnityEngine;
using UnityEngine.VR;


namespace VRStandardAssets.Utils
{
    public class VRDeviceManager : MonoBehaviour
    {

        #region Fields

        private static VRDeviceManager s_Instance;

        /// <summary>
        /// Make prefab availabe for static/singleton retreival
        /// </summary>
        public static VRDeviceManager Instance
        {
            get
            {
                // A found object is marked persistent here. Its own Awake later sees itself as the
                // instance, so it neither destroys nor re-registers itself.
                if (s_Instance == null)
                {
                    s_Instance = FindObjectOfType<VRDeviceManager>();
                    //Sets this to not be destroyed when reloading scene
                    if (s_Instance != null)
                        DontDestroyOnLoad(s_Instance.gameObject);
                }

                return s_Instance;
            }
        }

        [SerializeField] private float m_RenderScale = 1.4f;


        #endregion

        #region Methods	

        private void Awake()
        {
            // If no VRDeviceManager instance currently exists, then set this to be it.
            if (s_Instance == null)
            {
                s_Instance = this;
                //Sets this to not be destroyed when reloading scene
                DontDestroyOnLoad(this);
            }

            // Otherwise, if the instance is not this object, destroy this object.
            else if (this != s_Instance)
            {
                Destroy(this.gameObject);
            }

            // A duplicate also reaches this call, because Destroy is deferred to frame end, so
            // VRSettings is set again on that path.
            SetupVR();
        }

        /// <summary>
        /// Enable VR support and apply the render scale.
        /// </summary>
        private void SetupVR()
        {
            VRSettings.enabled = true;
            VRSettings.renderScale = m_RenderScale;
        }
        #endregion

    }
}
