/*
 * One row of the extend list. It shows its Name and marks itself as selected when Name matches the
 * current subtitle or audio track. On hover it shows a notice if the row is not selected, and it
 * scrolls a long label while the pointer stays. Its CanvasGroup alpha eases toward a target, and a
 * click applies the row's subtitle or track. ExtendCanvas must call Name and the Set* methods
 * before Start, because Start reads Name and every handler depends on the controller and mode.
 */
using System;
using PluginUtils;
using UnityEngine;
using UnityEngine.UI;
using VRPlayer.MedaiPlayer;
using VRStandardAssets.Utils;
using VRPlayer.i18n;

namespace VRPlayer.GUIs {
	[RequireComponent (typeof(VRVideoGUIInteractiveItem), typeof(CanvasGroup))]
	/// <summary>
	/// 扩展面板item
	/// </summary>
	public class ExtendListItem : MonoBehaviour {
		public Text nameText;
		public GameObject notice;
		public GameObject select;
		private float m_ExpectedZ;
		private float m_TextWidth;
		public string Name { get; set; }
		private float m_ExpectedAlpha = ALPHA_SHOW;
		private const float ITEM_ALPAH_CHANGE_SPEED = 4f;
		private const float ITEM_SHOW_UP_SPEED = 4 * ITEM_ALPAH_CHANGE_SPEED;
		private const float ITEM_HIDE_DISTANCE = 0.5f;
		private const float MARQUEEN_SPEED = 0.06f;
		private const float ALPHA_HIDE = 0;
		private const float ALPHA_SHOW = 1;
		private const float ALPHA_HIGHLIGHT = 1;
		private const float PANEL_WIDTH = 100;
		private const float ITEM_ORIGION_POSITION_X = 0.05f;
		/// <summary>
		/// Only the part of the text wider than 100 scrolls, scaled by 1/200. A text width of 300
		/// gives 200 / 4 / 50 = 1.0 of travel, and a narrow label gives 0.
		/// </summary>
		private float MARQUEEN_OFFSET {
			get {
				float offset = m_TextWidth - PANEL_WIDTH < 0 ? 0 : m_TextWidth - PANEL_WIDTH;
				return offset / 4 / 50;
			}
		}

		VRVideoGUIInteractiveItem m_VRInteractiveItem;
		CanvasGroup m_CanvasGroup;
		VideoPlayController m_VideoPlayController;
		private GameObject extendPanel;
		private ExtendCanvas.ExtendModel currentExtendModel;

		void Awake() {
			if (nameText == null) {
				throw new MissingComponentException("FileNameText not attached!");
			}
			m_CanvasGroup = GetComponent<CanvasGroup> ();
		}

		/// <summary>
		/// Name must already be set, because the label is written once here and preferredWidth is
		/// measured after that.
		/// </summary>
		void Start() {
			nameText.text = Name;
			m_TextWidth = nameText.preferredWidth;
		}

		/// <summary>
		/// The item is looked up and subscribed each time the object is enabled, because FadeIn and
		/// FadeOut toggle active state and OnDisable removes the handlers.
		/// </summary>
		void OnEnable () {
			m_VRInteractiveItem = GetComponent<VRVideoGUIInteractiveItem>();
			m_VRInteractiveItem.OnClick += HandleClick;
			m_VRInteractiveItem.OnOver += HandleOver;
			m_VRInteractiveItem.OnOut += HandleOut;
		}

		void OnDisable () {
			m_VRInteractiveItem.OnClick -= HandleClick;
			m_VRInteractiveItem.OnOver -= HandleOver;
			m_VRInteractiveItem.OnOut -= HandleOut;
		}

		public void SetVideoPlayController(VideoPlayController controller) {
			m_VideoPlayController = controller;
		}

		public void SetExtendPanel(GameObject panel) {
			extendPanel = panel;
		}

		/// <summary>
		/// Only the target alpha is set here; Update eases the CanvasGroup toward it.
		/// </summary>
		public void FadeIn() {
			m_ExpectedAlpha = ALPHA_SHOW;
			gameObject.SetActive(true);
		}

