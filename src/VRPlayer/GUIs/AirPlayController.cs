/*
 * Runs the panel that finds streaming computers and connects to one. SsdpUtil broadcast results,
 * HttpUtil forced searches and HttpUtil history lookups all pass device lists into
 * HandleReceiveFinish. That method merges them into computerItems and expires rows that stop being
 * reported. The chosen device is kept only as selectedDeviceLocation, and Update uses it to
 * auto-select, enable the connect button and rewrite the status lines every frame. A successful
 * connect adds the location to a history list saved in PlayerPrefs. A broken connection goes into
 * breakDevices so that history loading will not reconnect to it automatically.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using VRPlayer.Utils;
using VRStandardAssets.Utils;
using VRPlayer.MedaiPlayer;
using VRPlayer.DataModels;
using VRPlayer.i18n;
using PluginUtils;

namespace VRPlayer.GUIs
{
    public class AirPlayController : MonoBehaviour
    {
        public RawImage connectButton;
        public RawImage searchButton;
        public AirPlayComputerItem airPlayComputerItemPrefab;
        public GameObject deviceList;
        public GameObject noDevicesText;
        public RawImage airDisconnectPlayIcon;
        public RawImage airPlayIcon;
        public Text line0;
        public Text line1;
        public Text line2;
        public Text line3;
        public Text line4;
        public Text connectText;
        public Text searchText;
        public Text progressText;
        public HttpUtil httpUtil;
        private SsdpUtil ssdpUtil;
        /// <summary>
        /// Rows currently shown, in display order. The index decides each row's vertical position.
        /// </summary>
        private List<AirPlayComputerItem> computerItems = new List<AirPlayComputerItem>();
        /// <summary>
        /// Devices whose connection broke during this session. Matched with List.Contains, so
        /// matching relies on AirPlayDevice equality.
        /// </summary>
        private List<AirPlayDevice> breakDevices = new List<AirPlayDevice>();
        /// <summary>
        /// Null means nothing is selected, which disables the connect button. Update replaces null
        /// with the first row whenever rows exist.
        /// </summary>
        private string selectedDeviceLocation;
        private HistoryDevices historyDevices;

        public void ClearBreakDevices() {
            this.breakDevices.Clear();
        }

        private void Awake()
        {
            if (this.connectButton == null)
            {
                throw new MissingComponentException("ConnectButton not attached!");
            }
            if (this.searchButton == null)
            {
                throw new MissingComponentException("SearchButton not attached!");
            }
            if (this.airPlayComputerItemPrefab == null)
            {
                throw new MissingComponentException("AirPlayComputerItemPrefab not attached!");
            }
            if (this.airDisconnectPlayIcon == null)
            {
                throw new MissingComponentException("Air Disconnect Play Icon not attached!");
            }
            if (this.deviceList == null) {
                throw new MissingComponentException("DeviceList not attached!");
            }
            if (this.noDevicesText == null) {
                throw new MissingComponentException("NoDevicesText not attached!");
            }
            if (this.airPlayIcon == null) {
                throw new MissingComponentException("AirPlayIcon not attached!");
            }
            if (this.line1 == null || this.line2 == null || this.line3 == null || this.line4 == null) {
                throw new MissingComponentException("Lines not attached!");
            }
            if (this.connectText == null) {
                throw new MissingComponentException("ConnectText not attached!");
            }
            if (this.progressText == null) {
                throw new MissingComponentException("ProgressText not attached!");
            }
            if (this.searchText == null) {
                throw new MissingComponentException("SearchText not attached!");
            }
            // Both helpers must sit on this same GameObject, and this overwrites any httpUtil
            // assigned in the inspector.
            this.httpUtil = GetComponent<HttpUtil>();
            this.ssdpUtil = GetComponent<SsdpUtil>();
            VideoSourceManager.Instance.AirPlayDataService.OnMsgConnectSuccess += HandleConnectSuccess;
            VideoSourceManager.Instance.AirPlayDataService.OnMsgConnectError += HandleConnectError;
        }

        void Start()
        {
            this.line0.text = Tr("PHONE_IP_ADDRESS") + NetUtils.ip();
            this.line4.text = Tr("AIR_PLAY_NOTICE_LINE4");
            this.line1.text = Tr("AIR_PLAY_NOTICE_LINE1");
            this.line2.text = Tr("FOUNDING");
            this.line3.text = Tr("AIR_PLAY_NOTICE_LINE3");
            this.line1.gameObject.SetActive(false);
            this.line2.gameObject.SetActive(true);
            this.line3.gameObject.SetActive(false);
            this.connectText.text = Tr("AIR_PLAY_CONNECT");
            this.progressText.text = Tr("SEARCH_PROGRESS");
            this.searchText.text = Tr("SEARCH");
        }

        /// <summary>
        /// History is read only while not connected. httpUtil checks the saved devices against
        /// breakDevices and reports back through OnHistoryDevice.
        /// </summary>
        public void LoadHistoryDevices() {
            bool isConnect = VideoSourceManager.Instance.AirPlayDataService.AirPlayConnected();
            if (!isConnect && PlayerPrefs.HasKey("HISTORY_DEVICES_JSON")) {
                string historyDevicesJson = PlayerPrefs.GetString("HISTORY_DEVICES_JSON", String.Empty);
                this.historyDevices = HistoryDevices.CreateDevices(historyDevicesJson);
                this.httpUtil.LoadHistory(historyDevices.devices, this.breakDevices);
            }
        }

        private void OnEnable()
        {
            this.connectButton.GetComponent<VRInteractiveItem>().OnClick += HandleConnect;
            this.searchButton.GetComponent<VRInteractiveItem>().OnClick += HandleSearch;
            this.ssdpUtil.OnReceiveFinish += HandleReceiveFinish;
            this.httpUtil.OnForceSearchStart += HandleForceSearchStart;
            this.httpUtil.OnForceSearchEnd += HandleForceSearchEnd;
            this.httpUtil.OnForceSearchProgress += HandleForceProgress;
            this.httpUtil.OnForceNewDevice += HandleForceNewDevice;
            this.httpUtil.OnHistoryDevice += HandleHistoryDevice;

            // A server the data service already knows about is selected and connected straight
            // away, before SSDP discovery begins.
            if (!string.IsNullOrEmpty(VideoSourceManager.Instance.AirPlayDataService.LoadedAirPlayServer))
            {
                this.selectedDeviceLocation = VideoSourceManager.Instance.AirPlayDataService.LoadedAirPlayServer;
                this.HandleConnect();
            }

            this.ssdpUtil.StartSsdp();
        }

        private void OnDisable()
        {
            // The buttons are null-checked because Unity objects compare equal to null once
            // destroyed, which can happen when the scene unloads before this runs.
            if (this.connectButton != null) {
                this.connectButton.GetComponent<VRInteractiveItem>().OnClick -= HandleConnect;
            }
            if (this.searchButton != null) {
                this.searchButton.GetComponent<VRInteractiveItem>().OnClick -= HandleSearch;
            }
            this.ssdpUtil.OnReceiveFinish -= HandleReceiveFinish;
            this.httpUtil.OnForceSearchStart -= HandleForceSearchStart;
            this.httpUtil.OnForceSearchEnd -= HandleForceSearchEnd;
            this.httpUtil.OnForceSearchProgress -= HandleForceProgress;
            this.httpUtil.OnForceNewDevice -= HandleForceNewDevice;
            this.httpUtil.OnHistoryDevice -= HandleHistoryDevice;
            ssdpUtil.StopSsdp();
        }

        private void OnDestroy()
        {
            VideoSourceManager.Instance.AirPlayDataService.OnMsgConnectSuccess -= HandleConnectSuccess;
            VideoSourceManager.Instance.AirPlayDataService.OnMsgConnectError -= HandleConnectError;
        }

        public void HandleBreakConnected(LocalStreamingServerConfig config)
        {
            // The address plus "/config" forms a location in the same format as discovered
            // devices, so HandleHistoryDevice's Contains check can match it.
            this.breakDevices.Add(new AirPlayDevice() {Location = config.address + "/config" });
            this.selectedDeviceLocation = null;
            Umeng.Event("unity_airplay_break_connect");
        }
        private void HandleSearch()
        {
            if (this.httpUtil.IsHttpSearching) {
                return;
            }
            this.httpUtil.StartHttpSearch();
            Umeng.Event("unity_http_search_airplayer");
        }

        private void HandleConnect()
        {
            // Does nothing without a selection; the button is also disabled by Update in that
            // state.
            if (this.selectedDeviceLocation == null) {
                return;
            }
            VideoSourceManager.Instance.AirPlayDataService.ConnectToServerWrapper(this.selectedDeviceLocation);
            Analytics.CustomEvent("air_play_connect", new Dictionary<string, object> {});
            Umeng.Event("unity_connect_airplayer");
        }

        private void HandleConnectError(MessageWrapper messageWrapper)
        {
            if (this.line2 != null && messageWrapper != null)
            {
                this.line2.text = Tr("AIR_PLAY_CONNECT_FAILED");
            }
        }

        private void HandleConnectSuccess(MessageWrapper messageWrapper)
        {
            // The history is created lazily when nothing was loaded. The whole list is serialised
            // and written back on every successful connect.
            if (this.historyDevices == null) {
                this.historyDevices = new HistoryDevices();
                this.historyDevices.devices = new List<AirPlayDevice>();
            }
            AirPlayDevice device = new AirPlayDevice();
            device.Location = selectedDeviceLocation;
            // Removing it first keeps a device from being added twice, so reconnecting to a known
            // server moves it to the end.
            this.historyDevices.devices.Remove(device);
            this.historyDevices.devices.Add(device);
            string json = HistoryDevices.ToJson(this.historyDevices);
            PlayerPrefs.SetString("HISTORY_DEVICES_JSON", json);
        }

        private void HandleHistoryDevice(List<AirPlayDevice> devices) {
            if (devices.Count == 0) {
                return;
            }
            this.HandleReceiveFinish(devices);
            // History entries are appended in connect order, so the last one is the most recent
            // server. If that server is in breakDevices, nothing is auto-connected, and there is
            // no fallback to an earlier entry.
            AirPlayDevice lastDevice = devices[devices.Count - 1];
            if (!this.breakDevices.Contains(lastDevice)) {
                this.selectedDeviceLocation = lastDevice.Location;
                this.HandleConnect();
                Umeng.Event("unity_airplay_auto_connect");
            }
        }

        private void HandleForceNewDevice(List<AirPlayDevice> devices) {
            HandleReceiveFinish(devices);
        }


        private void HandleForceProgress(int progress)
        {
            this.progressText.text = Tr("SEARCH_PROGRESS") + progress + "%";
        }

        private void HandleForceSearchEnd()
        {
            this.progressText.gameObject.SetActive(false);
            this.progressText.text = String.Empty;
        }

        private void HandleForceSearchStart()
        {
            this.progressText.gameObject.SetActive(true);
        }

        /// <summary>
        /// Merges one discovery report in three passes: refresh or create rows, age and expire the
        /// old rows, then lay out every row.
        /// </summary>
        private void HandleReceiveFinish(List<AirPlayDevice> devices)
        {
            List<AirPlayComputerItem> uiDevices = new List<AirPlayComputerItem>();
            // first, add or refresh
            for (int i = 0; i < devices.Count; i++)
            {
                string location = devices[i].Location;
                bool isNewDevice = true;
                for (int j = 0; j < this.computerItems.Count; j ++)
                {
                    if (computerItems[j].Device.Location.Equals(location))
                    {
                        // Worked case: a refreshed row gets 6 here and drops to 5 in the aging
                        // pass. It then reaches 0 and is destroyed on the fifth later report that
                        // omits it.
                        computerItems[j].Ttl = AirPlayComputerItem.DefaultTtl + 1;
                        isNewDevice = false;
                        break;
                    }
                }
                if (isNewDevice)
                {
                    // New rows go into uiDevices and join computerItems only after the aging pass,
                    // so they are not decremented in the report that created them.
                    AirPlayComputerItem item = Instantiate(airPlayComputerItemPrefab);
                    uiDevices.Add(item);
                    item.Device = devices[i];
                    // The lambda captures this row. It deselects all rows, selects this one,
                    // records its location and clears the error line.
                    item.OnClick += () =>
                    {
                        this.DeselectAllItems();
                        item.isSelected = true;
                        selectedDeviceLocation = item.Device.Location;
                        this.line2.text = String.Empty;
                    };
                }
            }

            // Walks backwards so RemoveAt does not shift rows that are not yet visited.
            for (var i = this.computerItems.Count - 1; i >= 0; i --)
            {
                var itemUI = this.computerItems[i];
                if (--itemUI.Ttl == 0)
                {
                    // Dropping the selected row clears the selection; Update then selects the new
                    // first row.
                    if (this.selectedDeviceLocation == this.computerItems[i].Device.Location)
                    {
                        this.selectedDeviceLocation = null;
                    }
                    Destroy(this.computerItems[i].gameObject);
                    this.computerItems.RemoveAt(i);
                }
            }

            this.computerItems.AddRange(uiDevices);

            for (int i = 0; i < this.computerItems.Count; i ++)
            {
                AirPlayComputerItem computerItem = this.computerItems[i];
                computerItem.gameObject.transform.SetParent(this.deviceList.transform, false);
                // Rows step down by 0.42: index 0 sits at y 0.42, index 1 at 0, index 2 at -0.42.
                computerItem.gameObject.transform.localPosition = new Vector3(0.0f, 0.42f - 0.42f * i, 0.0f);
                computerItem.gameObject.SetActive(true);
                if (this.selectedDeviceLocation != null && this.selectedDeviceLocation == computerItem.Device.Location) {
                    computerItem.isSelected = true;
                }
                // The server config is fetched again for every row on every report. FadeIn ignores
                // repeat calls.
                StartCoroutine(computerItem.GetAndDisplayServerName());
                uiDevices.Add(computerItem);
            }

            if (this.computerItems.Count == 0)
            {
                this.noDevicesText.SetActive(true);
            } else {
                this.noDevicesText.SetActive(false);
            }
        }


        void Update()
        {
            // Auto-selection means the connect button is available as soon as any device is
            // listed.
            if (this.selectedDeviceLocation == null && computerItems.Count > 0)
            {
                this.selectedDeviceLocation = computerItems[0].Device.Location;
                computerItems[0].isSelected = true;
            }

            if (this.selectedDeviceLocation != null)
            {
                this.EnableConnectButton();
            } else {
                this.DisableConnectButton();
            }

            if (this.computerItems.Count > 0)
            {
                this.airPlayIcon.gameObject.SetActive(true);
                this.airDisconnectPlayIcon.gameObject.SetActive(false);
                this.line1.gameObject.SetActive(true);
                this.line2.gameObject.SetActive(true);
                this.line3.gameObject.SetActive(true);
                this.line1.text = String.Empty;
                this.line3.text = String.Empty;
                // The count fills the first placeholder, and the plural suffix is added only for
                // more than one device.
                this.line1.text = String.Format(Tr("AIR_PLAY_DISCOVERED_DEVICE"), this.computerItems.Count, this.computerItems.Count > 1 ? Tr("AIR_PLAY_DISCOVERED_DEVICE_PLURAL"): String.Empty);
                string err = Tr("AIR_PLAY_CONNECT_FAILED");
                if (this.line2.text != err)
                {
                    this.line2.text = this.selectedDeviceLocation == null ? Tr("AIR_PLAY_CONNECT") : Tr("AIR_PLAY_DEVICE_SELECTED");
                }
                UIUtils.SetTextAlpha(this.line1, 255);
                UIUtils.SetTextAlpha(this.line2, 255);
                UIUtils.SetTextAlpha(this.line3, 255);
            } else {
                this.line0.text = Tr("PHONE_IP_ADDRESS") + NetUtils.ip();
                this.line1.text = Tr("AIR_PLAY_NOTICE_LINE1");
                // The no-device notice replaces the searching text only after SsdpUtil reports a
                // count of at least 2 and nothing is selected.
                if (this.ssdpUtil.SsdpCount >= 2 && this.selectedDeviceLocation == null)
                {
                    this.line1.gameObject.SetActive(true);
                    this.line2.gameObject.SetActive(true);
                    this.line3.gameObject.SetActive(true);
                    this.line2.text = Tr("AIR_PLAY_NOTICE_LINE2");
                } else {
                    this.line2.text = Tr("FOUNDING");
                }
                this.line3.text = Tr("AIR_PLAY_NOTICE_LINE3");
            }
        }

        private string Tr(string key)
        {
            return Translation.GetLanguage(key);
        }

        private void DisableConnectButton()
        {
            // Turning off the collider stops the pointer from hitting the button, and the 0.6
            // alpha shows it as inactive.
            this.connectButton.GetComponent<BoxCollider>().enabled = false;
            UIUtils.SetRawImageAlpha(this.connectButton, 0.6f);
        }

        private void EnableConnectButton()
        {
            this.connectButton.GetComponent<BoxCollider>().enabled = true;
            UIUtils.SetRawImageAlpha(this.connectButton, 1.0f);
        }

        private void DisableSearchButton()
        {
            this.searchButton.GetComponent<BoxCollider>().enabled = false;
            UIUtils.SetRawImageAlpha(this.searchButton, 0.6f);
        }

        private void EnableSearchButton()
        {
            this.searchButton.GetComponent<BoxCollider>().enabled = true;
            UIUtils.SetRawImageAlpha(this.searchButton, 1.0f);
        }

        private void DeselectAllItems()
        {
            for (int i = 0; i < this.computerItems.Count; i ++)
            {
                var item = this.computerItems[i];
                item.isSelected = false;
            }
        }
    }
}
