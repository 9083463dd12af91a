// Stand-in for the game's servers: starts the HTTP account service and the TCP (and UDP) lockstep server
// on 127.0.0.1, at the addresses the game reads from GAME_HTTP_SERVER and GAME_SERVER_PORT.
// Options: --room-size N (players in a match, robots fill it; 4), --match-wait S (seconds to wait
// for more players; 3), --match-seconds S (match length; 300).
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string http = Environment.GetEnvironmentVariable("GAME_HTTP_SERVER") ?? "http://127.0.0.1:8080/zcgo/";
            int port = int.Parse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "9999");
            int roomSize = int.Parse(Option(args, "--room-size", "4"));
            int matchWait = (int)(double.Parse(Option(args, "--match-wait", "3")) * 1000);
            ushort matchSeconds = ushort.Parse(Option(args, "--match-seconds", "300"));

            new HttpService(http).Start();
            new LockstepServer(port, roomSize, matchWait, matchSeconds).Start();
            Console.WriteLine("game server stand-in: http " + http + ", tcp and udp 127.0.0.1:" + port);
            Thread.Sleep(Timeout.Infinite);
        }

        private static string Option(string[] args, string name, string fallback)
        {
            int i = Array.IndexOf(args, name);
            return i >= 0 && i + 1 < args.Length ? args[i + 1] : fallback;
        }
    }
}
