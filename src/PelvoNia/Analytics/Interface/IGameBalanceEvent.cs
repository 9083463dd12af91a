/*
 * The balance analytics event: IBasicEvent's fields plus gameId and myIndex.
 */
namespace PelvoNia.Analytics.Interface
{
    public interface IGameBalanceEvent : IBasicEvent
    {
        string gameId { get; }
        int myIndex { get; }
    }
}
