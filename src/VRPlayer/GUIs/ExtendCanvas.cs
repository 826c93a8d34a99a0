/*
 * Builds and scrolls a vertical list of ExtendListItem rows for either the subtitles or the audio
 * tracks of the current video. ReloadingItems has to run first, because Update does nothing while
 * itemList is null. Each frame Update adds rows until the list matches the video's data, then
 * turns camera pitch into a scroll speed. It clamps the running offset, moves the canvas and
 * redraws the scrollbar. Finally it recomputes the window of visible indices and fades in or out
 * only the rows whose membership changed. m_ScrollOffset and the old and new index bounds are the
 * state carried between frames.
 */
using System;
using System.Collections.Generic;
using PluginUtils;
using UnityEngine;
using UnityEngine.UI;
using VRPlayer.DataModels;
using VRPlayer.i18n;
using VRPlayer.MedaiPlayer;
using VRPlayer.Scenes;


namespace VRPlayer.GUIs {
	/// <summary>
	/// 扩展面板
	/// </summary>
	public class ExtendCanvas : MonoBehaviour {
		/// <summary>
		/// 扩展面板模式
		/// </summary>
		public enum ExtendModel {
			SUBTITLE,
			TRACK
		}
		public VideoPlayScene videoPlayScene;
		public VideoPlayController videoPlayController;
		public CanvasGroup scrollCanvasGroup;
		public Image scrollbarImage;
		public ExtendListItem listItemPrefab;
		public ExtendModel CurrentExtendModel { get; set; }
		public GameObject extendPanel;
		List<ExtendListItem> itemList;
		private const float MENU_STATIC_THRESHOLD = 1f;
		private const float MENU_SCROLL_SPEED_UNIT = 0.002f;
		private const float MENU_SCROLL_SPEED_MAX = 0.5f;
		private Vector3 ORIGIN_ITEM_POSITION = new Vector3(0f, 0.14f, 0f);
		private Vector3 ORIGIN_CANVAS_POSITION = new Vector3(-0f, 0.14f, 0f);
		private const float ITEM_GAP = 0.1f;
		private const float ITEM_CONTENT_HEIGHT = 0.1f;
		private const float ITEM_FULL_HEIGHT = 0.2f;
		private float SCROLLBAR_WIDTH = 0.02f;
		private float SCROLLBAR_HEIGHT = 0.25f;
		private int MAX_SHOW_NUM = 6;
		/// <summary>
		/// Never smaller than MAX_SHOW_NUM, so MAX_OFFSET is 0 while the list fits. With 10 rows
		/// MAX_OFFSET is (10 - 6) * 0.1 = 0.4.
		/// </summary>
		private int MAX_NUM {
			get {
				if (itemList.Count <= MAX_SHOW_NUM) {
					return MAX_SHOW_NUM;
				}
				return itemList.Count;
			}
		}
		private float MAX_OFFSET {
			get {
				return (MAX_NUM - MAX_SHOW_NUM) * ITEM_GAP;
			}
		}
		private BaseVideoMedia CurrentVideo {
			get {
				return videoPlayController.CurrentVideo;
			}
		}
		private float ScrollbarImageHeight {
			get {
				if (itemList.Count <= MAX_SHOW_NUM) {
					return 0f;
				}

				// The thumb shrinks as the list grows. With 10 rows it is 0.25 / (10 / 5) = 0.125
				// tall. The division is done in float because of the cast.
				float pieceHeight = SCROLLBAR_HEIGHT / ((float)itemList.Count / (MAX_SHOW_NUM - 1));
				return pieceHeight;
			}
		}
		private bool ShouldShowScrollbar() {
			return itemList.Count > MAX_SHOW_NUM
				;
		}

		private void SetScrollbarByMenuCanvas() {
			if (ShouldShowScrollbar()) {
				if (!this.scrollCanvasGroup.gameObject.activeSelf) {
					this.scrollCanvasGroup.gameObject.SetActive(true);
				}
				this.scrollbarImage.rectTransform.sizeDelta = new Vector2(SCROLLBAR_WIDTH, ScrollbarImageHeight);
				// The thumb travels over whatever bar height it does not cover, in proportion to
				// offset / scrollRange. With 10 rows and an offset of 0.2: BarHeight = 0.125,
				// scrollRange = 0.4 and changedHeight = 0.0625, so y = 0.0625. This branch only
				// runs when Count > MAX_SHOW_NUM, so scrollRange is never zero here.
				float BarHeight = SCROLLBAR_HEIGHT - ScrollbarImageHeight;
				var scrollRange = (itemList.Count - MAX_SHOW_NUM) * ITEM_GAP;
				var changedHeight = BarHeight * (m_ScrollOffset / scrollRange);
				this.scrollbarImage.transform.localPosition =
					new Vector3(-0.015f, -1 * changedHeight + 0.125f, 0f);
			} else {
				if (this.scrollCanvasGroup.gameObject.activeSelf) {
					this.scrollCanvasGroup.gameObject.SetActive(false);
				}
			}
		}

