/*
 * The match analytics event: IBasicEvent's fields plus gameId and opponentsRankInfo strings.
 */
namespace PelvoNia.Analytics.Interface
{
    public interface IMatchEvent : IBasicEvent
    {
        string gameId { get; }
        string[] opponentsRankInfo { get; }
    }
}
