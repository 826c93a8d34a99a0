/*
 * Adds a second camera raycaster after the base setup, and leaves for the menu by fading out over
 * one second.
 */
using UnityEngine;
using VRPlayer.Utils;
using VRStandardAssets.Utils;

namespace VRPlayer.Scenes
{
    /// <summary>
    /// 播放场景：另挂一个只看画面是否被注视的射线，返回时淡出并回到主菜单
    /// </summary>
    public class VideoPlayScene : VRInteractionScene
    {
        private VRSampleRaycaster sampleVREyeRaycaster;

        public VRSampleRaycaster SampleVREyeRaycaster
        {
            get { return sampleVREyeRaycaster; }
        }

        protected override void Awake()
        {
            base.Awake();
            sampleVREyeRaycaster = usedCamera.AddComponent<VRSampleRaycaster>();
            sampleVREyeRaycaster.m_Camera = usedCamera.transform;
        }

        public void LoadMenuScene()
        {
            // The handler is subscribed before FadeOut. If a fade is already running, FadeOut
            // returns early and LoadMainMenu runs when that fade ends.
            usedCameraFade.OnFadeComplete += SceneUtils.LoadMainMenu;
            usedCameraFade.FadeOut(1f, false);
        }
    }
}
