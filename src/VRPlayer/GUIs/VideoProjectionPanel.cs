/*
 * Shows one of three labels for a render-type string: the mono and stereo types under Label3D, the
 * one_eighty types under Label180, and the panoramic types under Label360.
 */
using UnityEngine;
using VRPlayer.GUIs;
using VRPlayer.MedaiPlayer;

namespace VRPlayer.GUIs
{
	public class VideoProjectionPanel : MonoBehaviour
	{
		public GameObject Label3D;
		public GameObject Label180;
		public GameObject Label360;
			
		private string renderType;

		/// <summary>
		/// Null and a repeat of the current type are ignored, so calling this often redraws only on
		/// a change.
		/// </summary>
		public void SetRenderType(string renderType) {
			if (renderType == null)
				return;

			if (this.renderType != null && renderType.Equals (this.renderType))
				return;

			this.renderType = renderType;
			RenderUI ();
		}

		private void RenderUI() {

			// An unrecognised string is stored but leaves the labels as they were.
			if (renderType == "mono" || renderType == "stereo_ou" || renderType == "stereo_sbs") {
				DisableAllLabels ();
				Label3D.SetActive (true);
			} else if (renderType == "one_eighty" || renderType == "one_eighty_stereo_ou" || renderType == "one_eighty_stereo_sbs") {
				DisableAllLabels ();
				Label180.SetActive (true);
			} else if (renderType == "panoramic" || renderType == "panoramic_stereo_ou" || renderType == "panoramic_stereo_sbs") {
				DisableAllLabels ();
				Label360.SetActive (true);
			}
		}

		/// <summary>
		/// Clears all three labels before one is turned on, and the activeSelf checks skip
		/// redundant SetActive calls.
		/// </summary>
		private void DisableAllLabels() {
			if (Label3D.activeSelf) {
				Label3D.SetActive (false);
			}
			if (Label180.activeSelf) {
				Label180.SetActive (false);
			}
			if (Label360.activeSelf) {
				Label360.SetActive (false);
			}
		}

		void Awake ()
		{
			if (Label3D == null) {
				throw new MissingComponentException ("2DLabel not attached!");
			} 
			if (Label180 == null) {
				throw new MissingComponentException ("180Label not attached!");
			} 
			if (Label360 == null) {
				throw new MissingComponentException ("360Label not attached!");
			}
		}
	}
}
