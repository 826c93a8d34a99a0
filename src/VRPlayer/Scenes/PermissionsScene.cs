/*
 * Holds inspector references for the permission text and button; this class declares no behavior
 * of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;
using VRPlayer.GUIs;

namespace VRPlayer.Scenes
{
    public class PermissionsScene : VRInteractionScene
    {
        public Text permissionNext;
        public Text permissionHint;
        public GameObject permissionButton;
    }
}
