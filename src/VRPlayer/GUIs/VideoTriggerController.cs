/*
 * Shows this canvas group only while the gaze is over its own interactive item or over any child
 * item, and otherwise sets alpha to zero. The object deactivates itself in Start, so it stays
 * hidden until other code activates it.
 */
using UnityEngine;
using VRStandardAssets.Utils;

namespace VRPlayer.GUIs
{
    public class VideoTriggerController : MonoBehaviour
    {
        private CanvasGroup canvasGroup;

        private VRVideoGUIInteractiveItem[] items;

        private VRVideoGUIInteractiveItem interactiveItem;

        private void Awake()
        {
            this.interactiveItem = GetComponent<VRVideoGUIInteractiveItem>();
            this.canvasGroup = GetComponent<CanvasGroup>();
            // Unity's GetComponentsInChildren also returns a component on this object itself, so
            // the child list can include interactiveItem.
            this.items = GetComponentsInChildren<VRVideoGUIInteractiveItem>();
        }

        private void Start()
        {
            this.gameObject.SetActive(false);
        }

        private void Update()
        {
            bool isAnyOver = false;
            foreach (VRVideoGUIInteractiveItem item in items)
            {
                isAnyOver |= item.IsOver;
            }

            this.canvasGroup.alpha = this.interactiveItem.IsOver || isAnyOver ? 1 : 0;
        }
    }
}