		/// <summary>
		/// The object is deactivated at once, so its Update stops. The next FadeIn sets the target
		/// back to ALPHA_SHOW.
		/// </summary>
		public void FadeOut() {
			m_ExpectedAlpha = ALPHA_HIDE;
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Hides the notice for rows that are not the current choice; on the selected row, Update
		/// has already hidden it. Matching follows the same rules as Update: a percent-decoded path
		/// with a case-insensitive suffix match on Name; an empty Name matches only an empty path;
		/// "None" matches a null subtitle. When the current track is null, the notice is left as it
		/// is.
		/// </summary>
		void HandleOut() {
			if (Name != null && m_VideoPlayController != null && m_VideoPlayController.CurrentVideo != null) {
				if (currentExtendModel == ExtendCanvas.ExtendModel.SUBTITLE) {
					if(m_VideoPlayController.CurrentVideo.CurrentSubtitle != null) {
						string subtitlePath = Uri.UnescapeDataString(m_VideoPlayController.CurrentVideo.CurrentSubtitle);
						if ( (Name != string.Empty && subtitlePath.EndsWith( Name, StringComparison.OrdinalIgnoreCase))
							|| (Name == string.Empty && subtitlePath == string.Empty)) {
						} else {
							notice.SetActive (false);
						}
					} else {
						if (Name == "None") {
						} else {
							notice.SetActive (false);
						}
					}
				} else {
					if (m_VideoPlayController.CurrentVideo.CurrentAudioTrack != null) {
						string audioTrack = Uri.UnescapeDataString(m_VideoPlayController.CurrentVideo.CurrentAudioTrack);
						if (audioTrack.EndsWith (Name, StringComparison.OrdinalIgnoreCase)) {
						} else {
							notice.SetActive (false);
						}
					}
				}
			} else {
				notice.SetActive (false);
			}
		}

		/// <summary>
		/// Mirrors HandleOut: the notice appears on hover only for rows that would not be selected.
		/// It is also shown whenever Name, the controller or the video is missing.
		/// </summary>
		void HandleOver() {
			if (Name != null && m_VideoPlayController != null && m_VideoPlayController.CurrentVideo != null) {
				if (currentExtendModel == ExtendCanvas.ExtendModel.SUBTITLE) {
					if(m_VideoPlayController.CurrentVideo.CurrentSubtitle != null) {
						string subtitlePath = Uri.UnescapeDataString(m_VideoPlayController.CurrentVideo.CurrentSubtitle);
						if ( (Name != string.Empty && subtitlePath.EndsWith( Name, StringComparison.OrdinalIgnoreCase))
							|| (Name == string.Empty && subtitlePath == string.Empty)) {
						} else {
							notice.SetActive (true);
						}
					} else {
						if (Name == "None") {
						} else {
							notice.SetActive (true);
						}
					}
				} else {
					if (m_VideoPlayController.CurrentVideo.CurrentAudioTrack != null) {
						string audioTrack = Uri.UnescapeDataString(m_VideoPlayController.CurrentVideo.CurrentAudioTrack);
						if (audioTrack.EndsWith (Name, StringComparison.OrdinalIgnoreCase)) {
						} else {
							notice.SetActive (true);
						}
					}
				}
			} else {
				notice.SetActive (true);
			}
		}
			
		/// <summary>
		/// While hovered, the row keeps the controller UI awake and advances the marquee. Otherwise
		/// the label snaps back to its original x.
		/// </summary>
		void Update() {
			if (m_VRInteractiveItem != null && m_VRInteractiveItem.IsOver) {
				VRPlayer.MedaiPlayer.VideoControllerUIStateWrapper.Instance.ActivateUIInteractive();
				Marquee();
			} else {
				var position = nameText.gameObject.transform.localPosition;
				if (Mathf.Abs(position.x - ITEM_ORIGION_POSITION_X) > Mathf.Epsilon) {
					position.x = ITEM_ORIGION_POSITION_X;
					nameText.gameObject.transform.localPosition = position;
				}
			}

			// Selection is recomputed every frame, so it follows changes made elsewhere. A
			// selected row also clears its notice.
			if(Name != null && m_VideoPlayController != null && m_VideoPlayController.CurrentVideo != null) {
				if (currentExtendModel == ExtendCanvas.ExtendModel.SUBTITLE) {
					if(m_VideoPlayController.CurrentVideo.CurrentSubtitle != null) {
						string subtitlePath = Uri.UnescapeDataString(m_VideoPlayController.CurrentVideo.CurrentSubtitle);
						if ( (Name != string.Empty && subtitlePath.EndsWith( Name, StringComparison.OrdinalIgnoreCase))
							|| (Name == string.Empty && subtitlePath == string.Empty)) {
							select.SetActive (true);
							notice.SetActive (false);
						} else {
							select.SetActive (false);
						}
					} else {
						if (Name == "None") {
							select.SetActive (true);
							notice.SetActive (false);
						} else {
							select.SetActive (false);
						}
					}
				} else {
					if (m_VideoPlayController.CurrentVideo.CurrentAudioTrack != null) {
						string audioTrack = Uri.UnescapeDataString(m_VideoPlayController.CurrentVideo.CurrentAudioTrack);
						if (audioTrack.EndsWith (Name, StringComparison.OrdinalIgnoreCase)) {
							select.SetActive (true);
							notice.SetActive (false);
						} else {
							select.SetActive (false);
						}
					}
				}
			}else{
				select.SetActive (false);
			}
			ClampToExpectedAlpha(m_ExpectedAlpha);
		}

		/// <summary>
		/// Moves alpha toward the target by 4 per second without overshooting, so a change from 0
		/// to 1 takes about 0.25 s. A difference within Mathf.Epsilon counts as reached.
		/// </summary>
		void ClampToExpectedAlpha(float alpha) {
			if(Math.Abs(m_CanvasGroup.alpha - alpha) > Mathf.Epsilon) {
				if(m_CanvasGroup.alpha > alpha) {
					m_CanvasGroup.alpha -= ITEM_ALPAH_CHANGE_SPEED * Time.deltaTime;
					if(m_CanvasGroup.alpha <= alpha) {
						m_CanvasGroup.alpha = alpha;
					}
				}
				else if(m_CanvasGroup.alpha < alpha) {
					m_CanvasGroup.alpha += ITEM_ALPAH_CHANGE_SPEED * Time.deltaTime;
					if(m_CanvasGroup.alpha >= alpha) {
						m_CanvasGroup.alpha = alpha;
					}
				}
			}
		}

		/// <summary>
		/// Shifts the label left at 0.06 per second until it reaches the start minus
		/// MARQUEEN_OFFSET. With an offset of 1.0 that takes about 16.7 s, after which the label
		/// holds still.
		/// </summary>
		void Marquee() {
			var position = nameText.gameObject.transform.localPosition;
			if (position.x > (-MARQUEEN_OFFSET + ITEM_ORIGION_POSITION_X)) {
				position.x -= MARQUEEN_SPEED * Time.deltaTime;
				nameText.gameObject.transform.localPosition = position;
			}
		}


		/// <summary>
		/// In subtitle mode, "None" clears the current subtitle; any other row stores its decoded
		/// Name, not a full path, and then raises the extend-item click event. In track mode the
		/// row stores Name, selects the index given by ExtendCanvas, shows a localized toast and
		/// reports a fixed event name. Both paths re-activate the controller UI.
		/// </summary>
		void HandleClick()
		{
			if (currentExtendModel == ExtendCanvas.ExtendModel.SUBTITLE) {
				if (Name == "None") {
					m_VideoPlayController.CurrentVideo.CurrentSubtitle = null;
				} else {
					m_VideoPlayController.CurrentVideo.CurrentSubtitle = Name;
				}
				Singleton<EventManager>.Instance.TriigerExtendItemClickEvent ();
			} else {
				m_VideoPlayController.CurrentVideo.CurrentAudioTrack = Name;
				m_VideoPlayController.SelectTrack(trackIndex);
                ToastUtils.Instance.ShowToast(Translation.GetLanguage("AUDIO_TRACK_LOAD_SUCCESS"));
                Umeng.Event("unity_ccsetting_track");
			}
			m_VideoPlayController.ActivateControllerUI (true);
		}

		public void SetCurrentExtendModel(ExtendCanvas.ExtendModel extendModel) {
			this.currentExtendModel = extendModel;
		}

		/// <summary>
		/// Stays -1 for subtitle rows; only track rows pass it to SelectTrack.
		/// </summary>
		int trackIndex;
		public void SetTrackIndex(int trackIndex) {
			this.trackIndex = trackIndex;
		}
	}
}
