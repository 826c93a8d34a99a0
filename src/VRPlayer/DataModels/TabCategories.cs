/*
 * The top-level categories response: the count, the max_page_num cap that SampleDataService
 * applies to each tab's page count, and the tab list. CreateFromJSON logs an Answers event with
 * the error and raw JSON, and returns null, when parsing throws.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Fabric.Answers;

namespace VRPlayer.DataModels {

	[Serializable]
	public class TabCategories {
		public int count;
        public int max_page_num;
		public List<TabCategory> results;

		public static TabCategories CreateFromJSON(string jsonString) {
			try {
				return JsonUtility.FromJson<TabCategories>(jsonString);
			} catch (Exception e) {
				var eventName = "TabCategoriesResultParseError";
				Dictionary<string, object> eventValues = new Dictionary<string, object>();
				eventValues.Add("ErrorMessage", e);
				eventValues.Add("JsonString", jsonString);
				Answers.LogCustom(eventName, eventValues);
				return null;
			}
		}
	}
}
