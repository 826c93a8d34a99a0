/*
 * Opens the VR play settings menu when its interactive item is clicked: it hides the main video
 * controller UI, shows the VR play UI and sets IsSecondMenu on the play controller.
 * VRPlayBackButton undoes each of these steps.
 */
using UnityEngine;
using UnityEngine.UI;
using VRPlayer.i18n;
using VRStandardAssets.Utils;
using VRPlayer.MedaiPlayer;
using VRPlayer.DataModels;

namespace VRPlayer.GUIs
{
	public class VRPlayButton : MonoBehaviour
	{			
		//cache the controller
		public GameObject videoPlayerControllerUI;
		public GameObject VRPlayControllerUI;
		public VideoPlayController VideoPlayController;
				
		private VRVideoGUIInteractiveItem interactive;
		
		//validate the field
		private void Awake ()
		{
			if(videoPlayerControllerUI == null)
			{
				throw new MissingComponentException("videoPlayerControllerUI not attached");
			}
			
			if(VRPlayControllerUI == null){
				throw new MissingComponentException("VRPlayControllerUI not attached");
			}	
			
			// The label comes from the "VRPLAY" translation key and is written only here, into the
			// first Text found among the children.
			GetComponentInChildren<Text>().text = Translation.GetLanguage("VRPLAY");
			
			interactive = GetComponent<VRVideoGUIInteractiveItem>();
		}
		
		//bind event
		private void OnEnable ()
		{
			interactive.OnClick += ShowVRPlayControllerUI;

		}
		
		//release resource
		private void OnDisable ()
		{
			interactive.OnClick -= ShowVRPlayControllerUI;	

		}
		
		//handle the event
		public void ShowVRPlayControllerUI ()
		{
			videoPlayerControllerUI.SetActive (false);
			VRPlayControllerUI.SetActive (true);
			
			VideoPlayController.IsSecondMenu = true;
			
			VideoControllerUIStateWrapper.Instance.ActivateUIInteractive ();
		}
	}
}
