/*
 * Model for a video file on the device. Its `Path` is always rebuilt as parent path plus name, so
 * the PlayerPrefs keys and equality inherited from `BaseVideoMedia` follow those two values.
 */
using System;
using VRPlayer.Utils;

namespace VRPlayer.DataModels
{
    [Serializable]
    public class LocalVideoMedia : BaseVideoMedia
    {
        public string videoName;

        /// <summary>
        /// Sets every value through its property. `Path` is not passed, because it is derived from
        /// the parent path and name.
        /// </summary>
        public LocalVideoMedia(string id, string name, string parentPath, string thumbnailPath, string hashValue, long duration, long fileSize)
        {
            Id = id;
            Name = name;
            ParentPath = parentPath;
            ThumbnailPath = thumbnailPath;
            HashValue = hashValue;
            FileSize = fileSize;
            Duration = duration;
            Thumbnail = null;
        }

        public LocalVideoMedia()
        {

            if (this.Subtitles != null)
            {
                foreach (var subt in Subtitles)
                {
                    if (StringUtils.GetBriefFileName(subt).Equals(StringUtils.GetBriefFileName(this.Name)))
                    {
                        this.CurrentSubtitle = subt;
                        break;
                    }
                }
            }
        }

        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }

        public override string Path
        {
            get
            {
                // Rebuilt on every read, for example "/sdcard/Movies/" + "a.mp4". A value set
                // directly is overwritten by the next read.
                path = parentPath + Name;
                return path;
            }
            set
            {
                path = value;
            }
        }
    }
}
