/// <summary>
/// How a body part's rotation is applied.
/// </summary>
public enum ActorBodyPartType
{
    BODY_PART_ROTATION_CHILD_NODE_AFFECTS_BODY,
}
