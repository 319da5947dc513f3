// Stand-in for a MongoDB server: starts MongoStandInServer on loopback until the process is stopped.
// Usage: dotnet run --project stubs/MongoStandIn -- --port 27018 --user <user> --password <password>
using System;
using System.Threading;

namespace MongoStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Defaults to port 27018, not the real server's 27017.
            int port = 27018;
            string user = null;
            string password = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--user": user = args[i + 1]; break;
                    case "--password": password = args[i + 1]; break;
                    default: Console.Error.WriteLine($"Unknown option {args[i]}"); return 2;
                }
            }
            if (user == null || password == null)
            {
                Console.Error.WriteLine("Usage: MongoStandIn [--port N] --user USER --password PASSWORD");
                return 2;
            }

            using (var server = new MongoStandInServer(user, password))
            {
                server.Start(port);
                Console.WriteLine($"MongoDB stand-in listening on localhost:{server.Port}");
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                stop.WaitOne();
            }
            return 0;
        }
    }
}
