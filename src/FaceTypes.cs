/// <summary>
/// The faces a humanoid can make.
/// </summary>
public enum FaceTypes
{
    /// <summary>
    /// Being first, undefined has the value 0, so a FaceTypes field or array element that was never
    /// set reads as undefined.
    /// </summary>
    kFaceType_undefined,
    kFaceType_normal,
    kFaceType_happy,
    kFaceType_sad,
    kFaceType_scared,
    kFaceType_scaredYell,
    kFaceType_normalYell,
    kFaceType_caught,
    kFaceType_givenUp,
    kFaceType_laughing,
    kFaceType_sleeping,
    kFaceType_sniffing,
    kFaceType_eating,
    kFaceType_stunned,
    kFaceType_Die,
    kFaceType_GetHit,
    kFaceType_GetWeaponOrItem,
    kFaceType_shooting,
}
