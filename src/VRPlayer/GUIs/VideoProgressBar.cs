/*
 * Fills a seek bar from the video position, prints the current and total time, and turns a click
 * on the bar into a seek. SetPropType takes the player state, the position and the duration in
 * milliseconds, and redraws everything in one pass. The hover hint that follows the gaze point
 * also advances its fade only on these calls. The bar images, hint, controller and click handling
 * are inherited, and the click handling calls ProcessClick with the clicked fraction.
 */
using UnityEngine;
using VRStandardAssets.Utils;
using VRPlayer.Utils;
using UnityEngine.UI;
using VRPlayer.MedaiPlayer;
using VRPlayer.Scenes;

namespace VRPlayer.GUIs
{
	[RequireComponent (typeof (VRVideoGUIInteractiveItem))]
	public class VideoProgressBar : BaseProgressBar
	{
		public Text videoCurrentTime;
		public Text videoTotalTime;

		protected const int MILLISECONDS_IN_SECOND = 1000;
		protected const float PROGRESS_BAR_HINT_ALPHA = 0.4F;
		protected const float PROGRESS_BAR_HINT_ALPHA_CHANGE_SPEED = 0.02F;

		private PlayCtrl.PLAYER_STATE videoCurrentState;
		private int seekPosition;
		private int videoDuration;

		protected override void Awake ()
		{
			base.Awake ();
			if (videoCurrentTime == null) {
				throw new MissingComponentException ("Video Current Time not attached!");
			}

			if (videoTotalTime == null) {
				throw new MissingComponentException ("Video Total Time not attached!");
			}
		}

		public void SetPropType(PlayCtrl.PLAYER_STATE videoCurrentState, int seekPosition, int videoDuration)
		{
			this.videoCurrentState = videoCurrentState;
			this.seekPosition = seekPosition;
			this.videoDuration = videoDuration;

			RenderUI ();
		}

		private void RenderUI()
		{
			// Progress bar change according to seekPosition
			float progress = videoDuration > 0 ? ((float)seekPosition / videoDuration) : 0f;
			// A zero duration gives 0. For example, 30000 of 120000 ms fills a quarter, and a
			// position past the end is held at a full bar.
			if (progress > 1.0f) {
				progress = 1.0f;
			}
			progressBarImage.fillAmount = progress;

			SetVideoTime ();

			// Once playback has ended, LastWatched is zeroed, and it is written only when it is
			// not already 0.
			if (videoCurrentState == PlayCtrl.PLAYER_STATE.END
				&& videoController.CurrentVideo.LastWatched != 0) {
				videoController.CurrentVideo.LastWatched = 0;
			}

			// While gazed at, the hint fades in by 0.02 alpha per call until it reaches 0.4, and
			// it fills to the gaze point's distance from the bar's left end over the bar length.
			// Otherwise it fades out the same way, and its fill is cleared only once alpha is
			// exactly 0.
			if (vrInteractiveItem.IsOver) {
				if (progressBarHint.color.a < PROGRESS_BAR_HINT_ALPHA) {
					UIUtils.ChangeImageAlpha (progressBarHint, PROGRESS_BAR_HINT_ALPHA_CHANGE_SPEED);
				}

				float currentInteractibleHintPosition = Vector3.Distance (progressBarLeftPoint.transform.position,
					this.videoPlayScene.UsedVREyeRaycaster.CurrentInteractibleLocation);

				progress = (currentInteractibleHintPosition) / PROGRESS_BAR_LENGTH;
				progressBarHint.fillAmount = progress;

				VideoControllerUIStateWrapper.Instance.ActivateUIInteractive ();

				hint.gameObject.SetActive (true);
				var localPosition = this.transform.InverseTransformPoint(videoPlayScene.UsedVREyeRaycaster.CurrentInteractibleLocation);
				hint.transform.localPosition = new Vector3 (localPosition.x, 0, 0);
			} else {
				hint.gameObject.SetActive (false);

				if (progressBarHint.color.a > 0F) {
					UIUtils.ChangeImageAlpha (progressBarHint, -PROGRESS_BAR_HINT_ALPHA_CHANGE_SPEED);
				}

				if (progressBarHint.fillAmount > 0F) {
					if (progressBarHint.color.a == 0F) {
						progressBarHint.fillAmount = 0F;
					}
				}
			}
		}

		private void SetVideoTime() {
			SetVideoTime (this.seekPosition);
		}

		private void SetVideoTime(int millisecond)
		{
			// Milliseconds are truncated to whole seconds, so 90999 ms is formatted as 90 seconds.
			videoCurrentTime.text = StringUtils.GetMinSecFromSecondsFiveChar ((int)((float)millisecond/MILLISECONDS_IN_SECOND));
			videoTotalTime.text = StringUtils.GetMinSecFromSecondsFiveChar ((int)((float)videoDuration/MILLISECONDS_IN_SECOND));
		}


		protected override void ProcessClick(float progress)
		{
			// The fraction scales the duration and is truncated, so 0.5 of 120000 ms seeks to
			// 60000.
			int toPosition = (int)(videoDuration * progress);

			videoController.SeekTo (toPosition);

			VideoControllerUIStateWrapper.Instance.ActivateUIInteractive ();

			PluginUtils.Umeng.Event("unity_progress_ajusts");
		}

		protected override void PostStart()
		{
		}
	}
}
