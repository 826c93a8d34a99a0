/*
 * Drives the main VR navigation bar, which has five tabs: local, sample, airplay, found (web) and
 * settings. A gaze click on a tab's interactive item runs one Handle method. That method records
 * the tab in VideoSourceManager and in PlayerPrefs, highlights the tab's button, shows one content
 * panel and hides the rest, sets the top bar's buttons, switches the cylinder list and, for the
 * three video tabs, starts loading. Load and refresh events from the three data services then
 * switch the loading, empty and airplay panels.
 */
using UnityEngine;
using UnityEngine.UI;
using VRPlayer.MedaiPlayer;
using VRPlayer.DataModels;
using VRPlayer.i18n;

namespace VRPlayer.GUIs
{
	public class NavgiationBarController : MonoBehaviour
	{
		/// <summary>
		/// Scene references assigned in the inspector. Awake throws MissingComponentException for
		/// most of them, so the component fails at startup rather than at the first click.
		/// </summary>
		public CylinderListController cylinderListController;
		public TopController topController;
		public AirPlayController AirPlayController;
		public GameObject local;
		public GameObject sample;
		public GameObject found;
		public GameObject airplay;
		public GameObject setting;
		public Text settingCategoryText;
		public Text localVideoCategoryText;
		public Text sampleVideoCategoryText;
		public Text foundVideoCategoryText;
		public Text airPlayCategoryText;
		public RawImage localIcon;
		public RawImage foundIcon;
		public RawImage sampleIcon;
		public RawImage airplayIcon;
		public RawImage settingIcon;
		/// <summary>
		/// Content panels. The tab handlers keep these mutually exclusive, and the service events
		/// toggle the loading, empty and airplay panels while data arrives.
		/// </summary>
		public GameObject airplayArea;
		public GameObject emptArea;
		public GameObject loadingArea;
        public GameObject pageHintArea;
        public GameObject settingArea;
        public GameObject foundArea;

		/// <summary>
		/// Cached in OnEnable from the tab objects. OnDisable needs these same instances to remove
		/// the click handlers.
		/// </summary>
		private VRStandardAssets.Utils.VRInteractiveItem localInteractiveItem;
		private VRStandardAssets.Utils.VRInteractiveItem sampleInteractiveItem;
		private VRStandardAssets.Utils.VRInteractiveItem airplayInteractiveItem;
		private VRStandardAssets.Utils.VRInteractiveItem settingInteractiveItem;
        private VRStandardAssets.Utils.VRInteractiveItem foundInteractiveItem;

		/// <summary>
		/// Opacity used for every unselected tab label and icon: white at 40% alpha, against full
		/// white for the selected tab.
		/// </summary>
		private readonly Color transparentColor = new Color (1.0f,1.0f,1.0f, 0.4f);
		
		/// <summary>
		/// Local service event; only re-evaluates whether the empty-list panel should show for the
		/// tab named in the message.
		/// </summary>
		private void OnMsgPublished(MessageWrapper obj)
		{
			_ShowEmptyArea(obj);
		}
		
		/// <summary>
		/// Sample service refresh events are routed here rather than to the spinner handlers, so a
		/// sample refresh shows the loading panel instead of rotating the refresh icon.
		/// </summary>
		private void OnMsgRefreshCompletedCategory(MessageWrapper obj)
		{
			loadingArea.SetActive (false);
		}
		
