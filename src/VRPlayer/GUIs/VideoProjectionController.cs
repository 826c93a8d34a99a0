/*
 * Switches the video between 2D, 180 and 360 projection and keeps three projection buttons and the
 * nearby top and bottom buttons in step with it. Clicks on the three buttons and the controller's
 * OnPlay each end in one of three handlers. OnPlay picks the handler from the current video's
 * render type, so a new video starts in its own projection. Each handler applies the projection to
 * the current media, redraws the three canvas groups, shows or hides the lock, scenes and recenter
 * buttons, and then raises its own event for listeners.
 */
using UnityEngine;
using VRStandardAssets.Utils;
using VRPlayer.Constants;
using VRPlayer.GUIs;
using VRPlayer.MedaiPlayer;
using UnityEngine.UI;


namespace VRPlayer.GUIs
{

	public class VideoProjectionController : MonoBehaviour
	{

		public VideoPlayController VideoPlayController;
		public VideoProjectionButton Projection2DButton;
		public VideoProjectionButton Projection180Button;
		public VideoProjectionButton Projection360Button;

		private VRVideoGUIInteractiveItem interactive2DItem;
		private VRVideoGUIInteractiveItem interactive180Item;
		private VRVideoGUIInteractiveItem interactive360Item;
		private const float SOLID_ALPHA = 1f;
		private const float TRANSPARANT_ALPHA = 0.5f;

		public event System.Action On2DProjection;
		public event System.Action On180Projection;
		public event System.Action On360Projection;


		public CanvasGroup CanvasGroup2D;
		public CanvasGroup CanvasGroup180;
		public CanvasGroup CanvasGroup360;

		public GameObject RecenterButton;
		public GameObject TopLockButton;
		public GameObject BottomLockButton;
		public GameObject TopScenesButton;
		public GameObject BottomScenesButton;

		/// <summary>
		/// Fails fast with MissingComponentException on a missing controller, projection button or
		/// canvas group, then subscribes to OnPlay.
		/// </summary>
		void Awake ()
		{
			if (VideoPlayController == null) {
				throw new MissingComponentException ("VideoPlayController not attached");
			}
			if (Projection2DButton == null) {
				throw new MissingComponentException ("Projection2DButton not attached");
			}
			if (Projection180Button == null) {
				throw new MissingComponentException ("Projection180Button not attached");
			}
			if (Projection360Button == null) {
				throw new MissingComponentException ("Projection360Button not attached");
			}

			if (CanvasGroup2D == null) {
				throw new MissingComponentException ("CanvasGroup2D not attached");
			}
			if (CanvasGroup180 == null) {
				throw new MissingComponentException ("CanvasGroup180 not attached");
			}
			if (CanvasGroup360 == null) {
				throw new MissingComponentException ("CanvasGroup360 not attached");
			}

			VideoPlayController.OnPlay += HandlePlay;

		}

		/// <summary>
		/// The interactive items are looked up on each enable, so every projection button needs a
		/// VRVideoGUIInteractiveItem, or the subscription below throws.
		/// </summary>
		void OnEnable ()
		{
			interactive2DItem = Projection2DButton.gameObject.GetComponent<VRVideoGUIInteractiveItem> ();
			interactive180Item = Projection180Button.gameObject.GetComponent<VRVideoGUIInteractiveItem> ();
			interactive360Item = Projection360Button.gameObject.GetComponent<VRVideoGUIInteractiveItem> ();
			interactive2DItem.OnClick += Handle2DClick;
			interactive180Item.OnClick += Handle180Click;
			interactive360Item.OnClick += Handle360Click;
		}

		void OnDisable ()
		{
			interactive2DItem.OnClick -= Handle2DClick;
			interactive180Item.OnClick -= Handle180Click;
			interactive360Item.OnClick -= Handle360Click;
		}

		/// <summary>
		/// Alpha 1 marks the active render-type family and 0.5 dims the others. The three Render
		/// methods differ only in the VideoRenderType test and the canvas group they set.
		/// </summary>
		private void Render2DUI(string renderType)
		{
			if (VideoRenderType.Is2DRenderType (renderType)) {
				CanvasGroup2D.alpha = SOLID_ALPHA;
			} else {
				CanvasGroup2D.alpha = TRANSPARANT_ALPHA ;
			}
		}

