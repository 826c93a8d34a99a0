/*
 * Holds the string keys that interface code uses to look up its texts, grouped by screen. The
 * groups are loading, main categories and empty-folder messages, the thumbnail menu, the AIR_PLAY
 * screens, definition levels, the extension menu, dialogs, the novice tutorial, permissions,
 * subtitle and track loading, settings, hot links, scene categories and hint texts. Each key is a
 * C# const, so its value is compiled into every caller. Only the value string, not the constant
 * name, has to match the entry in each language's text data, character for character.
 */
namespace VRPlayer.i18n
{
    /// <summary>
    /// The class holds nothing but constants, so callers read them as Languages.NAME without
    /// creating an instance.
    /// </summary>
    public class Languages
    {

        /* 首页加载语言 */
        public const string LOADING = "LOADING";
        public const string TAP_TO_REPOSITION = "TAP_TO_REPOSITION";

        /* 主页目录语言 start */
        public const string CATEGORY_LOCAL_VIDEO = "CATEGORY_ALL";
        /// <summary>
        /// The values here differ from the constant names. CATEGORY_LOCAL_VIDEO resolves to the
        /// CATEGORY_ALL key and CATEGORY_FEATURED_VIDEO to CATEGORY_CAMERA, so a search of the text
        /// data must use the value strings.
        /// </summary>
        public const string CATEGORY_FEATURED_VIDEO    = "CATEGORY_CAMERA";
        public const string CATEGORY_AIR_PLAY      = "CATEGORY_AIR_PLAY";
        public const string CATEGORY_SETTING = "CATEGORY_SETTING";


        public const string EMPTY_LOCAL_VIDEO          = "EMPTY_LOCAL_VIDEO";
        /// <summary>
        /// This is a separate key from EMPTY_LOCAL_VIDEO, and the caller chooses between the two.
        /// </summary>
        public const string EMPTY_LOCAL_VIDEO_IOS = "EMPTY_LOCAL_VIDEO_IOS";
        public const string EMPTY_SAMPLE_VIDEO = "EMPTY_SAMPLE_VIDEO";

        public const string EMPTY_AIRPLAY_VIDEO   = "EMPTY_AIRPLAY_VIDEO";
        public const string EMPTY_FEATURED_VIDEO    = "EMPTY_FEATURED_VIDEO";

        public const string ROOT_FOLDER_TITLE          = "ROOT_FOLDER_TITLE";

        public const string NO_SUBTITLE                = "NO_SUBTITLE";
        /// <summary>
        /// The title key and its description key are separate entries, so each language needs both.
        /// </summary>
        public const string NO_SUBTITLE_DESCRIPTION    = "NO_SUBTITLE_DESCRIPTION";
        /* 主页目录语言 end   */
        
        
        /* 缩略图菜单语言 start */
        public const string IMAGE_DISPLAY = "IMAGE_DISPLAY";
        public const string VRPLAY        = "VRPLAY";

        public const string AUTO          = "AUTO";
        public const string SCREEN_SIZE   = "SCREEN_SIZE";
        public const string SCREEN_DIS    = "SCREEN_DIS";
        public const string IMAGE_ROTATE       = "IMAGE_ROTATE";
        public const string SCREEN_LIGHT  = "SCREEN_LIGHT";
        
        public const string MIRROR        = "MIRROR";
        public const string SWAP_EYES     = "SWAP_EYES";
        public const string SINGLE_EYE    = "SINGLE_EYE";
        public const string RESET         = "RESET";

        public const string SEARCH        = "SEARCH";
        public const string SEARCH_PROGRESS = "SEARCH_PROGRESS";
        public const string FOUNDING      = "FOUNDING";

        /*AIR_PLAY*/
        public const string AIR_PLAY_NOTICE_LINE1 = "AIR_PLAY_NOTICE_LINE1";
        /// <summary>
        /// The notice is split into four keys, one per line. Adding a line means adding a key here
        /// and an entry in every language.
        /// </summary>
        public const string AIR_PLAY_NOTICE_LINE2 = "AIR_PLAY_NOTICE_LINE2";
        public const string AIR_PLAY_NOTICE_LINE3 = "AIR_PLAY_NOTICE_LINE3";
        public const string AIR_PLAY_NOTICE_LINE4 = "AIR_PLAY_NOTICE_LINE4";
        /// <summary>
        /// This is only a label key; no address is stored in this class.
        /// </summary>
        public const string PHONE_IP_ADDRESS      = "PHONE_IP_ADDRESS";

        public const string AIR_PLAY_DISCOVERED_DEVICE = "AIR_PLAY_DISCOVERED_DEVICE";
        /// <summary>
        /// Singular and plural forms are separate keys, so the caller picks one by count rather
        /// than relying on the text data to handle plurals.
        /// </summary>
        public const string AIR_PLAY_DISCOVERED_DEVICE_PLURAL = "AIR_PLAY_DISCOVERED_DEVICE_PLURAL";

