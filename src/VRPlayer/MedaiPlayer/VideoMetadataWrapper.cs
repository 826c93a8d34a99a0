/*
 * Exposes the shared VideoMetadataSender through Singleton<VideoMetadataSender>.Instance.
 */
using UnityEngine;
using VRPlayer.Utils;

namespace VRPlayer.MedaiPlayer
{
    public static class VideoMetadataWrapper
    {
        public static VideoMetadataSender Instance
        {
            get { return Singleton<VideoMetadataSender>.Instance; }
        }
    }
}
