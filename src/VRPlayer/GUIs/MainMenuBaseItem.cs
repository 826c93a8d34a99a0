/*
 * Base behaviour for a gaze-driven main-menu card. Awake checks the serialized UI references, and
 * OnEnable subscribes HandleOver and HandleOut to the VRInteractiveItem that subclasses choose
 * through the virtual getters. Pop animations move the card with iTween, either along z or to a
 * target position. The prev/next background images fade by coroutine, with FadeInBefore and
 * FadeOutAfter hooks around each fade. OnItemEnable restores the recorded Origin* transform and
 * then calls RendererUI.
 */
using UnityEngine;
using UnityEngine.UI;
using VRPlayer.DataModels;
using System.Collections;
using VRStandardAssets.Utils;
using VRPlayer.Utils;
using VRPlayer.MedaiPlayer;

namespace VRPlayer.GUIs {
	[RequireComponent(typeof (VRStandardAssets.Utils.VRInteractiveItem), typeof (ItemPopupScript))]
	public abstract class MainMenuBaseItem : MonoBehaviour {

		/// <summary>
		/// Assigned in OnEnable from GetBoxCollider; DelayShowName reads its enabled flag each
		/// frame, so it must be set before Update runs.
		/// </summary>
		public BoxCollider BoxCollider { get; set; }

		public Vector3 PopupPosition { get; set; }

		public bool IsItemEnable { get; set; }
		public bool IsItemDisable { get; set; }

		[SerializeField] protected Image background;

		[SerializeField] protected Image prePrevBg;
		
		[SerializeField] protected Image preNextBg;

		[SerializeField] protected Text nameTitle;

		protected VRInteractiveItem vrInteractiveItem;

		protected ItemPopupScript itemPopupScript;

		/// <summary>
		/// Transform snapshot that OnItemEnable restores and that subclasses use as the pop-back
		/// target.
		/// </summary>
		public Vector3 OriginLocalPosition { get; internal set; }
		public Quaternion OriginLocalRotation { get; internal set; }
		public Vector3 OriginLocalScale { get; internal set; }

		protected virtual void Awake() {
			if (prePrevBg == null) {
				throw new MissingComponentException("PrePrevBg not attached!");
			}
			if (preNextBg == null) {
				throw new MissingComponentException("PreNextBg not attached!");
			}
			if (nameTitle == null) {
				throw new MissingComponentException("Missing cover text!");
			}
		}

		protected virtual void OnEnable() {
			// The references are fetched through the virtual getters on every enable, so an
			// override that points at a child changes which collider and gaze events drive this
			// card.
			itemPopupScript = GetComponent<ItemPopupScript>();
			BoxCollider = GetBoxCollider();
			vrInteractiveItem = GetInteractive();
			vrInteractiveItem.OnOver += HandleOver;
			vrInteractiveItem.OnOut += HandleOut;
		}

		protected virtual void OnDisable() {
			vrInteractiveItem.OnOver -= HandleOver;
			vrInteractiveItem.OnOut -= HandleOut;
			IsItemEnable = false;
			IsItemDisable = false;
		}

		protected virtual BoxCollider GetBoxCollider() {
			return GetComponent<BoxCollider>();
		}

		protected virtual VRInteractiveItem GetInteractive() {
			return GetComponent<VRInteractiveItem> ();
		}

		protected virtual void HandleOver() {
		}

		protected virtual void HandleOut() {
		}

		/// <summary>
		/// Starts a new DelayShowName coroutine every frame, so the title follows the collider's
		/// enabled state about 0.4 s late.
		/// </summary>
		protected virtual void Update() {
			StartCoroutine(DelayShowName());
		}

		public virtual void OnItemEnable() {
			gameObject.transform.localPosition = OriginLocalPosition;
			gameObject.transform.localRotation = OriginLocalRotation;
			gameObject.transform.localScale = OriginLocalScale;
			nameTitle.gameObject.SetActive(false);
			RendererUI();
		}

		public virtual void OnItemDisable() {
			nameTitle.gameObject.SetActive(false);
		}
		
		protected virtual void RendererUI() {
		}

		/// <summary>
		/// Callback for the float pop animations: it writes only z and keeps the current x and y.
		/// </summary>
		protected void OnUpdateZ(float z) {
			Vector3 sourceVector3 = transform.localPosition;
			sourceVector3.z = z;
			transform.localPosition = sourceVector3;
		}

