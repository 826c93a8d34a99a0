/*
 * Lower-case string tags naming VR SDK backends, plus an unknown tag.
 */
using UnityEngine;

namespace VRPlayer.Constants{
	public class VRSDKType {
		public const string OVR = "ovr";
		public const string GVR = "gvr";
		public const string MVR = "mvr";
		public const string HVR = "hvr";
		public const string DAY_DREAM = "daydream";
		public const string UNKNOWN = "unknown";
	}
}
