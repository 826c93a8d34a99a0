/*
 * Values rise with quality in declared order, LD as 0 through _4K as 4.
 */
namespace VRPlayer.Constants
{
    /// <summary>
    /// 清晰度，由低到高
    /// </summary>
    public enum VideoDefinitionType
    {
        LD,
        SD,
        HD,
        FHD,
        _4K
    }
}
