/*
 * Turns a click on the VRInteractiveItem of the same object into a call to
 * CylinderListController.PrevPageWrap.
 */
using VRStandardAssets.Utils;
using UnityEngine;

namespace VRPlayer.GUIs
{
    /*
     * 上页按钮
     */
    [RequireComponent(typeof(VRInteractiveItem))]
    public class PrePageButton : MonoBehaviour
    {
        /// <summary>
        /// 关联的控件
        /// </summary>
        private VRInteractiveItem vrInteractiveItem;

        /// <summary>
        /// 影片海报控件
        /// </summary>
        public CylinderListController cylinderListController;

        private void Awake()
        {
            // Fails at startup when no list controller is assigned.
            if (cylinderListController == null)
            {
                throw new MissingComponentException("CylinderListController not attached");
            }
        }

        private void OnEnable()
        {
            // The component is fetched again on each enable, because OnDisable drops the reference
            // after unsubscribing; RequireComponent keeps it on the object.
            vrInteractiveItem = GetComponent<VRInteractiveItem>();
            vrInteractiveItem.OnClick += HandleClick;
        }

        /// <summary>
        /// 上翻页按钮
        /// </summary>
        private void HandleClick()
        {
            cylinderListController.PrevPageWrap();
        }

        private void OnDisable()
        {
            vrInteractiveItem.OnClick -= HandleClick;
            vrInteractiveItem = null;
        }
    }
}
