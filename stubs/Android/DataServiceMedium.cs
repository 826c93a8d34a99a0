/*
 * Stand-in for the Android data service (the Java class DataServiceMedium):
 * scans the media folder (VRPLAYER_MEDIA_DIR) for video files and reports them to the callback
 * proxy from a worker thread, as the Java service does. Each video carries its duration (ffprobe),
 * a thumbnail grabbed by ffmpeg into a cache folder, a content hash and its size.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using UnityEngine;

namespace com.vallanor.moonplayer.dataservice
{
    public class DataServiceMedium
    {
        private static readonly string[] VideoExtensions = { ".mp4", ".mkv", ".avi", ".mov", ".wmv", ".flv", ".webm", ".m4v", ".ts", ".3gp", ".mpg", ".mpeg", ".rmvb" };

        private readonly object m_Lock = new object();
        private readonly object m_RefreshLock = new object();
        private readonly Dictionary<string, VideoMedia> m_Known = new Dictionary<string, VideoMedia>();
        private AndroidJavaProxy m_Callback;
        private CancellationTokenSource m_Refresh;
        private volatile bool m_Searching;
        private volatile bool m_Running;

        public DataServiceMedium(object context)
        {
        }

        private static string MediaDir
        {
            get { return Environment.GetEnvironmentVariable("VRPLAYER_MEDIA_DIR"); }
        }

        public void startService()
        {
            Console.WriteLine("DataServiceMedium: service started, media folder " + MediaDir);
            m_Running = true;
        }

        public void stopService()
        {
            stopRefresh();
            m_Running = false;
        }

        public void bindService()
        {
            m_Running = true;
        }

        public void unbindService()
        {
            stopRefresh();
            m_Callback = null;
        }

        public void setDataServiceMediumCallback(AndroidJavaProxy callback)
        {
            Console.WriteLine("DataServiceMedium: callback " + callback.javaInterface + " registered");
            m_Callback = callback;
        }

        public bool isSearching()
        {
            return m_Searching;
        }

        // Answers onGetVideosCompleted with every video in the media folder, scanning first.
        public void getVideosByCallback()
        {
            new Thread(() =>
            {
                List<VideoMedia> videos = Scan(null);
                Call("onGetVideosCompleted", new JavaList(videos.Cast<object>()));
            }) { IsBackground = true }.Start();
        }

        // Scans again every second until stopped; each new file is published, each pass ends with
        // onSearchCompleted.
        public void startRefresh()
        {
            CancellationTokenSource stop;
            lock (m_RefreshLock)
            {
                if (m_Refresh != null || !m_Running)
                {
                    return;
                }
                stop = m_Refresh = new CancellationTokenSource();
            }
            new Thread(() =>
            {
                while (!stop.IsCancellationRequested)
                {
                    Scan(video => Call("onPublishVideoMedia", video));
                    Call("onSearchCompleted");
                    stop.Token.WaitHandle.WaitOne(1000);
                }
            }) { IsBackground = true }.Start();
        }

        public void stopRefresh()
        {
            lock (m_RefreshLock)
            {
                if (m_Refresh != null)
                {
                    m_Refresh.Cancel();
                    m_Refresh = null;
                }
            }
        }

        private void Call(string method, params object[] args)
        {
            AndroidJavaProxy callback = m_Callback;
            if (callback != null)
            {
                callback.Invoke(method, args);
            }
        }

        // The videos now in the media folder, in path order; files gone since the last scan are
        // forgotten, and each file not seen before is read and handed to onNew.
        private List<VideoMedia> Scan(Action<VideoMedia> onNew)
        {
            lock (m_Lock)
            {
                m_Searching = true;
                try
                {
                    string dir = MediaDir;
                    List<string> files = string.IsNullOrEmpty(dir) || !Directory.Exists(dir) ? new List<string>()
                        : Directory.EnumerateFiles(dir, "*", SearchOption.AllDirectories)
                            .Where(f => VideoExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                            .OrderBy(f => f, StringComparer.Ordinal).ToList();
                    foreach (string gone in m_Known.Keys.Except(files).ToList())
                    {
                        m_Known.Remove(gone);
                    }
                    var videos = new List<VideoMedia>();
                    foreach (string file in files)
                    {
                        VideoMedia video;
                        if (!m_Known.TryGetValue(file, out video))
                        {
                            video = m_Known[file] = Read(file);
                            if (onNew != null)
                            {
                                onNew(video);
                            }
                        }
                        videos.Add(video);
                    }
                    return videos;
                }
                finally
                {
                    m_Searching = false;
                }
            }
        }

        private static VideoMedia Read(string file)
        {
            var info = new FileInfo(file);
            string hash;
            using (FileStream stream = info.OpenRead())
            using (SHA1 sha1 = SHA1.Create())
            {
                hash = BitConverter.ToString(sha1.ComputeHash(stream)).Replace("-", "").ToLowerInvariant();
            }
            string duration = Run("ffprobe", "-v", "error", "-show_entries", "format=duration", "-of", "default=noprint_wrappers=1:nokey=1", file);
            double seconds;
            double.TryParse(duration, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds);
            string thumbnails = Path.Combine(Application.temporaryCachePath, "thumbnails");
            Directory.CreateDirectory(thumbnails);
            string thumbnail = Path.Combine(thumbnails, hash + ".jpg");
            if (!File.Exists(thumbnail))
            {
                Run("ffmpeg", "-v", "error", "-y", "-i", file, "-frames:v", "1", "-vf", "scale=320:-2", thumbnail);
            }
            return new VideoMedia
            {
                id = hash,
                name = info.Name,
                parentPath = info.DirectoryName,
                thumbnailPath = File.Exists(thumbnail) ? thumbnail : "",
                duration = (long)(seconds * 1000),
                hashValue = hash,
                fileSize = info.Length
            };
        }

        private static string Run(string program, params string[] args)
        {
            var start = new ProcessStartInfo(program) { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
            foreach (string arg in args)
            {
                start.ArgumentList.Add(arg);
            }
            try
            {
                using (Process process = Process.Start(start))
                {
                    string output = process.StandardOutput.ReadToEnd();
                    process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    return output.Trim();
                }
            }
            catch (System.ComponentModel.Win32Exception)
            {
                return "";
            }
        }
    }

    public class VideoMedia
    {
        public string id;
        public string name;
        public string parentPath;
        public string thumbnailPath;
        public long duration;
        public string hashValue;
        public long fileSize;

        public string getId() { return id; }

        public string getName() { return name; }

        public string getParentPath() { return parentPath; }

        public string getThumbnailPath() { return thumbnailPath; }

        public long getDuration() { return duration; }

        public string getHashValue() { return hashValue; }

        public long getFileSize() { return fileSize; }
    }

    // A java.util.List as the scripts walk it: size() and get(i).
    public class JavaList
    {
        private readonly List<object> m_Items;

        public JavaList(IEnumerable<object> items)
        {
            m_Items = items.ToList();
        }

        public int size() { return m_Items.Count; }

        public object get(int index) { return m_Items[index]; }
    }
}
