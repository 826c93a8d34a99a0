/*
 * Folder card for the main menu. SetVideoFolder stores a VideoFolder and its shortened name, and
 * RendererUI (reached through OnItemEnable) loads thumbnails of the first videos into the layered
 * canvas images. Gaze on canvas[0] pops the card forward and fans out its layers, and gaze-out
 * reverses this. A click opens the folder by updating the top bar, the shared VideoSourceManager
 * folder and the cylinder list.
 */
using UnityEngine;
using UnityEngine.UI;
using VRPlayer.DataModels;
using VRPlayer.Utils;
using VRStandardAssets.Utils;
using System.Collections;
using VRPlayer.MedaiPlayer;
using System;

namespace VRPlayer.GUIs {

	public class MainMenuFolderItem : MainMenuBaseItem {

		public Material VideoItemMaterialRender {
			get;
			set;
		}

		private const int FOLDER_TITLE_MAX_LENGTH = 25;

		/// <summary>
		/// Half of this, 0.01, is the resting offset of the second canvas layer.
		/// </summary>
		private const float FOLDER_CANVAS_3_BASE = 0.02f;

		private const float FOLDER_CANVAS_1_MAX_DISTANCE = 0.18f;

		private CylinderListController cylinderListController;

		private TopController topController;

		public Image coverPanel;

		public Image[] canvas;

		private VideoFolder videoFolder;

		/// <summary>
		/// Counts thumbnails placed into canvas images since the last SetVideoFolder; RendererUI
		/// starts no loads once it reaches 3 or the video count.
		/// </summary>
		private int loadedIndex =0;

		protected override void Awake() {
			base.Awake();
			// The controllers are found by scene path, so renaming or moving these objects in the
			// hierarchy breaks this card.
			cylinderListController = GameObject.Find("Main").transform.Find("List Cylinder").gameObject.GetComponent<CylinderListController>();
			topController = GameObject.Find("Main/Main Interfaces/Top Area").GetComponent<TopController>();
			if( cylinderListController == null) {
				throw new MissingComponentException("cylinderListController not attached!");
			}
			if( topController == null) {
				throw new MissingComponentException("topController not attached!");
			}
			// canvas needs at least two entries, because gaze uses canvas[0] and the pop animation
			// also moves canvas[1].
			if (canvas == null) {
				throw new MissingComponentException("canvas not attached!");
			}
			if (coverPanel == null) {
				throw new MissingComponentException("Missing panel image!");
			}
		}

		protected override void OnEnable() {
			base.OnEnable();
			vrInteractiveItem.OnClick += HandleClick;
			// itemPopupScript gets the same canvas[0] gaze item that base.OnEnable subscribed to.
			itemPopupScript.VrInteractiveItem = vrInteractiveItem;
		}

		protected override BoxCollider GetBoxCollider() {
			return canvas[0].gameObject.GetComponent<BoxCollider>();
		}

		protected override VRInteractiveItem GetInteractive() {
			return canvas[0].gameObject.GetComponent<VRInteractiveItem>();
		}

		protected override void OnDisable() {
			base.OnDisable();
			vrInteractiveItem.OnClick -= HandleClick;
		}

		/// <summary>
		/// Pops the card to PopupPosition and moves each layer between two values: cover 0 to
		/// -0.19, title -0.03 to -0.19, canvas[0] 0 to -0.18, and canvas[1] 0.01 to -0.08.
		/// HandleOut runs the same pairs backwards.
		/// </summary>
		protected override void HandleOver() {
			base.HandleOver();
			OnPopUp(gameObject, gameObject.transform.localPosition, PopupPosition);
			FolderCanvasAnimator folderCanvasAnimator0 = canvas[0].gameObject.GetComponent<FolderCanvasAnimator>();
			FolderCanvasAnimator folderCanvasAnimator1 = canvas[1].gameObject.GetComponent<FolderCanvasAnimator>();
			FolderCanvasAnimator coverPanelFolderCanvasAnimator = coverPanel.GetComponent<FolderCanvasAnimator>();
			FolderCanvasAnimator nameTitleFolderCanvasAnimator = nameTitle.GetComponent<FolderCanvasAnimator>();

			coverPanelFolderCanvasAnimator.OnPopUp (0, -0.19f);
			nameTitleFolderCanvasAnimator.OnPopUp (-0.03f, -0.19f);
			
			folderCanvasAnimator0.OnPopUp (0, -FOLDER_CANVAS_1_MAX_DISTANCE);
			folderCanvasAnimator1.OnPopUp (FOLDER_CANVAS_3_BASE/2, -0.08f);

			if (!nameTitle.gameObject.activeSelf) {
				nameTitle.gameObject.SetActive(true);
			}

		}

