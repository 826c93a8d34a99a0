/*
 * A play button on a video grid item. While the gaze is over it, it grows toward a maximum scale,
 * and otherwise shrinks back. A click fades the camera out and loads the video player for
 * videoIndex. In category mode an unparsed sample video is resolved first: the button shows a
 * loading dialog, posts the play time and requests a parsed URL. OnParseComplete stores the first
 * URL and continues with the same fade, while OnParseError hides the dialog and shows a toast.
 * Start finds the scene by hierarchy path, choosing the main-menu or novice-help scene by
 * IsMainMenu.
 */
using System.Collections.Generic;
using UnityEngine;
using VRPlayer.DataModels;
using VRPlayer.MedaiPlayer;
using VRPlayer.Scenes;
using VRPlayer.Utils;
using PluginUtils;

namespace VRPlayer.GUIs
{
	/// <summary>
	/// 视频item里的播放按钮
	/// </summary>
	public class VideoItemPlayButton : MonoBehaviour {
		/// <summary>
		/// 使用这个脚本节点的缩放后，把默认的Scale固定为这个值
		/// </summary>
		private const float SCALE_ORG_VALUE = 0.2f;
		/// <summary>
		/// 控制缩放的最大值
		/// 这个脚本节点的缩放小于等于该值
		/// </summary>
		private const float SCALE_MAX_VALUE = 0.25f;
		/// <summary>
		/// 放大或者缩小的速度
		/// </summary>
		private const float SCALE_CHANGE_SPEED = 0.01f;
		/// <summary>
		/// 黑场的时间
		/// </summary>
		private const float CAMERA_FADE_DURATION = 1.0f;
	
		/// <summary>
		/// 判断是否是主界面
		/// </summary>
		public bool IsMainMenu = true;
		
		/// <summary>
		/// VR交互按钮
		/// </summary>
		private VRStandardAssets.Utils.VRInteractiveItem vrInteractiveItem;
		
		/// <summary>
		/// 格子所在的视频索引
		/// </summary>
		private int videoIndex;
		/// <summary>
		/// 点击后弹出的加载框
		/// </summary>
		private GameObject openDialog;
		/// <summary>
		/// 场景接口
		/// </summary>
		private VRInteractionScene scene;

		/// <summary>
		/// 设置视频的唯一表示
		/// </summary>
		public void SetMediaVideoIndex(int index) {
			this.videoIndex = index;
		}
		
		///<summary>
		///获取点击按钮的VR
		///</summary>
		public VRStandardAssets.Utils.VRInteractiveItem GetVRInteractiveItem {
			get {return vrInteractiveItem;}
		}

		void OnEnable () {
			// The item is looked up on each enable, and OnDisable relies on this same reference to
			// unsubscribe.
			vrInteractiveItem = this.GetComponent<VRStandardAssets.Utils.VRInteractiveItem>();
			vrInteractiveItem.OnClick += HandleClick;
		}
		
		private void OnDisable() {
			vrInteractiveItem.OnClick -= HandleClick;
		}
		
		private void Start() {
			if (IsMainMenu) {
				// The loading dialog is looked up only for the main menu; in the novice-help case
				// openDialog stays null.
				openDialog = GameObject.Find("Main").transform.Find("Open Page Dialog").gameObject;
				scene = GameObject.Find("Scene/Main Menu Scene").GetComponent<MainMenuScene>();
			} else {
				scene = GameObject.Find("Novice Help Scene").GetComponent<NoviceHelpScene>();
			}
		}
		
		/**
		 * 按钮的VR事件
		 */
		private void HandleClick() {
			// Clicks are ignored while a fade is running or when the scene has no fade, so one
			// click cannot start two scene loads.
			if (scene.UsedCameraFade == null || scene.UsedCameraFade.IsFading) {
				return;
			}
			/* 在视频分类下才需要解析 */
			if (Singleton<VideoSourceManager>.Instance.IsCategoryType) {
				// In category mode the item at videoIndex is cast to SampleVideoMedia, so items
				// listed there must be of that type.
				SampleVideoMedia sampleVideo = (SampleVideoMedia)Singleton<VideoSourceManager>.Instance.GetVideoMediaByIndex(videoIndex);
				if (!sampleVideo.IsParsed) {
					openDialog.SetActive(true);
					Singleton<VideoSourceManager>.Instance.SampleDataService.PostPlaytTime(sampleVideo.id);
					Singleton<VideoSourceManager>.Instance.ApiService.RequestParseUrl(sampleVideo.Path, OnParseComplete, OnParseError);
					return;
				}
			}
			// The chosen index is stored in the shared singleton before the fade starts, and
			// LoadVideoPlayer runs once the one-second fade completes.
			Singleton<VideoSourceManager>.Instance.Index = videoIndex;
			scene.UsedCameraFade.OnFadeComplete += SceneUtils.LoadVideoPlayer;
			scene.UsedCameraFade.FadeOut(CAMERA_FADE_DURATION, false);
		}

