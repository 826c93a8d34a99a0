namespace VRPlayer
{
    public class Config
    {
        public const bool Debug = false;
        public const string CurrentPublisherStore = "oculus_gear";
    }
}
