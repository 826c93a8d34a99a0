/*
 * Applies the VR input's controller orientation to this object every frame. It keeps the AutoHide
 * on the same object awake whenever the orientation changes or a touch-down fires.
 */
using UnityEngine;
using VRPlayer.Scenes;

namespace VRPlayer.Controller{
	public class MiController : MonoBehaviour {

		public VRInteractionScene vrScene;
		private Quaternion lastQ;
		private AutoHide autoHide;

		// Use this for initialization
		void Start () {
			// Update dereferences vrScene every frame, so an unassigned scene stops the script
			// here at start.
			if (this.vrScene == null) {
				throw new MissingComponentException ("VR Scene is not attached!");
			}
			this.autoHide = this.gameObject.GetComponent<AutoHide>();
			vrScene.UsedVRInput.OnTouchDown += () => {
				this.autoHide.Active();
			};
		}

		// Update is called once per frame
		void Update () {
			var q = this.vrScene.UsedVRInput.ControllerOrientation;
			if (q != this.lastQ) {
				this.lastQ = q;
				this.autoHide.Active();
			}
			this.transform.rotation = new Quaternion (q.x, q.y, 0, q.w);
		}
	}
}
