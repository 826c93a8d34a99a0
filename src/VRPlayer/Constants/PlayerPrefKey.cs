namespace VRPlayer.Constants
{
    /// <summary>玩家偏好存储Key</summary>
    public class PlayerPrefKey
    {
        public const string FIRST_MAIN_UI = "FIRST_MAIN_UI";
        
        /// <summary>标识字符</summary>
        public const string LAST_TAB = "LAST_TAB";

        /// <summary>视频浏览模式</summary>
        public const string BROWSE_STYLE_PREF_KEY = "BROWSE_STYLE_PREF_KEY";

        /// <summary>新手引导完成</summary>
        public const string FINISHED_MAIN_MENU_NUX_PREF_KEY = "FINISHED_MAIN_MENU_NUX_PREF_KEY";

        /// <summary>视频播放器水平距离</summary>
        public const string VIDEO_2D_RENDER_DISTANCE = "VIDEO_RENDERER_TRANSLATE";

        /// <summary>音量</summary>
        public const string VOLUME_VALUE = "VOLUME_VALUE";

        /// <summary>首播视频</summary>
        public const string FIRST_PLAY_VIDEO = "FIRST_PLAY_VIDEO";

        /// <summary>首放VR视频</summary>
        public const string FIRST_PLAY_VR_VIDEO = "FIRST_PLAY_VR_VIDEO";

        /// <summary>新手引导标记</summary>
        public const string NOVICEING = "NOVICEING";

        /// <summary>权限测试</summary>
        public const string PERMISSION_CHECK = "PERMISSION_CHECK";

        /// <summary>设置-交互方式</summary>
        public const string SETTING_INTERACTION = "SETTING_INTERACTION";

        /// <summary>设置-开启/关闭自动识别</summary>
        public const string SETTING_AUTO_RECOGNIZE = "SETTING_AUTO_RECOGNIZE";

        /// <summary>设置-PC字幕样式</summary>
        public const string SETTING_PC_SUBITLE = "SETTING_PC_SUBITLE";

        /// <summary>历史连接设备</summary>
        public const string HISTORY_DEVICES_JSON = "HISTORY_DEVICES_JSON";

        /// <summary>第一次切换到手柄模式</summary>
        public const string FIRST_HANDLE_MODE = "FIRST_HANDLE_MODE";

        /// <summary>skyboxType</summary>
        public const string SKY_BOX_TYPE = "SKY_BOX_TYPE";

        /// <summary>第一次打开windows播放器</summary>
        public const string FIRST_OPEN_VIDEOPLAYER_IN_WINDOWS = "FIRST_OPEN_VIDEOPLAYER_IN_WINDOWS"; 
        
        /// <summary>文件管理工作路径</summary>
        public const string FILE_MANAGER_WORKING_PATH = "FILE_MANAGER_WORKING_PATH";

        /// <summary>文件管理排序</summary>
        public const string FILE_MANAGER_LIST_ORDER = "FILE_MANAGER_LIST_ORDER";
    }
}
