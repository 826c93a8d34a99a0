/*
 * Paged data holders. BaseCategory keeps a list plus paging state: the last shown page, the page
 * count, and the next and previous links. FolderCategory groups local videos into VideoFolder
 * entries, and VideoCategory holds a flat video list. Both add methods skip items already present
 * by Equals, and UpdateVideo copies the thumbnail and duration onto the stored equal instance.
 */
using System.Collections.Generic;
namespace VRPlayer.DataModels {

	public abstract class BaseCategory<T> {
		/// <summary>
		/// 当前数据
		/// </summary>
		public List<T> Data { get; protected set; }
		/// <summary>
		/// 显示的最后一页
		/// </summary>
		public int LastPage { get; set; }
		/// <summary>
		/// 总共有多少页
		/// </summary>
		public int PageCount { get; set; }
		public string Next { get; set; }
		public string Previous { get; set; }
	}

	public class FolderCategory : BaseCategory<VideoFolder> {

		public FolderCategory() {
			Data = new List<VideoFolder>();
		}

		public VideoFolder GetFolderFromVideo(BaseVideoMedia video) {
			// Colons become slashes before the path is split. For "a:b:c" the folder name is the
			// last segment, "c", unescaped, and pathName is the full path of its parent, or empty
			// at a root.
			var info = new System.IO.DirectoryInfo(video.ParentPath.Replace(':', '/'));
			var pathName = info.Parent != null ? info.Parent.FullName : string.Empty;
			var folderName = System.Uri.UnescapeDataString(info.Name);
			var folder = new VideoFolder(pathName, folderName);
			if (!Data.Contains(folder)) {
				Data.Add(folder);
				return folder;
			}
			// Returns the instance already stored rather than the new one, so callers add videos
			// to the shared folder.
			return Data[Data.IndexOf(folder)];
		}
	}

	/// <summary>
	/// 视频数据
	/// </summary>
	public class VideoCategory : BaseCategory<BaseVideoMedia> {

		public VideoCategory() {
			Data = new List<BaseVideoMedia>();
		}

		public void AddVideo(BaseVideoMedia videoMedia) {
			if (!Data.Contains(videoMedia)) {
				Data.Add(videoMedia);
			}
		}

		public void UpdateVideo(BaseVideoMedia videoMedia) {
			var index = Data.IndexOf(videoMedia);
			// IndexOf gives -1 when no equal video is stored, and then nothing is updated.
			if (index >= 0 && index < Data.Count) {
				Data[index].ThumbnailPath = videoMedia.ThumbnailPath;
				Data[index].Thumbnail = videoMedia.Thumbnail;
				Data[index].Duration = videoMedia.Duration;
			}
		}
	}

}
