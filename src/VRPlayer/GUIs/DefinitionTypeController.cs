/*
 * Keeps the definition label and the five quality buttons in step with the source of the current
 * video. Each frame, Update reads the controller's current video. Only when it is a
 * NoviceVideoMedia with a current source does it show the label with the source's transformed text
 * and pass the source's quality to every button through SetDefinitionType. For any other video or
 * a null source nothing changes, so the label keeps its last visibility and text.
 */
using UnityEngine;
using UnityEngine.UI;
using VRPlayer.MedaiPlayer;
using VRPlayer.DataModels;

namespace VRPlayer.GUIs
{
    public class DefinitionTypeController : MonoBehaviour
    {
        public MedaiPlayer.VideoPlayController videoPlayController;
        public VideoDefinitionButton videoLDButton;
        public VideoDefinitionButton videoSDButton;
        public VideoDefinitionButton videoHDButton;
        public VideoDefinitionButton videoFHDButton;
        public VideoDefinitionButton video4KButton;
        public Text videoDefinitionButton;

        /// <summary>
        /// Each required reference is checked, and the first missing one throws before Update can
        /// dereference it.
        /// </summary>
        private void Awake()
        {
            if (videoDefinitionButton == null)
            {
                throw new MissingComponentException("DefinitionButton not attached!");
            }
            if (videoPlayController == null)
            {
                throw new MissingComponentException("VideoPlayController not attached!");
            }
            if (videoLDButton == null)
            {
                throw new MissingComponentException("videoLDButton not attached!");
            }
            if (videoSDButton == null)
            {
                throw new MissingComponentException("videoSDButton not attached!");
            }
            if (videoHDButton == null)
            {
                throw new MissingComponentException("videoHDButton not attached!");
            }
            if (videoFHDButton == null)
            {
                throw new MissingComponentException("videoFHDButton not attached!");
            }
            if (video4KButton == null)
            {
                throw new MissingComponentException("video4KButton not attached!");
            }
        }

        private void Update()
        {
            var video = videoPlayController.CurrentVideo;
            // Both the type test and the null-source check must pass before the cast below is
            // used.
            if (video is NoviceVideoMedia && ((NoviceVideoMedia)video).CurrentSource != null)
            {
                var novice = (NoviceVideoMedia)video;
                videoDefinitionButton.gameObject.SetActive(true);
                videoDefinitionButton.text = novice.CurrentSource.Transform();
                videoHDButton.SetDefinitionType(novice.CurrentSource.quality);
                videoLDButton.SetDefinitionType(novice.CurrentSource.quality);
                videoSDButton.SetDefinitionType(novice.CurrentSource.quality);
                videoFHDButton.SetDefinitionType(novice.CurrentSource.quality);
                video4KButton.SetDefinitionType(novice.CurrentSource.quality);
            }
        }
    }
}
