/*
 * Sends the app's HTTP requests to the backend as coroutines on this MonoBehaviour and hands each
 * parsed reply to a caller-supplied callback once the WWW request finishes. Hot-link lists come
 * from `_GetHotVideoLinks`, which builds a URL and hands it to `_HotLinkRequest`; `HotSwitch`
 * sends any URL it is given through the same path. Link resolution and hot links send a "Version:
 * 1" header. Best-play-mode requests differ: they write the returned modes straight into the
 * `BaseVideoMedia` objects instead of calling back, then log an Umeng event, so `Manager` must be
 * set before `GetBestPlayMode` is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PluginUtils;
using UnityEngine;
using UnityEngine.Networking;
using VRPlayer.MedaiPlayer;
using VRPlayer.Utils;

namespace VRPlayer.DataModels
{
    public class ApiService : MonoBehaviour
    {
        public static readonly string VIDEO_BEST_PLAY_MODE = Constants.HttpConstant.VR_PLAY_MODE + "/api/v1/video-best-play-mode/?v_hash_ids=";
        public static readonly string HOT_VIDEO_LINKS = Constants.HttpConstant.SERVER_ADDRESS + "/videolink/hotvideolinks/?";
        public static readonly string PARSE_URL = Constants.HttpConstant.SERVER_ADDRESS + "/videolink/parse/?";

        public VideoSourceManager Manager { get; set; }

        public void GetHotVideoLinks(int pageSize, Action<HotLinkResult> action)
        {
            StartCoroutine(_GetHotVideoLinks(pageSize, action));
        }

        public void RequestParseUrl(string url,Action<OutsideChainResult> action, Action<string> error)
        {
            StartCoroutine(_RequestParseUrl(url, action, error));
        }

        private IEnumerator _RequestParseUrl(string url,Action<OutsideChainResult> action, Action<string> error)
        {
            // The link's characters are reversed before escaping, so "abc" is sent as "cba".
            url = Reverse(url);
            url = WWW.EscapeURL(url); //编码URL
            // The platform is fixed at 4, and the language is the name of the Unity SystemLanguage
            // enum value.
            string requestUrl = PARSE_URL + "url=" + url + "&platform=4&lang="
                                + Application.systemLanguage; //组装请求URL
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("Version", "1");
            WWW www = new WWW(requestUrl, null, headers); //  异步请求
            yield return www;
            
            // On a network error only the error callback fires, with the WWW error text.
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log("request error " + www.error);
                if (error != null)
                {
                    error.Invoke(www.error);
                }
                yield break;
            }
            //解析URL成功  解析JSON
            var outsideChain = OutsideChainResult.CreateFromJSON(www.text);
            // A null parse result and the codes 5002 and 5006 are all reported to the error
            // callback as "parse json error"; any other code counts as success.
            if (outsideChain != null && 
                outsideChain.code != 5002 && 
                outsideChain.code != 5006) //数据正常
            {
                if (action != null)
                {
                    action.Invoke(outsideChain);
                }
            }else if (error != null)
            {
                error.Invoke("parse json error");
            }
        }

        public void HotSwitch(string url,Action<HotLinkResult> action)
        {
            StartCoroutine(_HotLinkRequest(url, action));
        }

        private  IEnumerator _HotLinkRequest(string url,Action<HotLinkResult> action)
        {
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("Version", "1");
            WWW www = new WWW(url, null, headers); //  异步请求
            yield return www;
            // On a network error this only logs and returns, so `action` is never called for that
            // request.
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log("request error " + www.error);
                yield break;
            }
            // Whatever CreateFromJSON returns, null included, is passed to the callback.
            HotLinkResult hotLinkResult = HotLinkResult.CreateFromJSON(www.text);
            if (action != null)
            {
                action(hotLinkResult);
            }
        }

        private IEnumerator _GetHotVideoLinks(int pageSize, Action<HotLinkResult> action)
        {
            string channelId = ActivityHelper.GetChannelId();
            string requestUrl = HOT_VIDEO_LINKS + "page_size=" + pageSize + "&platform=4&lang="
                                + Application.systemLanguage.ToString()+"&pubstore="+channelId;
            // Yielding the nested IEnumerator makes this coroutine wait until `_HotLinkRequest`
            // has finished.
            yield return _HotLinkRequest(requestUrl,action);
        }

        public void GetBestPlayMode(List<BaseVideoMedia> baseVideoMedias)
        {
            StartCoroutine(_GetBestPlayMode(baseVideoMedias));
        }

        /// <summary>
        /// Wraps a single video in a list so both overloads share one request path.
        /// </summary>
        public void GetBestPlayMode(BaseVideoMedia baseVideoMedia)
        {
            List<BaseVideoMedia > items = new List<BaseVideoMedia>();
            items.Add(baseVideoMedia);
            GetBestPlayMode(items);
        }

        private IEnumerator _GetBestPlayMode(List<BaseVideoMedia> videos)
        {
            if (videos == null || videos.Count == 0)
            {
                Debug.Log("videos is null or count value = 0");
                yield break;
            }
            string parameters = string.Empty;
            foreach (var item in videos)
            {
                // Only videos with a hash and no saved render type are asked for.
                // `BaseVideoMedia.RenderType` saves the PlayerPrefs key the first time it is read,
                // so a video whose mode has been read or set is left out.
                if (!string.IsNullOrEmpty(item.HashValue) && !PlayerPrefs.HasKey(item.RenderTypeHashCode))
                {
                    // The trailing comma is kept: hashes "a1" and "b2" become "a1,b2,".
                    parameters += item.HashValue + ",";
                }
            }
            if (string.IsNullOrEmpty(parameters))
            {
                Debug.Log("request parameters is null or empty");
                yield break;
            }
            // AbsoluteUri gives the escaped form of the assembled query.
            Uri uri = new Uri(VIDEO_BEST_PLAY_MODE + parameters);
            WWW www = new WWW(uri.AbsoluteUri);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log("request error " + www.error);
                yield break;
            }
            //请求成功  解析JSON
            PlayModeResult playModeResult = PlayModeResult.CreateFromJSON(www.text);
            if (playModeResult == null || playModeResult.result.Count == 0)
            {
                yield break;
            }
            // Each returned entry is applied to every video in the list with the same hash, so
            // duplicate videos all get the mode.
            foreach (var playMode in playModeResult.result)
            {
                foreach (var video in videos)
                {
                    if (!string.IsNullOrEmpty(video.HashValue) && playMode.v_hash_id.Equals(video.hashValue))
                    {
                        // While the player is playing anything, the mode is only stored in
                        // `BestPlayModeRenderType`, so the render type in use is not switched
                        // mid-playback. Otherwise it goes through the `RenderType` setter, which
                        // validates the value and saves it.
                        if (Manager.VideoPlayController != null && Manager.VideoPlayController.IsPlaying)
                        {
                            video.BestPlayModeRenderType = playMode.play_mode;
                        }
                        else
                        {
                            video.RenderType = playMode.play_mode;
                            Debug.Log("Use best play mode to replace old render type of normal scene :" + video.Name +" - "+playMode.play_mode);
                        }
                    }
                }
            }

            //统计正确率
            int unknownCount = 0;
            // The reported rate is the share of entries whose mode is "unknown", rounded to two
            // places; for example, 1 unknown out of 4 entries is sent as "0.25".
            foreach (var playMode in playModeResult.result)
            {
                if ("unknown".Equals(playMode.play_mode))
                {
                    unknownCount++;
                }
            }
            Dictionary<string, string> map = new Dictionary<string, string>();
            map.Add("rate", (float)Math.Round(unknownCount*1.0f / playModeResult.result.Count, 2) + "");
            Umeng.Event("unity_best_play_mode_succes_rate", map);
        }

        /// <summary>
        /// Reverses the string's characters, so "abc" returns "cba". A null argument throws at
        /// ToCharArray.
        /// </summary>
        public static string Reverse(string s)
        {
            char[] charArray = s.ToCharArray();
            Array.Reverse(charArray);
            return new string(charArray);
        }
    }
}
