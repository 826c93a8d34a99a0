/*
 * Shows one of three play-state icons and turns a gaze click into pause, resume or restart on the
 * video controller. The owner pushes the player state and the paused and ended flags in through
 * SetPropType, which redraws the icons. HandleClick later acts on whatever state was last pushed,
 * so the button is only as current as its last SetPropType call. While the gaze rests on the
 * button, the shared UI state wrapper is kept active each frame.
 */
using UnityEngine;
using VRStandardAssets.Utils;
using VRPlayer.Utils;
using UnityEngine.UI;
using VRPlayer.MedaiPlayer;

namespace VRPlayer.GUIs
{
	[RequireComponent (typeof (VRVideoGUIInteractiveItem))]
	public class VideoPlayButton : MonoBehaviour
	{
		public VideoPlayController videoController;
		public VRPlayer.Scenes.VideoPlayScene videoPlayScene;
		VRVideoGUIInteractiveItem m_VRInteractiveItem;
		public RawImage pauseIcon;
		public RawImage playIcon;
		public RawImage replayIcon;

		private PlayCtrl.PLAYER_STATE videoCurrentState;
		private bool isPaused;
		private bool isEnded;

		/// <summary>
		/// Fails fast with MissingComponentException when any inspector reference is empty.
		/// </summary>
		void Awake ()
		{
			if (videoController == null) {
				throw new MissingComponentException ("VideoPlayController not attached!");
			}

			if (videoPlayScene == null) {
				throw new MissingComponentException ("VideoPlayScene not attached!");
			}

			if(pauseIcon == null) {
				throw new MissingComponentException ("Pause Icon not attached!");
			}

			if(playIcon == null) {
				throw new MissingComponentException ("Play Icon not attached!");
			}

			if(replayIcon == null) {
				throw new MissingComponentException ("Replay Icon not attached!");
			}
		}

		public void SetPropType(PlayCtrl.PLAYER_STATE videoCurrentState, bool isPaused, bool isEnded)
		{
			this.videoCurrentState = videoCurrentState;
			this.isPaused = isPaused;
			this.isEnded = isEnded;

			RenderUI ();
		}

		/// <summary>
		/// Icons are toggled by alpha rather than by activation: play shows when paused, pause
		/// shows when neither paused nor ended, and replay shows when ended.
		/// </summary>
		private void RenderUI()
		{
			UIUtils.SetRawImageAlpha (playIcon, isPaused ? 1f : 0f);
			UIUtils.SetRawImageAlpha (pauseIcon, !isPaused && !isEnded ? 1f : 0f);
			UIUtils.SetRawImageAlpha (replayIcon, isEnded ? 1f : 0f);
		}

		void Update ()
		{
			if (m_VRInteractiveItem.IsOver) {
				VideoControllerUIStateWrapper.Instance.ActivateUIInteractive ();
			}
		}

		void OnEnable ()
		{
			m_VRInteractiveItem = GetComponent<VRVideoGUIInteractiveItem>();
			m_VRInteractiveItem.OnClick += HandleClick;
		}

		void OnDisable ()
		{
			m_VRInteractiveItem.OnClick -= HandleClick;
		}

		void HandleClick ()
		{
			// A click during the controller UI's transition is dropped before any state change or
			// UI activation.
			if (videoController.IsControllerUITransition()) {
				// skip when it is moving .. prevent from rapid click
				return;
			}

			SwitchPlayState ();

			VideoControllerUIStateWrapper.Instance.ActivateUIInteractive ();
		}

		/// <summary>
		/// A state other than PLAYING, PAUSED or END does nothing and reports no event.
		/// </summary>
		private void SwitchPlayState()
		{
			if (videoCurrentState == PlayCtrl.PLAYER_STATE.PLAYING) {
				videoController.Pause ();
				PluginUtils.Umeng.Event("unity_pause");
			} else if (videoCurrentState == PlayCtrl.PLAYER_STATE.PAUSED) {
				videoController.Resume ();
				PluginUtils.Umeng.Event("unity_play");
			} else if (videoCurrentState == PlayCtrl.PLAYER_STATE.END) {
				videoController.Play ();
				PluginUtils.Umeng.Event("unity_restart");
			}
		}
	}
}
