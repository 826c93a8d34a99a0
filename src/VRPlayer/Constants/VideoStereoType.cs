/*
 * NONE is 0, so an unset field of this type means an ordinary picture.
 */
namespace VRPlayer.Constants
{
    /// <summary>
    /// 立体类型：普通、左右、上下
    /// </summary>
    public enum VideoStereoType
    {
        NONE,
        LeftRight,
        UpDown
    }
}
