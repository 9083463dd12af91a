namespace PelvoNia.Analytics.Interface
{
    /// <summary>
    /// The fields every analytics event carries: device, client and user snapshot plus times.
    /// </summary>
    public interface IBasicEvent
    {
        string eventId { get; }
        string devicePlatform { get; }
        string deviceOS { get; }
        string deviceModel { get; }
        string deviceId { get; }
        string deviceName { get; }
        string clientVersion { get; }
        string startTime { get; }
        string endTime { get; }
        int userId { get; }
        int network { get; }
        bool test { get; }
    }
}
