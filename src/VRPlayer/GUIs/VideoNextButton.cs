/*
 * Moves playback to the next or previous video, depending on the forward flag, when its
 * interactive item is clicked. The current player is stopped and unloaded before the source
 * manager's index changes. The new video is loaded and played only if that index actually moved.
 */
using UnityEngine;
using VRPlayer.i18n;
using VRPlayer.Scenes;
using VRStandardAssets.Utils;
using VRPlayer.MedaiPlayer;
using VRPlayer.DataModels;
using PluginUtils;

namespace VRPlayer.GUIs
{	
	[RequireComponent (typeof (VRVideoGUIInteractiveItem))]
	public class VideoNextButton : MonoBehaviour {

		public VideoPlayController videoController;

		//manage the scene
		public VideoPlayScene videoPlayScene;
		
		//whether forward nor backward bool value
		public bool forward = true; 
		
		//use to handle the event
		VRVideoGUIInteractiveItem vrInteractiveItem;
		
		//validate the field
		private void Awake() 
		{
			if(videoController == null) {
				throw new MissingComponentException("VideoPlayController not attached!");
			}
			
			if(videoPlayScene == null) {
				throw new MissingComponentException("VideoPlayScene not attached!");
			}
		}

		//handle the event
		private void Update()
		{
			// While the pointer is over the button, ActivateUIInteractive is called once per
			// frame.
			if(vrInteractiveItem.IsOver)
			{
				VideoControllerUIStateWrapper.Instance.ActivateUIInteractive();
			}
		}
		
		//bind event
		private void OnEnable()
		{
			vrInteractiveItem = GetComponent<VRVideoGUIInteractiveItem>();
			vrInteractiveItem.OnClick += HandleClick;
		}

		//release event
		private void OnDisable()
		{
			vrInteractiveItem.OnClick -= HandleClick;
		}
		
		//handle the event
		private void HandleClick()
		{
			// The index is compared before and after the move. A click at either end of the list,
			// such as forward with no next video, neither unloads nor restarts playback; it only
			// calls ActivateUIInteractive.
			int lastAnchor = Singleton<VideoSourceManager>.Instance.Index;
			
			if(forward && Singleton<VideoSourceManager>.Instance.HasNextVideo) 
			{
				videoController.UnLoadStop();
				Singleton<VideoSourceManager>.Instance.ForwardVideo();
				
				// An event is sent only when a move actually happens: "unity_next" going forward
				// and "unity_pre" going backward.
				Umeng.Event("unity_next");
			} 
			else if(!forward && Singleton<VideoSourceManager>.Instance.HasPreviousVideo) 
			{
				videoController.UnLoadStop();
				Singleton<VideoSourceManager>.Instance.BackwardVideo();
				
				Umeng.Event("unity_pre");
			}
			
			int currentAnchor = Singleton<VideoSourceManager>.Instance.Index;
			if(lastAnchor != currentAnchor){
				videoController.UpdateCurrentVideo ();
				videoController.Play ();
			}
			
			VideoControllerUIStateWrapper.Instance.ActivateUIInteractive();
		}
	}
}
