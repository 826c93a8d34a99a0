/*
 * Video card for the main menu. SetMediaVideo stores a BaseVideoMedia and fills in the title and
 * duration text. A thumbnail is then fetched with WWW and drawn as the background sprite:
 * AutoLoadImage calls RendererUI every second until isRendered is set, and RendererUI starts
 * UpdateThumbnailAndDuration, which runs LoadImage and then builds the sprite. Gaze on the card or
 * its play button pops it forward and shows the play button and duration; the card pops back only
 * when neither is gazed.
 */
using UnityEngine;
using System.Collections;
using VRPlayer.DataModels;
using VRStandardAssets.Utils;
using UnityEngine.UI;
using System;
using VRPlayer.Utils;

namespace VRPlayer.GUIs {
	public class MainMenuVideoItem : MainMenuBaseItem {

		private const int VIDEO_TITLE_MAX_LENGTH_IN_ONE_LINE = 25;
		
		private const int VIDEO_TITLE_MAX_LENGTH_IN_TWO_LINE = 40;

		private const int MILLISECONDS_IN_SECOND = 1000;

		private BaseVideoMedia videoMedia = null;
		
		public RawImage playButton;
		
		public Image coverPanel;

		public Text durationTitle;
		
		public VideoItemPlayButton playButtonScript;

		/// <summary>
		/// Holds the request in progress or the last finished one. LoadImage does nothing while it
		/// is set, so StopUpdateThumbnail or OnItemEnable must clear it before another load can
		/// start.
		/// </summary>
		private WWW www;

		protected override void Awake() {
			base.Awake();
			if (background == null) {
				throw new MissingComponentException("background not attached!");
			}
			if (coverPanel == null) {
				throw new MissingComponentException("CoverPanel not attached!");
			}
			if (durationTitle == null) {
				throw new MissingComponentException("DurationTitle not attached!");
			}
			if (playButton == null) {
				throw new MissingComponentException("PlayButton not attached!");
			}
			if (playButtonScript == null) {
				throw new MissingComponentException("PlayButtonScript not attached!");
			}
		}
	
		private void Start() {
			// The coroutine is started by name and ends once isRendered is true.
			StartCoroutine("AutoLoadImage");
		}

		private bool isRendered;

		private IEnumerator AutoLoadImage() {
			while (!isRendered) {
				yield return new WaitForSeconds(1f);
				RendererUI();
			}
		}

		public void SetMediaVideoIndex(int index) {
			playButtonScript.SetMediaVideoIndex(index);
		}

		public void SetMediaVideo(BaseVideoMedia video) {
			// Setting the same path again does nothing, which keeps an already rendered thumbnail;
			// a new video clears isRendered so the thumbnail is drawn again.
			if (videoMedia != null && video.Path == videoMedia.Path) {
				return;
			}
			this.videoMedia = video;
			isRendered = false;

			nameTitle.text = StringUtils.GetTitleAbbreviateForTwoLines(Uri.UnescapeDataString(video.Name), 
			                                                           VIDEO_TITLE_MAX_LENGTH_IN_ONE_LINE, 
			                                                           VIDEO_TITLE_MAX_LENGTH_IN_TWO_LINE).Trim();
			// Duration is in milliseconds: 125000 becomes 125 seconds before formatting.
			durationTitle.text = StringUtils.GetMinSecFromSeconds((int)(video.Duration / MILLISECONDS_IN_SECOND)).Trim();
		}

		public void StopUpdateThumbnail() {
			StopCoroutine("UpdateThumbnailAndDuration");
			if (www != null) {
				www.Dispose();
			}
			www = null;
		}

