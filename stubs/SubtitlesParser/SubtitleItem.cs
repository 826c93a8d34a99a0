// Stands in for the SubtitlesParser library (not available as a package here): one subtitle cue,
// as SubtitleController reads it. Written from its callers and the subtitle formats' definitions.
using System.Collections.Generic;

namespace SubtitlesParser.Classes
{
    public class SubtitleItem
    {
        /// <summary>Start of the cue, in milliseconds from the start of the video.</summary>
        public int StartTime { get; set; }
        /// <summary>End of the cue, in milliseconds from the start of the video.</summary>
        public int EndTime { get; set; }
        /// <summary>The text, one entry a displayed line, without format markup.</summary>
        public List<string> Lines { get; set; } = new List<string>();

        public override string ToString()
        {
            return StartTime + " --> " + EndTime + ": " + string.Join(" | ", Lines);
        }
    }
}
