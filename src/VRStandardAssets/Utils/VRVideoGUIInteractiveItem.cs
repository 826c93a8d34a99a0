/*
 * Adds three Inspector-set flags to VRInteractiveItem for the code that handles this item while it
 * is gazed at. The flags can be read but not set at run time. The events and the IsOver state come
 * unchanged from the base class.
 */
using UnityEngine;
using UnityEngine.VR;

namespace VRStandardAssets.Utils
{
    public class VRVideoGUIInteractiveItem : VRInteractiveItem
    {
        /// <summary>
        /// 鼠标悬停时 是否将此节点重置初始化为 disable
        /// </summary>
        [SerializeField] private bool m_CanDeactivateWhenGazing;
        /// <summary>
        /// 鼠标悬停时 是否向上运动 是否向下运动
        /// </summary>
        [SerializeField] private bool m_CanRotateXWhenGazing;
        /// <summary>
        /// 鼠标悬停时 是否向左运动 是否向右运动
        /// </summary>
        [SerializeField] private bool m_CanRotateYWhenGazing;

        public bool CanDeactivateWhenGazing {
            get { return m_CanDeactivateWhenGazing;}
        }

        public bool CanRotateXWhenGazing {
            get{ return m_CanRotateXWhenGazing; }
        }

        public bool CanRotateYWhenGazing {
            get{ return m_CanRotateYWhenGazing; }
        }
    }
}
