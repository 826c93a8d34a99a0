using UnityEngine;
using UnityEngine.UI;
using VRPlayer.DataModels;
using VRPlayer.MedaiPlayer;
using VRPlayer.Utils;
using VRPlayer.i18n;
using PluginUtils;

namespace VRPlayer.GUIs
{
	/// <summary>
	/// 文件管理界面的总控制器
	/// </summary>
	public class TopController : MonoBehaviour {
		/// <summary>
		/// 顶部工具栏
		/// </summary>
		public  NavgiationBarController navgiationBarController;
		/// <summary>
		/// 返回按钮
		/// </summary>
		public GameObject back;
		/// <summary>
		/// 断开连接按钮
		/// </summary>
		public GameObject breakAirPlay;
		/// <summary>
		/// 刷新按钮
		/// </summary>
		public GameObject refresh;
		/// <summary>
		/// 切换视频展示模式按钮
		/// </summary>
		public GameObject switchMode;
		/// <summary>
		/// 文件夹按钮
		/// </summary>
		public GameObject folder;
		/// <summary>
		/// 网页tab按钮
		/// </summary>
		public GameObject tabs;
		/// <summary>
		/// 网页主页按钮
		/// </summary>
		public GameObject webHome;
		/// <summary>
		/// 网页上一个按钮
		/// </summary>
		public GameObject webPrev;
		/// <summary>
		/// 网页下一个按钮
		/// </summary>
		public GameObject webNext;
		 /// <summary>
		/// 文件管理按钮
		/// </summary>
        public GameObject fileManager;
		 /// <summary>
		/// 文件管理外部界面
		/// </summary>
        public GameObject fileManagerInterfaces;
		 /// <summary>
		/// 文件管理内部主页面
		/// </summary>
        public GameObject mainInterfaces;
		  /// <summary>
		/// 圆柱列表界面
		/// </summary>
        public GameObject listCylinder;
		  /// <summary>
		/// 文件夹按钮图标
		/// </summary>
        public Image folderIcon;
		/// <summary>
		/// 平铺按钮图标
		/// </summary>
        public Image flatIcon;

		/// <summary>
		/// 断开连接的VR按钮
		/// </summary>
		public VRStandardAssets.Utils.VRInteractiveItem breakInteractive;

		/// <summary>
		/// 返回的VR按钮
		/// </summary>
		private VRStandardAssets.Utils.VRInteractiveItem backInteractive;

		/// <summary>
		/// 刷新的VR按钮
		/// </summary>
		private VRStandardAssets.Utils.VRInteractiveItem refreshInteractive;

		/// <summary>
		/// 切换界面的VR按钮
		/// </summary>
		private VRStandardAssets.Utils.VRInteractiveItem switchInteractive;

		/// <summary>
		/// 网页home的VR按钮
		/// </summary>
		private VRStandardAssets.Utils.VRInteractiveItem webHomeInteractive;

		/// <summary>
		/// 网页上一个的VR按钮
		/// </summary>
		private VRStandardAssets.Utils.VRInteractiveItem webPrevInteractive;

		/// <summary>
		/// 网页下一个的VR按钮
		/// </summary>
		private VRStandardAssets.Utils.VRInteractiveItem webNextInteractive;

		/// <summary>
		/// 打开文件浏览器的VR按钮
		/// </summary>
        private VRStandardAssets.Utils.VRInteractiveItem fileManagerInteractive;

		/// <summary>
		/// 刷新按钮旋转脚本
		/// </summary>
		public AutoSpinningScript RefreshScript {
			// The setter is private and called in OnEnable from the refresh object's
			// AutoSpinningScript; it is null if that object has none.
			get;
			private set;
		}

		/// <summary>
		/// 文件浏览里的列表数据
		/// </summary>
		public  ListInfo ListInfo { get; set; }

		private void Awake() {
			if (navgiationBarController == null) {
				throw new MissingComponentException("NavgiationBarController not attached!");
			}
            if (webHome == null) {
                throw new MissingComponentException("webHome not attached!");
            }
            if (webPrev == null) {
                throw new MissingComponentException("webPrev not attached!");
            }
            if (webNext == null) {
                throw new MissingComponentException("webNext not attached!");
            }
            if (fileManager == null) {
                throw new MissingComponentException("fileManager not attached!");
            }
            if (fileManagerInterfaces == null) {
                throw new MissingComponentException("fileManagerInterfaces not attached!");
            }
            if (mainInterfaces == null) {
                throw new MissingComponentException("mainInterfaces not attached!");
            }
            if (listCylinder == null) {
                throw new MissingComponentException("listCylinder not attached!");
            }
            if (folderIcon == null) {
                throw new MissingComponentException("FolderIcon not attached!");
            }
            if (flatIcon == null) {
                throw new MissingComponentException("FlatIcon not attached!");
            }
            if (back == null) {
                throw new MissingComponentException("Back not attached!");
            }
            if (breakAirPlay == null) {
                throw new MissingComponentException("breakAirPlay not attached!");
            }
            if (refresh == null) {
                throw new MissingComponentException("refresh not attached!");
            }
            if (switchMode == null) {
                throw new MissingComponentException("switchMode not attached!");
            }
            if (folder == null) {
                throw new MissingComponentException("folder not attached!");
            }
            if (breakInteractive == null) {
                throw new MissingComponentException("BreakInteractive not attached!");
            }
            if (tabs == null) {
                throw new MissingComponentException("tabs not attached!");
            }
            // The file-manager button starts hidden whenever this component awakes.
            fileManager.gameObject.SetActive(false); //默认关闭文件浏览器
		}
		
