namespace VRPlayer.Constants {
    public class ClientDeviceType {
        public const string ANDROID = "android";
        public const string IOS = "ios";
        public const string UNKNOWN = "unknown";
    }
}
