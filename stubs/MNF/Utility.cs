// Stand-in for the MNF networking library (MNF.Utility and MNF.LogManager): enum tables, end points, logging.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace MNF
{
    public static class Utility
    {
        /// <summary>Each value of the enum as an int, with its name.</summary>
        public static Dictionary<int, string> EnumDictionary<TEnum>()
        {
            Dictionary<int, string> result = new Dictionary<int, string>();
            foreach (object value in Enum.GetValues(typeof(TEnum)))
            {
                result[Convert.ToInt32(value)] = Enum.GetName(typeof(TEnum), value);
            }
            return result;
        }

        /// <summary>An empty ip means any local address; a host name is looked up (IPv4 first).</summary>
        public static IPEndPoint getIPEndPoint(string ip, string port)
        {
            IPAddress address;
            if (string.IsNullOrEmpty(ip))
            {
                address = IPAddress.Any;
            }
            else if (!IPAddress.TryParse(ip, out address))
            {
                IPAddress[] found = Dns.GetHostAddresses(ip);
                address = Array.Find(found, a => a.AddressFamily == AddressFamily.InterNetwork) ?? found[0];
            }
            return new IPEndPoint(address, int.Parse(port));
        }
    }

    public class LogManager
    {
        public void WriteException(Exception e, string format, params object[] args)
        {
            UnityEngine.Debug.LogError("[MNF] " + string.Format(format, args) + "\n" + e);
        }

        internal void WriteError(string message)
        {
            UnityEngine.Debug.LogError("[MNF] " + message);
        }
    }
}
