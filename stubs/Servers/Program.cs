// Stand-in for the program's servers as one process: the data-server replacement, the licence-server
// stand-in and the feature-service stand-in, bound to 127.0.0.1 only.
// Usage: dotnet run --project stubs/Servers -- --urls http://127.0.0.1:5080 [--session <userId>:<token>]
// (--session makes a user and session known to the data server, as a test does with
// DataStore.RegisterSession; the licence stand-in still refuses every login.)
using System;

namespace Servers
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string url = "http://127.0.0.1:5080";
            string session = null;
            for (int i = 0; i < args.Length - 1; i++)
            {
                if (args[i] == "--urls")
                {
                    url = args[i + 1];
                }
                else if (args[i] == "--session")
                {
                    session = args[i + 1];
                }
            }

            ServerApp server = ServerApp.Start(url);
            if (session != null)
            {
                string[] parts = session.Split(':', 2);
                server.Store.RegisterSession(int.Parse(parts[0]), parts[1]);
            }
            Console.WriteLine("Servers listening on " + server.Url + " (data files in " + server.Store.FilesFolder + ")");
            Console.WriteLine("Licence server: " + server.Url + "  Data server: " + server.Url + "  Feature service: " + server.Url + FeatureService.Path);

            // Ctrl+C or SIGTERM stops the app.
            server.WaitForShutdown();
            server.Stop();
            return 0;
        }
    }
}
