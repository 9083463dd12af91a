// Stand-in for the physics engine's float vector (Microsoft.Xna.Framework.FVector2); the game only passes it to FSHelper.
namespace Microsoft.Xna.Framework
{
    public struct FVector2
    {
        public float X;
        public float Y;

        public FVector2(float x, float y)
        {
            X = x;
            Y = y;
        }
    }
}
