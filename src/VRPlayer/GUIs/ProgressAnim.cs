/*
 * Sets the attached UI text to the translated "LOADING" string when the component wakes.
 */
using UnityEngine;
using VRPlayer.i18n;
using UnityEngine.UI;

namespace VRPlayer.GUIs {
	public class ProgressAnim : MonoBehaviour {
		public Text text;
		// Use this for initialization
		void Awake () {	
			// Awake runs before Start, so the label is set before the first frame renders.
			text.text = Translation.GetLanguage ("LOADING");
		}
	}
}
