/*
 * Collects the string names and parameter keys for analytics events as compile-time constants, so
 * every caller of PluginUtils.Umeng.Event uses the same spelling. Values are sent as they stand,
 * so editing a value changes which event is recorded, while renaming a constant changes only the
 * code.
 */
using UnityEngine;

namespace VRPlayer.Constants{
	/// <summary>
	/// Holds only const strings and no instance state. Members are reached through the type name,
	/// as in UmengEventType.UNITY_AIRPLAY_VIDEOS.
	/// </summary>
	public class UmengEventType {
		/// <summary>
		/// These are launch and click events for the home screen, the per-source refresh buttons
		/// and the browser mode switch. Each value is its constant's name in lower case.
		/// </summary>
		public const string UNITY_LAUNCH_VR = "unity_launch_vr";
		public const string UNITY_CLICK_LOCAL_VIDEO = "unity_click_local_video";
		public const string UNITY_CLICK_REFRESH = "unity_click_refresh";
		public const string UNITY_CLICK_REFRESH_AIRPLAY = "unity_click_refresh_airplay";
		public const string UNITY_CLICK_REFRESH_LOCAL = "unity_click_refresh_local";
		public const string UNITY_CLICK_REFRESH_SAMPLE = "unity_click_refresh_sample";
		public const string UNITY_CLICK_FEATURED_VIDEO = "unity_click_featured_video";
		public const string UNITY_CLICK_AIRPLAYER = "unity_click_airplayer";
		public const string UNITY_CLICK_SWITCH_BROWSER_MODE = "unity_click_switch_browser_mode";
		public const string UNITY_CONNECT_AIRPLAYER = "unity_connect_airplayer";

		public const string UNITY_PLAYER_VIDEO = "unity_player_video";
		/// <summary>
		/// Its value has no unity_ prefix, the same form as UNITY_AIRPLAYER_ERROR_ERROR_CONTENT,
		/// which AirPlayDataService uses as a parameter key rather than as an event name.
		/// </summary>
		public const string UNITY_PLAYER_VIDEO_VIDEO_PATH = "video_path";

		public const string UNITY_CLICK_SUBTITLE = "unity_click_subtitle";

		/// <summary>
		/// AirPlayDataService sends UNITY_AIRPLAYER_ERROR with a one-entry dictionary under this
		/// key. The entry holds the request's error text, a space, and the location it tried to
		/// reach.
		/// </summary>
		public const string UNITY_AIRPLAYER_ERROR_ERROR_CONTENT = "error_content";
		public const string UNITY_AIRPLAYER_ERROR = "unity_airplayer_error";
		public const string UNITY_HTTP_SEARCH_AIRPLAYER = "unity_http_search_airplayer";
		public const string UNITY_MANUAL_SEARCHED = "unity_manual_searched";
		/// <summary>
		/// These are playback control events from the player menu, running from pause through
		/// recenter.
		/// </summary>
		public const string UNITY_MENU = "unity_menu";
		public const string UNITY_PAUSE = "unity_pause";
		public const string UNITY_PLAY = "unity_play";
		public const string UNITY_RESTART = "unity_restart";
		public const string UNITY_PRE = "unity_pre";
		public const string UNITY_NEXT = "unity_next";
		public const string UNITY_VOLUME = "unity_volume";
		public const string UNITY_DISTANCE = "unity_distance";
		public const string UNITY_PROGRESS_AJUSTS = "unity_progress_ajusts";
		public const string UNITY_NODS = "unity_nods";
		public const string UNITY_RECENTER = "unity_recenter";
		public const string UNITY_SMAPLE_PLAYS = "unity_smaple_plays";
		public const string UNITY_AIRPLAY_PLAYS = "unity_airplay_plays";
		public const string UNITY_LOCAL_PLAYS = "unity_local_plays";
		public const string UNITY_FIRST_OPEN_APP = "unity_first_open_app";
		public const string UNITY_FIRST_PLAY_VR_VIDEO = "unity_first_play_vr_video";
		/// <summary>
		/// Unlike the other values, this one is upper case. Event names are compared as plain
		/// strings, so it is recorded as a different name from any lower-case form.
		/// </summary>
		public const string UNITY_TRACK_CLICK = "UNITY_TRACK_CLICK";

		/// <summary>
		/// AirPlayDataService sends UNITY_RECEIVE_PC_PUSH, with no parameters, each time an
		/// outside-chain reply parses and its code is not 5006.
		/// </summary>
		public const string UNITY_RECEIVE_PC_PUSH = "unity_receive_pc_push";
		public const string UNITY_RECEIVE_SUCCESS_PLAY = "unity_receive_success_play";

