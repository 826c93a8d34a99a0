/*
 * Drives the right-hand panel, which switches between the image, VR and CC sub-panels and a list
 * of video quality buttons. ResetAll hides everything. ActiveExtend shows only the three
 * sub-panels. ActiveDefinition hides all of them and then shows just the qualities offered by a
 * NoviceVideoMedia's sources, stacking them from the top. Start fills in every label from
 * translation keys.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VRPlayer.MedaiPlayer;
using VRPlayer.DataModels;
using VRPlayer.Constants;
using VRPlayer.i18n;
using VRStandardAssets.Utils;
using PluginUtils;


	namespace VRPlayer.GUIs{
		public class ExtendRightButtonGroup : MonoBehaviour {

		public VideoPlayController videoPlayController;
		public Text buttonLD;
		public Text buttonSD;
		public Text buttonHD;
		public Text buttonFHD;
		public Text button4k;
		public GameObject SubtitleButton;
		public GameObject TrackButton;
		bool ldTransform;
		bool sdTransform;
		bool hdTransform;
		bool fhdTransform;
		bool _4kTransform;
		const float VERTICAL_SIZE = 0.05f;
		Vector3 mLocaiton = new Vector3 (0, 0.1f);
		public GameObject ImageUI;
		public GameObject VRUI;
		public GameObject CCUI;
		public Text SubtitleText;
		public Text TrackText;

		void Awake()
		{
			if (videoPlayController == null) {
				throw new MissingComponentException ("VideoPlayController not attached!");
			}

			if (buttonLD == null) {
				throw new MissingComponentException ("LD not attached!");
			}

			if (buttonSD == null) {
				throw new MissingComponentException ("SD not attached!");
			}

			if (buttonHD == null) {
				throw new MissingComponentException ("HD not attached!");
			}

			if (buttonFHD == null) {
				throw new MissingComponentException ("FHD not attached!");
			}

			if (button4k == null) {
				throw new MissingComponentException ("4K not attached!");
			}

			if (SubtitleButton == null) {
				throw new MissingComponentException ("SubtitleButton not attached!");
			}

			if (TrackButton == null) {
				throw new MissingComponentException ("TrackButton not attached!");
			}

			if (SubtitleText == null) {
				throw new MissingComponentException ("SubtitleText not attached!");
			}

			if (TrackText == null) {
				throw new MissingComponentException ("TrackText not attached!");
			}
		}

		/// <summary>
		/// Labels are localized once at start; a later change of language does not reach them here.
		/// </summary>
		void Start()
		{
			buttonLD.text = Translation.GetLanguage ("DEFINITION_LD");

			buttonSD.text = Translation.GetLanguage ("DEFINITION_SD");

			buttonHD.text = Translation.GetLanguage ("DEFINITION_HD");

			buttonFHD.text = Translation.GetLanguage ("DEFINITION_FHD");

			button4k.text = Translation.GetLanguage ("DEFINITION_4K");

			SubtitleText.text = Translation.GetLanguage ("SUBTITLES");

			TrackText.text = Translation.GetLanguage ("TRACKS");
		}

		public void ResetAll(){
				buttonLD.gameObject.SetActive (false);
				buttonSD.gameObject.SetActive (false);
				buttonHD.gameObject.SetActive (false);
				buttonFHD.gameObject.SetActive (false);
				button4k.gameObject.SetActive (false);
				ImageUI.SetActive (false);
				VRUI.SetActive (false);
				CCUI.SetActive (false);

		}

		public void ActiveExtend()
		{
				buttonLD.gameObject.SetActive (false);
				buttonSD.gameObject.SetActive (false);
				buttonHD.gameObject.SetActive (false);
				buttonFHD.gameObject.SetActive (false);
				button4k.gameObject.SetActive (false);
				ImageUI.SetActive (true);
				VRUI.SetActive (true);
				CCUI.SetActive (true);
		}
		
		
		public void ActiveDefinition()
		{

				ImageUI.SetActive (false);
				VRUI.SetActive (false);
				CCUI.SetActive (false);
				buttonLD.gameObject.SetActive (false);
				buttonSD.gameObject.SetActive (false);
				buttonHD.gameObject.SetActive (false);
				buttonFHD.gameObject.SetActive (false);
				button4k.gameObject.SetActive (false);
			
		// Only NoviceVideoMedia carries Sources. For any other video type every quality button
		// stays hidden.
		if (!(videoPlayController.CurrentVideo is NoviceVideoMedia)) {
			return;
		}

		NoviceVideoMedia media = (NoviceVideoMedia)videoPlayController.CurrentVideo;

		if (media == null || media.Sources == null) {
				return;
			}

			// A quality that appears more than once just activates the same button again.
			// Qualities outside these five are ignored.
			foreach (var source in media.Sources) {
				if (source.quality == VideoDefinitionType.LD) {
					buttonLD.gameObject.SetActive (true);
				}
				if (source.quality == VideoDefinitionType.SD) {
					buttonSD.gameObject.SetActive (true);
				}
				if (source.quality == VideoDefinitionType.HD) {
					buttonHD.gameObject.SetActive (true);
				}
				if (source.quality == VideoDefinitionType.FHD) {
					buttonFHD.gameObject.SetActive (true);
				}
				if (source.quality == VideoDefinitionType._4K) {
					button4k.gameObject.SetActive (true);
				}
			}
			// Each call restarts the stack at y 0.1 and clears the flags, so every active button
			// is placed once, in LD, SD, HD, FHD, 4K order. With only SD and FHD available, SD
			// goes to 0.1 and FHD to 0.05.
			mLocaiton = new Vector3 (0, 0.1f);
			ldTransform = sdTransform = hdTransform = fhdTransform = _4kTransform = false;
			if (buttonLD.IsActive () && !ldTransform) {
				// SetParent with false keeps local values, and localPosition is overwritten on the
				// next line.
				buttonLD.gameObject.transform.SetParent(gameObject.transform, false);
				buttonLD.gameObject.transform.localPosition = mLocaiton;
				mLocaiton.y -= VERTICAL_SIZE;
				ldTransform = true;
			}
			if (buttonSD.IsActive () && !sdTransform) {
				buttonSD.gameObject.transform.SetParent(gameObject.transform, false);
				buttonSD.gameObject.transform.localPosition = mLocaiton;
				mLocaiton.y -= VERTICAL_SIZE;
				sdTransform = true;
			}
			if (buttonHD.IsActive () && !hdTransform) {
				buttonHD.gameObject.transform.SetParent(gameObject.transform, false);
				buttonHD.gameObject.transform.localPosition = mLocaiton;
				mLocaiton.y -= VERTICAL_SIZE;
				hdTransform = true;
			}
			if (buttonFHD.IsActive () && !fhdTransform) {
				buttonFHD.gameObject.transform.SetParent(gameObject.transform, false);
				buttonFHD.gameObject.transform.localPosition = mLocaiton;
				mLocaiton.y -= VERTICAL_SIZE;
				fhdTransform = true;
			}
			if (button4k.IsActive () && !_4kTransform) {	
				button4k.gameObject.transform.SetParent(gameObject.transform, false);
				button4k.gameObject.transform.localPosition = mLocaiton;
				// The last slot does not move mLocaiton down, since no button follows it.
				_4kTransform = true;
			}
		}
	}
}
