/*
 * Case-insensitive enum parsing from strings, with a variant that returns the caller's default
 * when parsing throws for any reason, including a null string.
 */
using System;

namespace VRPlayer.Utils {
    public class EnumUtils {
        public static T ParseEnum<T>(string value) {
            return (T) Enum.Parse(typeof(T), value, true);
        }

        public static T TryParseEnum<T>(string value, T defaultValue) {
            try {
                return ParseEnum<T>(value);
            } catch (Exception) {
                return defaultValue;
            }
        }
    }
}
