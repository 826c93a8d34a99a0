/*
 * The base for gaze-clicked dialog buttons. While enabled, it routes the required
 * VRInteractiveItem's OnClick to the subclass's HandleClick, and it unsubscribes on disable so
 * clicks stop.
 */
using UnityEngine;
using VRStandardAssets.Utils;

namespace VRPlayer.GUIs {

    [RequireComponent(typeof(VRInteractiveItem))]
    public abstract class BaseDialogButton : MonoBehaviour {

        VRInteractiveItem vrInteractiveItem;

		protected abstract void HandleClick();

        void OnEnable() {
            vrInteractiveItem = GetComponent<VRInteractiveItem>();
			vrInteractiveItem.OnClick += HandleClick;
        }

        void OnDisable() {
			vrInteractiveItem.OnClick -= HandleClick;
        }
    }
}
