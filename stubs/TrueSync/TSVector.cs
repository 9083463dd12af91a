// Stand-in for TrueSync (TrueSync.TSVector): a 3D vector of FP; the game only passes it to FSHelper.
namespace TrueSync
{
    public struct TSVector
    {
        public FP x;
        public FP y;
        public FP z;

        public TSVector(FP x, FP y, FP z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }
}
