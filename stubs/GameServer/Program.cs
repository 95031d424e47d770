// Stand-in for the game's server: starts it on 127.0.0.1 (port from --port N, else GAME_SERVER_PORT, else 5080) and waits.
namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var at = Array.IndexOf(args, "--port");
            var port = at >= 0 && at + 1 < args.Length ? int.Parse(args[at + 1]) : Server.ConfiguredPort;
            var server = Server.Start(port);
            Console.WriteLine("Game server stand-in listening on " + server.Url + " (catalogue version " + server.Catalogue.Version + ")");
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (_, _) => stop.Set();
            stop.Wait();
            server.Stop();
        }
    }
}
