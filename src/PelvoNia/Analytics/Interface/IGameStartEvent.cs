/*
 * The game-start analytics event: IBasicEvent's fields plus gameId.
 */
namespace PelvoNia.Analytics.Interface
{
    public interface IGameStartEvent : IBasicEvent
    {
        string gameId { get; }
    }
}