		/// <summary>
		/// iTween calls the method named by onupdate with each interpolated value, so that name
		/// must keep matching OnUpdateZ. easeOutExpo over 0.8 s moves fast at first and then
		/// settles near targetZ.
		/// </summary>
		protected void OnPopUp(GameObject targetObj, float sourceZ, float targetZ) {
			iTween.ValueTo (targetObj, iTween.Hash (
					"from", sourceZ,
					"to", targetZ,
					"easetype", iTween.EaseType.easeOutExpo,
					"time", POP_ANIMATION_TIME,
					"onupdate", "OnUpdateZ"
			));
		}

		protected void OnPopBack(GameObject targetObj, float sourceZ, float targetZ) {
			iTween.ValueTo (targetObj, iTween.Hash (
					"from", sourceZ,
					"to", targetZ,
					"easetype", iTween.EaseType.easeOutExpo,
					"time", POP_ANIMATION_TIME,
					"onupdate", "OnUpdateZ"
			));
		}

		protected void OnPopUpUpdatePosition(Vector3 position) {
			transform.localPosition = position;
		}

		protected void OnPopBackUpdatePosition(Vector3 position) {
			transform.localPosition = position;
		}

		protected void OnPopUp(GameObject targetObj, Vector3 sourcePosition, Vector3 targetPosition) {
			iTween.ValueTo (targetObj, iTween.Hash (
					"from", sourcePosition,
					"to", targetPosition,
					"easetype", iTween.EaseType.easeOutExpo,
					"time", POP_ANIMATION_TIME,
					"onupdate", "OnPopUpUpdatePosition"
			));
		}
		
		protected void OnPopBack(GameObject targetObj, Vector3 sourcePosition, Vector3 targetPosition) {
			iTween.ValueTo (targetObj, iTween.Hash (
					"from", sourcePosition,
					"to", targetPosition,
					"easetype", iTween.EaseType.easeOutExpo,
					"time", POP_ANIMATION_TIME,
					"onupdate", "OnPopBackUpdatePosition"
			));
		}

		 
		public virtual void HideBackground() {
			background.gameObject.SetActive(false);
		}

		public virtual void ShowBackground() {
			background.gameObject.SetActive(true);
		}

		/// <summary>
		/// Each Prepare* call starts its own coroutine; a fade-in and a fade-out running at once on
		/// the same image step its alpha in opposite directions.
		/// </summary>
		public void PrepareHidePrevBackground() {
			StartCoroutine(FadeOut(prePrevBg));
		}
		
		public void PrepareHideNextBackground() {
			StartCoroutine(FadeOut(preNextBg));
		}

		public void PrepareShowNextBackground() {
			StartCoroutine(FadeIn(preNextBg));
		}
		
		public void PrepareShowPrevBackground() {
			StartCoroutine(FadeIn(prePrevBg));
		}

		/// <summary>
		/// If ChangeImageAlpha adds the step, an alpha starting at 0 reaches 0.98 after 14 steps,
		/// so the loop ends on the 15th frame.
		/// </summary>
		private IEnumerator FadeIn(Image image) {
			FadeInBefore();
			image.gameObject.SetActive(true);
			
			while (image.color.a < 1) {
				UIUtils.ChangeImageAlpha(image, 0.07f);
				yield return null;
			}
		}

		/// <summary>
		/// Steps alpha down each frame until it is 0 or less, then deactivates the image and runs
		/// the FadeOutAfter hook.
		/// </summary>
		private IEnumerator FadeOut(Image image) {
			while (image.color.a > 0) {
				UIUtils.ChangeImageAlpha(image, -0.07f);
				yield return null;
			}
			image.gameObject.SetActive(false);
			FadeOutAfter();
		}

		protected const float POP_ANIMATION_TIME = 0.8f;
		protected const float POPOUT_DISTANCE = 0.1f;

		/// <summary>
		/// With the collider enabled, the title shows only if the collider is still enabled 0.4 s
		/// later; with it disabled, the title is hidden in the same frame.
		/// </summary>
		private IEnumerator DelayShowName() {
			if (BoxCollider.enabled) {
				yield return new WaitForSeconds(0.4f);
			}
			nameTitle.gameObject.SetActive(BoxCollider.enabled);
		}
		
		protected virtual void FadeInBefore() {
			nameTitle.gameObject.SetActive(false);
		}

		protected virtual void FadeOutAfter() {
			nameTitle.gameObject.SetActive(false);
		}
	}
}
