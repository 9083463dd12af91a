/// <summary>
/// The side an actor is on. PLAYER is the field default; Player and Zombie set their own type.
/// </summary>
public enum ActorType
{
    PLAYER,
    ACTOR_TYPE_PLAYER,
    ACTOR_TYPE_ZOMBIE,
}
