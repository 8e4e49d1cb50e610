// Stand-in for the device's hosts file (not a Unity type): maps every host the code names to this machine. Renders nothing.
using System;

namespace UnityEngine
{
    /// <summary>
    /// The GAME_HOSTS setting: "host=baseUrl;host=baseUrl;*=baseUrl". WWW sends scheme://host[:port] of every URL
    /// to the base URL mapped for its host (or "*"); Ping pings the mapped base URL's host. A host with no mapping
    /// is not reached at all.
    /// </summary>
    public static class Hosts
    {
        public static string Map = Environment.GetEnvironmentVariable("GAME_HOSTS") ?? "*=http://localhost:8080";

        /// <summary>The base URL mapped for the host, or null.</summary>
        internal static string BaseUrl(string host)
        {
            string any = null;
            foreach (string entry in Map.Split(';'))
            {
                int eq = entry.IndexOf('=');
                if (eq < 0)
                {
                    continue;
                }

                string key = entry.Substring(0, eq).Trim();
                if (key.Equals(host, StringComparison.OrdinalIgnoreCase))
                {
                    return entry.Substring(eq + 1).Trim();
                }

                if (key == "*")
                {
                    any = entry.Substring(eq + 1).Trim();
                }
            }

            return any;
        }

        /// <summary>The URL with its scheme://host[:port] replaced by the mapped base URL, or null.</summary>
        internal static string Rewrite(string url)
        {
            int start = url.IndexOf("://", StringComparison.Ordinal);
            if (start < 0)
            {
                return null;
            }

            start += 3;
            int end = url.IndexOfAny(new[] { '/', '?', '#' }, start);
            if (end < 0)
            {
                end = url.Length;
            }

            string host = url.Substring(start, end - start);
            int colon = host.LastIndexOf(':');
            string baseUrl = BaseUrl(colon < 0 ? host : host.Substring(0, colon));
            return baseUrl == null ? null : baseUrl.TrimEnd('/') + url.Substring(end);
        }
    }
}