		private void OnMsgStartRefreshCategory(MessageWrapper obj)
		{
			loadingArea.SetActive (true);
			emptArea.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// Neither parameterless handler is subscribed in OnEnable, so they run only if called from
		/// elsewhere.
		/// </summary>
		private void OnMsgLoadCatetoryError()
		{
			loadingArea.SetActive (false);
			emptArea.SetActive(true);
		}
		
		private void OnMsgStartLoadSample()
		{
			loadingArea.SetActive (true);
			emptArea.gameObject.SetActive(false);
		}
			
		/// <summary>
		/// Raised by the airplay service when the connection drops. It brings back the device area
		/// in place of the video list and passes the config to AirPlayController to handle the
		/// disconnect.
		/// </summary>
		private void OnBreakConnected(LocalStreamingServerConfig config)
        {
            pageHintArea.SetActive (false);
            airplayArea.SetActive (true);
			loadingArea.SetActive (false);
			AirPlayController.HandleBreakConnected (config);
        }
		
		/// <summary>
		/// After a successful airplay connection, the device area is replaced by the list and its
		/// page hint, and loading stays visible until OnMsgLoadDataSuccess hides it.
		/// </summary>
		private void OnMsgConnectSuccess(MessageWrapper messageWrapper)
		{
			pageHintArea.SetActive (true);
			airplayArea.SetActive (false);
			loadingArea.SetActive (true);
		}
		
		private void OnMsgConnectError(MessageWrapper messageWrapper)
		{
		}
		
		private void OnMsgStartLoad(MessageWrapper messageWrapper)
		{
			loadingArea.SetActive (true);
			emptArea.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// Shared by all three services. For airplay it also reveals the refresh and mode buttons
		/// that HandleAirPlay hid while disconnected. When VideoSourceManager is not in category
		/// mode, a successful load is followed at once by StartRefresh, which then drives
		/// OnMsgStartRefresh/OnMsgRefreshCompleted.
		/// </summary>
		private void OnMsgLoadDataSuccess(MessageWrapper messageWrapper)
		{
			if(messageWrapper.tabType == TabType.AIRPLAY)
			{
                topController.refresh.SetActive (true);
                topController.switchMode.SetActive (true);
                airplayArea.SetActive(false);
            }
			if(loadingArea != null)
			{
				loadingArea.SetActive(false);
			}
			_ShowEmptyArea (messageWrapper);
			
			if(!VideoSourceManager.Instance.IsCategoryType)
			{
				VideoSourceManager.Instance.StartRefresh ();
			}
		}
		
		private void OnMsgLoadDataError(MessageWrapper messageWrapper)
		{
			loadingArea.SetActive (false);
			emptArea.SetActive (true);

		}
		
		/// <summary>
		/// Spins the top bar's refresh icon until OnMsgRefreshCompleted clears IsRotate.
		/// </summary>
		private void OnMsgStartRefresh(MessageWrapper messageWrapper)
		{
			topController.RefreshScript.IsRotate = true;
		}
		
		private void OnMsgRefreshCompleted(MessageWrapper messageWrapper)
		{
			_ShowEmptyArea(messageWrapper);
			topController.RefreshScript.IsRotate = false;
		}

		/// <summary>
		/// Shows the empty-list panel with tab-specific text when that tab's service reports
		/// IsLoadedData false, and hides it otherwise. Messages for WEB or SETTING fall through all
		/// branches, so the panel and its text are left as they were.
		/// </summary>
		private void _ShowEmptyArea(MessageWrapper messageWrapper)
		{
			if(emptArea == null)return;
			
			Text textShow = emptArea.GetComponentInChildren<Text>();
			if(messageWrapper.tabType == TabType.LOCAL)
			{
				textShow.text = Translation.GetLanguage("EMPTY_LOCAL_VIDEO");
				emptArea.SetActive (VideoSourceManager.Instance.LocalDataService.IsLoadedData == false);
			}
			else if(messageWrapper.tabType == TabType.SAMPLE)
			{
				textShow.text = Translation.GetLanguage("EMPTY_SAMPLE_VIDEO");
				emptArea.SetActive (VideoSourceManager.Instance.SampleDataService.IsLoadedData == false);
			}
			else if(messageWrapper.tabType == TabType.AIRPLAY)
			{
				textShow.text = Translation.GetLanguage("EMPTY_AIRPLAY_VIDEO");
				emptArea.SetActive (VideoSourceManager.Instance.AirPlayDataService.IsLoadedData == false);
			}
		}
		
		/// <summary>
		/// Validates the inspector references before any handler can use them, then fills the five
		/// tab labels with translated text once. The label keys do not match the field names; for
		/// example, the local tab shows CATEGORY_ALL.
		/// </summary>
		void Awake ()
		{
			if (AirPlayController == null) {
				throw new MissingComponentException ("AirPlayController not attached!");
			}
			if (topController == null) {
				throw new MissingComponentException ("topController not attached!");
			}
			if (local == null) {
				throw new MissingComponentException ("local not attached!");
			}
			if (sample == null) {
				throw new MissingComponentException ("sample not attached!");
			}
			if (airplay == null) {
				throw new MissingComponentException ("airplay not attached!");
			}
			if (setting == null) {
				throw new MissingComponentException ("setting not attached!");
			}
			if (localIcon == null) {
				throw new MissingComponentException ("LocalIcon not attached!");
			}
			if (sampleIcon == null) {
				throw new MissingComponentException ("SampleIcon not attached!");
			}
			if (airplayIcon == null) {
				throw new MissingComponentException ("AirplayIcon not attached!");
			}
			if (settingIcon == null) {
				throw new MissingComponentException ("SettingIcon not attached!");
			}
			if (localVideoCategoryText == null) {
				throw new MissingComponentException ("AllCategoryText not attached!");
			}
			if (sampleVideoCategoryText == null) {
				throw new MissingComponentException ("VideoCategoryText not attached!");
			}
			if (airPlayCategoryText == null) {
				throw new MissingComponentException ("CameraCategoryText not attached!");
			}
			if (settingCategoryText == null) {
				throw new MissingComponentException ("SettingCategoryText not attached!");
			}
			if (cylinderListController == null) {
				throw new MissingComponentException ("CylinderListController not attached!");
			}
			if (airplayArea == null) {
				throw new MissingComponentException ("AirplayArea not attached!");
			}
			if (emptArea == null) {
				throw new MissingComponentException ("EmptArea Air Play not attached!");
			}
			if (loadingArea == null) {
				throw new MissingComponentException ("Loading not attached!");
			}
			if (pageHintArea == null) {
				throw new MissingComponentException ("PageHintArea not attached!");
			}
			if (settingArea == null) {
				throw new MissingComponentException ("SettingArea not attached!");
			}
			if (foundArea == null) {
				throw new MissingComponentException ("FoundArea not attached!");
			}

			localVideoCategoryText.text = Translation.GetLanguage ("CATEGORY_ALL");
			sampleVideoCategoryText.text = Translation.GetLanguage ("CATEGORY_CAMERA");
			foundVideoCategoryText.text = Translation.GetLanguage ("CATEGORY_FOUND");
			settingCategoryText.text = Translation.GetLanguage ("CATEGORY_SETTING");	
			airPlayCategoryText.text = Translation.GetLanguage ("CATEGORY_AIR_PLAY");
		}


		/// <summary>
		/// Runs after Awake and before Start in Unity's lifecycle, so every service event is
		/// subscribed before Start restores a tab and triggers StartLoading. The sample service's
		/// refresh events are bound to the Category handlers, not to the spinner handlers.
		/// </summary>
		private void OnEnable ()
		{
			localInteractiveItem = local.GetComponent<VRStandardAssets.Utils.VRInteractiveItem>();
			sampleInteractiveItem = sample.GetComponent<VRStandardAssets.Utils.VRInteractiveItem>();
			airplayInteractiveItem = airplay.GetComponent<VRStandardAssets.Utils.VRInteractiveItem>();
			settingInteractiveItem = setting.GetComponent<VRStandardAssets.Utils.VRInteractiveItem>();
			foundInteractiveItem = found.GetComponent<VRStandardAssets.Utils.VRInteractiveItem> ();

			localInteractiveItem.OnClick += HandleLocal;
			sampleInteractiveItem.OnClick += HandleFeature;
			airplayInteractiveItem.OnClick += HandleAirPlay;
			settingInteractiveItem.OnClick += HandleSetting;
			foundInteractiveItem.OnClick += HandleWeb;
			
			VideoSourceManager.Instance.AirPlayDataService.OnMsgConnectError += OnMsgConnectError;
			VideoSourceManager.Instance.AirPlayDataService.OnMsgConnectSuccess += OnMsgConnectSuccess;
			VideoSourceManager.Instance.AirPlayDataService.OnMsgStartLoad += OnMsgStartLoad;
			VideoSourceManager.Instance.AirPlayDataService.OnMsgLoadDataError += OnMsgLoadDataError;
			VideoSourceManager.Instance.AirPlayDataService.OnMsgLoadDataSuccess += OnMsgLoadDataSuccess;
			VideoSourceManager.Instance.AirPlayDataService.OnMsgStartRefresh += OnMsgStartRefresh;
			VideoSourceManager.Instance.AirPlayDataService.OnMsgRefreshCompleted += OnMsgRefreshCompleted;
			VideoSourceManager.Instance.AirPlayDataService.OnBreakConnected += OnBreakConnected;
			
			VideoSourceManager.Instance.SampleDataService.OnMsgStartLoad += OnMsgStartLoad;
			VideoSourceManager.Instance.SampleDataService.OnMsgLoadDataSuccess += OnMsgLoadDataSuccess;
			VideoSourceManager.Instance.SampleDataService.OnMsgStartLoadSample += OnMsgStartLoadSample;
			VideoSourceManager.Instance.SampleDataService.OnMsgStartRefresh += OnMsgStartRefreshCategory;
			VideoSourceManager.Instance.SampleDataService.OnMsgRefreshCompleted += OnMsgRefreshCompletedCategory;
			
			VideoSourceManager.Instance.LocalDataService.OnMsgStartLoad += OnMsgStartLoad;
			VideoSourceManager.Instance.LocalDataService.OnMsgLoadDataSuccess += OnMsgLoadDataSuccess;
			VideoSourceManager.Instance.LocalDataService.OnMsgPublished += OnMsgPublished;
			VideoSourceManager.Instance.LocalDataService.OnMsgStartRefresh += OnMsgStartRefresh;
			VideoSourceManager.Instance.LocalDataService.OnMsgRefreshCompleted += OnMsgRefreshCompleted;
		}
		
		/// <summary>
		/// Removes exactly the handlers added in OnEnable. The service unsubscriptions are skipped
		/// when the manager or a service is null, so teardown does not throw in that case.
		/// </summary>
		private void OnDisable()
		{
			localInteractiveItem.OnClick -= HandleLocal;
			sampleInteractiveItem.OnClick -= HandleFeature;
			airplayInteractiveItem.OnClick -= HandleAirPlay;
			settingInteractiveItem.OnClick -= HandleSetting;
			foundInteractiveItem.OnClick -= HandleWeb;
			
			if(VideoSourceManager.Instance != null && VideoSourceManager.Instance.AirPlayDataService != null)
			{
				VideoSourceManager.Instance.AirPlayDataService.OnMsgConnectError -= OnMsgConnectError;
				VideoSourceManager.Instance.AirPlayDataService.OnMsgConnectSuccess -= OnMsgConnectSuccess;
				VideoSourceManager.Instance.AirPlayDataService.OnMsgStartLoad -= OnMsgStartLoad;
				VideoSourceManager.Instance.AirPlayDataService.OnMsgLoadDataError -= OnMsgLoadDataError;
				VideoSourceManager.Instance.AirPlayDataService.OnMsgLoadDataSuccess -= OnMsgLoadDataSuccess;
				VideoSourceManager.Instance.AirPlayDataService.OnMsgStartRefresh -= OnMsgStartRefresh;
				VideoSourceManager.Instance.AirPlayDataService.OnMsgRefreshCompleted -= OnMsgRefreshCompleted;
				VideoSourceManager.Instance.AirPlayDataService.OnBreakConnected -= OnBreakConnected;
			}
			
			if(VideoSourceManager.Instance != null && VideoSourceManager.Instance.SampleDataService != null)
			{
				VideoSourceManager.Instance.SampleDataService.OnMsgStartLoad -= OnMsgStartLoad;
				VideoSourceManager.Instance.SampleDataService.OnMsgLoadDataSuccess -= OnMsgLoadDataSuccess;
				VideoSourceManager.Instance.SampleDataService.OnMsgStartLoadSample -= OnMsgStartLoadSample;
				VideoSourceManager.Instance.SampleDataService.OnMsgStartRefresh -= OnMsgStartRefreshCategory;
				VideoSourceManager.Instance.SampleDataService.OnMsgRefreshCompleted -= OnMsgRefreshCompletedCategory;
			}
			
			if(VideoSourceManager.Instance != null && VideoSourceManager.Instance.LocalDataService != null)
			{
				VideoSourceManager.Instance.LocalDataService.OnMsgStartLoad -= OnMsgStartLoad;
				VideoSourceManager.Instance.LocalDataService.OnMsgLoadDataSuccess -= OnMsgLoadDataSuccess;
				VideoSourceManager.Instance.LocalDataService.OnMsgPublished -= OnMsgPublished;
				VideoSourceManager.Instance.LocalDataService.OnMsgStartRefresh -= OnMsgStartRefresh;
				VideoSourceManager.Instance.LocalDataService.OnMsgRefreshCompleted -= OnMsgRefreshCompleted;
			}
		}
		
		/// <summary>
		/// Every tab handler first ignores the click while the cylinder list is rotating, so a
		/// switch cannot start mid-animation.
		/// </summary>
		private void HandleAirPlay()
		{
			if (cylinderListController.CurrentListInfo.IsRotating) {
				return;
			}
			
			// Saves 2 as LAST_TAB; Start maps 2 back to this handler on the next launch.
			SetCurrentTabType (TabType.AIRPLAY);
			PlayerPrefs.SetInt("LAST_TAB",2);
			SwitchButton (airPlayCategoryText, airplayIcon);

			loadingArea.SetActive (false);
			emptArea.SetActive (false);
			topController.tabs.SetActive (false);
			settingArea.SetActive (false);
			foundArea.SetActive (false);

			// While disconnected, the device area replaces the list. The refresh and mode buttons
			// only appear when connected, and the break button only appears when connected and
			// outside a folder.
			if (VideoSourceManager.Instance.AirPlayDataService.AirPlayConnected ()) {
				airplayArea.SetActive (false);
				pageHintArea.SetActive (true);
			} else {
				airplayArea.SetActive (true);
				pageHintArea.SetActive (false);
			}
			topController.refresh.GetComponent<AutoSpinningScript>().gameObject.SetActive (VideoSourceManager.Instance.AirPlayDataService.AirPlayConnected ());
			topController.switchMode.SetActive (VideoSourceManager.Instance.AirPlayDataService.AirPlayConnected ());
			topController.breakAirPlay.SetActive (!VideoSourceManager.Instance.IsInFolder && VideoSourceManager.Instance.AirPlayDataService.AirPlayConnected () );

			topController.webHome.SetActive (false);
			topController.webPrev.SetActive (false);
			topController.webNext.SetActive (false);
			topController.fileManager.SetActive (false);

            // Loads known devices before switching the list to airplay. The other tabs clear the
            // broken-connection devices instead.
            AirPlayController.LoadHistoryDevices ();
			cylinderListController.SwitchToAirplayList ();

			VideoSourceManager.Instance.StartLoading ();
			PluginUtils.Umeng.Event("unity_click_airplayer");
		}
		
		/// <summary>
		/// Sample tab, stored as LAST_TAB 1. It is the only tab that shows topController.tabs, and
		/// it does not touch loadingArea here, so a loading panel left over from an earlier tab
		/// stays until a service event changes it.
		/// </summary>
		private void HandleFeature()
		{
			if (cylinderListController.CurrentListInfo.IsRotating) {
				return;
			}
			
			SetCurrentTabType (TabType.SAMPLE);
			PlayerPrefs.SetInt("LAST_TAB",1);
			SwitchButton (sampleVideoCategoryText, sampleIcon);

			pageHintArea.SetActive (true);
			emptArea.SetActive (false);
			airplayArea.SetActive (false);
			settingArea.SetActive (false);
			foundArea.SetActive (false);

			topController.tabs.SetActive (true);
			topController.refresh.GetComponent<AutoSpinningScript>().gameObject.SetActive (false);
			topController.switchMode.SetActive (false);
			topController.breakAirPlay.SetActive (false);

			topController.webHome.SetActive (false);
			topController.webPrev.SetActive (false);
			topController.webNext.SetActive (false);
			topController.fileManager.SetActive (false);

            AirPlayController.ClearBreakDevices ();
			cylinderListController.SwitchToCategoryList ();

			VideoSourceManager.Instance.StartLoading ();
			PluginUtils.Umeng.Event("unity_click_featured_video");
		}
		
		/// <summary>
		/// Local tab, stored as LAST_TAB 0 and also the default for an unknown or missing value.
		/// The refresh icon always shows, and the mode switch is hidden inside a folder.
		/// </summary>
		private void HandleLocal()
		{
			if (cylinderListController.CurrentListInfo.IsRotating) {
				return;
			}
			
			SetCurrentTabType (TabType.LOCAL);
			PlayerPrefs.SetInt("LAST_TAB",0);
			SwitchButton (localVideoCategoryText, localIcon);
			pageHintArea.SetActive (true);
			loadingArea.SetActive (false);
			emptArea.SetActive (false);
			airplayArea.SetActive (false);
			foundArea.SetActive (false);
			settingArea.SetActive (false);

			topController.refresh.GetComponent<AutoSpinningScript>().gameObject.SetActive (true);
			topController.switchMode.SetActive (!VideoSourceManager.Instance.IsInFolder);
			topController.breakAirPlay.SetActive (false);
			topController.tabs.SetActive (false);

			topController.webHome.SetActive (false);
			topController.webPrev.SetActive (false);
			topController.webNext.SetActive (false);
			topController.fileManager.SetActive (false);

            AirPlayController.ClearBreakDevices ();
			cylinderListController.SwitchToLocalList ();

			VideoSourceManager.Instance.StartLoading ();
			PluginUtils.Umeng.Event("unity_click_local_video");
		}

		/// <summary>
		/// Settings tab, stored as LAST_TAB 4. Unlike the video tabs, it does not call
		/// StartLoading, because the list switches to the settings view.
		/// </summary>
		private void HandleSetting()
		{
			if (cylinderListController.CurrentListInfo.IsRotating) {
				return;
			}
            
			SetCurrentTabType (TabType.SETTING);
			PlayerPrefs.SetInt("LAST_TAB",4);
            SwitchButton (settingCategoryText, settingIcon);
            pageHintArea.SetActive (false);
            loadingArea.SetActive (false);
            emptArea.SetActive (false);
            airplayArea.SetActive (false);
            settingArea.SetActive (true);
            foundArea.SetActive (false);

            topController.tabs.SetActive (false);
			topController.breakAirPlay.SetActive (false);
            topController.refresh.GetComponent<AutoSpinningScript> ().gameObject.SetActive (false);
            topController.switchMode.SetActive (false);

			topController.webHome.SetActive (false);
			topController.webPrev.SetActive (false);
			topController.webNext.SetActive (false);
			topController.fileManager.SetActive (false);

			AirPlayController.ClearBreakDevices ();
			cylinderListController.SwitchToSetting ();
			PluginUtils.Umeng.Event("unity_setting_tab");
		}

        /// <summary>
        /// Web tab, stored as LAST_TAB 3 and reached through the object named found. It is the only
        /// handler that turns on the web navigation buttons, and it does not call StartLoading.
        /// </summary>
        private void HandleWeb()
        {
            if (cylinderListController.CurrentListInfo.IsRotating) {
                return;
            }

            SetCurrentTabType (TabType.WEB);
            PlayerPrefs.SetInt("LAST_TAB",3);
            SwitchButton (foundVideoCategoryText, foundIcon);
            pageHintArea.SetActive (false);
            loadingArea.SetActive (false);
            emptArea.SetActive (false);
            airplayArea.SetActive (false);
            settingArea.SetActive (false);
            foundArea.SetActive (true);

            topController.tabs.SetActive (false);
            topController.breakAirPlay.SetActive (false);
            topController.refresh.GetComponent<AutoSpinningScript> ().gameObject.SetActive (false);
            topController.switchMode.SetActive (false);
            
            topController.webHome.SetActive (true);
            topController.webPrev.SetActive (true);
            topController.webNext.SetActive (true);

            AirPlayController.ClearBreakDevices ();
            cylinderListController.SwitchToFound ();
        }

		/// <summary>
		/// Restores the tab from the previous session. PlayerPrefs.GetInt returns 0 when the key is
		/// missing, so a first launch opens the local tab, and a value outside 0–4 (say 7) also
		/// falls back to local. The nav bar is hidden afterwards when the manager is inside a
		/// folder, so the restored tab still sets up its panels first.
		/// </summary>
		private void Start()
		{
			int lastTab = PlayerPrefs.GetInt("LAST_TAB");
			if(lastTab == 0)
			{
				HandleLocal();
			}
			else if(lastTab == 1)
			{
				HandleFeature();
			}
			else if(lastTab == 2)
			{
				HandleAirPlay();
			}
			else if(lastTab == 3)
			{
				HandleWeb();
			}
			else if(lastTab == 4)
			{
				HandleSetting();
			}
			else
			{
				HandleLocal();
			}
			if (VideoSourceManager.Instance.IsInFolder) {
				HideNavBar();
			}
		}

		/// <summary>
		/// Dims all five labels and icons; SwitchButton then re-brightens just the chosen pair,
		/// leaving exactly one tab highlighted.
		/// </summary>
		private void DisableAllButtons(){			
			localVideoCategoryText.color = transparentColor;
			sampleVideoCategoryText.color = transparentColor;
			airPlayCategoryText.color = transparentColor;
			foundVideoCategoryText.color = transparentColor;
			settingCategoryText.color = transparentColor;

			localIcon.color = transparentColor;
			sampleIcon.color = transparentColor;
			airplayIcon.color = transparentColor;
			foundIcon.color = transparentColor;
			settingIcon.color = transparentColor;
		}
			
		private void SwitchButton(Text text,RawImage image)
		{
			DisableAllButtons ();
			text.color = Color.white;
			image.color = Color.white;
		}
		
		/// <summary>
		/// Resetting Index to 0 makes every tab switch start from the first entry instead of
		/// carrying over the previous tab's position.
		/// </summary>
		private void SetCurrentTabType(TabType type)
		{
			VideoSourceManager.Instance.CurrentTabType = type;
			VideoSourceManager.Instance.Index = 0;
		}

        /// <summary>
        /// Hides and shows only the five tab buttons. Panels and the current tab are left
        /// untouched.
        /// </summary>
        public void HideNavBar()
        {
            sample.SetActive (false);
            airplay.SetActive (false);
            found.SetActive (false);
            local.SetActive (false);
            setting.SetActive (false);
        }

        public void ShowNavBar()
		{
			airplay.SetActive (true);
			sample.SetActive (true);
			local.SetActive (true);
			setting.SetActive (true);
			found.SetActive (true);
		}

		/// <summary>
		/// Re-applies the current tab's full layout by calling its handler again. This re-saves
		/// LAST_TAB and resets Index to 0, and it does nothing while the list is rotating or for a
		/// tab type not listed.
		/// </summary>
		public void ResetCurrentNavBar()
		{
			TabType tabType = VideoSourceManager.Instance.CurrentTabType;
			if (tabType == TabType.LOCAL) {
				HandleLocal();
			}else if (tabType == TabType.SAMPLE) {
				HandleFeature();
			} else if (tabType == TabType.AIRPLAY) {
				HandleAirPlay();
			} else if (tabType == TabType.WEB) {
				HandleWeb();
			} else if (tabType == TabType.SETTING) {
				HandleSetting();
			}
		}
	}
}