		private IEnumerator LoadImage() {
			if (www != null) {
				yield break;
			}
			yield return new WaitForEndOfFrame();
			string path = videoMedia.ThumbnailPath;
			if (path != string.Empty && !path.StartsWith("http://") && !path.StartsWith("https://")) {
				www = new WWW("file://" + path);
			} else {
				www = new WWW(path);
			}
			// The loop also ends when StopUpdateThumbnail or OnItemEnable disposes and clears www;
			// the check after it then exits without touching the disposed request.
			while (www != null && !www.isDone) {
				yield return null;
			}

			if (www == null) {
				yield break;
			}
			Texture2D tex = new Texture2D (4, 4, TextureFormat.DXT1, false);
			if (String.IsNullOrEmpty(www.error)) {
				www.LoadImageIntoTexture(tex);
			}
			// A load fails on a WWW error, on an http(s) response whose STATUS header lacks 200,
			// or on an 8x8 result; the texture is then destroyed and Thumbnail is cleared.
			if((!String.IsNullOrEmpty(www.error)) || ((path.StartsWith("http://") || path.StartsWith("https://")) && 
			                      (!www.responseHeaders.ContainsKey("STATUS") || !www.responseHeaders["STATUS"].Contains("200")))
			   || (tex.width == 8 && tex.height == 8)) {
				Destroy(tex);
				yield return videoMedia.Thumbnail = null;
			} else {
				yield return videoMedia.Thumbnail = tex;
				yield return new WaitForEndOfFrame();
			}
		}
		
		protected override void HandleOver() {
			base.HandleOver();
			// Pops the card only when it or its play button reports gaze; itemPopupScript is then
			// also given the play button's gaze item.
			if (vrInteractiveItem.IsOver || playButtonScript.GetVRInteractiveItem.IsOver) {
				OnPopUp(gameObject, gameObject.transform.localPosition, PopupPosition);
				playButton.gameObject.SetActive(true);
				durationTitle.gameObject.SetActive(true);
				itemPopupScript.VrInteractiveItem2 = playButtonScript.GetVRInteractiveItem;
			}
			
		}

		protected override void HandleOut() {
			base.HandleOut();
			// Pops back only when neither target is gazed, so moving from the card onto its play
			// button keeps the card raised.
			if (!vrInteractiveItem.IsOver && !playButtonScript.GetVRInteractiveItem.IsOver) {
				OnPopBack(gameObject, gameObject.transform.localPosition, OriginLocalPosition);
				playButton.gameObject.SetActive(false);
				durationTitle.gameObject.SetActive(false);
			}
		}
		
		protected override void RendererUI() {
			base.RendererUI();
			if (videoMedia == null || isRendered) {
				return;
			}
			// While a download is pending, each AutoLoadImage tick can start another
			// UpdateThumbnailAndDuration, but the www check in LoadImage keeps this to one
			// request.
			if (videoMedia.Thumbnail == null && videoMedia.ThumbnailPath != null) {
				StartCoroutine("UpdateThumbnailAndDuration");
			} else if (videoMedia.Thumbnail != null && !isRendered) {
				Sprite sprite = Sprite.Create (videoMedia.Thumbnail, 
				                               new Rect (0, 0, videoMedia.Thumbnail.width, videoMedia.Thumbnail.height), 
				                               new Vector2 (0.5f, 0.5f), 100, 0, SpriteMeshType.FullRect);

				background.sprite = sprite;
				isRendered = true;
			}
		}

		private IEnumerator UpdateThumbnailAndDuration() {
			yield return LoadImage();
			if(videoMedia.Thumbnail != null && videoMedia.ThumbnailPath != null && !string.Empty.Equals(videoMedia.ThumbnailPath)) {
				Sprite sprite = Sprite.Create (videoMedia.Thumbnail, 
				                               new Rect (0, 0, videoMedia.Thumbnail.width, videoMedia.Thumbnail.height), 
				                               new Vector2 (0.5f, 0.5f), 100, 0, SpriteMeshType.FullRect);
				background.sprite = sprite;
				isRendered = true;
			} 
			string duration = StringUtils.GetMinSecFromSeconds((int)(videoMedia.Duration / MILLISECONDS_IN_SECOND));
			// The duration text is rewritten only when the formatted value has changed.
			if (durationTitle != null && durationTitle.text != duration) {
				durationTitle.text = duration;
			}
		}

		public override void OnItemEnable() {
			// Disposes any pending request before base.OnItemEnable calls RendererUI, so a fresh
			// load can start.
			if (www != null) {
				www.Dispose();
			}
			www = null;
			base.OnItemEnable();
			playButton.gameObject.SetActive(false);
			durationTitle.gameObject.SetActive(false);
		}

		public override void OnItemDisable() {
			base.OnItemDisable();
			playButton.gameObject.SetActive(false);
			durationTitle.gameObject.SetActive(false);
		}

	}
}
