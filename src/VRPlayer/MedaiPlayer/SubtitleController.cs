/*
 * Shows timed subtitles for the current video and keeps them in step with playback. A load starts
 * when the component starts, when playback begins on a different video, or when an extend-panel
 * item is clicked. Each load resolves the video's selected subtitle and parses it into
 * SubtitleItem cues on a background thread. Local files are read on the main thread, while for
 * AirPlayVideoMedia the name is used as a URL and downloaded by the worker. The worker hands its
 * results back only through shared fields, which Update reads every frame through ShowSubtitle. A
 * worker drops its result once the thread field no longer refers to it, so
 * ResetLoadingSubtitleState must run before a new load to abandon the old one.
 */
using System;
using System.Text;
using System.IO;
using System.Net;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using System.Security.Permissions;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using UnityEngine;
using UnityEngine.UI;
using SubtitlesParser.Classes;
using SubtitlesParser.Classes.Parsers;
using PluginUtils;
using VRPlayer.Utils;
using VRPlayer.DataModels;
using VRPlayer.ArabicSupport;
using VRPlayer.i18n;
using VRPlayer.GUIs;
using VRPlayer.Constants;
using Fabric.Answers;

namespace VRPlayer.MedaiPlayer
{
    public class SubtitleController : MonoBehaviour
    {
        /// <summary>
        /// Set by a worker thread after a successful parse; ShowSubtitle clears it on the main
        /// thread after realigning indexSubtitle to the current seek position.
        /// </summary>
        public bool needFixSubtitleIndex { set; get; }

        public ExtendCanvas subtitleCanvas;
        public VideoExtendPanelUI extendPanelUI;
        public SubtitleButton subtitleButton;
        public SubtitleHint subtitleHint;
        public VideoPlayController videoController;

        /// <summary>
        /// Written by the worker threads and cleared by ResetSub on the main thread; null or empty
        /// means there is nothing to draw.
        /// </summary>
        List<SubtitleItem> subTitleContent;
        /// <summary>
        /// The most recently started loader; each worker compares itself against this field before
        /// publishing, so replacing or clearing it makes an in-flight result be discarded.
        /// </summary>
        Thread thread;

        Text subtitleText;

        /// <summary>
        /// Full local path or URL of the last requested file; LoadSubtitle skips a request for the
        /// same value until ResetLoadingSubtitleState clears it.
        /// </summary>
        string currentSubtitleFile;
        BaseVideoMedia subtitleVideo;
        /// <summary>
        /// Decided once per load by sampling cues; when true, each cue's text goes through
        /// ArabicFixer.Fix before display.
        /// </summary>
        bool isArbicSubtitle;
        /// <summary>
        /// Reset to false before each load so ShowSubtitle shows the success toast exactly once,
        /// when cues first become available.
        /// </summary>
        bool isLoadSuccess = false;
        /// <summary>
        /// Raised by a worker on failure and consumed by ShowSubtitle, which shows one error toast
        /// and lowers it.
        /// </summary>
        bool isLoadError = false;

        #region variables for changing subtitle position and style
        /// <summary>
        /// When true, ShowSubtitle writes the current cue's text; it stays false while the same cue
        /// is on screen, so the text is not reassigned every frame.
        /// </summary>
        bool needUpdateSubtitle;
        /// <summary>
        /// True while a worker is running; LoadSubtitle ignores new requests while it is set.
        /// </summary>
        bool loadingSubtitle;
        bool failedLoadingCurrentSubtitle = false;
        /// <summary>
        /// Index of the cue being tracked; it only moves forward during playback, and
        /// FixSubtitleIndex recomputes it after each load.
        /// </summary>
        int indexSubtitle;
        #endregion

        #region caches
        VRPlayer.DataModels.BaseVideoMedia CurrentVideo
        {
            get { return videoController.CurrentVideo; }
        }
        #endregion

        /// <summary>
        /// Fails fast when an inspector reference is missing, because the other methods dereference
        /// these fields without checks.
        /// </summary>
        void Awake()
        {
            if (subtitleCanvas == null)
            {
                throw new MissingComponentException("SubtitleCanvas not attached!");
            }
            if (subtitleButton == null)
            {
                throw new MissingComponentException("SubtitleButton not attached!");
            }
            if (subtitleHint == null)
            {
                throw new MissingComponentException("SubtitleHint not attached!");
            }
            if (videoController == null)
            {
                throw new MissingComponentException("VideoController not attached!");
            }
            if (extendPanelUI == null)
            {
                throw new MissingComponentException("Extend Panel not attached!");
            }
        }

