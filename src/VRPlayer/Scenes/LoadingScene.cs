/*
 * Shows the startup title, restores the saved video browse style, sends launch analytics and,
 * after a 1.5 second pause, fades out and loads the main menu. Awake picks one of the two title
 * objects by locale, Start restores the style and sends the analytics, and a coroutine handles the
 * timed hand-off.
 */
using UnityEngine;
using System.Collections;
using VRPlayer.MedaiPlayer;
using VRPlayer.Utils;
using VRPlayer;
using VRPlayer.Constants;
using System.Collections.Generic;
using UnityEngine.UI;

namespace VRPlayer.Scenes
{
	public class LoadingScene : VRInteractionScene {

        public GameObject moonplayerTitle;
        public GameObject moonplayerChinaTitle;

        override protected void Awake()
        {
            base.Awake();
            // Runs after base.Awake, so the rig already exists; exactly one title ends up active,
            // chosen by isCN.
            if (moonplayerTitle == null)
            {
               throw new MissingComponentException("MoonplayerTitle not attached!");
            }
            if (moonplayerChinaTitle == null)
            {
                throw new MissingComponentException("MoonplayerChinaTitle not attached!");
            }
            moonplayerChinaTitle.SetActive(LocaleLuaguageUtils.isCN());
            moonplayerTitle.SetActive(!LocaleLuaguageUtils.isCN());
        }

        override protected void Start()
        {
            base.Start();
            // restore browse style.
            if (PlayerPrefs.HasKey(PlayerPrefKey.BROWSE_STYLE_PREF_KEY))
            {
                // The style is stored as the enum name string, and FlatStyle is the fallback value
                // passed to TryParseEnum.
                string savedStyle = PlayerPrefs.GetString(PlayerPrefKey.BROWSE_STYLE_PREF_KEY);
                VideoBrowseStyle style = EnumUtils.TryParseEnum<VideoBrowseStyle>(savedStyle, VideoBrowseStyle.FlatStyle);
                Singleton<VideoSourceManager>.Instance.VideoBrowseStyle = style;
            }
			// Clears the novice flag on every launch of this scene.
			PlayerPrefs.DeleteKey(PlayerPrefKey.NOVICEING);

            StartCoroutine(EnterMainMenu());

            DataAnalytics();
        }

		private IEnumerator EnterMainMenu()
		{
			
			yield  return new WaitForSeconds(1.5f);

            // The handler is attached before FadeOut starts, so the end of the fade triggers the
            // main menu load.
            usedCameraFade.OnFadeComplete += SceneUtils.LoadMainMenu;
            usedCameraFade.FadeOut(1f, false);

        }

        private void DataAnalytics()
        {
            Dictionary<string, string> state = new Dictionary<string, string>();

            // Sends the system language under one key. The browse style event below reads the
            // manager after Start's restore, so it reports the saved choice.
            state.Add("GearVR", "" + Application.systemLanguage.ToString());
            PluginUtils.Umeng.Event(UmengEventType.UNITY_MULTI_LANGUAGE, state);

            /* 用户喜好播廊格式 */
            string browseStyleName = TrackingDataEventType.BROWSE_STYLE;
            Dictionary <string, object> browseStyle = new Dictionary<string, object>();
            browseStyle.Add("style", Singleton<VideoSourceManager>.Instance.VideoBrowseStyle.ToString());
            UnityEngine.Analytics.Analytics.CustomEvent(browseStyleName, browseStyle);

            string loginName = TrackingDataEventType.USER_LOGIN;
            Dictionary<string, object> login = new Dictionary<string, object>();
            login.Add("store", Config.CurrentPublisherStore);
            login.Add("sdk", ClientDeviceUtils.GetVRSDKType());
            login.Add("device", ClientDeviceUtils.GetDeviceType());
            UnityEngine.Analytics.Analytics.CustomEvent(loginName, login);

            PluginUtils.Umeng.Event(UmengEventType.UNITY_LAUNCH_VR);

        }
    }
}
