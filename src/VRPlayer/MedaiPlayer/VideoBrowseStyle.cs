/*
 * FlatStyle is 0, so it is the default for an unset field of this type.
 */
namespace VRPlayer.MedaiPlayer
{
    /// <summary>
    /// 列表浏览方式：平铺或按文件夹
    /// </summary>
    public enum VideoBrowseStyle
    {
        FlatStyle,
        FolderStyle
    }
}