        IEnumerator Start()
        {
            // The Text is looked up before the first load, because ResetSub and ShowSubtitle write
            // to it unconditionally.
            subtitleText = this.GetComponentInChildren<Text>();
            videoController.OnPlay += HandlePlay;
            // The first load runs inside Start's coroutine after OnPlay is hooked, so later video
            // changes are caught by HandlePlay.
            yield return LoadVideoSubtitle();
        }

        /// <summary>
        /// Reloads only when the playing video differs from the one subtitles were loaded for;
        /// replaying the same video keeps the parsed cues.
        /// </summary>
        void HandlePlay()
        {
            if (CurrentVideo != subtitleVideo)
            {
                ResetLoadingSubtitleState();
                StartCoroutine(LoadVideoSubtitle());
            }
        }

        IEnumerator LoadVideoSubtitle()
        {
            // Recorded first, so HandlePlay compares against this video even while the load below
            // is still in progress.
            subtitleVideo = CurrentVideo;
            ResetSub();

            if (CurrentVideo is LocalVideoMedia && CurrentVideo.CurrentSubtitle == null)
            {
                var video = CurrentVideo as LocalVideoMedia;
                string[] subtitles;
                // The search runs synchronously when this line is evaluated; yielding its array
                // only delays the next step by one frame.
                yield return subtitles = SubtitleUtil.SearchAllFormatSubtitleFiles(video.ParentPath);
                CurrentVideo.InitSubtitle(new List<string>(subtitles));
            }
            TryToLoadSubtitle();
        }

        void OnEnable()
        {
            Singleton<EventManager>.Instance.OnExtendItemClick += HandleSelectSubtitle;
        }
        void OnDisable()
        {
            if (Singleton<EventManager>.Instance != null)
            {
                // The null check keeps unsubscribing from throwing when no EventManager instance
                // is available.
                Singleton<EventManager>.Instance.OnExtendItemClick -= HandleSelectSubtitle;
            }
        }

        void HandleSelectSubtitle()
        {
            // Resetting first clears currentSubtitleFile, so choosing the file that is already
            // loaded still reloads it, and it abandons any running worker.
            ResetLoadingSubtitleState();
            TryToLoadSubtitle();
        }

        /// <summary>
        /// The button's enabled state comes from whether the video lists subtitles. A missing
        /// selection reaches LoadSubtitle as null, which clears the display. Any exception from
        /// starting the load or from the immediate ShowSubtitle also clears it. Parsed cues show up
        /// later through Update, once the worker has published them.
        /// </summary>
        void TryToLoadSubtitle()
        {
            subtitleButton.SubtitleEnable = IsVideoHasSubtitleFiles();
            if (!subtitleButton.SubtitleEnable)
            {
                ResetSub();
            }
            try
            {
                LoadSubtitle(CurrentVideo.CurrentSubtitle);
                ShowSubtitle();
            }
            catch
            {
                ResetSub();
            }
        }

        public void ToggleSubtitleFunction()
        {
            // This only opens the extend panel and sets its title; it does not start a load.
            extendPanelUI.gameObject.SetActive(true);
            extendPanelUI.initSubtitleTitle();
        }

        /// <summary>
        /// The guards run in order. A null name clears the display, and an active worker makes the
        /// request be ignored. For AirPlayVideoMedia the name itself is the URL and the worker
        /// records it. For LocalVideoMedia, ParentPath and the name are joined with no separator,
        /// so ParentPath must already end with one: "/movies/" + "a.srt" gives "/movies/a.srt". A
        /// type that matches neither branch is ignored.
        /// </summary>
        void LoadSubtitle(string fileName)
        {
            if (fileName == null)
            {
                ResetSub();
                return;
            }
            if (loadingSubtitle)
            {
                return;
            }
            if (CurrentVideo is AirPlayVideoMedia)
            {
                if (fileName.Equals(currentSubtitleFile))
                {
                    return;
                }
                isLoadSuccess = false;
                isLoadError = false;
                ResetSub();
                thread = new Thread(LoadNetSubtitleImpl);
                thread.Start(fileName);
            }
            if (CurrentVideo is LocalVideoMedia)
            {
                var localVideo = CurrentVideo as LocalVideoMedia;

                string filePath = localVideo.ParentPath + fileName;
                if (filePath.Equals(currentSubtitleFile))
                {
                    return;
                }
                isLoadSuccess = false;
                isLoadError = false;
                // Recorded before reading, so if LoadFile returns null the old cues stay and a
                // repeat request for the same path is skipped until a reset.
                currentSubtitleFile = filePath;

                // The file is read on the calling thread; only the encoding detection and parsing
                // happen on the worker.
                byte[] bytes = IOUtils.LoadFile(currentSubtitleFile);

                if (bytes == null)
                {
                    return;
                }
                ResetSub();
                thread = new Thread(LoadSubtitleImpl);
                thread.Start(bytes);
            }
        }

