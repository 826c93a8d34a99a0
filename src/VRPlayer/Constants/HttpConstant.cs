/*
 * Holds base HTTP addresses as static readonly fields, read at runtime rather than inlined like
 * constants.
 */
using UnityEngine;


namespace VRPlayer.Constants
{
    /// <summary>
    /// Http 相关常量
    /// </summary>
    public class HttpConstant
    {
        public HttpConstant() { }

        public static readonly string SERVER_ADDRESS = System.Environment.GetEnvironmentVariable("VRPLAYER_SERVER_ADDRESS") ?? "http://api.videoservice.example/";
        public static readonly string VR_PLAY_MODE = System.Environment.GetEnvironmentVariable("VRPLAYER_PLAY_MODE_ADDRESS") ?? "http://203.0.113.10";
    }

}
