// Stands in for the game's server side: the game server (HTTP requests and TCP rooms) and the
// CDN that serves the asset bundles. A plain stand-in on 127.0.0.1, not a rebuilt game server:
// it keeps the players' state in memory and answers with what the client reads.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        // GameServer [settings.json]
        public static int Main(string[] args)
        {
            string file = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "settings.json");
            Settings settings = Settings.Load(file);

            Catalog.Instance = new Catalog(settings, Path.Combine(Path.GetDirectoryName(Path.GetFullPath(file)), "catalog.json"));
            Game.Instance = new Game(settings);
            HttpServer http = new HttpServer(settings);
            TcpServer tcp = new TcpServer(settings);
            http.Start();
            tcp.Start();
            Console.WriteLine("game server stand-in: http://{0}:{1}/  cdn http://{0}:{1}{2}  tcp {0}:{3}",
                settings.host, settings.httpPort, settings.cdnPath, settings.tcpPort);

            ManualResetEvent quit = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => quit.Set();
            quit.WaitOne();

            tcp.Stop();
            http.Stop();
            return 0;
        }
    }
}
