/*
 * Holds a single fixed-point body offset.
 */
using FarseerPhysics.Dynamics.Joints;
using TrueSync;

public class ZCJointData
{
    public FP bodyOffset;
}
