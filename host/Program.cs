// The start: does the engine's part and no more. It loads the first scene, whose Splash starts
// everything, and runs the engine stand-in's player loop at its fixed frame rate, in real time,
// until it is stopped or the given number of seconds of game time has passed.
// Usage: dotnet run --project host [-- seconds]
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        double seconds = args.Length > 0 ? double.Parse(args[0], CultureInfo.InvariantCulture) : double.PositiveInfinity;
        Console.CancelKeyPress += (sender, e) => { e.Cancel = true; seconds = 0; };
        Stopwatch clock = Stopwatch.StartNew();
        EngineHost.LoadFirstScene("Splash");
        while (Time.time < seconds)
        {
            EngineHost.Step();
            int ahead = (int)(Time.time * 1000 - clock.ElapsedMilliseconds);
            if (ahead > 0)
            {
                Thread.Sleep(ahead);
            }
        }
        EngineHost.Quit();
    }
}