		private void Render180UI(string renderType)
		{
			if (VideoRenderType.Is180RenderType (renderType)) {
				CanvasGroup180.alpha = SOLID_ALPHA ;
			} else {
				CanvasGroup180.alpha = TRANSPARANT_ALPHA ;
			}
		}

		private void Render360UI(string renderType)
		{
			if (VideoRenderType.Is360RenderType (renderType)) {
				CanvasGroup360.alpha = SOLID_ALPHA ;
			} else {
				CanvasGroup360.alpha = TRANSPARANT_ALPHA ;
			}
		}


		void Update ()
		{
			// Gazing at any of the three buttons keeps the shared controller UI active for that
			// frame.
			if (interactive2DItem.IsOver || interactive180Item.IsOver || interactive360Item.IsOver) {
				VideoControllerUIStateWrapper.Instance.ActivateUIInteractive ();
			}
		}

		private void HandlePlay ()
		{
			// Any render type that is neither 2D nor 180 falls through to 360.
			var renderType = VideoPlayController.CurrentVideo.RenderType;
			if (VideoRenderType.Is2DRenderType (renderType)) {
				Handle2DClick ();
			} else if (VideoRenderType.Is180RenderType (renderType)) {
				Handle180Click ();
			} else {
				Handle360Click ();
			}
		}

		private void Handle360Click ()
		{
			// The button alphas follow CurrentVideo.RenderType as it is read after UpdateValue,
			// not which button was clicked.
			UpdateValue (Projection360Button.ProjectionType);

			Render360UI (VideoPlayController.CurrentVideo.RenderType);
			Render180UI (VideoPlayController.CurrentVideo.RenderType);
			Render2DUI (VideoPlayController.CurrentVideo.RenderType);

			// 360 hides both lock buttons and both scenes buttons and keeps recenter shown.
			TopLockButton.SetActive (false);
			BottomLockButton.SetActive (false);
			RecenterButton.SetActive (true);
			TopScenesButton.SetActive (false);
			BottomScenesButton.SetActive (false);

			if (On360Projection != null) {
				On360Projection.Invoke ();
			}
		}

		private void Handle180Click ()
		{
			UpdateValue (Projection180Button.ProjectionType);

			Render360UI (VideoPlayController.CurrentVideo.RenderType);
			Render180UI (VideoPlayController.CurrentVideo.RenderType);
			Render2DUI (VideoPlayController.CurrentVideo.RenderType);

			// 180 hides the lock buttons but shows the top scenes button, and leaves the bottom
			// scenes button as it was.
			TopLockButton.SetActive (false);
			BottomLockButton.SetActive (false);
			RecenterButton.SetActive (true);
			TopScenesButton.SetActive (true);

			if (On180Projection != null) {
				On180Projection.Invoke ();
			}
		}

		private void Handle2DClick ()
		{
			UpdateValue (Projection2DButton.ProjectionType);

			Render360UI (VideoPlayController.CurrentVideo.RenderType);
			Render180UI (VideoPlayController.CurrentVideo.RenderType);
			Render2DUI (VideoPlayController.CurrentVideo.RenderType);

			// 2D shows the top scenes, top lock and recenter buttons and leaves the bottom ones
			// untouched.
			TopScenesButton.SetActive (true);
			TopLockButton.SetActive (true);
			RecenterButton.SetActive (true);

			if (On2DProjection != null) {
				On2DProjection.Invoke ();
			}
		}

		/// <summary>
		/// Field of view is reset and metadata is uploaded before the new projection is set on the
		/// media returned by VideoSourceManager.
		/// </summary>
		private void UpdateValue(VideoProjectionType projectionType) {
			VideoPlayController.ResetFov ();
			VideoPlayController.UploadMetadata ();
			VRPlayer.MedaiPlayer.VideoSourceManager.Instance.GetCurrentVideoMedia ().SetProjection (projectionType);
		}
	}
}
