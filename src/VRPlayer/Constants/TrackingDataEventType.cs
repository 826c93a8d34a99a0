namespace VRPlayer.Constants
{
    /// <summary>
    /// 追踪数据事件类型
    /// </summary>
    public class TrackingDataEventType
    {
        /// <summary>用户登录</summary>
        public const string USER_LOGIN = "user_login";

        /// <summary>播放视频</summary>
        public const string PLAY_VIDEO = "play_video";

        /// <summary>加载影片</summary>
        public const string VIDEO_LOADED = "video_loaded";

        /// <summary>播放时长</summary>
        public const string VIDEO_PLAYED_SECONDS = "video_played_seconds";
        /// <summary>播放时长百分比</summary>
        public const string VIDEO_PLAYED_PERCENTAGE = "video_played_percentage";

        /// <summary>点击Airplay图标</summary>
        public const string AIR_PLAY_CLICK = "air_play_click";
        /// <summary>连接成功</summary>
        public const string AIR_PLAY_CONNECT = "air_play_connect";
        /// <summary>连接失败</summary>
        public const string AIR_PLAY_CONNECT_ERROR = "air_play_connect_error";

        /// <summary>点击分类</summary>
        public const string CATEGORY_CLICK = "category_click";
        /// <summary>浏览方式</summary>
        public const string BROWSE_STYLE = "browse_style";
        /// <summary>点击浏览方式</summary>
        public const string BROWSE_STYLE_CLICK = "browse_style_click";

        /// <summary>点击视频字幕</summary>
        public const string SUBTITLE_CLICK = "subtitle_click";
    }
}
