/// <summary>
/// The look and setup an actor is built from.
/// </summary>
public enum ActorTemplates
{
    kActorTemplatePlayerAlien,
    kActorTemplatePlayerRobot,
    kActorTemplatePlayerZombie,
    kActorTemplate_ZombieDummy,
    kActorTemplate_Zombie_1,
    kActorTemplate_Zombie_5,
}
