/*
 * Sets the start-up state of the center playback icons: previous and next video are shown, and
 * fast backward and fast forward are hidden.
 */
using UnityEngine;
using VRPlayer.MedaiPlayer;

namespace VRPlayer.GUIs
{
	public class VideoCenterController : MonoBehaviour {
		
		public GameObject fastBackward;
		public GameObject fastForward;
		public GameObject prevVideo;
		public GameObject nextVideo;
		
		//validate the field
		private void Awake ()
		{
			if(fastBackward == null){
				throw new MissingComponentException("Fast Backward not attahced");
			}
			
			if(fastForward == null){
				throw new MissingComponentException("Fast Forward not attahced");
			}
			
			if(prevVideo == null) {
				throw new MissingComponentException("Backward Video not attahced");
			}
			
			if(nextVideo == null) {
				throw new MissingComponentException("Forward Video not attahced");
			}
		}

		private void Start() 
		{	
			// hide fast forward and backward icon

			prevVideo.SetActive(true);
			nextVideo.SetActive(true);
			fastBackward.SetActive(false);
			fastForward.SetActive(false);

			// When the video source is a category, the previous and next icons stay visible but
			// their colliders are turned off, so physics raycasts no longer hit them.
			if(Singleton<VideoSourceManager>.Instance.IsCategoryType)
			{
				prevVideo.GetComponent<Collider>().enabled = false;
				nextVideo.GetComponent<Collider>().enabled = false;
			}
		}
	}
}