		private void Awake() {
			if (listItemPrefab == null) {
				throw new MissingComponentException("ListItemPrefab not attached!");
			}
			if (videoPlayScene == null) {
				throw new MissingComponentException("VideoPlayScene not attached!");
			}
			if (videoPlayController == null) {
				throw new MissingComponentException("VideoPlayController not attached!");
			}
			if (scrollCanvasGroup == null) {
				throw new MissingComponentException("ScrollCanvasGroup not attached!");
			}
			if (scrollbarImage == null) {
				throw new MissingComponentException("ScrollbarImage not attached!");
			}
			if (extendPanel == null) {
				throw new MissingComponentException("ExtendPanel not attached!");
			}
		}

		/// <summary>
		/// -1 means no window has been shown yet. Rows created before the first range update
		/// therefore start inactive, and the next comparison fades them in.
		/// </summary>
		int m_OldLowerIndex = -1;
		int m_OldUpperIndex = -1;
		int m_NewLowerIndex;
		int m_NewUpperIndex;
		float m_ScrollOffset;

		void Update() {
			if (itemList == null) {
				return;
			}
			// In subtitle mode row 0 is the "None" entry and subtitle i sits at row i + 1, hence
			// the Count - 1 index. On the first frame "None" and Subtitles[0] can both be added;
			// after that one row is added per frame. If Subtitles is null, only "None" exists.
			if (CurrentExtendModel == ExtendModel.SUBTITLE) {
				if (itemList.Count == 0) {
					InitListItemAtIndex("None", itemList.Count);
				}
				if (CurrentVideo.Subtitles != null && itemList.Count < CurrentVideo.Subtitles.Count + 1) {
					string subtitleFileUri = CurrentVideo.Subtitles [itemList.Count-1];
					InitListItemAtIndex( subtitleFileUri, itemList.Count);
				}
			} else {
				// In track mode there is no "None" row, and row i maps to AudioTracks[i]. Each row
				// keeps trackItem.Index for a later SelectTrack call.
				if (CurrentVideo.AudioTracks != null && itemList.Count < CurrentVideo.AudioTracks.Length) {
					TrackItem trackItem = CurrentVideo.AudioTracks [itemList.Count];
					InitTrackListItemAtIndex( trackItem.InfoInline, trackItem.Index, itemList.Count);
				}
			}

			float scrollSpeed = ComputeMenuScrollSpeed();
			// For example, a speed of 0.02 at deltaTime 0.02 adds 0.02 * 0.02 * 90 = 0.036 this
			// frame. The two checks below then hold the offset within [0, MAX_OFFSET].
			m_ScrollOffset += scrollSpeed * Time.deltaTime * 90;
			if (m_ScrollOffset < 0) {
				m_ScrollOffset = 0;
			}
			if (m_ScrollOffset > MAX_OFFSET) {
				m_ScrollOffset = MAX_OFFSET;
			}
			// The canvas rises as the offset grows, so lower rows move into the fixed viewing
			// area.
			transform.localPosition = new Vector3(ORIGIN_CANVAS_POSITION.x, m_ScrollOffset + ORIGIN_CANVAS_POSITION.y, ORIGIN_CANVAS_POSITION.z);

			SetScrollbarByMenuCanvas();

			GetNewRange();
			// When the window has not moved, the fade pass and the bookkeeping below are skipped.
			if (m_OldLowerIndex == m_NewLowerIndex && m_OldUpperIndex == m_NewUpperIndex) {
				return;
			} else {
				// Only rows that crossed the window edge change. Leaving rows fade out, entering
				// rows fade in, and all others are left alone.
				for (int i = 0; i < itemList.Count; i++) {
					bool wasInsideBefore = m_OldLowerIndex <= i && i <= m_OldUpperIndex;
					bool isInsideNow = m_NewLowerIndex <= i && i <= m_NewUpperIndex;
					if (wasInsideBefore && isInsideNow) {
						continue;
					} else if (!wasInsideBefore && !isInsideNow) {
						continue;
					} else if (wasInsideBefore && !isInsideNow) {
						itemList[i].FadeOut();
					} else {
						itemList[i].FadeIn();
					}
				}
			}
			m_OldLowerIndex = m_NewLowerIndex;
			m_OldUpperIndex = m_NewUpperIndex;
		}

