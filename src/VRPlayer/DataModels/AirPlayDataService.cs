/*
 * Connects to a streaming server given by a location URL, loads its video list into a flat
 * category and a folder tree, and reports each stage to listeners through events.
 * ConnectToServerWrapper runs the chain: fetch the server config, store it as ConnectedServer,
 * then request its list endpoint and parse the reply. The refresh and outside-chain wrappers reuse
 * the stored config and do nothing while it is null. The serializable classes below are the JSON
 * reply shapes.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using VRPlayer.MedaiPlayer;
using VRPlayer.Constants;

namespace VRPlayer.DataModels{
    public class AirPlayDataService : MonoBehaviour {

		/// <summary>
		/// All of these carry a MessageWrapper tagged TabType.AIRPLAY. On a connect the order is
		/// ConnectSuccess, then StartLoad, then either LoadDataError or LoadDataSuccess; a config
		/// failure raises only ConnectError.
		/// </summary>
		public event Action<MessageWrapper> OnMsgConnectError;
		public event Action<MessageWrapper> OnMsgConnectSuccess;
		public event Action<MessageWrapper> OnMsgStartLoad;
		public event Action<MessageWrapper> OnMsgLoadDataError;
		public event Action<MessageWrapper> OnMsgLoadDataSuccess;
		/// <summary>
		/// Receives the server that was connected before BreakConnect cleared it, which is null if
		/// none was.
		/// </summary>
		public event Action<LocalStreamingServerConfig> OnBreakConnected;
		public event Action<MessageWrapper> OnMsgStartRefresh;
		public event Action<MessageWrapper> OnMsgRefreshCompleted;

		/// <summary>
		/// Receives outside-chain results. It is also asked for best play modes after each parse,
		/// and parsing skips that step when Manager or its ApiService is null.
		/// </summary>
		public VideoSourceManager Manager;
		public VideoCategory Category = new VideoCategory ();
		public FolderCategory FolderCategory = new FolderCategory ();
        /// <summary>
        /// 优先从配置中读取,如果没有配置尝试广播查找.如果有两个(1+)则让第一个连上的那个设置为这个值
        /// </summary>
        /// <value>The loaded air play server.</value>
        public string LoadedAirPlayServer{ get; set; }
		/// <summary>
		/// Set from the config reply. AirPlayConnected and the refresh and outside-chain wrappers
		/// test it for null.
		/// </summary>
		public LocalStreamingServerConfig ConnectedServer{ get; set; }

        public void BreakConnect()
        {
			// The old value is kept so handlers learn which server was dropped while
			// ConnectedServer already reads null.
			LocalStreamingServerConfig breakServer = this.ConnectedServer;
            this.ConnectedServer = null;
            ClearData();
			if(OnBreakConnected != null){
				OnBreakConnected (breakServer);
			}
        }

        public void ConnectToServerWrapper(string selectedDeviceLocation)
        {
            StartCoroutine(ConnectToServer(selectedDeviceLocation));
        }

        private IEnumerator ConnectToServer(string _location)
        {
            Uri location = new Uri(_location);
			WWW www = new WWW(location.AbsoluteUri);
			yield return www;
            if (!String.IsNullOrEmpty (www.error)) {
				PluginUtils.ToastUtils.Instance.ShowToast (www.error);
				if(OnMsgConnectError != null){
					OnMsgConnectError (MessageWrapper.Create (TabType.AIRPLAY, www.error));
				}
				Dictionary<string, string> dict = new Dictionary<string, string> ();
				// The location is appended after the error text so the analytics entry shows which
				// address failed.
				dict.Add (Constants.UmengEventType.UNITY_AIRPLAYER_ERROR_ERROR_CONTENT, www.error + " " + _location);
				PluginUtils.Umeng.Event (Constants.UmengEventType.UNITY_AIRPLAYER_ERROR, dict);
                yield break;
            }
			// If the reply parses to null, ConnectedServer stays null and ConnectError fires with
			// no message. A list failure later on leaves the server stored.
			this.ConnectedServer = LocalStreamingServerConfig.CreateFromJSON (www.text);
            if (this.ConnectedServer == null)
            {
                if (OnMsgConnectError != null) {
                    OnMsgConnectError (MessageWrapper.Create (TabType.AIRPLAY));
                }
                yield break;
            }
			if (this.OnMsgConnectSuccess != null) {
				this.OnMsgConnectSuccess (MessageWrapper.Create (TabType.AIRPLAY));
			}
			if (this.OnMsgStartLoad != null) {
				this.OnMsgStartLoad (MessageWrapper.Create (TabType.AIRPLAY));
			}
			Dictionary<string, string> headers = new Dictionary<string, string> ();
			headers.Add ("Version", "1");
			www = new WWW (this.ConnectedServer.listEndpoint, null, headers);
			yield return www;
			if (!String.IsNullOrEmpty (www.error)) {
				PluginUtils.ToastUtils.Instance.ShowToast (www.error);
				if (this.OnMsgLoadDataError != null) {
					this.OnMsgLoadDataError (MessageWrapper.Create (TabType.AIRPLAY, www.error));
				}
				string umengEventkey = Constants.UmengEventType.UNITY_AIRPLAYER_ERROR;
				Dictionary<string, string> dict = new Dictionary<string, string> ();
				dict.Add (Constants.UmengEventType.UNITY_AIRPLAYER_ERROR_ERROR_CONTENT, www.error + " " + _location);
				PluginUtils.Umeng.Event (umengEventkey, dict);
				yield break;
			}
            // Yielding the nested enumerator makes this coroutine wait for parsing.
            // LoadDataSuccess then fires even when the reply's code was not 1 and nothing was
            // added.
            yield return this.ParseAirPlayData(www);
			if (OnMsgLoadDataSuccess != null)
			{
				OnMsgLoadDataSuccess(MessageWrapper.Create(TabType.AIRPLAY));
			}
        }

        public void RequestOutsideChainWrapper()
        {
            if (this.ConnectedServer != null)
            {
                StartCoroutine(RequestOutsideChain());
            }
        }

        /// <summary>
        /// Asks the connected server's /outsidechain path for a pushed link. Request errors end it
        /// silently, and a reply with code 5006 is ignored.
        /// </summary>
        private IEnumerator RequestOutsideChain()
        {
			WWW www = new WWW (this.ConnectedServer.address + "/outsidechain");
            yield return www;
            if (!String.IsNullOrEmpty (www.error)) {
                yield break;
            }
			OutsideChainResult outsideChain = OutsideChainResult.CreateFromJSON(www.text);
            if (outsideChain != null && outsideChain.code != 5006)
            {
				PluginUtils.Umeng.Event (UmengEventType.UNITY_RECEIVE_PC_PUSH);
                Manager.OutsideChain = outsideChain.result;

                // The pushed link becomes a sample media with a fresh GUID as its id and the
                // origin URL as both its name and its OriginUrl. Path stays unset when the reply
                // lists no urls.
                SampleVideoMedia media = new SampleVideoMedia()
                {
                    Id = System.Guid.NewGuid().ToString(),
                    Name = outsideChain.result.origin_url,
                    OriginUrl = outsideChain.result.origin_url,
                };
                if (outsideChain.result.urls != null && outsideChain.result.urls.Count > 0)
                {
                    media.Path = outsideChain.result.urls[0];
                }

                Manager.ParseVideo = media;
            }
        }

		public void RefreshAirPlayDataWrapper(){
			if (this.ConnectedServer != null) {
				this.StartCoroutine (RefreshAirPlayData());
			}
		}

		/// <summary>
		/// Unlike ConnectToServer, this does not check request errors. The null and code checks in
		/// ParseAirPlayData decide whether anything is added, and RefreshCompleted fires either
		/// way.
		/// </summary>
		private IEnumerator RefreshAirPlayData(){
			if (this.OnMsgStartRefresh != null) {
				this.OnMsgStartRefresh (MessageWrapper.Create (TabType.AIRPLAY));
			}
			Dictionary<string, string> headers = new Dictionary<string, string> ();
			headers.Add ("Version", "1");
			WWW www = new WWW (this.ConnectedServer.listEndpoint, null, headers);
			yield return www;
			yield return this.ParseAirPlayData (www);
			if (this.OnMsgRefreshCompleted != null) {
				this.OnMsgRefreshCompleted (MessageWrapper.Create (TabType.AIRPLAY));
			}
		}

		/// <summary>
		/// Accepts only replies with code 1. Each video gets ConnectedServer as its RemoteServer,
		/// because Path and CurrentSubtitle resolve against it, and is added to Category and to the
		/// folder FolderCategory picks for it. Nothing here clears earlier entries. Best play modes
		/// are then requested for all of Category.Data, and a three-video list sends videonum "3".
		/// </summary>
		private IEnumerator ParseAirPlayData(WWW www)
        {
			AirPlayResult airPlayResult = AirPlayResult.CreateFromJSON(www.text);
            if (airPlayResult == null || airPlayResult.code != 1)
            {
                yield break;
            }
            if (airPlayResult.result != null)
            {
                foreach (AirPlayVideoMedia media in airPlayResult.result)
                {
					media.RemoteServer = this.ConnectedServer;
                    this.Category.AddVideo(media);
					VideoFolder folder = this.FolderCategory.GetFolderFromVideo (media);
					folder.AddVideo (media);
                }
            }
            if (Manager != null && Manager.ApiService != null)
            {
                Manager.ApiService.GetBestPlayMode(Category.Data);
            }
			if (airPlayResult.result != null) {
				Dictionary<string, string> dict = new Dictionary<string, string> ();
				dict.Add ("videonum", airPlayResult.result.Count + string.Empty);
				PluginUtils.Umeng.Event (UmengEventType.UNITY_AIRPLAY_VIDEOS, dict);
			}
        }

        /// <summary>
        /// 已经连上AirPlay
        /// </summary>
        /// <returns><c>true</c>, if connected was aired, <c>false</c> otherwise.</returns>
        public bool AirPlayConnected()
        {
            return this.ConnectedServer != null;
        }

        /// <summary>
        /// True only when Category holds at least one video; FolderCategory is not consulted.
        /// </summary>
        public bool IsLoadedData
        {
            get
            {
				return this.Category.Data != null && this.Category.Data.Count > 0;
            }
        }

        public void ClearData()
        {
			// Category.Data is checked for null, but FolderCategory.Data is cleared directly, so
			// it must already exist.
			if (Category.Data != null) {
				Category.Data.Clear ();
			}
			this.FolderCategory.Data.Clear ();
        }


	}

	[Serializable]
	public class LocalStreamServerFloders{
		public List<LocalStreamingServerFloder> floders;
	}

	[Serializable]
	public class LocalStreamingServerFloder{
		public List<string> files;
		public List<string> subtitles;
	}

	[Serializable]
	public class LocalStreamingServerConfig{
		/// <summary>
		/// JsonUtility matches these fields by name to the JSON keys. version selects how
		/// AirPlayVideoMedia.Path is built: 1 through 5 resolve against address, and any other
		/// value uses filePath.
		/// </summary>
		public int version;
		public string address;
		public string serverName;
		public string serverUuid;
		public string listEndpoint;

		/// <summary>
		/// Any exception from JsonUtility is caught, logged as a Fabric Answers custom event with
		/// the exception and the raw JSON, and turned into null. The other CreateFromJSON methods
		/// below follow the same pattern, each with its own event key.
		/// </summary>
		public static LocalStreamingServerConfig CreateFromJSON(string jsonString)
		{
			try
			{
				return JsonUtility.FromJson<LocalStreamingServerConfig>(jsonString);
			}
			catch (Exception e)
			{
				string eventKey = "AirPlayConfigParseError";
				Dictionary<string, System.Object> eventInfo = new Dictionary<string, System.Object>();
				eventInfo.Add("ErrorMessage", e);
				eventInfo.Add("JsonString", jsonString);
				Fabric.Answers.Answers.LogCustom(eventKey, eventInfo);
				return null;
			}
		}

	}

	[Serializable]
	public class OutsideChainResult{
		public int code;
		public string message;
		public OutsideChain result;

		public static OutsideChainResult CreateFromJSON(string jsonString)
		{
			try
			{
				return JsonUtility.FromJson<OutsideChainResult>(jsonString);
			}
			catch (Exception e)
			{
				string eventKey = "OutsideChainResultParseError";
				Dictionary<string, System.Object> eventInfo = new Dictionary<string, System.Object>();
				eventInfo.Add("ErrorMessage", e);
				eventInfo.Add("JsonString", jsonString);
				Fabric.Answers.Answers.LogCustom(eventKey, eventInfo);
				return null;
			}
		}

	}

	[Serializable]
	public class AirPlayResult{
		/// <summary>
		/// ParseAirPlayData treats only code 1 as a usable list.
		/// </summary>
		public int code;
		public string message;
		public List<AirPlayVideoMedia> result;

		public static AirPlayResult CreateFromJSON(string jsonString)
		{
			try
			{
				return JsonUtility.FromJson<AirPlayResult>(jsonString);
			}
			catch (Exception e)
			{
				string eventKey = "AirPlayListParseError";
				Dictionary<string, System.Object> eventInfo = new Dictionary<string, System.Object>();
				eventInfo.Add("ErrorMessage", e);
				eventInfo.Add("JsonString", jsonString);
				Fabric.Answers.Answers.LogCustom(eventKey, eventInfo);
				return null;
			}
		}
	}

	[Serializable]
	public class OutsideChain{
		public string origin_url;
		public List<string> urls;
	}

	[Serializable]
	public class LocalStreamingVideoMetadata{

		public List<object> programs;
		public List<Stream> streams;
		public Format format;
		[Serializable]
		public class Format
		{
			public double duration;
			public long size;
		}
		[Serializable]
		public class Stream
		{
			public int index;
			public string codec_name;
			public string codec_type;
			public int width;
			public int height;
		}

		public static LocalStreamingVideoMetadata CreateFromJSON(string jsonString){
			try
			{
				return JsonUtility.FromJson<LocalStreamingVideoMetadata>(jsonString);
			}
			catch (Exception e)
			{
				string eventKey = "LocalStreamingVideoMetadataParseError";
				Dictionary<string, System.Object> eventInfo = new Dictionary<string, System.Object>();
				eventInfo.Add("ErrorMessage", e);
				eventInfo.Add("JsonString", jsonString);
				Fabric.Answers.Answers.LogCustom(eventKey, eventInfo);
				return null;
			}
		}
	}

	[Serializable]
	public class PlayModeResult
	{
		public List<PlayMode> result;
		public static PlayModeResult CreateFromJSON(string jsonString)
		{
			try
			{
				return JsonUtility.FromJson<PlayModeResult>(jsonString);
			}
			catch (Exception e)
			{
				string eventKey = "PlayModeResultParseError";
				Dictionary<string, System.Object> eventInfo = new Dictionary<string, System.Object>();
				eventInfo.Add("ErrorMessage", e);
				eventInfo.Add("JsonString", jsonString);
				Fabric.Answers.Answers.LogCustom(eventKey, eventInfo);
				return null;
			}
		}
	}

	[Serializable]
	public class PlayMode
	{
		public string v_hash_id;
		public string play_mode;
	}

	[Serializable]
	public class HotLinkResult
	{
		public int count;
		public string next;
		public string previous;
		public List<HotLink> results;
		public static HotLinkResult CreateFromJSON(string jsonString)
		{
			try
			{
				return JsonUtility.FromJson<HotLinkResult>(jsonString);
			}
			catch (Exception e)
			{
				string eventKey = "HotLinkResultParseError";
				Dictionary<string, System.Object> eventInfo = new Dictionary<string, System.Object>();
				eventInfo.Add("ErrorMessage", e);
				eventInfo.Add("JsonString", jsonString);
				Fabric.Answers.Answers.LogCustom(eventKey, eventInfo);
				return null;
			}
		}
	}

	[Serializable]
	public class HotLink
	{
		public string title;
		public string url;
		public string icon;
	}

	/// <summary>
	/// Pairs the tab a message concerns with optional text, such as a request error. The
	/// one-argument Create leaves message null.
	/// </summary>
	public class MessageWrapper {
		public TabType tabType;
		public string message;

		public static MessageWrapper Create(TabType dataType,string message){
			return new MessageWrapper () {
				message = message,
				tabType = dataType
			};
		}

		public static MessageWrapper Create(TabType dataType){
			return Create (dataType, null);
		}
	}

	[Serializable]
	public class AirPlayVideoMedia : BaseVideoMedia {

		/// <summary>
		/// This is a property rather than a field, so JsonUtility does not fill it from the list
		/// reply; ParseAirPlayData assigns it after parsing.
		/// </summary>
		public LocalStreamingServerConfig RemoteServer{ get; set; }
		/// <summary>
		/// Returned as the path, as it stands, when the server's version is outside 1 through 5.
		/// </summary>
		public string filePath;
		public AirPlayVideoMedia ()
		{
		}

        /// <summary>
        /// Converts between the base duration field and milliseconds with integer arithmetic. For
        /// example, setting 90500 stores 90, which then reads back as 90000.
        /// </summary>
        public override long Duration
        {
            get
            {
                return duration * 1000;
            }
            set
            {
                this.duration = value / 1000;
            }
        }

        public string RemoteServerAddress
        {
            get
            {
                return this.RemoteServer == null ? null : this.RemoteServer.address;
            }
        }

		/// <summary>
		/// With no server there is no path. For versions 1 to 5 the stored path is resolved against
		/// the server address by Uri rules: a relative path such as videos/a.mp4 goes under the
		/// address's directory, while one starting with / replaces the address's path. The setter
		/// writes only the base path, never filePath.
		/// </summary>
		public override string Path
		{
			get
			{
				if (RemoteServer == null)
				{
                    return null;
				}

                else if (RemoteServer.version >= 1 && RemoteServer.version <= 5)
                {
                    return new Uri(new Uri(this.RemoteServerAddress), base.Path).AbsoluteUri;
                }
                else
                {
                    return this.filePath;
                }
			}
			set
			{
				base.Path = value;
			}
		}

		public override string CurrentSubtitle
		{
			get
			{
				if (this.RemoteServer == null)
				{
					throw new Exception("RemoteServer Not Null");
				}

				if (this.currentSubtitle == null)
				{
					return null;
				}
				else
				{
					// Keeps Path up to and including its last slash and puts the subtitle name
					// after it, so a video at .../movies/a.mp4 with subtitle a.srt yields
					// .../movies/a.srt. If Path has no slash, lastSplit is -1 and the subtitle
					// resolves from the server address alone.
					int lastSplit = this.Path.LastIndexOf('/');
					string selfPath = this.Path.Substring(0, lastSplit + 1);
                    return new Uri(new Uri(this.RemoteServerAddress), selfPath + this.currentSubtitle).AbsoluteUri;
				}
			}
		}

		/// <summary>
		/// Path goes through the setter into the base path, so the URL that Path later returns
		/// depends on the server version at the time it is read.
		/// </summary>
		public static AirPlayVideoMedia Create(
			string id, 
			string name, 
			string path, 
			string thumbnailPath, 
			LocalStreamingServerConfig connectedServer, 
			List<string> subtitles
		){
			AirPlayVideoMedia media = new AirPlayVideoMedia ();
			media.Id = id;
			media.Name = name;
			media.Path = path;
			media.ThumbnailPath = thumbnailPath;
            media.RemoteServer = connectedServer;
			media.InitSubtitle (subtitles);
			return media;
		}
	}
}
