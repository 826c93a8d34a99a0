/*
 * Reshapes text for right-to-left display by handing each line to ArabicFixerTool.FixLine; the
 * non-RTL overload splits on spaces and reshapes only runs of caseless words.
 */
namespace VRPlayer.ArabicSupport {
	using System;

	public class ArabicFixer {

		public static string Fix (string str) {
			return ArabicFixer.Fix (str, true, true);
		}

		public static string Fix (string str, bool rtl) {
			if (rtl)
				return ArabicFixer.Fix (str);
			else {
				string[] strArray = str.Split (' ');
				var result = "";
				var currentString = "";
				foreach (string arabicWord in strArray) {
					// A word counts as cased when its middle character, after ToLower, is
					// lowercase; for "video" that is 'd'. Cased words stay as they are and flush
					// the pending run first.
					if (arabicWord.Length > 0 && Char.IsLower (arabicWord.ToLower ()[arabicWord.Length / 2])) {
						result += ArabicFixer.Fix (currentString) + arabicWord + " ";
						currentString = "";
					} else {
						currentString += arabicWord + " ";
					}
				}
				if (currentString != "") {
					result += ArabicFixer.Fix (currentString);
				}
				return result;
			}
		}

		public static string Fix (string str, bool showTashkeel, bool useHinduNumbers) {
			// These static flags stay set after the call and apply to every later FixLine.
			ArabicFixerTool.showTashkeel = showTashkeel;
			ArabicFixerTool.useHinduNumbers = useHinduNumbers;

			// A bare "\n" becomes Environment.NewLine so the split below finds every line.
			if (str.Contains ("\n")) {//a special case for windows lib
				str = str.Replace ("\n", Environment.NewLine);
			}

			// If there is only one line
			if (!str.Contains (Environment.NewLine)) {
				return ArabicFixerTool.FixLine (str);
			}

			// If there is more than one line
			string [] lines = str.Split (new string [] { Environment.NewLine },
				StringSplitOptions.None);
			if (lines.Length == 0 || lines.Length == 1)
				return ArabicFixerTool.FixLine (str);

			string fixedString = ArabicFixerTool.FixLine (lines [0]);
			if (lines.Length > 1) {
				for (int i = 1; i < lines.Length; i++) {
					fixedString = fixedString + Environment.NewLine + ArabicFixerTool.FixLine (lines [i]);
				}
			}
			return fixedString;
		}
	}
}
