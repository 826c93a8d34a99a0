/*
 * Fetches the tutorial video's description from the backend in Chinese or English, matching the
 * device locale, and stores it on `Manager.NoviceHelpVideo`.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using VRPlayer.Constants;
using VRPlayer.MedaiPlayer;
using VRPlayer.Utils;

namespace VRPlayer.DataModels
{
    public class NoviceHelpDataService : MonoBehaviour 
    {
        private string HOVICE_HELP
        {
            get
            {
                return Constants.HttpConstant.SERVER_ADDRESS + "guide/video/?lang=" + currentLanguage;
            }
        }

        /// <summary>
        /// 0:中文;1:英文
        /// </summary>
        private int currentLanguage
        {
            get
            {
                return LocaleLuaguageUtils.isCN() ? 0 : 1;
            }
        }

        public VideoSourceManager Manager { get; set; }

        /// <summary>
        /// Returns the coroutine without starting it, so the caller must run it, for example with
        /// StartCoroutine.
        /// </summary>
        public IEnumerator RequestNoviceVideo()
        {
            Uri noviceVideoUri = new Uri(HOVICE_HELP);
            WWW www = new WWW(noviceVideoUri.AbsoluteUri);
            yield return www;

            // An empty response body leaves `Manager.NoviceHelpVideo` unchanged.
            if (!string.IsNullOrEmpty(www.text))
            {
                NoviceVideoMedia result = JsonUtility.FromJson<NoviceVideoMedia>(www.text);
                // A default source is chosen before the object is published, since its `Path`
                // reads from the current source.
                result.InitJsonConvertDefaultSource();
                Manager.NoviceHelpVideo = result;
            }
        }
    }
}
