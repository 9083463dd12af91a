// Stand-in for the physics engine (FarseerPhysics.Settings, FarseerPhysics.DebugViewFlags): global switches.
using System;

namespace FarseerPhysics
{
    public static class Settings
    {
        /// <summary>True when the game steps the world from FixedUpdate instead of Update.</summary>
        public static bool FixedUpdate;

        // Solver iteration counts; the stand-in has no iterative solver, they are only held.
        public static int VelocityIterations = 8;
        public static int PositionIterations = 3;
    }

    [Flags]
    public enum DebugViewFlags
    {
        CenterOfMass = 1 << 0,
        DebugPanel = 1 << 1,
        ContactPoints = 1 << 2,
        ContactNormals = 1 << 3
    }
}
