/// <summary>
/// How a particle disappears.
/// </summary>
public enum ParticleFadeTypes
{
    kParticleFadeTypeFade,
    kParticleFadeTypeFadeAndScale,
    kParticleFadeTypeFrameByFrameOut,
    kParticleFadeTypeScale,
    kParticleFadeTypeScaleY,
}
