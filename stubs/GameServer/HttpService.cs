// Stand-in for the game's HTTP account service: answers the requests of HttpRequestHandler.cs
// (session/withSDK, session/withAT, up, profile/rename, avatar/equip, rank/level, rank/kill,
// rank/detail, balance) from a small in-memory store of players. Listens on 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using Weldarix.JSON;

namespace GameServer
{
    public class Player
    {
        public int UserId;
        public string NickName;
        public string SdkToken;
        public string DeviceId;
        public string AccessToken;
        public string SessionToken;
        public int Avatar;
        public int Coin = 100;
        public int Gem = 10;
        public int Level = 1;
        public int Score;
        public int Kills;
        public int Matches;
        public int Wins;
    }

    public class HttpService
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly List<Player> players = new List<Player>();
        private readonly object storeLock = new object();

        public HttpService(string prefix)
        {
            listener.Prefixes.Add(prefix);
        }

        public void Start()
        {
            listener.Start();
            listener.BeginGetContext(OnContext, null);
        }

        public void Stop()
        {
            listener.Close();
        }

        private void OnContext(IAsyncResult ar)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(ar);
                listener.BeginGetContext(OnContext, null);
            }
            catch (Exception)
            {
                return; // listener closed
            }
            string service = context.Request.Url.AbsolutePath;
            service = service.Substring(service.IndexOf("/zcgo/", StringComparison.Ordinal) + 6);
            JSONObject body = ReadBody(context.Request);
            JSONObject reply;
            lock (storeLock)
            {
                reply = body == null ? Error("badRequest", "body is not JSON") : Answer(service, body);
            }
            Console.WriteLine("[http] " + service + " -> " + reply);
            byte[] bytes = Encoding.UTF8.GetBytes(reply.ToString());
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static JSONObject ReadBody(HttpListenerRequest request)
        {
            Stream stream = request.InputStream;
            if ("deflate".Equals(request.Headers["Content-Encoding"]))
            {
                stream = new DeflateStream(stream, CompressionMode.Decompress);
            }
            string text = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
            return text.Length == 0 ? new JSONObject() : JSONObject.Parse(text);
        }

        private JSONObject Answer(string service, JSONObject body)
        {
            switch (service)
            {
                case "up":
                    return new JSONObject { { "status", "up" } };
                case "session/withSDK":
                    return NewSession(body.ContainsKey("token") ? players.Find(p => p.SdkToken == body.GetString("token")) : null, body, true);
                case "session/withAT":
                    return NewSession(body.ContainsKey("accessToken") ? players.Find(p => p.AccessToken == body.GetString("accessToken")) : null, body, false);
            }
            Player player = body.ContainsKey("sessionToken") ? players.Find(p => p.SessionToken == body.GetString("sessionToken")) : null;
            if (player == null)
            {
                return Error("session", "no such session");
            }
            switch (service)
            {
                case "profile/rename":
                    return Rename(player, body.GetString("newName"));
                case "avatar/equip":
                    player.Avatar = (int)body.GetNumber("avatarId");
                    return new JSONObject { { "gamestate", GameState(player) } };
                case "rank/level":
                    return Ranking(player, players.OrderByDescending(p => p.Score).ToList(), "score", p => p.Score);
                case "rank/kill":
                    return Ranking(player, players.OrderByDescending(p => p.Kills).ToList(), "kill", p => p.Kills);
                case "rank/detail":
                    return Detail(players.Find(p => p.UserId == (int)body.GetNumber("playerId")));
                case "balance":
                    return Balance(player, (int)body.GetNumber("resultIndex"), (int)body.GetNumber("totalKill"));
            }
            return Error("service", "unknown service " + service);
        }

        private JSONObject NewSession(Player player, JSONObject body, bool sdk)
        {
            JSONObject userData = body.ContainsKey("userData") ? body.GetObject("userData") : new JSONObject();
            if (sdk && !body.ContainsKey("token"))
            {
                return Error("token", "no SDK token");
            }
            if (player == null)
            {
                player = new Player
                {
                    UserId = 10000 + players.Count + 1,
                    SdkToken = sdk ? body.GetString("token") : null,
                    DeviceId = userData.ContainsKey("deviceId") ? userData.GetString("deviceId") : "",
                    AccessToken = Guid.NewGuid().ToString("N"),
                };
                player.NickName = body.ContainsKey("nickName") ? body.GetString("nickName") : "player" + player.UserId;
                players.Add(player);
            }
            player.SessionToken = Guid.NewGuid().ToString("N");
            return new JSONObject
            {
                { "userId", player.UserId },
                { "sessionToken", player.SessionToken },
                { "accessToken", player.AccessToken },
                { "gamestate", GameState(player) },
                { "profile", Profile(player) },
                { "rank", new JSONObject { { "level", player.Level }, { "score", player.Score }, { "kills", player.Kills }, { "lvupMatch", 0 } } },
            };
        }

        private JSONObject Rename(Player player, string newName)
        {
            string status = "SUCCEED";
            if (string.IsNullOrEmpty(newName) || newName.IndexOfAny(new[] { '\'', '"' }) >= 0)
            {
                status = "BLACKWORD";
            }
            else if (newName.Length > 14)
            {
                status = "LENGTHOVER";
            }
            else if (players.Exists(p => p != player && p.NickName == newName))
            {
                status = "DUPLICATED";
            }
            else
            {
                player.NickName = newName;
            }
            return new JSONObject { { "status", status }, { "profile", Profile(player) } };
        }

        private static JSONObject Ranking(Player player, List<Player> order, string key, Func<Player, int> value)
        {
            JSONArray tops = new JSONArray();
            foreach (Player p in order)
            {
                tops.Add(new JSONObject { { "userId", p.UserId }, { key, value(p) }, { "icon", p.Avatar }, { "nickName", p.NickName } });
            }
            return new JSONObject { { "tops", tops }, { "userRank", order.IndexOf(player) + 1 } };
        }

        private static JSONObject Detail(Player player)
        {
            if (player == null)
            {
                return Error("player", "no such player");
            }
            JSONArray statistics = new JSONArray();
            statistics.Add(new JSONObject { { "id", "match_count" }, { "count", player.Matches } });
            statistics.Add(new JSONObject { { "id", "champion_count" }, { "count", player.Wins } });
            statistics.Add(new JSONObject { { "id", "kill_count" }, { "count", player.Kills } });
            return new JSONObject { { "statistics", statistics } };
        }

        // A match adds 30 points for first place, 10 less for each place behind, and 5 a kill.
        private static JSONObject Balance(Player player, int resultIndex, int kills)
        {
            player.Matches++;
            player.Wins += resultIndex == 0 ? 1 : 0;
            player.Kills += kills;
            player.Score = Math.Max(0, player.Score + 30 - 10 * resultIndex + 5 * kills);
            player.Level = 1 + player.Score / 100;
            return new JSONObject { { "rank", new JSONObject { { "level", player.Level }, { "score", player.Score }, { "kills", player.Kills } } } };
        }

        private static JSONObject GameState(Player player)
        {
            return new JSONObject { { "coin", player.Coin }, { "gem", player.Gem }, { "body", 0 }, { "avatar", player.Avatar } };
        }

        private static JSONObject Profile(Player player)
        {
            return new JSONObject { { "nickName", player.NickName }, { "icon", player.Avatar }, { "iconSlot", 0 }, { "medal", 0 } };
        }

        private static JSONObject Error(string code, string message)
        {
            return new JSONObject { { "error", new JSONObject { { "code", code }, { "message", message } } } };
        }
    }
}
