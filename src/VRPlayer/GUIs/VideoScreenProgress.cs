/*
 * Shows and sets how far the video screen sits from the viewer, as a fill bar. Each frame and on
 * enable, PostStart turns the current screen position into a 0-to-1 fill, using a separate
 * distance range for 2D, 180 and 360 video. A click reports events and passes the clicked fraction
 * to the controller's AdjustDistance. The static helpers map between a distance and a fraction,
 * and GetRatio and GetDistance are inverses over the same range.
 */
using UnityEngine;
using VRStandardAssets.Utils;
using VRPlayer.Constants;
using UnityEngine.UI;
using System.Collections.Generic;
using VRPlayer.MedaiPlayer;
using VRPlayer.Scenes;
using VRPlayer.Utils;

namespace VRPlayer.GUIs
{
    [RequireComponent(typeof(VRVideoGUIInteractiveItem))]
    public class VideoScreenProgress : BaseProgressBar
    {
        public const float MIN_FOV = 100F;
        public const float MAX_FOV = 80F;

        // 2D screen distance
        // 8.0 --- 0.0 --- (-0.4)
        public const float MIN_2D_RENDER_DISTANCE = 8.0F;
        /// <summary>
        /// In each pair, the MIN constant is where the bar is empty and the MAX constant is where
        /// it is full, so the 2D bar fills as the value falls from 8.0 to -0.4.
        /// </summary>
        public const float MAX_2D_RENDER_DISTANCE = -0.4F;


        // 180 screen distance
        // -1.8 --- 0 --- 3.0

        public const float MAX_180_RENDER_DISTANCE = -1.8F;
        public const float MIN_180_RENDER_DISTANCE = 3.0F;

        // 360 screen distance
        // -3.0 --- 0 --- 3.0

        public const float MAX_360_RENDER_DISTANCE = -3.0F;
        /// <summary>
        /// For 360, distance 0 gives (0 - 3) / (-3 - 3) = 0.5, a half bar. For 180, it gives (0 -
        /// 3) / (-1.8 - 3) = 0.625.
        /// </summary>
        public const float MIN_360_RENDER_DISTANCE = 3.0F;

        protected override void PostStart()
        {

            // 2D reads a saved value, while 180 and 360 read the local z of their render objects.
            // Any type that is neither 2D nor 180 is treated as 360.
            bool is2D = VideoRenderType.Is2DRenderType(videoController.CurrentVideo.RenderType);
            bool is180 = VideoRenderType.Is180RenderType(videoController.CurrentVideo.RenderType);

            if (is2D)
            {
                progressBarImage.fillAmount = Get2DRenderRatio();
            }
            else if (is180)
            {
                progressBarImage.fillAmount = Get180RenderRatio(videoController.dynamic180VideoRender);
            }
            else
            {
                progressBarImage.fillAmount = Get360RenderRatio(videoController.staitc360VideoRender);
            }

            if (vrInteractiveItem.IsOver)
            {
                hint.gameObject.SetActive(true);
                var localPosition = transform.InverseTransformPoint(videoPlayScene.UsedVREyeRaycaster.CurrentInteractibleLocation);
                hint.transform.localPosition = new Vector3(localPosition.x, 0, 0);
            }
            else
            {
                hint.gameObject.SetActive(false);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            PostStart();
        }

        /// <summary>
        /// Calls PostStart every frame so that the bar and hint track the screen position and the
        /// gaze.
        /// </summary>
        void Update()
        {
            PostStart();
        }

        protected override void ProcessClick(float progress)
        {
            if (VideoRenderType.Is180RenderType(videoController.CurrentVideo.RenderType))
            {
                PluginUtils.Umeng.Event("unity_180_adjust_distance");
            }
            else if (VideoRenderType.Is360RenderType(videoController.CurrentVideo.RenderType))
            {
                PluginUtils.Umeng.Event("unity_360_adjust_distance");
            }

            var dict = new Dictionary<string, string>();
            // The rate is rounded to one decimal, so 0.46 is reported as "0.5".
            dict.Add("rate", (float)System.Math.Round(progress, 1) + string.Empty);
            PluginUtils.Umeng.Event("unity_progress_adjust_distance", dict);
            videoController.AdjustDistance(progress);
            PluginUtils.Umeng.Event("unity_distance");
        }

        /// <summary>
        /// Gives the linear fraction of value between minValue (0) and maxValue (1). Values outside
        /// the range give fractions below 0 or above 1.
        /// </summary>
        public static float GetRatio(float value, float maxValue, float minValue)
        {
            return (value - minValue) / (maxValue - minValue);
        }

        /// <summary>
        /// Inverse of GetRatio: progress 0 gives minValue and 1 gives maxValue, so 0.5 on the 360
        /// range gives 0.
        /// </summary>
        public static float GetDistance(float progress, float maxValue, float minValue)
        {
            return (maxValue - minValue) * progress + minValue;
        }

        public static float Get360RenderRatio(GameObject staitc360VideoRender)
        {
            return Get360RenderRatio(staitc360VideoRender.transform.localPosition.z);
        }

        public static float Get360RenderRatio(float distance)
        {
            return GetRatio(distance, MAX_360_RENDER_DISTANCE, MIN_360_RENDER_DISTANCE);
        }

        public static float Get180RenderRatio(float distance)
        {
            return GetRatio(distance, MAX_180_RENDER_DISTANCE, MIN_180_RENDER_DISTANCE);
        }

        public static float Get180RenderRatio(GameObject static180VideoRender)
        {
            return Get180RenderRatio(static180VideoRender.transform.localPosition.z);
        }

        public static float Get2DRenderRatio(float value)
        {
            return GetRatio(value, MAX_2D_RENDER_DISTANCE, MIN_2D_RENDER_DISTANCE);
        }

        public static float Get2DRenderRatio()
        {
            // Without a saved value, (8.0 - (-0.4)) / 2 = 4.2 is used. That gives a fill of (4.2 -
            // 8.0) / (-8.4), about 0.45.
            var value = ((MIN_2D_RENDER_DISTANCE - MAX_2D_RENDER_DISTANCE) / 2);
            if (PlayerPrefs.HasKey("VIDEO_RENDERER_TRANSLATE")) {
                value = PlayerPrefs.GetFloat ("VIDEO_RENDERER_TRANSLATE");
            }
            return Get2DRenderRatio (value);
        }

        public static float Get2DRenderDistance(float progress)
        {
            return GetDistance(progress, MAX_2D_RENDER_DISTANCE, MIN_2D_RENDER_DISTANCE);
        }

        public static float Get180RenderDistance(float progress)
        {
            return GetDistance(progress, MAX_180_RENDER_DISTANCE, MIN_180_RENDER_DISTANCE);
        }

        public static float Get360RenderDistance(float progress)
        {
            return GetDistance(progress, MAX_360_RENDER_DISTANCE, MIN_360_RENDER_DISTANCE);
        }
    }
}