        /// <summary>
        /// Worker entry point for local files; it resets the index and content, picks an encoding,
        /// parses, and publishes through the shared fields.
        /// </summary>
        void LoadSubtitleImpl(object bytes)
        {
            indexSubtitle = 0;
            loadingSubtitle = true;
            subTitleContent = null;

            SubParser subParser = new SubParser();
            //Charsets detection setup
            NChardet.Detector detector = new NChardet.Detector();
            var observer = new CharsetDetectionObserver();
            detector.Init(observer);

            var fileBytes = (byte[])bytes;

            bool hintDone = false;
            bool isAscii = true;
            // Encoding detection reads a copy, and parsing later reopens the original fileBytes in
            // a fresh stream.
            byte[] vBuffer = new byte[fileBytes.Length];
            Array.Copy(fileBytes, vBuffer, fileBytes.Length);
            Stream stream = new MemoryStream(vBuffer);
            int nLen;
            byte[] buf = new byte[1024];
            // Reads in 1024-byte chunks; isAscii stays true only while every chunk is pure ASCII,
            // and after the first non-ASCII chunk the detector is fed until it reports it is done.
            while ((nLen = stream.Read(buf, 0, buf.Length)) != 0)
            {
                if (isAscii)
                {
                    isAscii = detector.isAscii(buf, nLen);
                }
                if (!isAscii && !hintDone)
                {
                    hintDone = detector.DoIt(buf, nLen, false);
                }
            }
            stream.Close();
            stream.Dispose();
            detector.DataEnd();

            // Uses ASCII when every byte was ASCII, otherwise the detector's charset name; UTF-8
            // is kept when nothing was detected or when GetEncoding throws for a name the runtime
            // doesn't know.
            Encoding detectedEncoding = Encoding.UTF8;

            try
            {
                if (isAscii)
                {
                    detectedEncoding = Encoding.ASCII;
                }
                else if (observer.Charset != null)
                {
                    detectedEncoding = Encoding.GetEncoding(observer.Charset);
                }
            }
            catch (Exception)
            {
                detectedEncoding = Encoding.UTF8;
            }
            try
            {
                List<SubtitleItem> content;
                using (Stream dStream = new MemoryStream(fileBytes))
                {
                    content = subParser.ParseStream(dStream, detectedEncoding);
                }
                // A reset or a newer load has replaced thread, so this result is discarded without
                // touching loadingSubtitle, which the reset already cleared.
                if (thread != Thread.CurrentThread)
                {
                    return;
                }
                subTitleContent = content;
                isArbicSubtitle = IsArabicFixer();
            }
            catch
            {
                isLoadError = true;
                loadingSubtitle = false;
                return;
            }
            // A file that parses to no cues ends quietly, with no error toast and no index fix.
            if (subTitleContent == null || subTitleContent.Count == 0)
            {
                loadingSubtitle = false;
                return;
            }
            //Success here
            needFixSubtitleIndex = true;
            loadingSubtitle = false;
        }

        /// <summary>
        /// Samples the first, middle and last cues: Count 5 checks indices 0, 2 and 4, and Count 1
        /// checks index 0 three times. Returns true if any sample passes ArabicCheck.Check, and
        /// false for an empty list.
        /// </summary>
        bool IsArabicFixer()
        {
            if (subTitleContent.Count > 0)
            {
                var firstItem = subTitleContent[0];
                var middleIndex = subTitleContent.Count / 2;
                var middleItem = subTitleContent[middleIndex];
                var tailItem = subTitleContent[subTitleContent.Count - 1];
                return IsArabicFixer(firstItem) || IsArabicFixer(middleItem) || IsArabicFixer(tailItem);
            }
            return false;
        }

