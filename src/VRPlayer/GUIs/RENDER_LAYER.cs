/*
 * The values are explicit and not consecutive: BOTH is 0, LEFT is 8 and RIGHT is 9.
 */
namespace VRPlayer.GUIs
{
    /// <summary>
    /// 渲染层：双眼可见、仅左眼、仅右眼
    /// </summary>
    public enum RENDER_LAYER
    {
        BOTH = 0,
        LEFT = 8,
        RIGHT = 9
    }
}
