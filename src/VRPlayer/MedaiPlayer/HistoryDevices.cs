/*
 * Wraps the device list in an object because Unity's JsonUtility cannot serialize a bare top-level
 * list, so the history can round-trip as a JSON string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VRPlayer.MedaiPlayer
{
    [Serializable]
    public class HistoryDevices
    {
        public List<AirPlayDevice> devices;

        public static string ToJson(HistoryDevices devices)
        {
            return JsonUtility.ToJson(devices);
        }

        public static HistoryDevices CreateDevices(string json)
        {
            return JsonUtility.FromJson<HistoryDevices>(json);
        }
    }
}