        public const string AIR_PLAY_CONNECT                  = "AIR_PLAY_CONNECT";
        public const string AIR_PLAY_CONNECT_FAILED           = "AIR_PLAY_CONNECT_FAILED";

        public const string AIR_PLAY_PLEASE_SELECT            = "AIR_PLAY_PLEASE_SELECT";

        public const string AIR_PLAY_DEVICE_SELECTED          = "AIR_PLAY_DEVICE_SELECTED";

        public const string AIR_PLAY_SEARCHING_FOR_DEVICES    = "AIR_PLAY_SEARCHING_FOR_DEVICES";
        /* 缩略图菜单语言 end */

        
        /* 清晰度语言 */
        public const string DEFINITION = "DEFINITION";
        /// <summary>
        /// There are five definition levels, from DEFINITION_LD up to DEFINITION_4K, each with its
        /// own key. DEFINITION itself is a separate key.
        /// </summary>
        public const string DEFINITION_LD = "DEFINITION_LD";
        public const string DEFINITION_SD = "DEFINITION_SD";
        public const string DEFINITION_HD = "DEFINITION_HD";
        public const string DEFINITION_FHD = "DEFINITION_FHD";
        public const string DEFINITION_4K = "DEFINITION_4K";

        /* 扩展菜单语言 */
        public const string EXTEND_SUBTITLES     = "SUBTITLES";
        /// <summary>
        /// The EXTEND_ constants drop that prefix in their values: EXTEND_SUBTITLES maps to
        /// SUBTITLES and EXTEND_SUBTITLE_TITLE to SUBTITLE_TITLE. The track keys below follow the
        /// same pattern, while EXTEND_BACK keeps the prefix.
        /// </summary>
        public const string EXTEND_SUBTITLE_TITLE= "SUBTITLE_TITLE";

        public const string EXTEND_TRACKS             = "TRACKS";
        public const string EXTEND_TRACK_TITLE        = "TRACK_TITLE";

        public const string EXTEND_BACK          = "EXTEND_BACK";

        public const string DIALOG_TITLE = "DIALOG_TITLE";
        public const string DIALOG_CONTENT = "DIALOG_CONTENT";
        public const string DIALOG_OK = "DIALOG_OK";
        public const string DIALOG_CANCEL = "DIALOG_CANCEL";
        public const string DIALOG_LOADING_OPEING = "DIALOG_LOADING_OPEING";


        /* 重置屏幕前提醒语 */
        public const string RECENTER_HINT = "RECENTER_HINT";

        public const string SETTING_LOCK = "SETTING_LOCK";
        /// <summary>
        /// These are lock-mode keys. The double-click exit keys for lock mode appear further down
        /// in this class.
        /// </summary>
        public const string SETTING_EXIT_LOCK_MODE = "SETTING_EXIT_LOCK_MODE";

        /* 新手模式layer1 start */
        public const string NOVICE_SETUP_1_HINT = "NOVICE_SETUP_1_HINT";
        /// <summary>
        /// Tutorial keys are numbered by step. Step 1 has extra keys for its play and button texts,
        /// and steps 3 to 7 form the second group below.
        /// </summary>
        public const string NOVICE_SETUP_1_HINT_TO_PLAY = "NOVICE_SETUP_1_HINT_TO_PLAY";
        public const string NOVICE_SETUP_1_BUTTON_HINT = "NOVICE_SETUP_1_BUTTON_HINT";
        public const string NOVICE_SETUP_2_HINT = "NOVICE_SETUP_2_HINT";
        /* 新手模式layer1 end   */

        /* 新手模式layer2 start */
        public const string NOVICE_SETUP_3_HINT = "NOVICE_SETUP_3_HINT";
        public const string NOVICE_SETUP_4_HINT = "NOVICE_SETUP_4_HINT";
        public const string NOVICE_SETUP_5_HINT = "NOVICE_SETUP_5_HINT";

        public const string NOVICE_SETUP_6_HINT = "NOVICE_SETUP_6_HINT";
        /// <summary>
        /// Step 6 has a second hint key. Step 7 has two button keys, one ending in TO_MAIN and one
        /// in TO_PLAY.
        /// </summary>
        public const string NOVICE_SETUP_6_HINT_2 = "NOVICE_SETUP_6_HINT_2";

        public const string NOVICE_SETUP_7_HINT = "NOVICE_SETUP_7_HINT";
        public const string NOVICE_SETUP_7_BUTTON_HINT_TO_MAIN = "NOVICE_SETUP_7_BUTTON_HINT_TO_MAIN";
        public const string NOVICE_SETUP_7_BUTTON_HINT_TO_PLAY = "NOVICE_SETUP_7_BUTTON_HINT_TO_PLAY";
        /* 新手模式layer2 end   */

