/*
 * Logging entry points shaped like Debug.Log, LogWarning and LogError, each with an overload
 * taking a UnityEngine.Object context. Every body is empty, so calls through this class produce no
 * output and cost only the argument evaluation.
 */
using UnityEngine;

namespace VRPlayer.Utils
{

    public class DebugUtil
    {
        #region Debug log wrapper methods

        public static void Log(object message)
        {
        }

        public static void Log(object message, Object context)
        {
        }

        public static void LogWarning(object message)
        {
        }

        public static void LogWarning(object message, Object context)
        {
        }

        public static void LogError(object message)
        {
        }

        public static void LogError(object message, Object context)
        {
        }

        #endregion
    }
}
