/*
 * Runs a two-page novice help screen. Awake checks the inspector references, and Start fills the
 * localized texts, shows the progress indicator, starts the help-video request on the
 * VideoSourceManager singleton and logs analytics. Update polls the singleton until
 * NoviceHelpVideo appears and binds it to videoItem once. The next button swaps page one for page
 * two and sets the "NOVICEING" preference. The skip button deletes that preference and fades out
 * to the main menu, with both clicks wired only while the component is enabled.
 */
using UnityEngine;
using VRPlayer.MedaiPlayer;
using VRPlayer.Scenes;
using UnityEngine.UI;
using VRStandardAssets.Utils;
using VRPlayer.Utils;
using VRPlayer.i18n;
using System.Collections.Generic;
using PluginUtils;

namespace VRPlayer.GUIs
{
	/// <summary>
	/// 帮助页面控制器
	/// </summary>
	public class NoviceHelpController : MonoBehaviour {
		/// <summary>
		/// 帮助场景
		/// </summary>
		public NoviceHelpScene scene;
		/// <summary>
		/// 帮助视频的条目
		/// </summary>
		public MainMenuVideoItem videoItem;
		/// <summary>
		/// 帮助第一页
		/// </summary>
		public GameObject setup1;
		/// <summary>
		/// 第二页
		/// </summary>
		public GameObject setup2;
		/// <summary>
		/// 进度条
		/// </summary>
		public GameObject progress;

		/// <summary>
		/// 点击下一步按钮的VR活动
		/// </summary>
		public VRInteractiveItem nextSetupVrItem;
		/// <summary>
		/// 点击直接跳过按钮的VR活动
		/// </summary>
		public VRInteractiveItem skipSetupVrItem;

		/// <summary>
		/// 跳过按钮文本
		/// </summary>
		public Text skipText;
		/// <summary>
		/// 第一页介绍文字
		/// </summary>
		public Text setup1HintText;
		/// <summary>
		/// 第二页介绍文字
		/// </summary>
		public Text setup2HintText;
		/// <summary>
		/// 直接进入按钮提示文字
		/// </summary>
		public Text nextText;
		/// <summary>
		/// 进度条文字
		/// </summary>
		public Text progressHint;

		/// <summary>
		/// 判断从服务器得到的数据是否初始化到小缩略图的数据，并显示到帮助界面
		/// </summary>
		private bool IsInitVideoItem = false;
		/// <summary>
		/// 视频ID
		/// </summary>
		private string videoId;

		void Awake () {
			if (progress == null) {
				// Awake runs before Start, so a missing reference stops the component at load time
				// instead of at its first use.
				throw new MissingComponentException ("Progress not attached!");
			}
			if (scene == null) {
				throw new MissingComponentException ("Scene not attached!");
			}
			if (setup1HintText == null) {
				throw new MissingComponentException ("Setup1HintText not attached!");
			}
			if (nextText == null) {
				throw new MissingComponentException ("NextText not attached!");
			}
			if (progressHint == null) {
				throw new MissingComponentException ("ProgressHint not attached!");
			}
			if (setup2HintText == null) {
				throw new MissingComponentException ("Setup2HintText not attached!");
			}
			if (videoItem == null) {
				throw new MissingComponentException ("VideoItem not attached!");
			}
			if (setup1 == null) {
				throw new MissingComponentException ("Setup 1 not attached!");
			}
			if (setup2 == null) {
				throw new MissingComponentException ("Setup 2 not attached!");
			}
			if (nextSetupVrItem == null) {
				throw new MissingComponentException ("NextSetupVrItem  not attached!");
			}
			if (skipSetupVrItem == null) {
				throw new MissingComponentException ("SkipSetupVrItem  not attached!");
			}
		}
		
		void Start ()
		{
			setup1HintText.text = Translation.GetLanguage ("NOVICE_SETUP_1_HINT");
			nextText.text = Translation.GetLanguage ("NOVICE_SETUP_1_BUTTON_HINT");
			setup2HintText.text = Translation.GetLanguage ("NOVICE_SETUP_2_HINT");
			skipText.text = Translation.GetLanguage ("NOVICE_SKIP");
			progressHint.text = Translation.GetLanguage ("LOADING");
			// The progress indicator stays visible until Update sees that the help video has
			// arrived.
			progress.SetActive (true);
			// The coroutine is owned by this behaviour, so Unity stops it if this object is
			// deactivated or destroyed before the request finishes.
			StartCoroutine (Singleton <VideoSourceManager>.Instance.NoviceHelpDataService.RequestNoviceVideo ());
			var param = new Dictionary<string,string>();
			// The step is sent as the string "1"; NextClick sends "2" for the second page.
			param.Add("step",1+"");
			Umeng.Event("unity_novice_help",param);
			Umeng.Event("unity_first_open_app");
		}
		
		//转入请求视频页面
		void EnterLoadingScene ()
		{
			setup1.SetActive (false);
			setup2.SetActive (false);
			SceneUtils.LoadLoading ();
		}
		
		//得到视频缩略图后设置小的缓存缩略图全局按钮
		void Update ()
		{
			// NoviceHelpVideo stays non-null once set, so IsInitVideoItem ensures the binding and
			// the progress change happen only on the first frame it is seen.
			if (Singleton<VideoSourceManager>.Instance.NoviceHelpVideo != null && !IsInitVideoItem) {
				progress.SetActive (false);
				videoItem.SetMediaVideo (Singleton<VideoSourceManager>.Instance.NoviceHelpVideo);
				videoItem.SetMediaVideoIndex (0);
				// The collider is switched on together with the data binding, so the item gets its
				// interaction only once it has a video to show.
				videoItem.GetComponent<BoxCollider> () .enabled = true;
				videoItem.gameObject.SetActive (true);
				IsInitVideoItem = true;
			}
			
			if (videoItem.gameObject.activeSelf) {
				// This runs every frame while the item is active, so the play button is kept
				// visible even if something else hides it.
				videoItem.playButton.gameObject.SetActive (true);
			}
		}
		
		void OnEnable ()
		{
			// Subscribing here and removing the handlers in OnDisable keeps exactly one
			// subscription per enable cycle, so a click is not handled twice after re-enabling.
			nextSetupVrItem.OnClick += NextClick;
			skipSetupVrItem.OnClick += SkipClick;
		}
		
		void OnDisable ()
		{
			nextSetupVrItem.OnClick -= NextClick;
			skipSetupVrItem.OnClick -= SkipClick;
		}
		
		private void SkipClick ()
		{
            Umeng.Event("unity_novice_skip");
			// Deleting the key undoes the flag that NextClick sets.
			PlayerPrefs.DeleteKey ("NOVICEING");
			// LoadMainMenu is called when the one-second fade-out completes, not immediately.
			scene.UsedCameraFade.OnFadeComplete += SceneUtils.LoadMainMenu;
			scene.UsedCameraFade.FadeOut (1f, false);
		}
		
		private void NextClick ()
		{
			// The stored value marks the help as under way; skipping removes it.
			PlayerPrefs.SetString("NOVICEING","NOVICEING");
			setup1.SetActive (false);
			setup2.SetActive (true);
			var param = new Dictionary<string,string>();
			param.Add("step",2+"");
			Umeng.Event("unity_novice_help",param);
		}
	}
}
