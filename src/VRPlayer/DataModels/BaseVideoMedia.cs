/*
 * Base model for every playable video. It holds the serialized metadata fields and exposes them as
 * properties that subclasses override to point at their own JSON fields. Watch position and render
 * type are saved in PlayerPrefs under keys made from `Path`, so two objects with the same path
 * share that state. They also count as equal, since `Equals` and `GetHashCode` use only `Path`.
 * `RenderType` reads through a field cache and PlayerPrefs. `SetProjection` and `SetStereo` remap
 * it through tables so one axis (projection or stereo layout) changes and the other stays as it
 * was.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VRPlayer.Constants;
using VRPlayer.Utils;

namespace VRPlayer.DataModels
{
    [Serializable]
    public class BaseVideoMedia
    {
        #region property-string

        public string id;   //唯一  video id
        public string name;
        public string thumbnailPath;
        public long duration;
        public string parentPath;
        public string path;
        public List<string> subtitles;
        protected string currentSubtitle;
        public string hashValue;
        public long fileSize;
        /// <summary>
        /// Cache of the render type. While null, the `RenderType` getter loads the value from
        /// PlayerPrefs.
        /// </summary>
        public string renderType; 
        #endregion
        /// <summary>
        /// Last value read or written through `LastWatched`. The setter compares against it to
        /// decide whether to save.
        /// </summary>
        private int lastWatched;
        public List<string > Subtitles
        {
            get { return subtitles; }
            set { subtitles = value; }
        }
        public TrackItem[] AudioTracks { get; set; }
        public virtual string CurrentSubtitle
        {
            get { return currentSubtitle; }
            set {
                currentSubtitle = value;
            }
        }
        public string CurrentAudioTrack { get; set; }

        //保存运程播放模式
        public string BestPlayModeRenderType { get; set; }

        public string HashValue
        {
            get { return hashValue; }
            set { hashValue = value; }
        }

        public virtual string Id
        {
            get { return  id; }
            set { id = value; }
        }
        public long FileSize
        {
            get { return fileSize; }
            set { fileSize = value; }
        }

        public virtual string Name
        {
            get { return name; }
            set { name = value; }
        }

        public Texture2D Thumbnail { get; set; }

        public virtual string ThumbnailPath
        {
            get { return thumbnailPath; }
            set { thumbnailPath = value; }
        }

        public string ParentPath
        {
            get { return parentPath; }
            set { parentPath = value; }
        }

        public virtual long Duration
        {
            get { return duration; }
            set { duration = value; }
        }

        public virtual string Path
        {
            get { return path; }
            set { path = value; }
        }

        //保存上次观看时候的进度
        public virtual string LastWatchedHashCode
        {
            get { return Path + ":LastWatched"; }
        }

        /// <summary>
        /// PlayerPrefs key for the render type, for example "/sdcard/a.mp4:RenderType".
        /// `ApiService` checks for this key to skip videos whose mode is already known.
        /// </summary>
        public virtual string RenderTypeHashCode
        {
            get { return Path + ":RenderType"; }
        }

        public int LastWatched
        {
            get
            {
                // Each read goes back to PlayerPrefs, so a value written by another object with
                // the same `Path` is seen here. A missing key gives 0.
                if (PlayerPrefs.HasKey(LastWatchedHashCode))
                {
                    string valStr = PlayerPrefs.GetString(LastWatchedHashCode);
                    int val;
                    if (Int32.TryParse(valStr, out val))
                    {
                        lastWatched = val;
                    }
                    else
                    {                      
                        // A value that does not parse is logged and read as 0 but left in
                        // PlayerPrefs unchanged.
                        DebugUtil.LogError("PlayerPrefs corrupted LastWatched: " + valStr);
                        lastWatched = 0;
                    }
                }
                else
                {
                    lastWatched = 0;
                }

                return lastWatched;
            }
            set
            {
                // Clamps to the range 0 to `Duration`. With a Duration of 90000, a value of 120000
                // becomes 90000 and -5 becomes 0. When Duration is 0, every value becomes 0.
                long newValue = System.Math.Max(0, System.Math.Min(value, Duration));

                // The new value is saved only when it differs from the cached field, so repeated
                // sets of the same position do not write to PlayerPrefs.
                if (lastWatched != newValue)
                {
                    lastWatched = (int) newValue;
                    PersistLastWatched();
                }
            }
        }

        public virtual string RenderType
        {
            get
            {
                // Once cached, the value is returned without checking PlayerPrefs again, even if
                // another object with the same path has changed it.
                if (renderType != null)
                {
                    return renderType;
                }

                // A missing or invalid saved value falls back to MONO and is written back, so the
                // key always exists after the first read.
                if (PlayerPrefs.HasKey(RenderTypeHashCode))
                {
                    string valStr = PlayerPrefs.GetString(RenderTypeHashCode);
                    if (VideoRenderType.IsValidValue(valStr))
                    {
                        renderType = valStr;
                    }
                    else
                    {
                        DebugUtil.LogError("VideoMedia bad PlayerPrefs value:" + valStr);
                        renderType = VideoRenderType.MONO;
                        PersistRenderType();
                    }
                }
                else
                {
                    renderType = VideoRenderType.MONO;
                    PersistRenderType();
                }

                return renderType;
            }
            set
            {
                // Invalid values are replaced by MONO rather than rejected, so the setter always
                // leaves a valid type stored.
                if (!VideoRenderType.IsValidValue(value))
                {
                    Debug.Log("Setting invalid RenderType value:" + value);
                    value = VideoRenderType.MONO;
                }

                // Saves only on a real change from the cached value.
                if (value != renderType)
                {
                    renderType = value;
                    PersistRenderType();
                }
            }
        }

        protected void PersistRenderType()
        {
            PlayerPrefs.SetString(RenderTypeHashCode, renderType);
        }

        protected void PersistLastWatched()
        {
            PlayerPrefs.SetString(LastWatchedHashCode, lastWatched.ToString());
        }

        /// <summary>
        /// Keeps the stereo layout and swaps the projection. For example, STEREO_SBS with `_360`
        /// becomes PANO_SBS, and PANO_OU with NONE becomes STEREO_OU.
        /// </summary>
        public void SetProjection(VideoProjectionType projection)
        {
            Dictionary<string, string> ProjectionMap = null;
            if (projection == VideoProjectionType.NONE)
            {
                ProjectionMap = new Dictionary<string, string>()
                {
                    {VideoRenderType.MONO, VideoRenderType.MONO},
                    {VideoRenderType.STEREO_SBS, VideoRenderType.STEREO_SBS},
                    {VideoRenderType.STEREO_OU, VideoRenderType.STEREO_OU},
                    {VideoRenderType.PANORAMIC, VideoRenderType.MONO},
                    {VideoRenderType.PANORAMIC_STEREO_OU, VideoRenderType.STEREO_OU},
                    {VideoRenderType.PANORAMIC_STEREO_SBS, VideoRenderType.STEREO_SBS},
                    {VideoRenderType.ONE_EIGHTY, VideoRenderType.MONO},
                    {VideoRenderType.ONE_EIGHTY_STEREO_SBS, VideoRenderType.STEREO_SBS},
                    {VideoRenderType.ONE_EIGHTY_STEREO_OU, VideoRenderType.STEREO_OU}
                };
            }
            if (projection == VideoProjectionType._180)
            {
                ProjectionMap = new Dictionary<string, string>()
                {
                    {VideoRenderType.MONO, VideoRenderType.ONE_EIGHTY},
                    {VideoRenderType.STEREO_SBS, VideoRenderType.ONE_EIGHTY_STEREO_SBS},
                    {VideoRenderType.STEREO_OU, VideoRenderType.ONE_EIGHTY_STEREO_OU},
                    {VideoRenderType.PANORAMIC, VideoRenderType.ONE_EIGHTY},
                    {VideoRenderType.PANORAMIC_STEREO_OU, VideoRenderType.ONE_EIGHTY_STEREO_OU},
                    {VideoRenderType.PANORAMIC_STEREO_SBS, VideoRenderType.ONE_EIGHTY_STEREO_SBS},
                    {VideoRenderType.ONE_EIGHTY, VideoRenderType.ONE_EIGHTY},
                    {VideoRenderType.ONE_EIGHTY_STEREO_SBS, VideoRenderType.ONE_EIGHTY_STEREO_SBS},
                    {VideoRenderType.ONE_EIGHTY_STEREO_OU, VideoRenderType.ONE_EIGHTY_STEREO_OU}
                };
            }
            if (projection == VideoProjectionType._360)
            {
                ProjectionMap = new Dictionary<string, string>()
                {
                    {VideoRenderType.MONO, VideoRenderType.PANORAMIC},
                    {VideoRenderType.STEREO_SBS, VideoRenderType.PANORAMIC_STEREO_SBS},
                    {VideoRenderType.STEREO_OU, VideoRenderType.PANORAMIC_STEREO_OU},
                    {VideoRenderType.PANORAMIC, VideoRenderType.PANORAMIC},
                    {VideoRenderType.PANORAMIC_STEREO_OU, VideoRenderType.PANORAMIC_STEREO_OU},
                    {VideoRenderType.PANORAMIC_STEREO_SBS, VideoRenderType.PANORAMIC_STEREO_SBS},
                    {VideoRenderType.ONE_EIGHTY, VideoRenderType.PANORAMIC},
                    {VideoRenderType.ONE_EIGHTY_STEREO_SBS, VideoRenderType.PANORAMIC_STEREO_SBS},
                    {VideoRenderType.ONE_EIGHTY_STEREO_OU, VideoRenderType.PANORAMIC_STEREO_OU}
                };
            }
            // Any projection value other than the three handled leaves the map null and the render
            // type unchanged. The lookup goes through the `RenderType` getter, so it can load and
            // save MONO first.
            if (ProjectionMap != null)
            {
                RenderType = ProjectionMap[RenderType];
            }
        }

        /// <summary>
        /// Keeps the projection and swaps the stereo layout. For example, PANO with LeftRight
        /// becomes PANO_SBS, and _180_SBS with NONE becomes _180.
        /// </summary>
        public void SetStereo(VideoStereoType stereo)
        {
            Dictionary<string, string> StereoMap = null;
            if (stereo == VideoStereoType.NONE)
            {
                StereoMap = new Dictionary<string, string>()
                {
                    {VideoRenderType.MONO, VideoRenderType.MONO},
                    {VideoRenderType.STEREO_SBS, VideoRenderType.MONO},
                    {VideoRenderType.STEREO_OU, VideoRenderType.MONO},
                    {VideoRenderType.PANORAMIC, VideoRenderType.PANORAMIC},
                    {VideoRenderType.PANORAMIC_STEREO_OU, VideoRenderType.PANORAMIC},
                    {VideoRenderType.PANORAMIC_STEREO_SBS, VideoRenderType.PANORAMIC},
                    {VideoRenderType.ONE_EIGHTY, VideoRenderType.ONE_EIGHTY},
                    {VideoRenderType.ONE_EIGHTY_STEREO_SBS, VideoRenderType.ONE_EIGHTY},
                    {VideoRenderType.ONE_EIGHTY_STEREO_OU, VideoRenderType.ONE_EIGHTY}
                };
            }
            if (stereo == VideoStereoType.LeftRight)
            {
                StereoMap = new Dictionary<string, string>()
                {
                    {VideoRenderType.MONO, VideoRenderType.STEREO_SBS},
                    {VideoRenderType.STEREO_SBS, VideoRenderType.STEREO_SBS},
                    {VideoRenderType.STEREO_OU, VideoRenderType.STEREO_SBS},
                    {VideoRenderType.PANORAMIC, VideoRenderType.PANORAMIC_STEREO_SBS},
                    {VideoRenderType.PANORAMIC_STEREO_OU, VideoRenderType.PANORAMIC_STEREO_SBS},
                    {VideoRenderType.PANORAMIC_STEREO_SBS, VideoRenderType.PANORAMIC_STEREO_SBS},
                    {VideoRenderType.ONE_EIGHTY, VideoRenderType.ONE_EIGHTY_STEREO_SBS},
                    {VideoRenderType.ONE_EIGHTY_STEREO_SBS, VideoRenderType.ONE_EIGHTY_STEREO_SBS},
                    {VideoRenderType.ONE_EIGHTY_STEREO_OU, VideoRenderType.ONE_EIGHTY_STEREO_SBS}
                };
            }
            if (stereo == VideoStereoType.UpDown)
            {
                StereoMap = new Dictionary<string, string>()
                {
                    {VideoRenderType.MONO, VideoRenderType.STEREO_OU},
                    {VideoRenderType.STEREO_SBS, VideoRenderType.STEREO_OU},
                    {VideoRenderType.STEREO_OU, VideoRenderType.STEREO_OU},
                    {VideoRenderType.PANORAMIC, VideoRenderType.PANORAMIC_STEREO_OU},
                    {VideoRenderType.PANORAMIC_STEREO_OU, VideoRenderType.PANORAMIC_STEREO_OU},
                    {VideoRenderType.PANORAMIC_STEREO_SBS, VideoRenderType.PANORAMIC_STEREO_OU},
                    {VideoRenderType.ONE_EIGHTY, VideoRenderType.ONE_EIGHTY_STEREO_OU},
                    {VideoRenderType.ONE_EIGHTY_STEREO_SBS, VideoRenderType.ONE_EIGHTY_STEREO_OU},
                    {VideoRenderType.ONE_EIGHTY_STEREO_OU, VideoRenderType.ONE_EIGHTY_STEREO_OU}
                };
            }
            // An unhandled stereo value leaves the render type as it was. The new value goes
            // through the validating `RenderType` setter.
            if (StereoMap != null)
            {
                RenderType = StereoMap[RenderType];
            }
        }

        /// <summary>
        /// Get video stereo type.
        /// </summary>
        public bool IsStereoRenderType
        {
            // True for any side-by-side or over-under layout, whatever the projection. MONO, PANO
            // and _180 are false.
            get
            {
                return RenderType == VideoRenderType.STEREO_SBS ||
                       RenderType == VideoRenderType.STEREO_OU ||
                       RenderType == VideoRenderType.PANORAMIC_STEREO_OU ||
                       RenderType == VideoRenderType.PANORAMIC_STEREO_SBS ||
                       RenderType == VideoRenderType.ONE_EIGHTY_STEREO_SBS ||
                       RenderType == VideoRenderType.ONE_EIGHTY_STEREO_OU;
            }
        }

        /// <summary>
        /// Picks the first non-empty subtitle whose brief file name, as given by
        /// `StringUtils.GetBriefFileName`, matches that of `Name`. If none matches, or the list is
        /// null, `CurrentSubtitle` keeps its previous value.
        /// </summary>
        public void InitSubtitle(List<string > subtitles)
        {
            this.Subtitles = subtitles;
            //异常处理
            if (Subtitles != null)
            {
                foreach (var subt in Subtitles)
                {
                    if (string.IsNullOrEmpty(subt))
                    {
                        continue;
                    }
                    if (!StringUtils.GetBriefFileName(subt).Equals(StringUtils.GetBriefFileName(this.Name)))
                    {
                        continue;
                    }
                    this.CurrentSubtitle = subt;
                    break;
                }
            }
        }

        /// <summary>
        /// Built from `Path` alone to agree with `Equals`; a null path hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            int result = Path != null ? Path.GetHashCode() : 0;
            result = 31 * result;
            return result;
        }

        public override bool Equals(object o)
        {
            if (this == o) return true;
            BaseVideoMedia similar = o as BaseVideoMedia;
            if (similar == null) return false;
            // Two objects with null paths are equal, and a null path never equals a non-null one.
            if (Path != null ? !Path.Equals(similar.Path) : similar.Path != null) return false;
            return true;
        }
    }
}
