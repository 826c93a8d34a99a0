/*
 * Receives callbacks from the Java media scanner through AndroidJavaProxy. Java calls the
 * lowercase methods below, and each one turns Java video objects into LocalVideoMedia. Instead of
 * calling the LocalDataService handler directly, each passes a closure to its QueueEvent. A null
 * service makes every callback a no-op, except that onGetVideosCompleted still converts the list.
 */
using System.Collections.Generic;
using UnityEngine;
using VRPlayer.DataModels;

namespace VRPlayer.Plugins
{
    public class AndroidDataServiceMediumCallback : AndroidJavaProxy
    {
        // 传入数据服务实例
        private LocalDataService callBack;

        /// <summary>
        /// AndroidJavaProxy dispatches by method name, so this interface name and the lowercase
        /// method names must match the Java interface exactly.
        /// </summary>
        public AndroidDataServiceMediumCallback(LocalDataService dataServiceCallBack) : base("com.vallanor.moonplayer.dataservice.IDataServiceMediumCallback")
        {
            this.callBack = dataServiceCallBack;
        }

        private void onPublishVideoMedia(AndroidJavaObject videoMedia)
        {
            if (callBack != null)
            {
                // Converted right away, while the Java object is at hand, and only the finished C#
                // object is captured by the queued closure.
                LocalVideoMedia localVideoMedia = transformToVideoMedia(videoMedia);
                callBack.QueueEvent(() => { callBack.OnPublishVideoMedia(localVideoMedia); });
            }
        }

        private void onUpdateThumbnail(AndroidJavaObject videoMedia)
        {
            if (callBack != null)
            {
                // Here the conversion runs inside the closure, so the Java object is read only
                // when the queued event executes.
                callBack.QueueEvent(() => { callBack.OnUpdateThumbnailData(transformToVideoMedia(videoMedia)); });
            }
        }

        private void onSearchCompleted()
        {
            if (callBack != null)
            {
                callBack.QueueEvent(() => { callBack.OnSearchCompleted(); });
            }
        }

        private void onGetVideosCompleted(AndroidJavaObject videoMedias)
        {
            // Walks the Java List through its size and get methods and converts every item before
            // the null check on callBack.
            int size = videoMedias.Call<int>("size");
            List<LocalVideoMedia> list = new List<LocalVideoMedia>();
            for (int i = 0; i < size; i++)
            {
                AndroidJavaObject videoMedia = videoMedias.Call<AndroidJavaObject>("get", i);
                list.Add(transformToVideoMedia(videoMedia));
            }
            if (callBack != null)
            {
                callBack.QueueEvent(() => { callBack.OnGetVideosCompleted(list); });
            }
        }

        private void onNotExistVideoMedia(AndroidJavaObject videoMedia)
        {
        }


        private LocalVideoMedia transformToVideoMedia(AndroidJavaObject videoMedia)
        {
            string id = videoMedia.Call<string>("getId");
            string name = videoMedia.Call<string>("getName");
            string parentPath = videoMedia.Call<string>("getParentPath");
            string thumbNailPath = videoMedia.Call<string>("getThumbnailPath");
            long duration = videoMedia.Call<long>("getDuration");
            string hashValue = videoMedia.Call<string>("getHashValue");
            long fileSize = videoMedia.Call<long>("getFileSize");

            // A separator is appended so ParentPath always ends with one; on Android,
            // "/sdcard/Movies" becomes "/sdcard/Movies/".
            return new LocalVideoMedia
            {
                Id = id,
                Name = name,
                ParentPath = parentPath + System.IO.Path.DirectorySeparatorChar,
                ThumbnailPath = thumbNailPath,
                HashValue = hashValue,
                Duration = duration,
                FileSize = fileSize
            };
        }

    }
}
