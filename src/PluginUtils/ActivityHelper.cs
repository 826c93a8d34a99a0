using VRPlayer;

namespace PluginUtils
{
    /// <summary>
    /// Facts about the app's activity.
    /// </summary>
    public class ActivityHelper
    {
        /// <summary>
        /// The channel (publisher store) the app is distributed through.
        /// </summary>
        public static string GetChannelId()
        {
            return Config.CurrentPublisherStore;
        }
    }
}
