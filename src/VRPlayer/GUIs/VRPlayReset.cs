/*
 * Turns the mirror, eye-swap and single-eye options back off when its interactive item is clicked,
 * and hides each option's Notice object.
 */
using UnityEngine;
using UnityEngine.UI;
using VRPlayer.i18n;
using VRStandardAssets.Utils;
using VRPlayer.MedaiPlayer;

namespace VRPlayer.GUIs
{	
	public class VRPlayReset : MonoBehaviour {

		//cache the other relevant controller/component in order to reset them
		public MirrorButton mMirrorButton;
		public SwapEyeButton mSwapEyeButton;
		public SingleEyeButton mSingleEyeButton;
		public VideoPlayController videoPlayController;
		
		private VRVideoGUIInteractiveItem interactive;
		
		//get component
		private void Awake ()
		{
			interactive = GetComponent<VRVideoGUIInteractiveItem>();
			
			GetComponentInChildren<Text>().text = Translation.GetLanguage("RESET");
		}
		
		//bind event
		private void OnEnable ()
		{
			interactive.OnClick += Reset;

		}
		
		//release resource
		private void OnDisable ()
		{
			interactive.OnClick -= Reset;

		}
		
		//handle the event
		public void Reset()
		{
			// Each option is cleared through its own button's setter, and only then are the
			// notices hidden. All four references are used without a null check, so each must be
			// assigned in the Inspector.
			mMirrorButton.SetMirror (false);
			mSwapEyeButton.SetSwap (false);
			mSingleEyeButton.SetSingle(false);
			mMirrorButton.Notice.SetActive (false);
			mSwapEyeButton.Notice.SetActive (false);
			mSingleEyeButton.Notice.SetActive (false);
			
			VideoControllerUIStateWrapper.Instance.ActivateUIInteractive ();
		}
	}
}
