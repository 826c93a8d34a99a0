/*
 * String tags for how a video frame is laid out and projected, with static checks that classify a
 * tag. Each of the nine valid tags satisfies exactly one of the 2D, 180 and 360 checks.
 */
using UnityEngine;

namespace VRPlayer.Constants{
	public class VideoRenderType {
		public const string MONO = "mono";
		public const string STEREO_SBS = "stereo_sbs";
		public const string STEREO_OU = "stereo_ou";
		public const string PANORAMIC = "panoramic";
		public const string PANORAMIC_STEREO_OU = "panoramic_stereo_ou";
		public const string PANORAMIC_STEREO_SBS = "panoramic_stereo_sbs";
		public const string ONE_EIGHTY = "one_eighty";
		public const string ONE_EIGHTY_STEREO_SBS = "one_eighty_stereo_sbs";
		public const string ONE_EIGHTY_STEREO_OU = "one_eighty_stereo_ou";

		/// <summary>
		/// Uses an exact, case-sensitive match against all nine constants. Null, empty and a value
		/// such as "Mono" all return false.
		/// </summary>
		public static bool IsValidValue(string v) {
			return v == MONO
				|| v == STEREO_SBS
				|| v == PANORAMIC
				|| v == PANORAMIC_STEREO_OU
				|| v == ONE_EIGHTY
				|| v == ONE_EIGHTY_STEREO_SBS
				|| v == STEREO_OU
				|| v == PANORAMIC_STEREO_SBS
				|| v == ONE_EIGHTY_STEREO_OU;
		}

		/// <summary>
		/// Matches the three tags with neither a 180 nor a panoramic part: mono and the SBS and OU
		/// stereo forms.
		/// </summary>
		public static bool Is2DRenderType(string renderType) {
			return renderType == VideoRenderType.MONO
				|| renderType == VideoRenderType.STEREO_SBS
				|| renderType == VideoRenderType.STEREO_OU;
		}

		public static bool Is180RenderType(string renderType) {
			return renderType == VideoRenderType.ONE_EIGHTY
				|| renderType == VideoRenderType.ONE_EIGHTY_STEREO_OU
				|| renderType == VideoRenderType.ONE_EIGHTY_STEREO_SBS;
		}

		public static bool Is360RenderType(string renderType) {
			return renderType == VideoRenderType.PANORAMIC
				|| renderType == VideoRenderType.PANORAMIC_STEREO_OU
				|| renderType == VideoRenderType.PANORAMIC_STEREO_SBS;
		}
	}
}
