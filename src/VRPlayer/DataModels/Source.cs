/*
 * Describes one playable stream of a video as parsed from JSON: its URL, media type, quality,
 * codec, bit rate and size. Transform turns the quality into a localized label and falls back to
 * the generic DEFINITION text for any quality not listed.
 */
using System;
using VRPlayer.Constants;
using VRPlayer.i18n;

namespace VRPlayer.DataModels {

	[Serializable]
	public class Source {
		public string url;
		public int media_type;
		public VideoDefinitionType quality;
		public int codec;
		public int bit_rate;
		public int width;
		public int height;

		public string Transform() {
			switch (quality) {
			case VideoDefinitionType.SD:
				return Translation.GetLanguage("DEFINITION_SD");
			case VideoDefinitionType.HD:
				return Translation.GetLanguage("DEFINITION_HD");
			case VideoDefinitionType.FHD:
				return Translation.GetLanguage("DEFINITION_FHD");
			case VideoDefinitionType._4K:
				return Translation.GetLanguage("DEFINITION_4K");
			case VideoDefinitionType.LD:
				return Translation.GetLanguage("DEFINITION_LD");
			default:
				return Translation.GetLanguage("DEFINITION");
			}
		}
	}
}
