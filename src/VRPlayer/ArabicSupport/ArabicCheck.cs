/*
 * Detects Arabic text: a string passes when any one of its characters passes the char test.
 */
namespace VRPlayer.ArabicSupport {
	using System;

	public class ArabicCheck {
		private static char startChar = (char)0x600;//Arabic Char 1
		private static char endChar = (char)0x6FF;//Arabic Char 255

		public static bool Check (string source) {
			if (string.IsNullOrEmpty (source)) {
				return false;
			}
			bool check = false;
			foreach (char str in source.ToCharArray ()) {
				check = check || ArabicCheck.Check (str);
			}
			return check;
		}

		public static bool Check (char source) {
			// Strict comparisons, so 0x600 and 0x6FF themselves return false.
			return ((startChar < source) && (source < endChar));
		}
	}
}
