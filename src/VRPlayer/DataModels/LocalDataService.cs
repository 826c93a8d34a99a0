/*
 * Keeps the device's local video library in two views, a flat `Category` and a per-folder
 * `FolderCategory`, filled from the native data-service plugin. `Awake` starts and binds the
 * plugin service and registers a callback object built around this service. `LoadLocalVideo` and
 * `RefreshLocalVideo` ask the plugin for data, and the `On...` methods add the resulting videos to
 * both views, raise the matching events, and trigger best-play-mode requests and Umeng counts.
 * `QueueEvent` and `Update` let work from other threads run on Unity's main thread.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VRPlayer.MedaiPlayer;
using VRPlayer.Plugins;
using VRPlayer.Utils;

namespace VRPlayer.DataModels
{
    public class LocalDataService : MonoBehaviour
    {
        public VideoSourceManager Manager { get; set; }

        /// <summary>
        /// Set by the first published video and never reset here, so `OnMsgPublished` fires at most
        /// once for the life of this component.
        /// </summary>
        private bool isPublished;
        /// <summary>
        /// Videos published since the last `OnSearchCompleted`, which sends them for best-play-mode
        /// lookup and counting and then empties the list.
        /// </summary>
        private List<BaseVideoMedia> refreshList = new List<BaseVideoMedia >();

        public VideoCategory Category = new VideoCategory();

        public FolderCategory FolderCategory = new FolderCategory();

        public event Action<MessageWrapper> OnMsgStartLoad;

        public event Action<MessageWrapper> OnMsgLoadDataSuccess;

        public event Action<MessageWrapper> OnMsgStartRefresh;

        public event Action<MessageWrapper> OnMsgRefreshCompleted;

        public event Action<MessageWrapper> OnMsgPublished;

        /**
        * 创建服务的时候，重新启动
        **/
        void Awake()
        {
            // The service is started and bound before the callback is registered on it.
            DataServicePluginInstance.StartService();
            DataServicePluginInstance.BindService();
            DataServicePluginInstance.SetDataServiceMediumCallback(new AndroidDataServiceMediumCallback(this));
        }

        public DataServicePlugin DataServicePluginInstance
        {
            get
            {
                return DataServicePlugin.Instance;
            }
        }

        public IOSDataServicePlugin IOSDataServicePluginInstance
        {
            get
            {
                return IOSDataServicePlugin.Instance;
            }
        }

        /// <summary>
        /// Empties both views, so `IsLoadedData` turns false and the next `LoadLocalVideo` asks the
        /// plugin again.
        /// </summary>
        public void ClearLocalData()
        {
            this.FolderCategory.Data.Clear();
            this.Category.Data.Clear();
        }

        public bool IsLoadedData
        {
            get
            {
                return Category.Data != null && Category.Data.Count > 0;
            }
        }

        /// <summary>
        /// Each published video goes into the refresh list and both views, with the folder chosen
        /// by `GetFolderFromVideo`.
        /// </summary>
        public void OnPublishVideoMedia(LocalVideoMedia videoMedia)
        {
            refreshList.Add(videoMedia);
            //这里都映射下
            this.Category.AddVideo(videoMedia);

            var folder = FolderCategory.GetFolderFromVideo(videoMedia);

            folder.AddVideo(videoMedia);

            // If no handler is subscribed when a video arrives, `isPublished` stays false, and a
            // later publish can still raise the event.
            if (OnMsgPublished != null && !isPublished)
            {
                isPublished = true;
                OnMsgPublished(MessageWrapper.Create(TabType.LOCAL));
            }
        }

        /// <summary>
        /// Applies the updated thumbnail data to the entry in both the flat view and its folder.
        /// </summary>
        public void OnUpdateThumbnailData(LocalVideoMedia videoMedia)
        {
            this.Category.UpdateVideo(videoMedia);

            var folder = FolderCategory.GetFolderFromVideo(videoMedia);

            folder.UpdateVideo(videoMedia);
        }

        /// <summary>
        /// The completion event goes out before the best-play-mode request and the
        /// "unity_local_increment_videos" count for the newly found videos.
        /// </summary>
        public void OnSearchCompleted()
        {
            if (OnMsgRefreshCompleted != null)
            {
                OnMsgRefreshCompleted(MessageWrapper.Create(TabType.LOCAL));
            }
            //新增视频上报
            if (refreshList.Count != 0)
            {
                Manager.ApiService.GetBestPlayMode(new List<BaseVideoMedia>(refreshList));
            }
            if (refreshList.Count != 0)
            {
                var map = new Dictionary<string, string> {{"videonum", refreshList.Count + ""}};
                PluginUtils.Umeng.Event("unity_local_increment_videos", map);
            }
            refreshList.Clear();
        }

        /// <summary>
        /// 获取所有视频媒体的回调
        /// </summary>
        public void OnGetVideosCompleted(List<LocalVideoMedia> videoMedias)
        {
            // A null list means the data is already loaded, which is how `LoadLocalVideo` calls
            // it. In that case only the success event fires, with no adding, lookup or counting.
            if (videoMedias != null)
            {
                foreach (var media in videoMedias)
                {
                    this.Category.AddVideo(media);

                    var folder = FolderCategory.GetFolderFromVideo(media);

                    folder.AddVideo(media);
                }
            }

            if (OnMsgLoadDataSuccess != null)
            {
                OnMsgLoadDataSuccess(MessageWrapper.Create(TabType.LOCAL));
            }
			//获取最佳渲染
            if (videoMedias != null)
            {
                // Every video in `Category` is sent, not just this batch. `ApiService` skips those
                // whose render type is already saved.
                Manager.ApiService.GetBestPlayMode(Category.Data);
            }
            //发送视频数量
            if (videoMedias != null)
            {
                var map = new Dictionary<string, string> { { "videonum", videoMedias.Count + "" } };
                PluginUtils.Umeng.Event("unity_local_videos", map);
            }
        }

        public bool GenerateExternalVideoByPath(string videoPath, int timeStamp, string renderType)
        {
            if (string.IsNullOrEmpty(videoPath))
            {
                return false;
            }
            // Splits at the last '/'. "/sdcard/Movies/a.mp4" gives the name "a.mp4" and the parent
            // "/sdcard/Movies/". A path with no '/' gives index -1, so the whole string is the
            // name and the parent is empty.
            int lastSeparator = videoPath.LastIndexOf('/');
            string filename = videoPath.Substring(lastSeparator + 1);

            LocalVideoMedia videoTobePlayed = new LocalVideoMedia();

            videoTobePlayed.Id = Guid.NewGuid().ToString();
            videoTobePlayed.Name = filename;
            // Because `LocalVideoMedia.Path` is parent plus name, the media gets back the original
            // path and so shares PlayerPrefs state with any library entry for the same file.
            videoTobePlayed.ParentPath = videoPath.Substring(0, lastSeparator + 1);
            // The render type and position are applied only for a non-zero timestamp.
            // `LastWatched` clamps the position to `Duration`, which this new object has not been
            // given.
            if (timeStamp != 0)
            {
                videoTobePlayed.RenderType = renderType;
                videoTobePlayed.LastWatched = timeStamp;
            }

            Manager.ExternalVideo = videoTobePlayed;

            return true;
        }

        /// <summary>
        /// Raises the start event before asking the plugin, so listeners see it before any results
        /// come back.
        /// </summary>
        public void RefreshLocalVideo()
        {

            if (OnMsgStartRefresh != null)
            {
                OnMsgStartRefresh(MessageWrapper.Create(TabType.LOCAL));
            }

            DataServicePluginInstance.StartRefresh();
        }

        public void LoadLocalVideo()
        {

            if (this.OnMsgStartLoad != null)
            {
                this.OnMsgStartLoad(MessageWrapper.Create(TabType.LOCAL));
            }

            // Already-loaded data is replayed through the completion path instead of asking the
            // plugin again.
            if (this.IsLoadedData)
            {
                this.OnGetVideosCompleted(null);
                return;
            }
			// 获取所有videos
            DataServicePluginInstance.GetVideosByCallback();
        }

        #region 刷新多线程问题

        /// <summary>
        /// Guards only `queuedEvents`. `executingEvents` is touched only on the main thread in
        /// `Update`.
        /// </summary>
        private object queueLock = new object();

        // 任务
        private List<Action> queuedEvents = new List<Action>();

        // 即将执行的任务队指
        private List<Action> executingEvents = new List<Action>();

        /// <summary>
        /// Can be called from any thread. The action runs on the main thread during a later
        /// `Update`.
        /// </summary>
        public void QueueEvent(Action action)
        {
            lock (this.queueLock)
            {
                this.queuedEvents.Add(action);
            }
        }

        /// <summary>
        /// Queued actions are moved out under the lock and then run outside it. An action can
        /// therefore call `QueueEvent` without deadlocking, and what it queues runs on the next
        /// frame.
        /// </summary>
        private void Update()
        {
            this.MoveQueuedEventsToExecuting();
            while (this.executingEvents.Count > 0)
            {
                Action action = this.executingEvents[0];
                this.executingEvents.RemoveAt(0);
                action();
            }
        }

        /// <summary>
        /// Moves the actions in the order they were queued, so they run first-in, first-out.
        /// </summary>
        private void MoveQueuedEventsToExecuting()
        {
            lock (this.queueLock)
            {
                while (this.queuedEvents.Count > 0)
                {
                    Action action = this.queuedEvents[0];
                    this.executingEvents.Add(action);
                    this.queuedEvents.RemoveAt(0);
                }
            }
        }

        #endregion

        #region 模拟数据

        private void _GetTestVideos()
        {

            int testCount = 2000;
            int folderNum = 60;

            List<LocalVideoMedia> datas = new List<LocalVideoMedia>();

            for (int i = 0; i < testCount; i++)
            {

                int currentFolder = i % folderNum;
                string folder = "Folder " + currentFolder + "/";

                LocalVideoMedia videoMedia = new LocalVideoMedia();
                videoMedia.Name = "张三" + i + ".mp4";
                videoMedia.ParentPath = folder;
                videoMedia.ThumbnailPath = "https://r1.ykimg.com/05420408565B5ABF6A0A440AFFBA6474";
                datas.Add(videoMedia);
            }

            this.OnGetVideosCompleted(datas);
        }

        private System.Collections.IEnumerator _GetRefreshTestVideo()
        {

            for (int i = 0; i < 5; i++)
            {

                //视频
                LocalVideoMedia tmp = new LocalVideoMedia();
                tmp.Id = Guid.NewGuid().ToString();
                tmp.Name = "[迅雷下载www.2tu.cc]迷雾.BD1024高清中英双字" + i + ".mp4";
                tmp.ParentPath = Guid.NewGuid().ToString();

                yield return new WaitForSeconds(0.2f);

                this.OnPublishVideoMedia(tmp);

                yield return new WaitForSeconds(1.0f);

                tmp.ThumbnailPath = "https://r1.ykimg.com/05420408565B5ABF6A0A440AFFBA6474";
                this.OnUpdateThumbnailData(tmp);
            }

            OnSearchCompleted();
        }

        #endregion
    }
}