		private void OnParseError(string error) {
			var param= new Dictionary<string, string>();
			// The error text is sent to analytics under "message". The dialog and the toast are
			// both null-checked, so this works even without them.
			param.Add("message",error);
			Umeng.Event("unity_sample_parse_error",param);
			if (openDialog != null) {
				openDialog.SetActive(false);
			}
			if (ToastUtils .Instance != null) {
				ToastUtils.Instance.ShowToast(i18n.Translation.GetLanguage("HOT_LINK_PARSE_ERROR"));
			}
		}

		private void OnParseComplete(OutsideChainResult outsideChain) {
			// The parse callback arrives asynchronously, so it returns quietly if the singleton or
			// the item is gone by then.
			if (Singleton<VideoSourceManager>.Instance == null) {
				return;
			}
			SampleVideoMedia sampleVideo = (SampleVideoMedia)Singleton<VideoSourceManager>.Instance.GetVideoMediaByIndex(videoIndex);
			if (sampleVideo == null) {
				return;
			}
			sampleVideo.OriginUrl = outsideChain.result.origin_url;
			// Only the first returned URL is used. An empty or missing list is treated as a
			// failure and reported with the server's message.
			if (outsideChain.result.urls != null && outsideChain.result.urls.Count > 0) {
				sampleVideo.Path = outsideChain.result.urls[0];
				sampleVideo.IsParsed = true;
			} else {
				OnParseError(outsideChain.message);
				return;
			}
			openDialog.SetActive(false);
			Singleton<VideoSourceManager>.Instance.Index = videoIndex;
			scene.UsedCameraFade.OnFadeComplete += SceneUtils.LoadVideoPlayer;
			scene.UsedCameraFade.FadeOut(CAMERA_FADE_DURATION, false);
			/* 获取视频 */
			var param = new Dictionary<string,string>();
			// The current tab category is read without a null check, so a sample tab must be
			// selected when a parse completes.
			param.Add("tab_name", Singleton<VideoSourceManager>.Instance.SampleDataService.CurrentTabCatetory.category_name);
			Umeng.Event("unity_tab_video",param);
			/* 获取视频地址 */
			if (outsideChain.result.urls != null && outsideChain.result.urls.Count > 0 ) {
				param = new Dictionary<string,string>();
				param.Add("tab_url", outsideChain.result.origin_url);
				Umeng.Event("unity_tab_video_url",param);
			}
		}
		
		private void Update () {
			// Each frame moves the scale by 0.01, clamped to 0.2–0.25, and z is forced to 1.
			// Hovering from 0.2 reaches 0.25 after five frames, and a scale of 0.1 jumps straight
			// to 0.2. When not hovered, scales below 0.2 fail the check and stay as they are. The
			// step is per frame, not per second, so its speed follows the frame rate.
			float newX = this.transform.localScale.x;
    		float newY = this.transform.localScale.y;
			if (vrInteractiveItem.IsOver) {
				if (newX <= SCALE_MAX_VALUE && newY <= SCALE_MAX_VALUE) {
					newX = Mathf.Clamp(newX + SCALE_CHANGE_SPEED, SCALE_ORG_VALUE, SCALE_MAX_VALUE);
    				newY = Mathf.Clamp(newY + SCALE_CHANGE_SPEED, SCALE_ORG_VALUE, SCALE_MAX_VALUE);
    				this.transform.localScale = new Vector3(newX, newY, 1.0f);
				}
			} else {
				if (newX >= SCALE_ORG_VALUE && newY >= SCALE_ORG_VALUE) {
					newX = Mathf.Clamp(newX - SCALE_CHANGE_SPEED, SCALE_ORG_VALUE, SCALE_MAX_VALUE);
    				newY = Mathf.Clamp(newY - SCALE_CHANGE_SPEED, SCALE_ORG_VALUE, SCALE_MAX_VALUE);
    				this.transform.localScale = new Vector3(newX, newY, 1.0f);
				}
			}
		}
	}
}
