/*
 * Values run in declared order, LOCAL as 0 through SETTING as 4.
 */
namespace VRPlayer.DataModels
{
    /// <summary>
    /// 主菜单标签类型
    /// </summary>
    public enum TabType
    {
        LOCAL,
        SAMPLE,
        AIRPLAY,
        WEB,
        SETTING
    }
}
