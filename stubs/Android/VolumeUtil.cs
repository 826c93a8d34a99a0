/*
 * Stand-in for the Android volume helper (the Java class VolumeUtil): the media
 * stream volume, from 0 to its maximum, kept in memory.
 */
using System;

namespace com.vallanor.moonplayer.utils
{
    public class VolumeUtil
    {
        private const int MaxVolume = 15;
        private static int s_Volume = 8;

        public static void setStreamVolume(object context, int volume)
        {
            s_Volume = Math.Max(0, Math.Min(MaxVolume, volume));
        }

        public static int getStreamMaxVolume(object context)
        {
            return MaxVolume;
        }

        public static int getStreamVolume(object context)
        {
            return s_Volume;
        }
    }
}
