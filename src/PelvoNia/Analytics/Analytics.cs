using PelvoNia.Analytics.Interface;

namespace PelvoNia.Analytics
{
    /// <summary>
    /// An analytics sink; AnalyticsController hands every event to each sink it holds.
    /// </summary>
    public interface Analytics
    {
        void LogEvent(IBasicEvent _event);

        void LogEvent(IMatchEvent _event);

        void LogEvent(IGameStartEvent _event);

        void LogEvent(IGameBalanceEvent _event);
    }
}
