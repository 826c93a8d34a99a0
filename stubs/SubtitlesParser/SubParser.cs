// Stands in for the SubtitlesParser library (not available as a package here): SubParser reads a
// subtitle stream in SRT, SSA/ASS or WebVTT, found by trying each format in turn. Written from
// SubtitleController's calls and the formats' definitions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SubtitlesParser.Classes.Parsers
{
    public class SubParser
    {
        /// <summary>Parses the whole stream (from its start when it can seek), decoded with
        /// <paramref name="encoding"/> unless it has a byte order mark. Returns the cues sorted by
        /// start time. Throws FormatException when the text is none of SRT, SSA/ASS, WebVTT.</summary>
        public List<SubtitleItem> ParseStream(Stream stream, Encoding encoding)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            if (!stream.CanRead) throw new ArgumentException("Stream can't be read", nameof(stream));
            if (stream.CanSeek) stream.Position = 0;
            string text;
            using (var reader = new StreamReader(stream, encoding ?? Encoding.UTF8, true, 4096, leaveOpen: true))
                text = reader.ReadToEnd();
            string[] lines = text.TrimStart('\uFEFF').Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');

            Func<string[], List<SubtitleItem>>[] parsers = { ParseVtt, ParseSsa, ParseSrt };
            foreach (var parse in parsers)
            {
                var items = parse(lines);
                if (items != null && items.Count > 0)
                    return items.OrderBy(i => i.StartTime).ToList(); // stable
            }
            throw new FormatException("The stream is not SRT, SSA/ASS or WebVTT subtitles");
        }

        // [h:]mm:ss[.,]fraction ; the fraction is read as a decimal (".5" 500 ms, ".25" 250 ms).
        static readonly Regex TimeRx = new Regex(@"^\s*(?:(\d+):)?(\d{1,2}):(\d{1,2})(?:[.,](\d+))?\s*$");
        static readonly Regex CueTimingRx = new Regex(@"^\s*(\S+)\s*-->\s*(\S+)");

        static bool TryParseTime(string s, out int ms)
        {
            ms = 0;
            var m = TimeRx.Match(s);
            if (!m.Success) return false;
            int h = m.Groups[1].Success ? int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) : 0;
            int min = int.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture);
            int sec = int.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture);
            string frac = m.Groups[4].Success ? m.Groups[4].Value : "";
            int fracMs = frac.Length == 0 ? 0 : int.Parse((frac + "00").Substring(0, 3), CultureInfo.InvariantCulture);
            if (min > 59 || sec > 59) return false;
            ms = ((h * 60 + min) * 60 + sec) * 1000 + fracMs;
            return true;
        }

        /// <summary>Splits into blocks at blank lines; a block is a cue when one of its first two
        /// lines is "start --> end" (the line before it being the cue number or id).</summary>
        static List<SubtitleItem> ParseCueBlocks(IEnumerable<string> lines, Func<string, string> cleanText)
        {
            var items = new List<SubtitleItem>();
            var block = new List<string>();
            foreach (var line in lines.Concat(new[] { "" }))
            {
                if (line.Trim().Length > 0) { block.Add(line); continue; }
                if (block.Count == 0) continue;
                for (int t = 0; t < Math.Min(2, block.Count); t++)
                {
                    var m = CueTimingRx.Match(block[t]);
                    if (!m.Success) continue;
                    if (TryParseTime(m.Groups[1].Value, out int start) && TryParseTime(m.Groups[2].Value, out int end))
                    {
                        var item = new SubtitleItem { StartTime = start, EndTime = end };
                        foreach (var textLine in block.Skip(t + 1))
                        {
                            var clean = cleanText(textLine).Trim();
                            if (clean.Length > 0) item.Lines.Add(clean);
                        }
                        items.Add(item);
                    }
                    break;
                }
                block.Clear();
            }
            return items;
        }

        // ---- SubRip: [number] / hh:mm:ss,mmm --> hh:mm:ss,mmm / text lines / blank line ----
        static List<SubtitleItem> ParseSrt(string[] lines)
        {
            return ParseCueBlocks(lines, s => s);
        }

        // ---- WebVTT: "WEBVTT" header, then NOTE/STYLE/REGION blocks and cues; times are
        // [hh:]mm:ss.mmm, followed by cue settings; cue text may hold <tags> and &entities; ----
        static readonly Regex VttTagRx = new Regex(@"<[^>]*>");

        static List<SubtitleItem> ParseVtt(string[] lines)
        {
            if (lines.Length == 0) return null;
            var header = lines[0];
            if (!header.StartsWith("WEBVTT", StringComparison.Ordinal)
                || (header.Length > 6 && header[6] != ' ' && header[6] != '\t')) return null;
            // the header block runs to the first blank line
            int i = 1;
            while (i < lines.Length && lines[i].Trim().Length > 0) i++;
            return ParseCueBlocks(lines.Skip(i), s => VttTagRx.Replace(s, "")
                .Replace("&lt;", "<").Replace("&gt;", ">").Replace("&nbsp;", " ")
                .Replace("&lrm;", "\u200E").Replace("&rlm;", "\u200F").Replace("&amp;", "&"));
        }

        // ---- SSA/ASS: sections in [brackets]; in [Events], "Format:" names the fields of the
        // "Dialogue:" lines, Text last (it may hold commas); times are h:mm:ss.cc ----
        static readonly string[] DefaultEventFormat =
            { "Layer", "Start", "End", "Style", "Name", "MarginL", "MarginR", "MarginV", "Effect", "Text" };
        static readonly Regex OverrideRx = new Regex(@"\{[^}]*\}");
        static readonly Regex DrawingRx = new Regex(@"\{[^}]*\\p[1-9][^}]*\}");

        static List<SubtitleItem> ParseSsa(string[] lines)
        {
            var items = new List<SubtitleItem>();
            string section = null;
            string[] format = DefaultEventFormat;
            foreach (var raw in lines)
            {
                var line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]")) { section = line.ToLowerInvariant(); continue; }
                int colon = line.IndexOf(':');
                if (colon <= 0) continue;
                string key = line.Substring(0, colon).Trim();
                string value = line.Substring(colon + 1).TrimStart();
                bool inEvents = section == null || section == "[events]";
                if (inEvents && key.Equals("Format", StringComparison.OrdinalIgnoreCase))
                {
                    format = value.Split(',').Select(f => f.Trim()).ToArray();
                    continue;
                }
                if (!inEvents || !key.Equals("Dialogue", StringComparison.OrdinalIgnoreCase)) continue;

                string[] fields = value.Split(new[] { ',' }, format.Length);
                if (fields.Length < format.Length) continue;
                int iStart = IndexOf(format, "Start"), iEnd = IndexOf(format, "End"), iText = IndexOf(format, "Text");
                if (iStart < 0 || iEnd < 0 || iText < 0) continue;
                if (!TryParseTime(fields[iStart], out int start) || !TryParseTime(fields[iEnd], out int end)) continue;
                string text = fields[iText];
                if (DrawingRx.IsMatch(text)) continue; // vector drawing, not text
                text = OverrideRx.Replace(text, "").Replace("\\n", " ").Replace("\\h", " ");
                var item = new SubtitleItem { StartTime = start, EndTime = end };
                foreach (var part in text.Split(new[] { "\\N" }, StringSplitOptions.None))
                    if (part.Trim().Length > 0) item.Lines.Add(part.Trim());
                items.Add(item);
            }
            return items;
        }

        static int IndexOf(string[] format, string name)
        {
            return Array.FindIndex(format, f => f.Equals(name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
