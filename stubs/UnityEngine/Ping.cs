// Stand-in for the Unity engine: Ping, a real ICMP echo to the host that Hosts maps the address to (none while the phone has no network). Renders nothing.
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class Ping
    {
        private volatile bool _isDone;
        private int _time = -1;

        /// <summary>Like Unity's, it takes an IP address only; anything else fails.</summary>
        public Ping(string address)
        {
            EngineLoop.AddPending(Task.Run(() => Send(address)));
        }

        public bool isDone => _isDone;

        /// <summary>Round trip in ms, -1 until done or on failure; a reply that came back counts at least 1 ms.</summary>
        public int time => _isDone ? _time : -1;

        public void DestroyPing()
        {
        }

        private async Task Send(string address)
        {
            try
            {
                string baseUrl = IPAddress.TryParse(address, out _) ? Hosts.BaseUrl(address) : null;
                if (baseUrl == null || Application.internetReachability == NetworkReachability.NotReachable)
                {
                    return;
                }

                IPAddress[] ips = await Dns.GetHostAddressesAsync(new Uri(baseUrl).Host).ConfigureAwait(false);
                IPAddress target = Array.Find(ips, ip => ip.AddressFamily == AddressFamily.InterNetwork) ?? ips[0];
                using (System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping())
                {
                    PingReply reply = await ping.SendPingAsync(target, 3000).ConfigureAwait(false);
                    if (reply.Status == IPStatus.Success)
                    {
                        _time = Math.Max(1, (int)reply.RoundtripTime);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                _isDone = true;
            }
        }
    }
}
