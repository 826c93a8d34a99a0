using System;
using System.IO;

namespace PluginUtils
{
    /// <summary>
    /// File helpers.
    /// </summary>
    public class IOUtils
    {
        /// <summary>
        /// The file's bytes, or null when it can't be read.
        /// </summary>
        public static byte[] LoadFile(string path)
        {
            try
            {
                return File.ReadAllBytes(path);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
