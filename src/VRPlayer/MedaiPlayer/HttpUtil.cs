/*
 * Discovers devices by sending HTTP requests. StartHttpSearch sweeps the last number of the
 * phone's own IPv4 address in batches of four thread-pool requests, and LoadHistory re-probes
 * saved locations. Every URL that answers 200 OK is added once to a shared list guarded by
 * lockObj. Worker threads only set flags and counters, and Update on Unity's main thread turns
 * them into the public events and progress reports. StopSearching, also called from OnDisable,
 * ends a sweep after its current wait.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using Fabric.Answers;
using PluginUtils;
using UnityEngine;
using UnityEngine.UI;

namespace VRPlayer.MedaiPlayer
{
    public class HttpUtil : MonoBehaviour
    {
        private List<AirPlayDevice> devices = new List<AirPlayDevice>();
        
        private readonly object lockObj = new object();
        /// <summary>
        /// The scan thread waits on this event, which is set when all four requests of a batch have
        /// finished or when StopSearching releases it.
        /// </summary>
        private ManualResetEvent batchDoneEvent;
        /// <summary>
        /// Counts the requests of the current batch that have completed. It is incremented
        /// atomically from pool threads and reset to 0 before each batch.
        /// </summary>
        private int threadExecutedIndex = 0;
        private readonly int httpStep = 4;
        private readonly int httpCount = 255;
        /// <summary>
        /// The offset of the current batch; its host numbers are searchedIndex+1 through
        /// searchedIndex+4. It also feeds the progress percentage.
        /// </summary>
        private int searchedIndex=0;
        /// <summary>
        /// These flags are written by background threads and read and cleared by Update on the main
        /// thread.
        /// </summary>
        private bool isStoped = false;
        private bool isForceStart = false;
        private bool isForceEnd = false;
        private bool isForceing = false;
        private bool isHistories = false;
        private int oldDevicesCount = 0;

        public event Action OnForceSearchStart;
        public event Action OnForceSearchEnd;
        public event Action<int> OnForceSearchProgress;
        public event Action<List<AirPlayDevice>> OnForceNewDevice;
        public event Action<List<AirPlayDevice>> OnHistoryDevice;

        /// <summary>
        /// The lock covers only fetching the reference. request holds lockObj itself around its
        /// whole check-and-add.
        /// </summary>
        private List<AirPlayDevice> Devices
        {
            get
            {
                lock (this.lockObj)
                {
                    return this.devices;
                }
            }
        }

        public bool IsHttpSearching
        {
            get { return this.isForceing; }
        }

        private void OnDisable()
        {
            this.StopSearching();
        }

        /// <summary>
        /// Probes saved locations one after another on a single new thread, each request waiting up
        /// to 2 s. Null entries, empty locations and devices in breakList (matched by Location
        /// through AirPlayDevice.Equals) are skipped. Nothing happens for a null or empty history.
        /// </summary>
        public void LoadHistory(List<AirPlayDevice> histories, List<AirPlayDevice> breakList)
        {
            if (histories == null || histories.Count == 0)
            {
                return;         
            }
            // The thread iterates a private copy, so later changes to the caller's list cannot
            // disturb it.
            histories = new List<AirPlayDevice>(histories);
            try
            {
                Thread ipThread = new Thread(new ThreadStart(() =>
                {
                    this.isHistories = false;
                    foreach (AirPlayDevice device in histories)
                    {
                        if (device != null && !string.IsNullOrEmpty(device.Location) && !breakList.Contains(device))
                        {
                            request(device.Location);
                        }
                    }
                    Thread.Sleep(500);
                    // After a short pause this flag lets the next Update raise OnHistoryDevice
                    // with the whole shared list, which also holds any sweep results.
                    this.isHistories = true;
                }));

                ipThread.Start();
            }
            catch (Exception e)
            {
                Answers.LogCustom("LoadHistoryError", new Dictionary<string, object>
                {
                    {"ErrorMessage", e}
                });
            }
        }
        
        public void StartHttpSearch()
        {
            this.isStoped = false;
            threadExecutedIndex = 0;
            try
            {
                Thread ipThread = new Thread(new ThreadStart(() =>
                {
                    // The new thread is attached to the JVM only around the NetUtils.ip call.
                    AndroidJNI.AttachCurrentThread();
                    string ip = NetUtils.ip();
                    AndroidJNI.DetachCurrentThread();
                    int last = ip.LastIndexOf(".", StringComparison.Ordinal);
                    string sub = ip.Substring(0, last + 1);
                    batchDoneEvent = new ManualResetEvent(false);
                    isForceStart = true;
                    this.searchedIndex = 0;
                    // Batches start at 0, 4, 8 and so on up to 252, so the first batch probes
                    // hosts 1 to 4.
                    while (searchedIndex <= httpCount)
                    {
                        for (int j = 1; j <= httpStep; j++)
                        {
                            string url = "http://" + sub + (this.searchedIndex + j) + ":20066/config";
                            ThreadPool.QueueUserWorkItem(new WaitCallback(request), url);
                        }

                        // Blocks without a time limit until the fourth request of the batch sets
                        // the event or StopSearching does.
                        batchDoneEvent.WaitOne(-1, false);
                        if (this.isStoped)
                        {
                            break;
                        }

                        batchDoneEvent.Reset();
                        threadExecutedIndex = 0;
                        searchedIndex += httpStep;
                    }
                    // This is set whether the sweep ran to the end or was stopped, so
                    // OnForceSearchEnd fires in both cases.
                    this.isForceEnd = true;
                }));
                ipThread.Start();
            }
            catch (Exception e)
            {
                Answers.LogCustom("StartHttpSearchError", new Dictionary<string, object>
                {
                    {"ErrorMessage", e}
                });
            }
        }

        private void Update()
        {
            if (this.isForceStart)
            {
                this.isForceStart = false;
                this.isForceing = true;
                if (this.OnForceSearchStart != null)
                {
                    this.OnForceSearchStart();
                }
            }
            if (this.isForceEnd)
            {
                this.isForceEnd = false;
                this.isForceing = false;
                if (this.OnForceSearchEnd != null)
                {
                    this.OnForceSearchEnd();
                }
            }
            if (this.isForceing)
            {
                // Example: a searchedIndex of 128 gives 128 / 255 * 100 = 50.19, reported as 50.
                int progress = (int) (this.searchedIndex * 1f / this.httpCount * 100);
                if (this.OnForceSearchProgress != null)
                {
                    OnForceSearchProgress(progress);
                }
            }
            // A change in list length is treated as new devices. Handlers get the shared list
            // itself while lockObj is held.
            if (this.isForceing && this.devices.Count != this.oldDevicesCount)
            {
                this.oldDevicesCount = this.devices.Count;
                if (this.OnForceNewDevice != null)
                {
                    lock (this.lockObj)
                    {
                        OnForceNewDevice(this.devices);
                    }
                }
            }

            if (this.isHistories)
            {
                this.isHistories = false;
                if (this.OnHistoryDevice != null)
                {
                    lock (this.lockObj)
                    {
                        OnHistoryDevice(this.devices);
                    }
                }
            }
        }

        /// <summary>
        /// The method takes an object so it can serve as a thread-pool WaitCallback and also be
        /// called directly with a string by LoadHistory.
        /// </summary>
        private void request(object state)
        {
            string url = (string) state;
            try
            {
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                if (request != null)
                {
                    request.Timeout = 2000;
                    HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                    if (response == null)
                    {
                        if (Interlocked.Increment(ref threadExecutedIndex) == httpStep && batchDoneEvent != null)
                        {
                            batchDoneEvent.Set();
                        }
                        return;
                    }
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        lock (lockObj)
                        {
                            if (!string.IsNullOrEmpty(url))
                            {
                                bool exist = false;
                                for (int i = 0; i < this.Devices.Count; i++)
                                {
                                    // Devices are deduplicated by the exact URL string, so the
                                    // same host found twice is added once.
                                    if (this.Devices[i].Location == url)
                                    {
                                        exist = true;
                                        break;
                                    }
                                }
                                if (!exist)
                                {
                                    AirPlayDevice device = new AirPlayDevice();
                                    device.Location = url;
                                    this.Devices.Add(device);
                                    AndroidJNI.AttachCurrentThread();
                                    Umeng.Event("unity_manual_searched");
                                    AndroidJNI.DetachCurrentThread();
                                }
                            }
                        }
                    }
                    response.Close();
                }
            }
            catch (Exception)
            {
            }
            // Every path through this method, including a null response and a caught timeout or
            // refusal, increments the counter exactly once, so a batch is released once all four
            // requests have finished.
            if (Interlocked.Increment(ref threadExecutedIndex) == httpStep && batchDoneEvent != null)
            {
                batchDoneEvent.Set();
            }
        }

        /// <summary>
        /// This does nothing until a sweep has created the event. Otherwise it sets the stop flag
        /// before releasing the wait, so the loop breaks instead of starting another batch.
        /// </summary>
        public void StopSearching()
        {
            if (batchDoneEvent != null)
            {
                this.isStoped = true;
                batchDoneEvent.Set();
            }
        }
    }
}
