/*
 * Static helpers that turn raw values into display text: they cut titles to a character budget and
 * append " ...", render a count of seconds as labelled or colon-separated clock text, and pull
 * folder paths, folder names and extension-free file names out of slash- or colon-separated
 * strings. Every method is stateless and independent of the others. Only GetTitleAbbreviate and
 * GetBriefFileName handle a null argument; the rest dereference their input directly.
 */
using System;

namespace VRPlayer.Utils
{
    public class StringUtils
    {
        /// <summary>
        /// Titles longer than twoLineLength are cut to that many characters plus " ...", and titles
        /// shorter than oneLineLength get a leading newline, which pushes a short title onto the
        /// second of two lines. Lengths in between come back unchanged. For example, with
        /// twoLineLength 20, a 25-character title becomes its first 20 characters plus " ...", 24
        /// characters in all. A null title throws here.
        /// </summary>
        public static string GetTitleAbbreviateForTwoLines(string title, int oneLineLength, int twoLineLength)
        {
            if (title.Length > twoLineLength)
            {
                title = title.Substring(0, twoLineLength) + " ...";
            }
            else if (title.Length < oneLineLength)
            {
                title = "\n" + title;
            }

            return title;
        }

        /// <summary>
        /// A null title is treated as empty, so the result is never null. For example, length 5 and
        /// "Holiday" give "Holid ...".
        /// </summary>
        public static string GetTitleAbbreviate(string title, int length)
        {
            if (title == null)
            {
                title = string.Empty;
            }

            if (title.Length > length)
            {
                title = title.Substring(0, length) + " ...";
            }

            return title;
        }


        /// <summary>
        /// Returns the six characters starting at index 4, so any input shorter than 10 characters
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public static string GetMonthDayFromDate(string date)
        {
            return date.Substring(4, 6);
        }

        /// <summary>
        /// Seconds are always shown, and minutes are added when there are no hours. Once hours are
        /// present, the text is rebuilt without seconds. For 3725: s=5, m=62, minute=2, hour=1,
        /// giving "1 H 2 MIN". For 125 the result is "2 MIN 5 SEC", for 45 it is "45 SEC" and for
        /// 3600 it is "1 H 0 MIN".
        /// </summary>
        public static string GetDurationFromSeconds(int seconds)
        {
            int s = seconds % 60;
            int m = seconds / 60;
            int minute = m % 60;
            int hour = m / 60;

            string duration = s + " SEC";

            if (minute > 0 && hour == 0)
            {
                duration = minute + " MIN " + duration;
            }

            if (hour > 0)
            {
                duration = hour + " H " + minute + " MIN";
            }

            return duration;
        }

        /// <summary>
        /// Builds the text right to left as hh:mm:ss, zero-padding each part to two digits. Hours
        /// of 100 or more print in full. For example, 3725 gives "01:02:05".
        /// </summary>
        public static string GetHourMinSecFromSeconds(int seconds)
        {
            int s = seconds % 60;
            int m = seconds / 60;
            int minute = m % 60;
            int hour = m / 60;

            string duration = string.Empty;

            if (s < 10)
            {
                duration = duration + "0" + s.ToString();
            }
            else
            {
                duration = duration + s.ToString();
            }

            duration = ":" + duration;



            if (minute < 10)
            {
                duration = "0" + minute.ToString() + duration;
            }
            else
            {
                duration = minute.ToString() + duration;
            }

            duration = ":" + duration;

            if (hour < 10)
            {
                duration = "0" + hour.ToString() + duration;
            }
            else
            {
                duration = hour.ToString() + duration;
            }

            return duration;
        }

        /// <summary>
        /// Seconds are padded to two digits, but minutes are neither padded nor wrapped into hours,
        /// since both branches below do the same thing. For example, 65 gives "1:05" and 3725 gives
        /// "62:05".
        /// </summary>
        public static string GetMinSecFromSeconds(int seconds)
        {
            int s = seconds % 60;
            int minute = seconds / 60;

            string duration = string.Empty;

            if (s < 10)
            {
                duration = duration + "0" + s.ToString();
            }
            else
            {
                duration = duration + s.ToString();
            }

            duration = ":" + duration;

            if (minute < 10)
            {
                duration = minute + duration;
            }
            else
            {
                duration = minute + duration;
            }

            return duration;
        }

        /// <summary>
        /// Like GetMinSecFromSeconds, but minutes below 10 get a leading zero, so the result is
        /// five characters long for anything under 100 minutes. For example, 65 gives "01:05".
        /// </summary>
        public static string GetMinSecFromSecondsFiveChar(int seconds)
        {
            int s = seconds % 60;
            int minute = seconds / 60;

            string duration = string.Empty;

            if (s < 10)
            {
                duration = duration + "0" + s.ToString();
            }
            else
            {
                duration = duration + s.ToString();
            }

            duration = ":" + duration;

            if (minute < 10)
            {
                duration = "0" + minute + duration;
            }
            else
            {
                duration = minute + duration;
            }

            return duration;
        }

        /// <summary>
        /// Cuts at the last slash. "/sdcard/Movies/a.mp4" gives "/sdcard/Movies". When there is no
        /// slash, or only a leading one at index 0, the result is "/".
        /// </summary>
        public static string GetFolderPathFromAbsolutePath(string path)
        {
            int index = path.LastIndexOf('/');
            if (index <= 0)
            {
                return "/";
            }
            else
            {
                return path.Substring(0, index);
            }
        }

        /// <summary>
        /// Returns the second-to-last slash segment, which is the folder holding the final entry.
        /// "/sdcard/Movies/a.mp4" gives "Movies", while a trailing slash makes it the last folder
        /// itself: "/a/b/" gives "b". A string with no slash gives ".".
        /// </summary>
        public static string GetFolderNameFromAbsolutePath(string path)
        {
            string[] pathSplit = path.Split('/');
            if (pathSplit.Length < 2)
            {
                return ".";
            }
            else
            {
                return pathSplit[pathSplit.Length - 2];
            }
        }

        /// <summary>
        /// Strings with fewer than two colons come back whole. Otherwise the text after the last
        /// colon is returned, so "a:b:c" gives "c".
        /// </summary>
        public static string GetFolderNameFromAirPlayPath(string path)
        {
            string[] pathSplit = path.Split(':');
            if (pathSplit.Length < 3)
            {
                return path;
            }
            else
            {
                return pathSplit[pathSplit.Length - 1];
            }
        }

        /// <summary>
        /// Drops everything from the last dot, so "clip.final.mp4" gives "clip.final". Null or
        /// empty input returns null, and a name with no dot is returned as is.
        /// </summary>
        public static string GetBriefFileName(string fullFileName)
        {
            if (fullFileName == null || fullFileName.Length == 0)
            {
                return null;
            }

            int dotIndex = fullFileName.LastIndexOf('.');
            if (dotIndex < 0)
            {
                return fullFileName;
            }
            else
            {
                return fullFileName.Substring(0, dotIndex);
            }
        }

    }
}
