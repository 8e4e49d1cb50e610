// Stand-in for the game server: starts it on the client's TEST_LOCAL_HOST (http://localhost:8080) or on the port given.
using System;
using System.Threading;

namespace GameServerStandIn
{
    public static class Program
    {
        /// <summary>
        /// Arguments: [port, default 8080] [pot length in seconds, default one day] [level width in lifetime tickets, default 1000]
        /// [newest app version] [lowest app version accepted] (both default to the client's own, 1.0.9).
        /// Runs until Ctrl+C or kill.
        /// </summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            int potSeconds = args.Length > 1 ? int.Parse(args[1]) : GameServer.DefaultPotSeconds;
            long levelTickets = args.Length > 2 ? long.Parse(args[2]) : ServerState.DefaultLevelTickets;
            GameServer server = new GameServer(port, potSeconds, levelTickets);
            server.State.NewestVersion = args.Length > 3 ? args[3] : ServerState.AppVersion;
            server.State.LowestVersion = args.Length > 4 ? args[4] : ServerState.AppVersion;
            server.Start();
            Console.WriteLine("Game server stand-in listening on http://localhost:" + server.Port + "/wgr/rest");

            ManualResetEvent quit = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                quit.Set();
            };
            quit.WaitOne();
            server.Stop();
        }
    }
}
