/*
 * Shapes a line of Arabic for display where the renderer neither joins letters nor lays text out
 * right to left: each letter becomes its isolated, initial, medial or final presentation form
 * (lam-alef as one ligature), tashkeel is kept or dropped, Western digits optionally become Hindu
 * digits, and the line is put in visual order with runs of left-to-right text kept as they are.
 */
namespace VRPlayer.ArabicSupport {
	using System;
	using System.Collections.Generic;
	using System.Text;

	public class ArabicFixerTool {
		public static bool showTashkeel = true;
		public static bool useHinduNumbers = false;

		// Letter -> its isolated presentation form and how many forms it has (2: joins only to
		// the letter before it; 4: joins on both sides).
		private static readonly Dictionary<char, KeyValuePair<char, int>> forms = new Dictionary<char, KeyValuePair<char, int>> ();

		static ArabicFixerTool () {
			Add ('\u0621', '\uFE80', 1);
			Add ('\u0622', '\uFE81', 2);
			Add ('\u0623', '\uFE83', 2);
			Add ('\u0624', '\uFE85', 2);
			Add ('\u0625', '\uFE87', 2);
			Add ('\u0626', '\uFE89', 4);
			Add ('\u0627', '\uFE8D', 2);
			Add ('\u0628', '\uFE8F', 4);
			Add ('\u0629', '\uFE93', 2);
			char[] dual = { '\u062A', '\u062B', '\u062C', '\u062D', '\u062E' };
			for (int i = 0; i < dual.Length; i++) {
				Add (dual [i], (char)(0xFE95 + 4 * i), 4);
			}
			char[] right = { '\u062F', '\u0630', '\u0631', '\u0632' };
			for (int i = 0; i < right.Length; i++) {
				Add (right [i], (char)(0xFEA9 + 2 * i), 2);
			}
			char[] dual2 = { '\u0633', '\u0634', '\u0635', '\u0636', '\u0637', '\u0638', '\u0639', '\u063A' };
			for (int i = 0; i < dual2.Length; i++) {
				Add (dual2 [i], (char)(0xFEB1 + 4 * i), 4);
			}
			char[] dual3 = { '\u0641', '\u0642', '\u0643', '\u0644', '\u0645', '\u0646', '\u0647' };
			for (int i = 0; i < dual3.Length; i++) {
				Add (dual3 [i], (char)(0xFED1 + 4 * i), 4);
			}
			Add ('\u0648', '\uFEED', 2);
			Add ('\u0649', '\uFEEF', 2);
			Add ('\u064A', '\uFEF1', 4);
			Add ('\u067E', '\uFB56', 4);
			Add ('\u0686', '\uFB7A', 4);
			Add ('\u0698', '\uFB8A', 2);
			Add ('\u06A9', '\uFB8E', 4);
			Add ('\u06AF', '\uFB92', 4);
			Add ('\u06CC', '\uFBFC', 4);
		}

		private static void Add (char letter, char isolated, int count) {
			forms [letter] = new KeyValuePair<char, int> (isolated, count);
		}

		private static bool IsTashkeel (char c) {
			return c >= '\u064B' && c <= '\u0652';
		}

		private static int Joining (char c) {
			if (c == '\u0640') {
				return 4;
			}
			return forms.ContainsKey (c) ? forms [c].Value : 0;
		}

		private static char LamAlef (char alef) {
			switch (alef) {
			case '\u0622':
				return '\uFEF5';
			case '\u0623':
				return '\uFEF7';
			case '\u0625':
				return '\uFEF9';
			case '\u0627':
				return '\uFEFB';
			}
			return '\0';
		}

		public static string FixLine (string str) {
			if (string.IsNullOrEmpty (str)) {
				return str;
			}
			var letters = new List<char> ();
			foreach (char c in str) {
				if (showTashkeel || !IsTashkeel (c)) {
					letters.Add (c);
				}
			}
			var shaped = new StringBuilder ();
			for (int i = 0; i < letters.Count; i++) {
				char c = letters [i];
				if (!forms.ContainsKey (c)) {
					shaped.Append (useHinduNumbers && c >= '0' && c <= '9' ? (char)('\u0660' + (c - '0')) : c);
					continue;
				}
				int prev = i - 1;
				while (prev >= 0 && IsTashkeel (letters [prev])) {
					prev--;
				}
				int next = i + 1;
				while (next < letters.Count && IsTashkeel (letters [next])) {
					next++;
				}
				bool joinsBefore = prev >= 0 && Joining (letters [prev]) == 4 && Joining (c) >= 2;
				char isolated = forms [c].Key;
				if (c == '\u0644' && next < letters.Count && LamAlef (letters [next]) != '\0') {
					shaped.Append ((char)(LamAlef (letters [next]) + (joinsBefore ? 1 : 0)));
					letters [i] = letters [next];
					letters.RemoveAt (next);
					continue;
				}
				bool joinsAfter = forms [c].Value == 4 && next < letters.Count && Joining (letters [next]) >= 2;
				int form = joinsBefore && joinsAfter ? 3 : joinsBefore ? 1 : joinsAfter ? 2 : 0;
				shaped.Append ((char)(isolated + (form < forms [c].Value ? form : 0)));
			}
			return VisualOrder (shaped.ToString ());
		}

		// Reverses the line, then puts each run of left-to-right letters and digits back in order.
		private static string VisualOrder (string line) {
			char[] chars = line.ToCharArray ();
			Array.Reverse (chars);
			int start = 0;
			while (start < chars.Length) {
				if (!IsLeftToRight (chars [start])) {
					start++;
					continue;
				}
				int end = start;
				while (end + 1 < chars.Length && (IsLeftToRight (chars [end + 1]) || chars [end + 1] == ' ' && end + 2 < chars.Length && IsLeftToRight (chars [end + 2]))) {
					end++;
				}
				Array.Reverse (chars, start, end - start + 1);
				start = end + 1;
			}
			return new string (chars);
		}

		private static bool IsLeftToRight (char c) {
			return char.IsDigit (c) || char.IsLetter (c) && (c < '\u0600' || c > '\u06FF') && (c < '\uFB50' || c > '\uFEFF');
		}
	}
}