        bool IsArabicFixer(SubtitleItem item)
        {
            if (item.Lines.Count > 0)
            {
                // Joined the same way the display joins lines, so the check sees the text as it
                // would be shown; a cue with no lines counts as false.
                string text = string.Join(Environment.NewLine, item.Lines.ToArray());
                return ArabicCheck.Check(text);
            }
            return false;
        }
        /// <summary>
        /// Worker entry point for URLs. It streams the download into memory while sniffing the
        /// encoding chunk by chunk, so the response is read once, then parses and publishes like
        /// LoadSubtitleImpl.
        /// </summary>
        void LoadNetSubtitleImpl(object filePath)
        {
            loadingSubtitle = true;
            indexSubtitle = 0;
            subTitleContent = null;

            // Set here on the worker rather than in LoadSubtitle, so the same-file check only
            // matches once this worker has started.
            currentSubtitleFile = (string)filePath;

            SubParser subParser = new SubParser();
            //Charsets detection setup
            NChardet.Detector detector = new NChardet.Detector();
            var observer = new CharsetDetectionObserver();
            detector.Init(observer);

            byte[] buf = new byte[1024];
            int nLen;
            bool hintDone = false;
            bool isAscii = true;

            Stream stream = HttpLoadFile(currentSubtitleFile);

            // A null stream means the request failed or an exception was logged inside
            // HttpLoadFile; it is reported here as a load error.
            if (stream == null)
            {
                isLoadError = true;
                loadingSubtitle = false;
                return;
            }

            Stream fileByteStream = new MemoryStream();

            try
            {
                while ((nLen = stream.Read(buf, 0, buf.Length)) != 0)
                {
                    fileByteStream.Write(buf, 0, nLen);
                    if (isAscii)
                    {
                        isAscii = detector.isAscii(buf, nLen);
                    }
                    if (!isAscii && !hintDone)
                    {
                        hintDone = detector.DoIt(buf, nLen, false);
                    }
                }
            }
            catch
            {
                isLoadError = true;
                loadingSubtitle = false;
                return;
            }
            finally
            {
                // The response stream is closed whether the copy finishes or throws; the caller
                // owns the stream HttpLoadFile returns.
                stream.Close();
                stream.Dispose();
            }

            detector.DataEnd();

            Encoding detectedEncoding = Encoding.UTF8;

            try
            {
                if (isAscii)
                {
                    detectedEncoding = Encoding.ASCII;
                }
                else if (observer.Charset != null)
                {
                    detectedEncoding = Encoding.GetEncoding(observer.Charset);
                }
            }
            catch (Exception)
            {
                detectedEncoding = Encoding.UTF8;
            }

            try
            {
                List<SubtitleItem> content;
                // The accumulated copy is handed to the parser and disposed by the using block.
                using (Stream dStream = fileByteStream)
                {
                    content = subParser.ParseStream(dStream, detectedEncoding);
                }
                if (thread != Thread.CurrentThread)
                {
                    return;
                }
                subTitleContent = content;
                isArbicSubtitle = IsArabicFixer();
            }
            catch
            {
                isLoadError = true;
                loadingSubtitle = false;
                return;
            }
            if (subTitleContent == null || subTitleContent.Count == 0)
            {
                loadingSubtitle = false;
                return;
            }
            //Success here
            needFixSubtitleIndex = true;
            loadingSubtitle = false;
        }

