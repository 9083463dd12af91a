// The start: does the engine's part and no more. It loads the first scene (Splash, or the one given, as pressing
// Play on an open scene), whose objects start everything, and runs the engine stand-in's player loop at its fixed
// frame rate, in real time, until it is stopped or the given number of seconds of game time has passed. Meanwhile
// it reads the player's commands from standard input, one a line, and applies one before each frame (see
// Commands); with standard input at its end it just runs.
// Usage: dotnet run --project host [-- [seconds] [scene]]
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        double seconds = double.PositiveInfinity;
        string scene = "Splash";
        foreach (string arg in args)
        {
            double number;
            if (double.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                seconds = number;
            }
            else
            {
                scene = arg;
            }
        }
        Console.CancelKeyPress += (sender, e) => { e.Cancel = true; seconds = 0; };
        ConcurrentQueue<string> commands = new ConcurrentQueue<string>();
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                commands.Enqueue(line);
            }
        });
        reader.IsBackground = true;
        reader.Start();
        Stopwatch clock = Stopwatch.StartNew();
        EngineHost.LoadFirstScene(scene);
        while (Time.time < seconds)
        {
            string command;
            if (commands.TryDequeue(out command))
            {
                Commands.Run(command, Console.Out);
            }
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
