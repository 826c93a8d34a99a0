/*
 * Fits a video quad to the aspect ratio of whatever clip the VideoPlayController reports. Start
 * measures the screen size once, from this object's mesh bounds times the quad's scale. Update
 * then polls the controller every frame and rescales only when VideoSizeChanged sees a new,
 * nonzero size. Cinema scenes fit the picture inside the measured box. Other scenes keep the
 * quad's height and derive the width from the clip, halving it for very wide side-by-side stereo.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VRPlayer.MedaiPlayer
{
    public class VideoSizeReset : MonoBehaviour
    {
        public VideoPlayController videoController;
        public GameObject videoQuad;
        /// <summary>
        /// Awake accepts only "mono", "stereo_sbs" or "stereo_ou"; "stereo_sbs" also halves the
        /// width of extra-wide clips in non-cinema scenes.
        /// </summary>
        public string videoType;

        /// <summary>
        /// Last size applied to the quad; zero means nothing has been applied yet, so the first
        /// nonzero size the controller reports always triggers a rescale.
        /// </summary>
        private int videoWidth = 0;
        private int videoHeight = 0;
        private float screenWidth;
        private float screenHeight;

        private int VideoWidth
        {
            get
            {
                return videoWidth;
            }
            set
            {
                videoWidth = value;
            }
        }

        private int VideoHeight
        {
            get
            {
                return videoHeight;
            }
            set
            {
                videoHeight = value;
            }
        }

        void Awake()
        {
            if (videoController == null)
            {
                throw new MissingComponentException("VideoPlayController not attached!");
            }

            // Any other value throws here, which stops the component before Update can run.
            if (videoType != "mono" && videoType != "stereo_sbs" && videoType != "stereo_ou")
            {
                throw new UnityException("Unsupported MediaVideoType: " + videoType);
            }

            VideoWidth = 0;
            VideoHeight = 0;
        }

        void Start()
        {
            Mesh m = GetComponent<MeshFilter>().mesh;
            // Measured once, so later changes to the quad's scale don't change the box that cinema
            // fitting uses.
            screenWidth = m.bounds.size.x * videoQuad.transform.localScale.x;
            screenHeight = m.bounds.size.y * videoQuad.transform.localScale.y;

        }

        void Update()
        {
            if (VideoSizeChanged())
            {
                if (videoController.ScenesController.IsCinemaType)
                {
                    // video size has changed, reset size
                    float scaleZ = videoQuad.transform.localScale.z;
                    float W = screenWidth;
                    float H = screenHeight;
                    // The 1.0 forces floating division so integer sizes don't truncate. With a 4x3
                    // box and a 1920x1080 clip, calcW = 3 * 1.778 = 5.33, which is wider than 4,
                    // so the else branch runs.
                    float calcW = (float)(screenHeight * (VideoWidth * 1.0 / VideoHeight));

                    if (calcW <= screenWidth)
                    {
                        W = calcW;
                    }
                    else
                    {
                        // Continuing that example, calcH = 1080 / 1920 * 4 = 2.25, which fits
                        // under 3, so the quad becomes 4 x 2.25. A 1440x1080 clip instead gives
                        // calcW = 4, which fits, and keeps H = 3.
                        float calcH = (float)(VideoHeight * 1.0 / VideoWidth * screenWidth);
                        if (calcH <= screenHeight)
                        {
                            H = calcH;
                        }
                    }

                    // Writes absolute sizes into the scale and keeps only the original Z.
                    videoQuad.transform.localScale = new Vector3(W, H, scaleZ);
                }
                else
                {
                    // video size has changed, reset size
                    float scaleY = videoQuad.transform.localScale.y;
                    // Height stays fixed and width follows the clip; with scaleY 2 and 1920x1080,
                    // scaleX = 1.778 * 2 = 3.556.
                    float scaleX = (float)videoWidth / (float)videoHeight * scaleY;
                    float scaleZ = videoQuad.transform.localScale.z;

                    // 如果视频源是VR裸眼3D视频：左右眼两边都是分辨率1920*1080的视频内容，则宽度缩放减半
                    if (videoType == "stereo_sbs" && (float)VideoWidth / (float)VideoHeight > 3.0f)
                    {
                        // For example, a 3840x1080 side-by-side frame has ratio 3.56, so the width
                        // is halved and each eye's half shows at 16:9.
                        scaleX *= 0.5f;
                    }
                    videoQuad.transform.localScale = new Vector3(scaleX, scaleY, scaleZ);

                }
            }

        }

        /// <summary>
        /// Has a side effect: it updates the cached size and returns true only once per change, so
        /// a second call in the same frame returns false. Zero sizes are ignored, which also keeps
        /// Update from dividing by zero.
        /// </summary>
        bool VideoSizeChanged()
        {
            int w = videoController.VideoWidth;
            int h = videoController.VideoHeight;
            if (w != 0 && h != 0)
            {
                if (w != VideoWidth || h != VideoHeight)
                {
                    VideoWidth = w;
                    VideoHeight = h;
                    return true;
                }
            }

            return false;
        }
    }
}
