// Stand-in for the game server: the HTTP plumbing (System.Net.HttpListener on loopback, form bodies in, JSON arrays or plain pages out).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServerStandIn
{
    public class GameServer
    {
        public const int DefaultPotSeconds = 86400;

        private readonly Handlers _handlers;
        private HttpListener _listener;
        private Thread _thread;

        public int Port { get; private set; }

        /// <summary>What the server holds; a test reads it, or sets it up as another device or the draw schedule would.</summary>
        public readonly ServerState State;

        /// <summary>
        /// Port 0 picks a free loopback port. potSeconds is the length of a pot, from one draw to the next;
        /// levelTickets the lifetime tickets that make one level.
        /// </summary>
        public GameServer(int port, int potSeconds = DefaultPotSeconds, long levelTickets = ServerState.DefaultLevelTickets)
        {
            Port = port;
            if (Port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            State = new ServerState(potSeconds, levelTickets);
            _handlers = new Handlers(State);
        }

        public void Start()
        {
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://localhost:" + Port + "/");
            _listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        public void Stop()
        {
            _listener.Close();
            _thread.Join();
        }

        /// <summary>
        /// Answers one request at a time, so the state needs no locks. Every answer is HTTP 200: a page the code fetches, else a REST call's JSON.
        /// </summary>
        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                string path = Uri.UnescapeDataString(context.Request.RawUrl.Split('?')[0]);
                string json;
                string page = _handlers.Page(path);
                try
                {
                    json = page ?? _handlers.Handle(path, ParseForm(new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd()));
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                    json = "[{\"code\":-1}]";
                }
                Console.WriteLine(path + " -> " + json.Substring(0, Math.Min(json.Length, 60)));

                try
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(json);
                    context.Response.StatusCode = 200;
                    context.Response.ContentType = page == null ? "application/json; charset=utf-8" : path.EndsWith(".mp4", StringComparison.Ordinal) ? "video/mp4" : "text/html; charset=utf-8";
                    context.Response.ContentLength64 = bytes.Length;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
                catch (Exception)
                {
                    context.Response.Abort();
                }
            }
        }

        /// <summary>
        /// Reads an application/x-www-form-urlencoded body.
        /// </summary>
        private static Dictionary<string, string> ParseForm(string body)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                form[key] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return form;
        }
    }
}