		protected override void HandleOut() {
			base.HandleOut();
			OnPopBack(gameObject, gameObject.transform.localPosition, OriginLocalPosition);
			
			FolderCanvasAnimator folderCanvasAnimator0 = canvas[0].gameObject.GetComponent<FolderCanvasAnimator>();
			FolderCanvasAnimator folderCanvasAnimator1 = canvas[1].gameObject.GetComponent<FolderCanvasAnimator>();
			FolderCanvasAnimator coverPanelFolderCanvasAnimator = coverPanel.GetComponent<FolderCanvasAnimator>();
			FolderCanvasAnimator nameTitleFolderCanvasAnimator = nameTitle.GetComponent<FolderCanvasAnimator>();
			
			nameTitleFolderCanvasAnimator.OnPopBack (-0.19f, -0.03f);
			coverPanelFolderCanvasAnimator.OnPopBack (-0.19f, 0);

			folderCanvasAnimator0.OnPopBack (-FOLDER_CANVAS_1_MAX_DISTANCE, 0);
			folderCanvasAnimator1.OnPopBack (-0.08f, FOLDER_CANVAS_3_BASE/2);
		}

		/// <summary>
		/// Resetting loadedIndex lets RendererUI load thumbnails for the new folder. The name is
		/// URL-unescaped first and then shortened to 25 characters.
		/// </summary>
		public void SetVideoFolder(VideoFolder folder) {
			this.videoFolder = folder;
			loadedIndex = 0;
			nameTitle.text = StringUtils.GetTitleAbbreviate(Uri.UnescapeDataString(videoFolder.FolderName), FOLDER_TITLE_MAX_LENGTH);
		}

		/// <summary>
		/// A thumbnail path without an http(s) prefix is read as a local file. The loaded image
		/// goes into canvas[index] only when that slot exists, and the sprite gets a bottom-left
		/// pivot.
		/// </summary>
		private IEnumerator UpdateThumbnail(int index) {
			BaseVideoMedia videoMedia = videoFolder.VideoMediaList[index];
			if (videoMedia.ThumbnailPath != null) {
				string path = videoMedia.ThumbnailPath;
				string url;
				if (path != string.Empty && !path.StartsWith("http://") && !path.StartsWith("https://")) {
					url = "file://" + videoMedia.ThumbnailPath;
				} else {
					url = path;
				}
				using (WWW www = new WWW (url)) {
					yield return www;
					if (www.error == null)
					{
						Texture2D tex = new Texture2D (4, 4, TextureFormat.DXT1, false);
						// LoadImageIntoTexture resizes the 4x4 texture to the downloaded image.
						www.LoadImageIntoTexture(tex);
						videoMedia.Thumbnail = tex;
						if (index < canvas.Length && videoMedia.Thumbnail != null) {
							Sprite sprite = Sprite.Create (videoMedia.Thumbnail, 
							                              new Rect (0, 0, videoMedia.Thumbnail.width, videoMedia.Thumbnail.height), 
							                              new Vector2 (0.0f, 0.0f));
							canvas[index].sprite = sprite;
							loadedIndex++;
						}
					}
				}
			}
		}

		protected override void RendererUI() {
			base.RendererUI();
			// loadedIndex is checked as each load starts and rises only after a download finishes,
			// so one call can start up to three loads. Example: five videos with none loaded start
			// loads for indexes 0, 1 and 2; once all three succeed, later calls start none.
			for (int i = 0; i < videoFolder.VideoMediaList.Count && i < 3; i++) {
				if (loadedIndex < videoFolder.VideoMediaList.Count && loadedIndex < 3) {
					StartCoroutine(UpdateThumbnail(i));
				}
			}
		}


		public override void HideBackground() {
			foreach (Image canvasImage in canvas) {
				canvasImage.gameObject.SetActive(false);
			}
		}

		public override void ShowBackground() {
			foreach (Image canvasImage in canvas) {
				canvasImage.gameObject.SetActive(true);
			}
		}

		protected void HandleClick() {
			topController.EnterFolder(videoFolder.FolderName);
			// The shared current folder is set before the cylinder list is asked to reload its
			// items.
			VideoSourceManager.Instance.CurrentFolder = videoFolder;
			cylinderListController.ReloadCurrentListItems();
		}
		
		/// <summary>
		/// Hides every canvas layer before the base fade-in shows a prev/next background.
		/// </summary>
		protected override void FadeInBefore() {
			base.FadeInBefore();
			
			foreach (Image canvasImage in canvas) {
				canvasImage.gameObject.SetActive(false);
			}
		}
		
		protected override void FadeOutAfter() {
			base.FadeOutAfter();
		}
	}
}
