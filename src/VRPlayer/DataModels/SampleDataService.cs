/*
 * Fetches sample videos over HTTP and caches them per tab. RequestSampleWrapper loads the tab list
 * into TabCategories and raises OnMsgLoadSampleSuccess. Callers then set CurrentTabCatetory and
 * call RequestFirstPageDataWrapper, which fetches only a tab that is not cached yet, creates its
 * VideoCategory, caps its PageCount and appends the first page. RefreshNextPageDataWrapper follows
 * the stored Next link to append more pages to the same entry. Each stage raises a start event and
 * a finish event, both carrying a TabType.SAMPLE wrapper, and all requests run as coroutines on
 * this component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Fabric.Answers;
using Fabric.Crashlytics;
using UnityEngine.Networking;
using VRPlayer.GUIs;
using VRPlayer.MedaiPlayer;
using VRPlayer.Constants;
using VRPlayer.i18n;
using VRPlayer.Utils;
namespace VRPlayer.DataModels {
    public class SampleDataService : MonoBehaviour {

        /// <summary>
        /// Each request asks the server for three canvases' worth of items, three times
        /// MAX_VIDEO_ITEM_COUNT, so one fetch fills several screens.
        /// </summary>
        public static readonly int PAGE_SIZE = PageCanvas.MAX_VIDEO_ITEM_COUNT * 3;

        /// <summary>
        /// RequestSampleVideoDataById writes its result into Manager.ExternalVideo, so Manager must
        /// be assigned before that coroutine runs.
        /// </summary>
        public VideoSourceManager Manager { get; set; }

        /// <summary>
        /// 开始获取样片数据时发送的消息
        /// </summary>
        public event Action OnMsgStartLoadSample;

        /// <summary>
        /// 获取样片数据成功后得到的类别表 
        /// </summary>
        public event Action<List<TabCategory>> OnMsgLoadSampleSuccess;
        /// <summary>
        /// 开始请求该标签下的第一页的样片数据时发送的消息
        /// </summary>
        public event Action<MessageWrapper> OnMsgStartLoad;
        /// <summary>
        /// 获取标签下的样片数据成功后得到的类别表，该类别表的第一页数据发送到消息处理中心
        /// </summary>
        public event Action<MessageWrapper> OnMsgLoadDataSuccess;
        /// <summary>
        /// 开始请求下一页数据时发送的消息
        /// </summary>
        public event Action<MessageWrapper> OnMsgStartRefresh;
        /// <summary>
        /// 请求下一页数据完成时发送的消息
        /// </summary>
        public event Action<MessageWrapper> OnMsgRefreshCompleted;

        /// <summary>
        /// Set from the categories response. _RequestFirstPageData reads max_page_num from it, so
        /// the tab list must have loaded before any first-page request.
        /// </summary>
        public TabCategories TabCategories { get; set; }

        /// <summary>
        /// 当前显示类别表 
        /// </summary>
        public VideoCategory CurrentCategory {
            // Returns null until the current tab's first page has loaded and created its entry.
            get {
                if (CurrentTabCatetory != null && SamplesDictionary.ContainsKey(CurrentTabCatetory)) {
                    return SamplesDictionary[CurrentTabCatetory];
                }
                return null;
            }
        }

        /// <summary>
        /// The selected tab. It keys SamplesDictionary by value, because TabCategory compares ids
        /// and category_name, so an equal tab object from a new parse finds the same entry.
        /// </summary>
        public TabCategory CurrentTabCatetory { get; set; }


        /// <summary>
        /// Holds one VideoCategory per tab. Entries are only added, after a successful first page,
        /// and never removed here, so a tab is fetched from page one at most once per successful
        /// load.
        /// </summary>
        private Dictionary<TabCategory, VideoCategory> SamplesDictionary = new Dictionary<TabCategory, VideoCategory>();

        /// <summary>
        /// 获取样片数据条件,VR类型,标签类型
        /// </summary>
        private string CATEGORIES {
            get {
                // lang is the SystemLanguage enum name, for example English.
                return HttpConstant.SERVER_ADDRESS + "webvideo/categories/?platform=4&lang=" + Application.systemLanguage;
            }
        }

        /// <summary>
        /// 根据类型获取该类型下的标签
        /// </summary>
        private string CATEGORY_VIDEOS {
            // Ends with category_ids= so that _RequestFirstPageData can append its comma-joined
            // ids.
            get {
                return HttpConstant.SERVER_ADDRESS +
                "/webvideo/webvideos/?platform=4&lang=" +
                Application.systemLanguage +
                "&page_size=" +
                PAGE_SIZE +
                "&category_ids=";
            }
        }

        /// <summary>
        /// 播放样片计数POST接口
        /// </summary>
        /// <param name="videoId">video identity</param>
        public void PostPlaytTime(string videoId) {
            // Fire-and-forget: the caller gets no result, and a failure is only logged.
            var url = HttpConstant.SERVER_ADDRESS +
                      "/webvideo/play/" + videoId + "/" +
                      "?platform=4&lang=" +
                      Application.systemLanguage;
            StartCoroutine(_PostPlayTime(url));
        }

        /// <summary>
        /// 外包的请求下一页数据方法
        /// </summary>
        public void RefreshNextPageDataWrapper() {
            this.StartCoroutine(_RequestNextPageData());
        }

        /// <summary>
        /// 获取样片数据成功后需要立即请求第一个标签中的影片
        /// </summary>
        public void RequestFirstPageDataWrapper() {
            // Does nothing when no tab is selected or when the tab already has cached data, so
            // reselecting a loaded tab keeps its pages.
            if (CurrentTabCatetory != null && !SamplesDictionary.ContainsKey(CurrentTabCatetory)) {
                StartCoroutine(_RequestFirstPageData());
            }
        }

        /// <summary>
        /// 获取样片数据
        /// </summary>
        public void RequestSampleWrapper() {
            StartCoroutine(_RequestSampleVideos());
        }

        private IEnumerator _PostPlayTime(string url) {
            // Posts an empty multipart body; the server needs only the video id in the path.
            var www = UnityWebRequest.Post(url, new List<IMultipartFormSection>());
            yield return www.Send();

            // An error is only logged; the request is disposed either way.
            if (www.isError) {
                Debug.Log(www.error);
            }
            www.Dispose();
        }

        private string FEATURED_VIDEO {
            get {
                return HttpConstant.SERVER_ADDRESS + "/video/videos/";
            }
        }

        /// <summary>
        /// 0 for a Chinese locale and 1 otherwise. This numeric code is sent as lang only on the
        /// featured-video URL, while the other URLs send the language name.
        /// </summary>
        private int currentLanguage {
            get {
                return LocaleLuaguageUtils.isCN() ? 0 : 1;
            }
        }

        /// <summary>
        /// A public coroutine that the caller must run with StartCoroutine. It stops silently on a
        /// network error or an empty body, leaving Manager.ExternalVideo unchanged.
        /// </summary>
        public IEnumerator RequestSampleVideoDataById(string videoId) {
            var featuredVideoUri = new Uri(FEATURED_VIDEO + videoId + "/" + "?lang=" + currentLanguage);
            var www = new WWW(featuredVideoUri.AbsoluteUri);

            yield return www;

            if (!String.IsNullOrEmpty(www.error) || String.IsNullOrEmpty(www.text)) {
                yield break;
            }
            var video = JsonUtility.FromJson<NoviceVideoMedia>(www.text);
            video.InitJsonConvertDefaultSource();

            Manager.ExternalVideo = video;
        }

        private IEnumerator _RequestSampleVideos() {
            // The start event is raised before the request. On a network error nothing else is
            // raised, so listeners see a start without a success.
            if (null != OnMsgStartLoadSample) {
                OnMsgStartLoadSample();
            }

            var categoriesUri = new Uri(CATEGORIES);
            var www = new WWW(categoriesUri.AbsoluteUri);

            yield return www;

            if (String.IsNullOrEmpty(www.error)) {
                this.TabCategories = TabCategories.CreateFromJSON(www.text);
                if (null != OnMsgLoadSampleSuccess) {
                    OnMsgLoadSampleSuccess(this.TabCategories.results);
                }
            }
        }

        private IEnumerator _RequestNextPageData() {
            // The tab is captured up front so that the page is appended to the tab that asked for
            // it, even if the selection changes while waiting.
            var tab = CurrentTabCatetory;
            // Precondition: the tab's first page must already be loaded, because indexing a
            // missing key throws. An empty Next means the last page was reached, and no events
            // fire.
            if (SamplesDictionary[tab] == null || string.IsNullOrEmpty(SamplesDictionary[tab].Next)) {
                yield break;
            }

            if (null != OnMsgStartRefresh) {
                OnMsgStartRefresh(MessageWrapper.Create(TabType.SAMPLE));
            }

            var www = new WWW(SamplesDictionary[tab].Next);
            yield return www;

            var sampleVideos = SampleVideos.CreateFromJSON(www.text);
            AddSampleVideosToCategory(tab, sampleVideos);

            if (null != OnMsgRefreshCompleted) {
                OnMsgRefreshCompleted(MessageWrapper.Create(TabType.SAMPLE));
            }
        }

        private IEnumerator _RequestFirstPageData() {
            // Raised even when the tab turns out to be invalid and the coroutine ends without a
            // success event.
            if (null != OnMsgStartLoad) {
                OnMsgStartLoad(MessageWrapper.Create(TabType.SAMPLE));
            }

            var tab = CurrentTabCatetory;
            if (tab == null || tab.ids == null || tab.ids.Count == 0) {
                yield break;
            }

            // Joins the ids with commas: ["3","7"] becomes "3,7," and the Substring drops the last
            // comma to give "3,7". The empty-ids check above keeps the Substring length from going
            // negative.
            string ids = string.Empty;
            foreach (var id in tab.ids) {
                ids = ids + id + ",";
            }
            ids = ids.Substring(0, ids.Length - 1);

            var categoryVideosUri = new Uri(CATEGORY_VIDEOS + ids);
            var www = new WWW(categoryVideosUri.AbsoluteUri);
            yield return www;

            if (!String.IsNullOrEmpty(www.error)) {
                yield break;
            }
            var sampleVideos = SampleVideos.CreateFromJSON(www.text);
            if (sampleVideos == null) {
                yield break;
            }
            // The entry is created only after a good parse, so a failed fetch leaves the tab
            // uncached and RequestFirstPageDataWrapper can retry it.
            InitSamplesDictionary(tab);

            // The page count is count divided by the items per canvas, rounded up. If
            // MAX_VIDEO_ITEM_COUNT were 6, a count of 25 gives 4.17, which rounds up to 5.
            var totalPage = (int)Math.Ceiling(Convert.ToDecimal(sampleVideos.count * 1.0f / PageCanvas.MAX_VIDEO_ITEM_COUNT));
            // Capped by the server's max_page_num: with 5 computed pages and a cap of 3, PageCount
            // is 3.
            SamplesDictionary[tab].PageCount = totalPage < TabCategories.max_page_num ? totalPage : TabCategories.max_page_num;

            AddSampleVideosToCategory(tab, sampleVideos);

            if (null != OnMsgLoadDataSuccess) {
                OnMsgLoadDataSuccess(MessageWrapper.Create(TabType.SAMPLE));
            }
        }

        /// <summary>
        /// The same lookup as CurrentCategory.
        /// </summary>
        public VideoCategory GetVideoCategory {
            get {
                if (CurrentTabCatetory != null && SamplesDictionary.ContainsKey(CurrentTabCatetory)) {
                    return SamplesDictionary[CurrentTabCatetory];
                }
                return null;
            }
        }

		/// <summary>
		/// 样片数据中心
		/// 一个标签对应有一个video数据列表
		/// </summary>
        private void InitSamplesDictionary(TabCategory tab) {
            // Idempotent: an existing entry and its data are kept.
            if (!SamplesDictionary.ContainsKey(tab)) {
                var videoCategory = new VideoCategory();
                SamplesDictionary.Add(tab, videoCategory);
            }
        }

        private void AddSampleVideosToCategory(TabCategory tab, SampleVideos sampleVideos) {
            // Appends the page and replaces Next and Previous with this page's links, so the next
            // refresh continues from here. Nothing happens for an unknown tab or a null parse.
            if (SamplesDictionary.ContainsKey(tab) && sampleVideos != null) {
                var category = SamplesDictionary[tab];
                category.Data.AddRange(sampleVideos.Transform());
                category.Next = sampleVideos.next;
                category.Previous = sampleVideos.previous;
            }
        }

        /// <summary>
        /// 是否为数据中心装载数据
        /// </summary>
        public bool IsLoadedData {
            get {
                // True once any tab has loaded its first page.
                return SamplesDictionary.Keys.Count != 0;
            }
        }
    }
}
