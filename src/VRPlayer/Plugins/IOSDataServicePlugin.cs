/*
 * Holds the iOS native import and parses the scan results the iOS side returns as JSON into
 * LocalVideoMedia. The singleton uses the same lazy static holder as the Android plugin.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using VRPlayer.DataModels;

namespace VRPlayer.Plugins
{
    public class IOSDataServicePlugin
    {
        /// <summary>
        /// "__Internal" binds to a function statically linked into the iOS app binary rather than
        /// loaded from a separate library.
        /// </summary>
        [DllImport("__Internal")]
        private static extern void _GetVideoInfos();

        private static class SingletonHolder
        {
            public static IOSDataServicePlugin instance;

            static SingletonHolder()
            {
                instance = new IOSDataServicePlugin();
            }
        }

        public static IOSDataServicePlugin Instance
        {
            get
            {
                return SingletonHolder.instance;
            }
        }

        public IOSDataServicePlugin()
        {

        }

        public void GetVideosInfo()
        {
        }

        // 将json数据解析为List数据，供播放列表使用
        public static List<LocalVideoMedia> JsonToVideoMediaList(string videosJson)
        {
            // JsonUtility can't parse a bare top-level array, so the JSON is read into a wrapper
            // object whose videos field must match the JSON key.
            IOSVideoJsonObj videoJson = new IOSVideoJsonObj();
            videoJson = JsonUtility.FromJson<IOSVideoJsonObj>(videosJson);
            // Copies the parsed array into a new list; JSON without a "videos" key leaves the
            // array null, and the List constructor then throws ArgumentNullException.
            return new List<LocalVideoMedia>(videoJson.videos);
        }

        private class IOSVideoJsonObj
        {
            public LocalVideoMedia[] videos;
        }

    }
}