		/// <summary>
		/// Turns the camera's x Euler angle into a signed scroll speed. A reading above 180 is
		/// folded to 360 - x and made negative, so 350 becomes 10 with a negative speed. Readings
		/// under 1 degree give 0. Otherwise the speed is (angle - 1) * 0.002, capped at 0.5, so 21
		/// degrees gives 0.04.
		/// </summary>
		float ComputeMenuScrollSpeed() {
			float verticalBeforedegree = videoPlayScene.UsedCamera.transform.eulerAngles.x;
			float verticalAfterdegree = verticalBeforedegree;

			bool isCounterClockwise = false;
			if (verticalAfterdegree > 180) {
				isCounterClockwise = true;
				verticalAfterdegree = 360 - verticalAfterdegree;
			}
			// Negative readings are folded the same way: -10 becomes 10 with a negative speed, and
			// values below -180 wrap by adding 360.
			if (verticalAfterdegree < 0) {
				if (Math.Abs (verticalAfterdegree) < 180) {
					isCounterClockwise = true;
					verticalAfterdegree = -verticalAfterdegree;
				} else {
					verticalAfterdegree = 360 + verticalAfterdegree;
				}
			}
			if (verticalAfterdegree < MENU_STATIC_THRESHOLD) {
				return 0;
			}

			float speed = (verticalAfterdegree - MENU_STATIC_THRESHOLD) * MENU_SCROLL_SPEED_UNIT;
			if (speed > MENU_SCROLL_SPEED_MAX) {
				speed = MENU_SCROLL_SPEED_MAX;
			}

			if (isCounterClockwise) {
				speed = -speed;
			}
			return speed;
		}

		void GetNewRange() {
			// Offset 0.2 gives ceil(1.98) = 2, so rows 2 to 7 are visible. Offset 0.25 gives
			// ceil(2.475) = 3. The upper bound never passes MAX_NUM - 1.
			m_NewLowerIndex = (int)Math.Ceiling(m_ScrollOffset / (ITEM_GAP + 0.001f)); // 0.001 to avoid sutiation  m_ScrollOffset / ITEM_GAP = Int
			m_NewUpperIndex = Math.Min(MAX_NUM - 1, m_NewLowerIndex + MAX_SHOW_NUM - 1);
		}

		/// <summary>
		/// Destroys the rows from a previous load and starts an empty list, which lets Update begin
		/// filling it. Only the rows are replaced: m_ScrollOffset and the old window keep their
		/// values, so new rows inside that window start active.
		/// </summary>
		public void ReloadingItems() {
			if (itemList != null) {
				foreach (var item in itemList) {
					UnityEngine.Object.Destroy(item.gameObject);
				}
			}
			itemList = new List<ExtendListItem>();
		}

		/// <summary>
		/// Instantiates and configures one row before parenting it. SetParent with false keeps the
		/// prefab's local values, and the position is then set from the row index. The row starts
		/// active only inside the window last shown.
		/// </summary>
		void InitTrackListItemAtIndex(string showName, int trackIndex, int computeItemPositionIndex) {
			ExtendListItem item = Instantiate(listItemPrefab);
			// The label is percent-decoded, so an escaped file name shows in readable form.
			item.Name = Uri.UnescapeDataString(showName);
			item.SetCurrentExtendModel(CurrentExtendModel);
			item.SetVideoPlayController(videoPlayController);
			item.SetExtendPanel(extendPanel);
			item.SetTrackIndex(trackIndex);
			item.gameObject.transform.SetParent(gameObject.transform, false);
			item.gameObject.transform.localPosition = ComputeItemPosition(computeItemPositionIndex);
			item.gameObject.SetActive(m_OldLowerIndex <= computeItemPositionIndex && computeItemPositionIndex <= m_OldUpperIndex);
			itemList.Add(item);
		}

		void InitListItemAtIndex(string showName, int computeItemPositionIndex) {
			// Subtitle rows use trackIndex -1, since only track rows pass an index to SelectTrack.
			InitTrackListItemAtIndex(showName, -1, computeItemPositionIndex);
		}

		Vector3 ComputeItemPosition(int index) {
			float x = ORIGIN_ITEM_POSITION.x;
			// Each row sits 0.1 lower than the one before. Index 3 gives y = 0.14 - 0.3 = -0.16.
			float y = ORIGIN_ITEM_POSITION.y - index * (ITEM_GAP);
			float z = ORIGIN_ITEM_POSITION.z;
			return new Vector3(x, y, z);
		}
	}
}
