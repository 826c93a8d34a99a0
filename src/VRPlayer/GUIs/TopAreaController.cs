using UnityEngine;

namespace VRPlayer.GUIs
{
    /// <summary>
    /// 顶部视频显示控制区域
    /// </summary>
    public class TopAreaController : MonoBehaviour
    {
    }
}
