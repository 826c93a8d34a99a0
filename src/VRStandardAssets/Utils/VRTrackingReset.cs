/*
 * Re-centers head tracking on every pause and every resume, because OnApplicationPause fires for
 * both.
 */
using UnityEngine;
using UnityEngine.VR;

namespace VRStandardAssets.Utils
{
    public class VRTrackingReset : MonoBehaviour
    {
        private void OnApplicationPause(bool pauseStatus) {
            InputTracking.Recenter();
        }
    }
}
