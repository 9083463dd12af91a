/// <summary>
/// Humanoid values a float tween drives. Each member name equals the field it sets, because the
/// name is passed as the key to SetValueByKey.
/// </summary>
public enum ControlableParameter
{
    upperBodyRotationFromEating,
    spriteOffsetYFromRunning,
    spriteOffsetYFromJumpingAndLanding,
    upperBodyScaleOffset,
    upperBodyScaleOffsetFromBallTransform,
    upperBodyRotationFromMeleeAttack,
    upperBodyRotationFromHit,
    upperBodyRotationFromStun,
    upperBodyRotationFromJetpack,
    upperBodyRotationFromShooting,
    upperBodyRotationFromWalking,
    _arm1AttackTargetX,
    _arm1AttackTargetY,
    _arm2AttackTargetX,
    _arm2AttackTargetY,
}
