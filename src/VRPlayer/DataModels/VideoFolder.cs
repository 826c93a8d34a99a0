/*
 * A folder of local videos, identified only by PathName and FolderName. Equality and hashing
 * ignore the video list, so two instances for the same folder match in List.Contains and IndexOf.
 * AddVideo ignores a video already present by Equals. UpdateVideo copies the thumbnail path,
 * thumbnail and duration onto the stored equal video, and does nothing when there is none.
 */
using System.Collections.Generic;
using System;

namespace VRPlayer.DataModels {
	public class VideoFolder {

		public string PathName;
		public string FolderName;

		public int LastPage { get; set; }

		public List<BaseVideoMedia> VideoMediaList { get; private set; }

		public VideoFolder(string pathName, string folderName) {
			PathName = pathName;
			FolderName = folderName;
			VideoMediaList = new List<BaseVideoMedia>();
		}

		public void AddVideo(BaseVideoMedia videoMedia) {
			if (!VideoMediaList.Contains(videoMedia)) {
				VideoMediaList.Add(videoMedia);
			}
		}

		public void UpdateVideo(BaseVideoMedia videoMedia) {
			var index = VideoMediaList.IndexOf(videoMedia);
			if (index >= 0 && index < VideoMediaList.Count) {
				VideoMediaList[index].ThumbnailPath = videoMedia.ThumbnailPath;
				VideoMediaList[index].Thumbnail = videoMedia.Thumbnail;
				VideoMediaList[index].Duration = videoMedia.Duration;
			}
		}

		protected bool Equals(VideoFolder other) {
			return String.Equals(PathName, other.PathName) && String.Equals(FolderName, other.FolderName);
		}

		public override bool Equals(object obj) {
			if (ReferenceEquals(null, obj)) {
				return false;
			}
			if (ReferenceEquals(this, obj)) {
				return true;
			}
			if (obj.GetType() != GetType()) {
				return false;
			}
			return Equals((VideoFolder)obj);
		}

		public override int GetHashCode() {
			unchecked {
				return ((PathName != null ? PathName.GetHashCode() : 0) * 397) ^ (FolderName != null ? FolderName.GetHashCode() : 0);
			}
		}
	}
}
