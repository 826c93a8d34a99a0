/*
 * Holds one page of the sample-video list: the total count, the next and previous page links, and
 * the items. CreateFromJSON parses it with JsonUtility; when parsing throws, it reports the
 * exception and the raw text as a custom Answers event and returns null. Transform copies the
 * items into a BaseVideoMedia list in the same order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Fabric.Answers;

namespace VRPlayer.DataModels {

	[Serializable]
	public class SampleVideos {
		public int count;
		public string next;
		public string previous;
		public List<SampleVideoMedia> results;


		public static SampleVideos CreateFromJSON(string jsonString) {
			try {
				return JsonUtility.FromJson<SampleVideos>(jsonString);
			} catch (Exception e) {
				var eventName = "SampleVideoResultParseError";
				Dictionary<string, object> eventValues = new Dictionary<string, object>();
				eventValues.Add("ErrorMessage", e);
				eventValues.Add("JsonString", jsonString);
				Answers.LogCustom(eventName, eventValues);
				return null;
			}
		}

		public List<BaseVideoMedia> Transform() {
			var list = new List<BaseVideoMedia>();
			foreach (var video in results) {
				list.Add(video);
			}
			return list;
		}
	}
}
