using UnityEngine;

/// <summary>
/// Frame-length ratios in units of 1/60 s. The logic-frame ratio drives every simulation timer;
/// the render-frame ratio only smooths visuals.
/// </summary>
public class FPSManager
{
    public static readonly FPSManager sharedManager = new FPSManager();

    /// <summary>
    /// One logic frame in 1/60 s: 2 at LogicFrame.ServerFrameRate 30.
    /// </summary>
    public readonly float LFPSRatio = 60f / LogicFrame.ServerFrameRate;

    /// <summary>
    /// The same length as a whole number, for the simulation's timers: the int and float counters
    /// add it as they are, and FP ones convert it exactly.
    /// </summary>
    public readonly int LFPSRatioTS = 60 / (int)LogicFrame.ServerFrameRate;

    /// <summary>
    /// The last render frame in 1/60 s.
    /// </summary>
    public float FPSRatio()
    {
        return Time.deltaTime * 60f;
    }
}
