/*
 * NONE is 0, so an unset field of this type means flat 2D.
 */
namespace VRPlayer.Constants
{
    /// <summary>
    /// 投影类型：2D、180度、360度
    /// </summary>
    public enum VideoProjectionType
    {
        NONE,
        _180,
        _360
    }
}