		public const string UNITY_AUDIO_TRACK_UI = "unity_audio_track_ui";
		public const string UNITY_SUBTITLE_UI = "unity_subtitle_ui";
		public const string UNITY_PLAYER_RECENTER = "unity_player_recenter";
		public const string UNITY_PLAYER_RECENTER_TIME = "unity_player_recenter_time";
		public const string UNITY_PLAY_LOCAL_TIME = "unity_play_local_time";
		public const string UNITY_PLAY_AIRPLAY_TIME = "unity_play_airplay_time";
		public const string UNITY_PLAY_HOT_LINK_TIME = "unity_play_hot_link_time";
		public const string UNITY_PLAY_SAMPLE_TIME = "unity_play_sample_time";

		public const string UNITY_CACHING_COUNT = "unity_caching_count";

		//新手引导点击
		public const string UNITY_NOVICE_HELP = "unity_novice_help";
		//新手引导点击跳过
		public const string UNITY_NOVICE_SKIP = "unity_novice_skip";
		/// <summary>
		/// These are the lock, unlock and language switching events.
		/// </summary>
		public const string UNITY_LOCK_MODE = "unity_lock_mode";
		public const string UNITY_UNLOCK_MODE = "unity_unlock_mode";
		public const string UNITY_MULTI_LANGUAGE = "unity_multi_language";

		/// <summary>
		/// These are handheld controller events: connect, disconnect, and the trigger, normal, home
		/// and back buttons. The handshank spelling is part of each value and must stay as is to
		/// keep the same event names.
		/// </summary>
		public const string UNITY_HANDSHANK_CONNECTED = "unity_handshank_connected";
		public const string UNITY_HANDSHANK_BREAK = "unity_handshank_break";
		public const string UNITY_HANDSHANK_TRIGGER = "unity_handshank_trigger";
		public const string UNITY_HANDSHANK_NORMAL_DOWN = "unity_handshank_normal_down";
		public const string UNITY_HANDSHANK_HOME = "unity_handshank_home";
		public const string UNITY_HANDSHANK_BACK = "unity_handshank_back";

		//本地视频数量
		public const string UNITY_LOCAL_VIDEOS = "unity_local_videos";
		//AirPlay视频数量
		public const string UNITY_AIRPLAY_VIDEOS = "unity_airplay_videos";
		//新增的本地视频
		public const string UNITY_LOCAL_INCREMENT_VIDEOS = "unity_local_increment_videos";
		//法一判定为最优解成功率
		public const string UNITY_BEST_PLAY_MODE_SUCCES_RATE = "unity_best_play_mode_succes_rate";
		//法一判定为最优解失败率
		public const string UNITY_BEST_PLAY_MODE_FAIL_RATE = "unity_best_play_mode_fail_rate";

		//180度视频 进度调节的范围分布
		public const string UNITY_180_ADJUST_DISTANCE = "unity_180_adjust_distance";
		//360度视频 进度调节的范围分布
		public const string UNITY_360_ADJUST_DISTANCE = "unity_360_adjust_distance";
		//在某个视频中拉进度 只要再视频内 一个月埋一次这个点
		public const string UNITY_PROGRESS_ADJUST_DISTANCE = "unity_progress_adjust_distance";

		//统计点击开关HotLInk次数
		public const string UNITY_HOT_LINK_SWITCH= "unity_hot_link_switch";
		//统计vr切换HotLink位置
		public const string UNITY_HOT_LINK_POSITION = "unity_hot_link_position";
		//打开中国地区
		public const string UNITY_HOT_LINK_CHINA = "unity_hot_link_china";
		/// <summary>
		/// This is the counterpart of UNITY_HOT_LINK_CHINA in the hot link group, next to
		/// UNITY_HOT_LINK_VIDEO_PERCENT.
		/// </summary>
		public const string UNITY_HOT_LINK_NO_CHINA = "unity_hot_link_no_china";
		public const string UNITY_HOT_LINK_VIDEO_PERCENT = "unity_hot_link_video_percent";

		//设置
		//点击头部tab
		public const string UNITY_SETTING_TAB = "unity_setting_tab";
		//设置点击手柄
		public const string UNITY_SETTING_HANDLE_SWITCH= "unity_setting_handle_switch";
		//是否开启语音识别
		public const string UNITY_SETTING_REGONIZE_SWITCH= "unity_setting_regonize_switch";
		//是否开启pc端字幕
		public const string UNITY_SETTING_PC_SUBTITLE = "unity_setting_pc_subtitle";
		//从设置点击新手引导
		public const string UNITY_SETTING_NOVICE = "unity_setting_novice";

