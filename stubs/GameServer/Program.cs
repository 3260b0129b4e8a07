// Stand-in for the game's server (a separate program, not part of this project): the console start.
//   dotnet run --project stubs/GameServer -- --port 7770
// Listens on 127.0.0.1 until stdin closes (EOF) or Ctrl+C.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            ushort port = 7770;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length && ushort.TryParse(args[i + 1], out ushort p))
                    port = p;
                else if (args[i] == "--port")
                {
                    Console.Error.WriteLine("usage: GameServer [--port PORT]   (default 7770; 0 picks a free port)");
                    return 2;
                }
            }

            var server = new Server();
            port = server.Start(port);
            Console.WriteLine($"listening on 127.0.0.1:{port}");

            var done = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; done.Set(); };
            new Thread(() => { while (Console.In.ReadLine() != null) { } done.Set(); }) { IsBackground = true }.Start();
            done.Wait();

            server.Stop();
            Console.WriteLine("stopped");
            return 0;
        }
    }
}