        /// <summary>
        /// A synchronous request that blocks the worker thread until the response arrives. It
        /// returns a BufferedStream over the response body, or null when a cast or the body yields
        /// null. It also returns null after any exception, which is logged and sent as an
        /// "HttpLoadFileError" analytics event.
        /// </summary>
        static Stream HttpLoadFile(string url)
        {
            try
            {
                var webRequest = WebRequest.Create(url) as HttpWebRequest;
                if (webRequest != null)
                {
                    var webResponse = webRequest.GetResponse() as HttpWebResponse;
                    if (webResponse != null)
                    {
                        var receiveStream = webResponse.GetResponseStream();
                        if (receiveStream != null)
                        {
                            return new BufferedStream(receiveStream);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
                var eventName = "HttpLoadFileError";
                var customEvent = new Dictionary<string, object>()
                {
                    { "ErrorMessage", ex},
                    { "JsonString", ex.Message }
                };
                Answers.LogCustom(eventName, customEvent);
                return null;
            }
            return null;
        }

        void Update()
        {
            // Worker results become visible only here, since the workers just write fields.
            ShowSubtitle();
        }

        /// <summary>
        /// Counts the leading cues whose EndTime is before SeekPosition, so it is correct only for
        /// time-sorted cues. Cues ending at 2, 5 and 9 s with the seek at 6 s give index 2. It
        /// blanks the text and arms needUpdateSubtitle so the next pass draws the cue.
        /// </summary>
        void FixSubtitleIndex()
        {
            if (subTitleContent == null || subTitleContent.Count == 0)
            {
                return;
            }
            indexSubtitle = 0;
            subtitleText.text = string.Empty;
            foreach (var item in subTitleContent)
            {
                if (item.EndTime < videoController.SeekPosition)
                {
                    indexSubtitle++;
                }
                else
                {
                    break;
                }
            }
            needUpdateSubtitle = true;
        }
        /// <summary>
        /// The steps run in this order: an error toast once, a blank when there are no cues, a
        /// success toast once per load, then any pending index fix and a bounds check. At the
        /// current cue there are three cases. Inside the cue, it draws only when needUpdateSubtitle
        /// is set. Past the cue's end, it advances one cue per frame and draws that cue at once if
        /// already inside it. Before the cue's start, it blanks and re-arms needUpdateSubtitle.
        /// </summary>
        void ShowSubtitle()
        {
            if (isLoadError)
            {
                ToastUtils.Instance.ShowToast(Translation.GetLanguage("SUBTITLE_LOAD_ERROR"));
                isLoadError = false;
            }
            if (subTitleContent == null || subTitleContent.Count == 0)
            {
                subtitleText.text = string.Empty;
                return;
            }
            if (isLoadSuccess == false)
            {
                isLoadSuccess = true;
                ToastUtils.Instance.ShowToast(Translation.GetLanguage("SUBTITLE_LOAD_SUCCESS"));
                Umeng.Event("unity_ccsetting_subtitle");
            }
            if (needFixSubtitleIndex)
            {
                FixSubtitleIndex();
                needFixSubtitleIndex = false;
            }

            // Guards against an index left past the end by FixSubtitleIndex when every cue has
            // already ended.
            if (indexSubtitle < 0 || indexSubtitle >= subTitleContent.Count)
            {
                subtitleText.text = string.Empty;
                return;
            }

            SubtitleItem subtitle = subTitleContent[indexSubtitle];
            if (videoController.SeekPosition >= subtitle.StartTime && videoController.SeekPosition <= subtitle.EndTime)
            {
                if (needUpdateSubtitle)
                {
                    string text = string.Join(Environment.NewLine, subtitle.Lines.ToArray());
                    if (isArbicSubtitle)
                        text = ArabicFixer.Fix(text);
                    subtitleText.text = text;
                    needUpdateSubtitle = false;
                }
            }
            else if (videoController.SeekPosition > subtitle.EndTime)
            {
                // With cues at 1–3 s and 4–6 s and the seek at 3.5 s, index 1 is reached but
                // nothing is drawn yet; the next frame lands in the else branch, blanks the text,
                // and cue 1 draws at 4 s.
                indexSubtitle++;
                if (indexSubtitle >= subTitleContent.Count)
                {
                    subtitleText.text = string.Empty;
                    return;
                }
                SubtitleItem nextSubtitle = subTitleContent[indexSubtitle];
                if (videoController.SeekPosition >= nextSubtitle.StartTime
                    && videoController.SeekPosition <= nextSubtitle.EndTime)
                {
                    string text = string.Join(Environment.NewLine, nextSubtitle.Lines.ToArray());
                    if (isArbicSubtitle)
                        text = ArabicFixer.Fix(text);
                    subtitleText.text = text;
                    needUpdateSubtitle = false;
                }
            }
            else
            {
                subtitleText.text = string.Empty;
                // Re-armed so the cue is drawn on the first frame the seek position enters it.
                needUpdateSubtitle = true;
            }
        }

        /// <summary>
        /// Clears only the display state and leaves thread alone, so a worker that is still running
        /// can publish its cues afterwards.
        /// </summary>
        void ResetSub()
        {
            subtitleText.text = string.Empty;
            indexSubtitle = 0;
            subTitleContent = null;
        }

        /// <summary>
        /// Returns false rather than throwing when there is no current video or no subtitle list.
        /// </summary>
        public bool IsVideoHasSubtitleFiles()
        {
            return videoController.CurrentVideo != null
                && videoController.CurrentVideo.Subtitles != null
                && videoController.CurrentVideo.Subtitles.Count > 0;
        }

        /// <summary>
        /// Clearing currentSubtitleFile allows the same file to reload, and clearing
        /// loadingSubtitle lets LoadSubtitle accept requests again. Nulling thread makes a running
        /// worker fail its identity check and drop its result. Interrupt only affects a thread
        /// blocked in a wait, sleep or join.
        /// </summary>
        public void ResetLoadingSubtitleState()
        {
            currentSubtitleFile = null;
            loadingSubtitle = false;
            if (thread != null)
            {
                thread.Interrupt();
                thread = null;
            }
        }
    }

}
