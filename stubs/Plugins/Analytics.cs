/*
 * Stand-ins for the analytics SDKs (Fabric Answers and Crashlytics, Umeng): each event is logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Fabric.Answers
{
    public class Answers
    {
        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null)
        {
            Debug.Log("Answers " + eventName + " " + (customAttributes == null ? "" : string.Join(", ", customAttributes.Select(p => p.Key + "=" + p.Value))));
        }
    }
}

namespace Fabric.Crashlytics
{
    public class Crashlytics
    {
        public static void RecordCustomException(string name, string reason, string stackTraceString)
        {
            Debug.Log("Crashlytics " + name + ": " + reason);
        }
    }
}

namespace PluginUtils
{
    public class Umeng
    {
        public static void Event(string eventId)
        {
            Debug.Log("Umeng " + eventId);
        }

        public static void Event(string eventId, Dictionary<string, string> attributes)
        {
            Debug.Log("Umeng " + eventId + " " + string.Join(", ", attributes.Select(p => p.Key + "=" + p.Value)));
        }
    }
}
