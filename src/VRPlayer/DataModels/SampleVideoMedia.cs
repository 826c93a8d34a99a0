/*
 * Sample video built from fields such as `title`, `thumb` and `url`. The name, thumbnail and path
 * map directly onto them, so PlayerPrefs keys and equality follow `url`. The duration is read
 * scaled by 1000 (95 reads as 95000), and the setter scales it back.
 */
using System;
using UnityEngine;

namespace VRPlayer.DataModels
{
    [Serializable]
    public class SampleVideoMedia : BaseVideoMedia
    {
        public string title;
        public string thumb;
        public string url;

        private string origin_url;

        public SampleVideoMedia()
        {
            
        }

        public bool IsParsed { get; set; }

        /// <summary>
        /// 原始Url
        /// </summary>
        public string OriginUrl
        {
            get { return origin_url; }
            set { origin_url = value; }
        }

        public override string Name { get { return title; } set { title = value; } }

        public override string ThumbnailPath { get { return thumb; } set { thumb = value; } }

        public override string Path
        {
            get
            {
                return url;
            }
            set
            {
                url = value;
            }
        }

        public override long Duration
        {
            get
            {
                return duration * 1000;
            }
            set
            {
                duration = value / 1000;
            }
        }
    }
}