        public const string NOVICE_SKIP = "NOVICE_SKIP";
        public const string NOVICE_HELP          = "NOVICE_HELP";
        
        /* 权限请求语言 */
        public const string PERMISSION_REQUEST                  = "PERMISSION_REQUEST";

        public const string PERMISSION_INIT_ERROR               = "PERMISSION_INIT_ERROR";
        
        public const string PERMISSION_READ_EXTERNAL_STORAGE    = "PERMISSION_READ_EXTERNAL_STORAGE";
        public const string PERMISSION_READ_PHONE_STATE         = "PERMISSION_READ_PHONE_STATE";

        public const string PERMISSION_READ_EXTERNAL_STORAGE_DENIED = "PERMISSION_READ_EXTERNAL_STORAGE_DENIED";
        /// <summary>
        /// Each permission key has a matching _DENIED key, and both must exist in every language.
        /// </summary>
        public const string PERMISSION_READ_PHONE_STATE_DENIED = "PERMISSION_READ_PHONE_STATE_DENIED";

        public const string PERMISSION_NEXT     = "PERMISSION_NEXT";

        /* 字幕加载成功 */
        public const string SUBTITLE_LOAD_SUCCESS = "SUBTITLE_LOAD_SUCCESS";

        /* 字幕加载失败 */
        public const string SUBTITLE_LOAD_ERROR   = "SUBTITLE_LOAD_ERROR";

        /* 音轨加载成功 */
        public const string AUDIO_TRACK_LOAD_SUCCESS = "AUDIO_TRACK_LOAD_SUCCESS";

        /* 加载失败 重试 */
        public const string LOAD_FAILED          = "LOAD_FAILED";
    

        /* 设置控件 */
        public const string SETTING_INTERACTION_HANDLE = "SETTING_INTERACTION_HANDSHANK";
        /// <summary>
        /// The values differ from the constant names: SETTING_INTERACTION_HANDLE maps to
        /// SETTING_INTERACTION_HANDSHANK and SETTING_INTERACTION_HEADER to
        /// SETTING_INTERACTION_HEAD.
        /// </summary>
        public const string SETTING_INTERACTION_HEADER = "SETTING_INTERACTION_HEAD";
        public const string SETTING_AUTO_RECOGNIZE       = "SETTING_AUTO_RECOGNIZE";
        public const string SETTING_SUBTITLE             = "SETTING_SUBTITLE";
        public const string SETTING_ENTER_NOVICE         = "SETTING_ENTER_NOVICE";
        /// <summary>
        /// SETTING_VERSION is a label key; no version text is held in this class.
        /// </summary>
        public const string SETTING_VERSION              = "SETTING_VERSION";

        /* 热点链接 */
        public const string HOT_LINK_URLS                = "HOT_LINK_URLS";
        /// <summary>
        /// HOT_LINK_URLS is a text key like the rest here, not a list of addresses.
        /// </summary>
        public const string HOT_LINK_HINT                = "HOT_LINK_HINT";
        public const string HOT_LINK_SWITCH              = "HOT_LINK_SWITCH";
        public const string HOT_LINK_PARSE_ERROR         = "HOT_LINK_PARSE_ERROR";

        /* 小白模式分类 */
        public const string CATEGORY_FOUND               = "CATEGORY_FOUND";
        public const string SCENE_CINEMA                 = "SCENE_CINEMA";
        public const string SCENE_DARK                   = "SCENE_DARK";
        public const string SCENE_STARTS                 = "SCENE_STARTS";
        public const string GOT_IT             = "GOT_IT";

        /* 电脑版提示 */
        public const string PC_HINT_TEXT             = "PC_HINT_TEXT";
        public const string PC_HINT_SMALL_TEXT             = "PC_HINT_SMALL_TEXT";
        /// <summary>
        /// DOUBLE_CLICK_EXIT_LOCK_MODE and its _CARDBOARD variant below are separate keys, and the
        /// caller chooses between them.
        /// </summary>
        public const string DOUBLE_CLICK_EXIT_LOCK_MODE = "DOUBLE_CLICK_EXIT_LOCK_MODE";

        /* GearVR */
        public const string DOUBLE_CLICK_EXIT_LOCK_MODE_CARDBOARD = "DOUBLE_CLICK_EXIT_LOCK_MODE_CARDBOARD";
        public const string VIVE_CONTROLLER_HELP      = "VIVE_CONTROLLER_HELP";

        /// <summary>
        /// This is a separate key from ROOT_FOLDER_TITLE above, and each needs its own entry in the
        /// text data.
        /// </summary>
        public const string PC_ROOT_DIRECTORY             = "PC_ROOT_DIRECTORY";
    }
}