		private void OnEnable () {
			// Only breakInteractive comes from the inspector; the other interactive items are
			// looked up from their GameObjects each time the component is enabled.
			if (breakInteractive != null) {
				breakInteractive.OnClick += HandleBreakClick;
			}
			
			// GetComponent returns null when the object has no VRInteractiveItem, and that button
			// then simply gets no handler.
			backInteractive = back.GetComponent<VRStandardAssets.Utils.VRInteractiveItem>();
			if (backInteractive != null) {
				backInteractive.OnClick += HandleBackClick;
			}
			
			refreshInteractive = refresh.GetComponent<VRStandardAssets.Utils.VRInteractiveItem>();
			RefreshScript = refresh.GetComponent<AutoSpinningScript>();
			if (refreshInteractive != null) {
				refreshInteractive.OnClick += HandleRefreshClick;
			}
			
			switchInteractive = switchMode.GetComponent<VRStandardAssets.Utils.VRInteractiveItem>();
			if (switchInteractive != null) {
				switchInteractive.OnClick += HandleSwitchClick;
			}
			webHomeInteractive = webHome.GetComponent<VRStandardAssets.Utils.VRInteractiveItem>();
            if (webHomeInteractive != null)
            {
                webHomeInteractive.OnClick += HandleWebHome;
			}
            webPrevInteractive = webPrev.GetComponent<VRStandardAssets.Utils.VRInteractiveItem>();
            if (webPrevInteractive != null)
            {
                webPrevInteractive.OnClick += HandleWebPrev;
            }
            webNextInteractive = webNext.GetComponent<VRStandardAssets.Utils.VRInteractiveItem>();
            if (webNextInteractive != null)
            {
                webNextInteractive.OnClick += HandleWebNext;
            }
            fileManagerInteractive = fileManager.GetComponent<VRStandardAssets.Utils.VRInteractiveItem>();
            if (fileManagerInteractive != null) {
                fileManagerInteractive.OnClick += HandleFileManager;
            }
            // Each connect-success message from the AirPlay service shows the disconnect button
            // through HandleConnectSuccess.
            Singleton<VideoSourceManager>.Instance.AirPlayDataService.OnMsgConnectSuccess += HandleConnectSuccess;
		}

         private void HandleWebNext()
        {
             
        }

         private void HandleWebPrev()
        {
             
        }

        private void HandleWebHome()
        {
            // Going home hides all three web navigation buttons.
            webHome.SetActive(false);
            webNext.SetActive(false);
            webPrev.SetActive(false);
        }
        private void OnDisable() {
			if (breakInteractive != null) {
				breakInteractive.OnClick -= HandleBreakClick;
			}
			
			if (backInteractive != null) {
				backInteractive.OnClick -= HandleBackClick;
			}
			
			if (refreshInteractive != null) {
				refreshInteractive.OnClick -= HandleRefreshClick;
			}
			
			if (switchInteractive != null) {
				switchInteractive.OnClick -= HandleSwitchClick;
			}
			if (webHomeInteractive != null) {
				webHomeInteractive.OnClick -= HandleWebHome;
			}
			if (webPrevInteractive != null) {
				webPrevInteractive.OnClick -= HandleWebPrev;
			}
			if (webNextInteractive != null) {
				webNextInteractive.OnClick -= HandleWebNext;
			}
			if (fileManagerInteractive != null) {
				fileManagerInteractive.OnClick -= HandleFileManager;
			}
			// The singleton and its service are checked before unsubscribing, so disabling while
			// either is absent does not throw.
			if (Singleton<VideoSourceManager>.Instance != null && Singleton<VideoSourceManager>.Instance.AirPlayDataService != null) {
				Singleton<VideoSourceManager>.Instance.AirPlayDataService.OnMsgConnectSuccess -= HandleConnectSuccess;
			}
		}
		
		private void HandleConnectSuccess(MessageWrapper messageWrapper) {
			// The message contents are not read; any successful connection just reveals the
			// disconnect button.
			breakAirPlay.SetActive(true);
		}

		/**
		 * 断开连接按钮的VR事件
		 */
		private void HandleBreakClick() {
			breakAirPlay.SetActive(false);
			// After disconnecting, the switch, back and refresh buttons are hidden and the AirPlay
			// list UI is cleared. ListInfo must already be assigned here, since it is used without
			// a null check.
			Singleton<VideoSourceManager>.Instance.AirPlayDataService.BreakConnect();
			switchMode.SetActive(false);
			back.gameObject.SetActive(false);
			refresh.gameObject.SetActive(false);
			ListInfo.CylinderListController.ClearAirPlayUi();
			navgiationBarController.ResetCurrentNavBar();
		}
		
