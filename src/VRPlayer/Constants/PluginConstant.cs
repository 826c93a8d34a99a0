namespace VRPlayer.Constants
{
    /// <summary>插件通用常量类</summary>
    public class PluginConstant
    {
        ///<summary>UnityPlayer插件类</summary>
        public const string UNITY_PLAYER = "com.unity3d.player.UnityPlayer";

        /// <summary>Android图库操作插件类</summary>
        public const string ANDROID_GALLERY_PLUGIN = "com.synovel.gallery_plugin.GalleryPlugin";
    }
}
