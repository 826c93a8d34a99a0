/*
 * Decides whether audio track selection is available and opens the track panel. Every frame,
 * Update pushes IsVideoHasTracks into the TrackButton, which dims itself and ignores clicks when
 * the result is false. ToggleTrackFunction activates the extended panel and then initialises its
 * track title. Awake requires all three links.
 */
using UnityEngine;

namespace VRPlayer.MedaiPlayer
{
    /// <summary>
    /// 视频声轨管理器
    /// </summary>
    public class TrackController : MonoBehaviour
    {
        public GUIs.TrackButton trackButton;
        public VideoPlayController videoPlayController;
        public GUIs.VideoExtendPanelUI extendPanelUI;
        private void Awake()
        {
            if (trackButton == null)
            {
                throw new MissingComponentException("Track Button not attached!");
            }

            if (videoPlayController == null)
            {
                throw new MissingComponentException("Video Play Controller not attached!");
            }

            if (extendPanelUI == null)
            {
                throw new MissingComponentException("Extend Panel UI not attached!");
            }
        }

        /// <summary>
        /// 切换扩展面板的定义
        /// </summary>
        public void ToggleTrackFunction()
        {
            extendPanelUI.gameObject.SetActive(true);
            extendPanelUI.initTrackTitle();
        }
        // Update is called once per frame
        public void Update()
        {
            trackButton.TrackEnable = IsVideoHasTracks();
        }

        /// <summary>
        /// 判断是视频是否拥有声轨
        /// </summary>
        /// <returns></returns>
        public bool IsVideoHasTracks()
        {
            if (videoPlayController.CurrentVideo != null)
            {
                DataModels.TrackItem[] tracks = videoPlayController.CurrentVideo.AudioTracks;

                if (tracks != null)
                {
                    // A choice needs more than one track: 2 tracks gives true, while 1 or 0 tracks
                    // gives false. A null current video or a null track array also falls through
                    // to false.
                    return tracks.Length > 1;
                }
            }
            return false;
        }
    }
}
