/*
 * For a Farseer ray cast, records the fraction of the latest hit on a body whose UserData is
 * LevelBodyData.
 */
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using TrueSync;

public class RayCastCallbackForExplosions
{
    public FP currentFixtrue;

    public RayCastCallbackForExplosions()
    {
        currentFixtrue = FP.Zero;
    }
    public FP CallbackForExplosion(Fixture fixture, TSVector2 point, TSVector2 normal, FP fraction)
    {
        Body body = fixture.Body;
        if (body.UserData != null && body.UserData is LevelBodyData)
        {
            currentFixtrue = (FP)fraction.AsFloat();
            // Returning the fraction clips the ray to this hit; returning one lets it pass other
            // bodies.
            return fraction;
        }
        return FP.One;
    }
}