		/**
		 * 切换浏览形式的VR按钮事件
		 */
		private void HandleSwitchClick() {
			// In category mode the browse style cannot be switched, and no analytics event is
			// sent.
			if (Singleton<VideoSourceManager>.Instance.IsCategoryType) {
				return;
			}
			Umeng.Event("unity_click_switch_browser_mode");
			// The style toggles between the two values. For example, pressing while in flat style
			// stores FolderStyle and shows flatIcon. The visible icon is always the style the next
			// press will switch to.
			if (Singleton<VideoSourceManager>.Instance.IsFlatStyle) {
				/* 平铺的时候按下 */
				Singleton<VideoSourceManager>.Instance.VideoBrowseStyle = VideoBrowseStyle.FolderStyle;
				RenderFolderStyleUI();
			} else if (!Singleton<VideoSourceManager>.Instance.IsFlatStyle) {
				Singleton<VideoSourceManager>.Instance.VideoBrowseStyle = VideoBrowseStyle.FlatStyle;
				RenderFlatStyleUI();
			}
		
			/* 这个判断只是为了验证这个对象是否存在 */
			if (ListInfo != null)
			{
				// The new style is stored even when ListInfo is unset; only clearing the lists and
				// resetting the navigation bar depend on it.
				ListInfo.CylinderListController.ClearAllListUi();
				navgiationBarController.ResetCurrentNavBar();
			}
		}
		
		/**
		 * 切换成平铺形式时设置UI
		 */
		private void RenderFlatStyleUI() {
			folderIcon.gameObject.SetActive(true);
			flatIcon.gameObject.SetActive(false);
		}
		
		/**
		 * 切换成文件夹形式时设置UI
		 */
		private void RenderFolderStyleUI() {
			folderIcon.gameObject.SetActive(false);
			flatIcon.gameObject.SetActive(true);
		}

		/**
		 * 刷新视频列表的VR按钮点击时触发的事件
		 */
		private void HandleRefreshClick() {
			// Refresh is delegated entirely to the singleton; RefreshScript is not touched here.
			Singleton<VideoSourceManager>.Instance.StartRefresh();
		}
		
		/**
		 * 返回按钮的VR事件
		 */
		private void HandleBackClick() {
			// EnterFolder hides the disconnect button, so going back re-shows it if AirPlay is
			// still connected, even when not in a folder.
			if (Singleton<VideoSourceManager>.Instance.AirPlayDataService.AirPlayConnected()) {
				breakAirPlay.SetActive(true);
			}
			if (!Singleton<VideoSourceManager>.Instance.IsInFolder) {
				return;
			}
			// Clearing CurrentFolder leaves the folder view. The navigation bar and switch button
			// come back, the back button and folder label are hidden, and the current list is
			// reloaded.
			Singleton<VideoSourceManager>.Instance.CurrentFolder = null;
			navgiationBarController.ShowNavBar();
			switchMode.SetActive(true);
			back.gameObject.SetActive(false);
			folder.gameObject.SetActive(false);
			ListInfo.CylinderListController.ReloadCurrentListItems();
		}


        /**
		 * 文件管理器
		 */
        private void HandleFileManager()
        {
            // Opening the file manager shows its outer interface and hides both the main interface
            // and the cylinder list.
            fileManagerInterfaces.SetActive(true);
            mainInterfaces.SetActive(false);
            listCylinder.SetActive(false);
        }

		private void Start() {
			/* 如果在文件夹里 */
			if (Singleton<VideoSourceManager>.Instance.IsInFolder) {
				folder.SetActive(true);
				Text text = folder.GetComponentInChildren<Text>();
				if (text != null) {
					// CurrentFolder is dereferenced whenever IsInFolder is true, so the two must
					// agree.
					text.text = Singleton<VideoSourceManager>.Instance.CurrentFolder.FolderName;
				}
			} else {
				folder.SetActive(false);
			}
			back.SetActive(Singleton<VideoSourceManager>.Instance.IsInFolder);
			/* 切换为文件夹类型或者平铺样式 */
			if (Singleton<VideoSourceManager>.Instance.IsFlatStyle) {
				RenderFlatStyleUI();
			} else {
				RenderFolderStyleUI();
			}
		}

		/**
		 * 切换UI
		 */
		public void EnterFolder(string folderName) {
			// EnterFolder only changes the visible UI; it does not set CurrentFolder or any other
			// VideoSourceManager state.
			navgiationBarController.HideNavBar();
			back.SetActive(true);
			folder.SetActive(true);
			switchMode.SetActive(false);
			breakAirPlay.SetActive(false);
			
			Text text = folder.GetComponentInChildren<Text>();
			if (text != null) {
				text.text = folderName;
			}
		}
	}
}
