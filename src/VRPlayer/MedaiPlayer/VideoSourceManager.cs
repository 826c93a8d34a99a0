/*
 * Holds the central browsing and playback state: the current tab, the browse style, the playlist
 * index and the folder the user has entered. Awake adds the data-service components to this
 * GameObject and points each one back at this manager. Callers set CurrentTabType,
 * VideoBrowseStyle and CurrentFolder; the helper properties then route every query to the Sample,
 * Local or AirPlay service according to those settings. Queries cover counts, the current media,
 * paging, next and previous. Flat style plays from a category's Data list and folder style from
 * CurrentFolder.VideoMediaList, and Index is a position in whichever of the two applies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VRPlayer.DataModels;

namespace VRPlayer.MedaiPlayer
{
    public class VideoSourceManager : Singleton<VideoSourceManager>
    {
        private TabType currentTabType;
        private VideoBrowseStyle videoBrowseStyle;

        // Current Tab
        public TabType CurrentTabType
        {
            get
            {
                return currentTabType;
            }
            set
            {
                currentTabType = value;
            }
        }

        // List browse style both use for video list and folder list
        public VideoBrowseStyle VideoBrowseStyle
        {
            get
            {
                return videoBrowseStyle;
            }
            set
            {
                videoBrowseStyle = value;
                // Every assignment, even of an unchanged value, writes the enum's name string to
                // PlayerPrefs.
                PlayerPrefs.SetString("BROWSE_STYLE_PREF_KEY", videoBrowseStyle.ToString());
            }
        }

        // 2d/3d video player index
        // Index: video index for flat style player (cinema type)
        // Index: vidowFolder index for folder style player (folder type)
        // playlist data in player
        public int Index { get; set; }

        // tab sample data source
        public SampleDataService SampleDataService { get; set; }

        // tab help data source
        public NoviceHelpDataService NoviceHelpDataService { get; set; }

        // tab airplay data source
        public AirPlayDataService AirPlayDataService { get; set; }

        // tab local data source
        public LocalDataService LocalDataService { get; set; }

        // tab web data service
        public ApiService ApiService { get; set; }

        // third party app pass video,not show in player list
        public BaseVideoMedia ExternalVideo { get; set; }

        // WEB上解析得到的视频
        public BaseVideoMedia ParseVideo { get; set; }

        // 全景视频新手指引
        public BaseVideoMedia NoviceHelpVideo { get; set; }

        // external outside chain
        public OutsideChain OutsideChain { get; set; }

        // Hold a reference for player controller
        public VideoPlayController VideoPlayController { get; set; }

        // Folder for flat and folder style list
        // For flat style player always null behavior taking metaDataList as playlist
        // For fold type player backup for finding parent folder
        public VideoFolder CurrentFolder { get; set; }


        #region MonoBehviour Functions

        /// <summary>
        /// The services exist only after this runs, and their Manager is set before any loading
        /// call reaches them; StartLoading and the other methods rely on these properties being
        /// non-null.
        /// </summary>
        void Awake()
        {
            this.SampleDataService = gameObject.AddComponent<SampleDataService>();
            this.NoviceHelpDataService = gameObject.AddComponent<NoviceHelpDataService>();
            this.AirPlayDataService = gameObject.AddComponent<AirPlayDataService>();
            this.LocalDataService = gameObject.AddComponent<LocalDataService>();
            this.ApiService = gameObject.AddComponent<ApiService>();

            this.SampleDataService.Manager = this;
            this.NoviceHelpDataService.Manager = this;
            this.AirPlayDataService.Manager = this;
            this.LocalDataService.Manager = this;
            this.ApiService.Manager = this;
        }

        #endregion


        #region Mechanism Functions

        /// <summary>
        /// Only the first branch that matches the tab runs. Local and Sample load once, guarded by
        /// IsLoadedData, while AirPlay reloads whenever it is connected. The Web tab does nothing
        /// here.
        /// </summary>
        public void StartLoading()
        {
            if (this.IsLocalType && !this.LocalDataService.IsLoadedData)
            {
                this.LocalDataService.LoadLocalVideo();
            }
            else if (this.IsAirPlayType && this.AirPlayDataService.AirPlayConnected())
            {
                this.AirPlayDataService.RefreshAirPlayDataWrapper();
            }
            else if (this.IsCategoryType && !this.SampleDataService.IsLoadedData)
            {
                this.SampleDataService.RequestSampleWrapper();
            }
        }


        /// <summary>
        /// Unlike StartLoading, there are no loaded or connected guards; on the Sample tab a
        /// refresh requests the next page rather than reloading.
        /// </summary>
        public void StartRefresh()
        {
            if (IsLocalType)
            {
                this.LocalDataService.RefreshLocalVideo();
            }
            else if (IsAirPlayType)
            {
                this.AirPlayDataService.RefreshAirPlayDataWrapper();
            }
            else if (this.IsCategoryType)
            {
                this.SampleDataService.RefreshNextPageDataWrapper();
            }
            else if (this.IsWebType)
            {
            }
        }

        #endregion


        #region Help Functions

        /// <summary>
        /// Flat style counts videos in the current category. Folder style counts folders at the
        /// root, or videos once a folder is entered.
        /// </summary>
        public int CurrentItemCount
        {
            get
            {
                if (this.IsFlatStyle)
                {
                    return this.CurrentDataCount;
                }
                else
                {
                    return this.CurrentFolderCount;
                }
            }
        }

        // 是否处理Folder类型在目录之中
        public bool IsInFolder
        {
            get
            {
                return CurrentFolder != null;
            }
        }

        // Sample/Web is always flat style
        public bool IsFlatStyle
        {
            get
            {
                // Sample and Web tabs force flat style even when the saved browse style is folder.
                return this.videoBrowseStyle == VideoBrowseStyle.FlatStyle || this.IsCategoryType || this.IsWebType;
            }
        }

        public bool IsCategoryType
        {
            get
            {
                return this.currentTabType == TabType.SAMPLE;
            }
        }

        public bool IsAirPlayType
        {
            get
            {
                return this.currentTabType == TabType.AIRPLAY;
            }
        }

        public bool IsLocalType
        {
            get
            {
                return this.currentTabType == TabType.LOCAL;
            }
        }

        public bool IsWebType
        {
            get
            {
                return this.currentTabType == TabType.WEB;
            }
        }

        // 判断当前是否解析视频类型
        public bool IsParseVideoType
        {
            get
            {
                return this.ParseVideo != null;
            }
        }

        // 判断当前是否外部视频播放类型
        public bool IsExternalVideoType
        {
            get
            {
                return this.ExternalVideo != null;
            }
        }

        public bool Is2DRenderType()
        {
            if (GetCurrentVideoMedia() == null)
            {
                return false;
            }

            return Constants.VideoRenderType.Is2DRenderType(GetCurrentVideoMedia().RenderType);
        }

        public bool Is180RenderType()
        {
            if (GetCurrentVideoMedia() == null)
            {
                return false;
            }

            return Constants.VideoRenderType.Is180RenderType(GetCurrentVideoMedia().RenderType);
        }

        public bool Is360RenderType()
        {
            if (GetCurrentVideoMedia() == null)
            {
                return false;
            }

            return Constants.VideoRenderType.Is360RenderType(GetCurrentVideoMedia().RenderType);
        }

        #endregion


        #region Media Functions

        // 获取正在播放的视频Media
        public BaseVideoMedia GetCurrentVideoMedia()
        {
            // Priority order: the novice help video (only while the NOVICEING key exists and the
            // video is set), then a parsed web video, then an external video, and only then the
            // playlist at Index.
            if (PlayerPrefs.HasKey("NOVICEING") && this.NoviceHelpVideo != null)
            {
                return this.NoviceHelpVideo;
            }

            if (this.IsParseVideoType)
            {
                return this.ParseVideo;
            }

            if (this.IsExternalVideoType)
            {
                return this.ExternalVideo;
            }

            if (IsFlatStyle)
            {
                VideoCategory currentCategory = this.GetCurrentVideoCategory;
                // Only Index's upper bound is checked; no category, or an Index at or past the end, yields null.
                return (currentCategory != null && this.Index < currentCategory.Data.Count) ? currentCategory.Data[this.Index] : null;
            }
            else
            {
                if (CurrentFolder == null)
                {
                    // error logical condition
                    return null;
                }
                else
                {
                    return ((this.Index < CurrentFolder.VideoMediaList.Count) ? (CurrentFolder.VideoMediaList[this.Index]) : null);
                }
            }
        }

        // 获取Local/AirPlay下folderList的单个folder，用于进入FolderList Item的下钻视频列表
        public VideoFolder GetVideoFolder(int index)
        {
            // An AirPlay index is served from AirPlay's folder list when it is in range; every
            // other case is looked up in Local's folder list, and an index out of range there
            // returns null.
            if (IsAirPlayType && AirPlayDataService.FolderCategory.Data.Count > index)
            {
                return AirPlayDataService.FolderCategory.Data[index];
            }

            if (LocalDataService.FolderCategory.Data.Count > index)
            {
                return LocalDataService.FolderCategory.Data[index];
            }

            return null;
        }

        // Local/AirPlay/Sample/Web类型都需要存储LastPage
        // LastPage 根据页面模式的不同，单独存储指向的数据源区域不同
        // 文件夹列表播放模式下：若在文件夹里播则存储文件夹的视频列表页码，若不在文件夹里播则存储Video页码
        // 目录模式播放器下: 若是local/airplay播放，则需要存储Video页码，若是Web、Sample 则存储Video页码
        public int LastPage
        {
            set
            {
                // Flat style stores the page on the video category. Folder style stores it on the
                // folder category at the root, or on the entered folder itself, so each folder
                // remembers its own page.
                if (IsFlatStyle)
                {
                    // A tab with no video category, such as Web, leaves the value unstored.
                    if (GetCurrentVideoCategory != null)
                    {
                        GetCurrentVideoCategory.LastPage = value;
                    }
                }
                else
                {
                    if (CurrentFolder == null && GetCurrentFolderCategory != null)
                    {
                        GetCurrentFolderCategory.LastPage = value;
                    }
                    if (CurrentFolder != null)
                    {
                        CurrentFolder.LastPage = value;
                    }
                }
            }
            get
            {
                // Reads from the same place the setter writes to, and returns 0 when no target
                // applies.
                if (this.IsFlatStyle)
                {
                    return (GetCurrentVideoCategory != null) ? GetCurrentVideoCategory.LastPage : 0;
                }
                else
                {
                    if (CurrentFolder == null && GetCurrentFolderCategory != null)
                    {
                        return GetCurrentFolderCategory.LastPage;
                    }
                    if (CurrentFolder != null)
                    {
                        return CurrentFolder.LastPage;
                    }
                }

                return 0;
            }

        }

        // 根据播放器传入的当前播放位置索引值，获取播放器应该开始播放的播放信息
        public BaseVideoMedia GetVideoMediaByIndex(int index)
        {
            // Checks both bounds and returns null instead of throwing. Unlike
            // GetCurrentVideoMedia, it ignores the novice, parsed and external videos.
            if (IsFlatStyle && GetCurrentVideoCategory != null && index >= 0 && index < GetCurrentVideoCategory.Data.Count)
            {
                return GetCurrentVideoCategory.Data[index];
            }

            if (!IsFlatStyle && CurrentFolder != null && index >= 0 && index < CurrentFolder.VideoMediaList.Count)
            {
                return CurrentFolder.VideoMediaList[index];
            }

            return null;
        }

        /// <summary>
        /// Only moves Index and stops at the last item without wrapping; the caller must fetch the
        /// new media itself.
        /// </summary>
        public void ForwardVideo()
        {
            if (HasNextVideo)
            {
                Index++;
            }
        }

        /// <summary>
        /// Stops at 0 and doesn't wrap.
        /// </summary>
        public void BackwardVideo()
        {
            if (HasPreviousVideo)
            {
                Index--;
            }
        }

        private int CurrentDataCount
        {
            get
            {
                // Returns 0 for the Web tab and for any Sample data not loaded yet.
                if (IsCategoryType)
                {
                    return (this.SampleDataService.GetVideoCategory != null) ? this.SampleDataService.GetVideoCategory.Data.Count : 0;
                }
                else if (IsLocalType)
                {
                    return this.LocalDataService.Category.Data.Count;
                }
                else if (IsAirPlayType)
                {
                    return this.AirPlayDataService.Category.Data.Count;
                }
                return 0;
            }
        }

        private int CurrentFolderCount
        {
            get
            {
                // 不处于某个文件夹下
                if (CurrentFolder == null)
                {
                    // Folder counts exist only for AirPlay and Local; Sample and Web return 0
                    // here.
                    if (currentTabType == TabType.AIRPLAY)
                    {
                        return AirPlayDataService.FolderCategory.Data.Count;
                    }
                    else if (currentTabType == TabType.LOCAL)
                    {
                        return LocalDataService.FolderCategory.Data.Count;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    // 在文件夹下
                    return CurrentFolder.VideoMediaList.Count;
                }
            }
        }

        public bool HasNextVideo
        {
            get
            {
                // A parsed or external clip is played on its own, so there is never a next item.
                if (IsExternalVideoType || IsParseVideoType)
                {
                    return false;
                }

                if (IsFlatStyle)
                {
                    // 目录类型 传入的播放列表数据
                    VideoCategory currentCategory = this.GetCurrentVideoCategory;
                    // With 5 items, Index 3 gives 3 < 4, which is true, and Index 4 gives false.
                    return (currentCategory != null && this.Index < currentCategory.Data.Count - 1);
                }
                else
                {
                    // 文件夹播放列表数据 若有父文件夹有下一个视频文件 则可以播放下一个视频
                    return CurrentFolder != null && Index < CurrentFolder.VideoMediaList.Count - 1;
                }
            }
        }

        public bool HasPreviousVideo
        {
            get
            {
                // In flat style, Index > 0 is the only test applied here.
                if (IsExternalVideoType || IsParseVideoType)
                {
                    return false;
                }

                // Folder style at the root has no playlist, so there is nothing to go back to.
                if (!IsFlatStyle)
                {
                    if (CurrentFolder == null)
                    {
                        return false;
                    }
                }

                return this.Index > 0;
            }
        }

        // 获取文件库列表数据
        private FolderCategory GetCurrentFolderCategory
        {
            get
            {
                // Sample and Web return null because they have no folder lists; the LastPage
                // accessors skip them for that reason.
                if (this.IsLocalType)
                {
                    return LocalDataService.FolderCategory;
                }
                else if (this.IsAirPlayType)
                {
                    return AirPlayDataService.FolderCategory;
                }

                return null;
            }
        }

        // 获取当前播放文件数组
        private VideoCategory GetCurrentVideoCategory
        {
            get
            {
                // Returns null for the Web tab, which has no category here.
                if (this.IsLocalType)
                {
                    return LocalDataService.Category;
                }
                else if (this.IsAirPlayType)
                {
                    return AirPlayDataService.Category;
                }
                else if (this.IsCategoryType)
                {
                    return SampleDataService.GetVideoCategory;
                }

                return null;
            }
        }

        #endregion

    }

}
