namespace VRPlayer.Constants
{
    /// <summary>
    /// 场景类型常量
    /// </summary>
    public class SceneType
    {
        public const string NOVICE_HELP = "NoviceHelp";
        public const string LOADING = "Loading";
        public const string MAIN_MENU = "MainMenu";
        public const string VIDEO_PLAYER = "VideoPlayer";
    }
}
