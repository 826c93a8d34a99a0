using System;
using System.IO;
using System.Linq;

namespace PluginUtils
{
    /// <summary>
    /// Subtitle file helpers.
    /// </summary>
    public class SubtitleUtil
    {
        private static readonly string[] SubtitleExtensions = { ".srt", ".ass", ".ssa", ".vtt" };

        /// <summary>
        /// The names of the subtitle files in the folder, relative to it; empty when there are none.
        /// </summary>
        public static string[] SearchAllFormatSubtitleFiles(string dir)
        {
            if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
            {
                return new string[0];
            }
            return Directory.GetFiles(dir)
                .Where(f => SubtitleExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                .Select(Path.GetFileName)
                .OrderBy(f => f, StringComparer.Ordinal)
                .ToArray();
        }
    }
}
