/*
 * Tutorial video built from the server's JSON. Its name and thumbnail come from `title` and
 * `cover_image`, and its playable URL from the chosen entry in `sources`. The render type is
 * derived from the numeric `render_type` rather than from saved state, and the duration is read
 * scaled by 1000.
 */
using System;
using System.Collections.Generic;
using VRPlayer.Constants;

namespace VRPlayer.DataModels
{
    [Serializable]
    public class NoviceVideoMedia : BaseVideoMedia
    {
        private const int RENDER_TYPE_360 = 0;
        private const int RENDER_TYPE_STEREO_SBS = 1;

        public string title;

        public string cover_image;

        public int render_type;

        public List<Source> sources;

        public override string Name
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }

        public override string ThumbnailPath
        {
            get
            {
                return cover_image;
            }
            set
            {
                cover_image = value;
            }
        }

        public List<Source> Sources
        {
            get
            {
                return sources;
            }
        }

        public Source CurrentSource  { get; set; }

        public override long Duration
        {
            get
            {
                // The getter returns the stored field times 1000 (95 reads as 95000); the setter
                // stores its value unscaled.
                return duration * 1000;
            }
            set
            {
                duration = value;
            }
        }

        public override string Path
        {
            get
            {
                // Follows whichever source is current, so the PlayerPrefs keys change when
                // `SetDefinition` switches source. Without a current source it is the stored path.
                return CurrentSource != null ? CurrentSource.url : path;
            }
        }

        public override string RenderType
        {
            get
            {
                if (renderType != null)
                {
                    return renderType;
                }
                // A value of 0 means PANO and any other value MONO. The result is saved under the
                // current source's key, but saved values are never read back here.
                if (render_type == RENDER_TYPE_360)
                {
                    renderType = VideoRenderType.PANORAMIC;
                    PersistRenderType();
                }
                else
                {
                    renderType = VideoRenderType.MONO;
                    PersistRenderType();
                }
                return renderType;
            }
        }

        public void InitJsonConvertDefaultSource()
        {
            if (sources != null)
            {
                // Sorts by pixel area, largest first. A 1920x1080 source (2073600 pixels) comes
                // before a 1280x720 one (921600).
                sources.Sort(delegate (Source x, Source y)
                {
                    return y.width * y.height - x.width * x.height;
                });
                foreach (var item in sources)
                {
                    // The first source that is not 4K becomes current, which is the largest below
                    // 4K. If every source is 4K, `CurrentSource` stays null.
                    if (item.quality != VideoDefinitionType._4K)
                    {
                        CurrentSource = item;
                        break;
                    }
                }
                if (CurrentSource != null && !string.IsNullOrEmpty(CurrentSource.url))
                {
                    Path = CurrentSource.url;
                }
            }
        }

        /// <summary>
        /// Does nothing until a default source is chosen. If no source has the requested quality,
        /// the current one is kept.
        /// </summary>
        public void SetDefinition(VideoDefinitionType videoDefinitionType)
        {
            if (CurrentSource == null)
            {
                return;
            }
            foreach (var item in Sources)
            {
                if (item.quality == videoDefinitionType)
                {
                    CurrentSource = item;
                    break;
                }
            }
        }
    }
}
