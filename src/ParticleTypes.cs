/// <summary>
/// Which particle set a level uses.
/// </summary>
public enum ParticleTypes
{
    kParticleTypeGround,
    kParticleTypeSwamp,
}