		//AirPlayer主界面
		//自动连接AirPlay
		public const string UNITY_AIRPLAY_AUTO_CONNECT = "unity_airplay_auto_connect";
		//断开链接
		public const string UNITY_AIRPLAY_BREAK_CONNECT = "unity_airplay_break_connect";

		//最上面tab切换
		public const string UNITY_TABS = "unity_tabs";
		/// <summary>
		/// These two share the unity_tab_ prefix. UNITY_TABS does not share it, so a prefix match
		/// on unity_tab_ finds only these two.
		/// </summary>
		public const string UNITY_TAB_VIDEO = "unity_tab_video";
		public const string UNITY_TAB_VIDEO_URL = "unity_tab_video_url";

		/// <summary>
		/// These are scene events: the scenes button and the two scene choices, dark and stars.
		/// </summary>
		public const string UNITY_SCENES_BUTTON = "unity_scenes_button";
		public const string UNITY_SCENES_DARK = "unity_scenes_dark";
		public const string UNITY_SCENES_STARS = "unity_scenes_stars";

		//外链横幅
		public const string UNITY_EXTERNAL_LINK = "unity_external_link";

		//VR设置
		//显示方式选择
		public const string UNITY_VRSETTING_MIRROR = "unity_vrsetting_mirror";
		/// <summary>
		/// These are the other two display mode choices next to UNITY_VRSETTING_MIRROR. Each choice
		/// is its own event name.
		/// </summary>
		public const string UNITY_VRSETTING_SINGLE = "unity_vrsetting_single";
		public const string UNITY_VRSETTING_SWAP = "unity_vrsetting_swap";
		//点击确定按钮确认选择了VR设置
		public const string UNITY_VRSETTING_FINAL = "unity_vrsetting_final";

		//视频设置
		//屏幕比例
		public const string UNITY_SCREENSETTING_AUTO = "unity_screensetting_auto";
		/// <summary>
		/// These are the ratio choices next to UNITY_SCREENSETTING_AUTO. Each ratio is a separate
		/// event name, so a new ratio needs its own constant.
		/// </summary>
		public const string UNITY_SCREENSETTING_11 = "unity_screensetting_11";
		public const string UNITY_SCREENSETTING_43 = "unity_screensetting_43";
		public const string UNITY_SCREENSETTING_169 = "unity_screensetting_169";
		public const string UNITY_SCREENSETTING_1610 = "unity_screensetting_1610";
		public const string UNITY_SCREENSETTING_219 = "unity_screensetting_219";
		//视频缩放操作
		public const string UNITY_SCREENSETTING_SIZE = "unity_screensetting_size";
		//视频位置操作
		public const string UNITY_SCREENSETTING_DIS = "unity_screensetting_dis";
		//屏幕亮度操作
		public const string UNITY_SCREENSETTING_LIGHT = "unity_screensetting_light";
		//屏幕角度操作
		public const string UNITY_SCREENSETTING_ROT = "unity_screensetting_rot";
		//点击确定按钮
		public const string UNITY_SCREENSETTING_FINAL = "unity_screensetting_final";

		//播放设置
		//字幕选项
		public const string UNITY_CCSETTING_SUBTITLE = "unity_ccsetting_subtitle";
		/// <summary>
		/// These are the remaining subtitle settings choices next to UNITY_CCSETTING_SUBTITLE: none
		/// and track.
		/// </summary>
		public const string UNITY_CCSETTING_NONE = "unity_ccsetting_none";
		public const string UNITY_CCSETTING_TRACK = "unity_ccsetting_track";
		//播放条件下点击音轨按钮
		public const string UNITY_CCSETTING_TRACKCLICK = "unity_ccsetting_trackclick";
		//播放条件下点击字幕按钮
		public const string UNITY_CCSETTING_SUBTITLECLICK = "unity_ccsetting_subtitleclick";

		//解析错误
		//demo 解析失败
		public const string UNITY_SAMPLE_PARSE_ERROR = "unity_sample_parse_error";
		//热映大片 解析失败
		public const string UNITY_HOT_PARSE_ERROR = "unity_hot_parse_error";
		//上传视频格式不对
		public const string UNITY_UPLOAD_VIDEO_TYPE_ERROR = "unity_upload_video_type_error";
	}
}
