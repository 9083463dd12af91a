namespace PelvoNia.Analytics.Event
{
    /// <summary>
    /// The device and user snapshot taken at login, read by every BasicEvent.
    /// </summary>
    public class BasicEventConsts
    {
        public string devicePlatform;
        public string deviceOS;
        public string deviceModel;
        public string deviceId;
        public string deviceName;
        public string clientVersion;
        public bool test;
        public int userId;
    }
}
