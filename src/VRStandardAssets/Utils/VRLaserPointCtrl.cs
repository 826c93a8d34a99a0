/*
 * Holds a VRInput reference set in the Inspector and has an empty Update.
 */
using UnityEngine;

namespace VRStandardAssets.Utils
{
    public class VRLaserPointCtrl : MonoBehaviour
    {
        public VRInput vrInput;

        void Update()
        {
        }
    }
}
