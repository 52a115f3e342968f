// Stand-in for the program's servers as one process: the data-server replacement, the licence-server
// stand-in and the feature-service stand-in, bound to 127.0.0.1 only.
// Usage: dotnet run --project stubs/Servers -- --urls http://127.0.0.1:5080
using System;

namespace Servers
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string url = "http://127.0.0.1:5080";
            for (int i = 0; i < args.Length - 1; i++)
            {
                if (args[i] == "--urls")
                {
                    url = args[i + 1];
                }
            }

            ServerApp server = ServerApp.Start(url);
            Console.WriteLine("Servers listening on " + server.Url + " (data files in " + server.Store.FilesFolder + ")");
            Console.WriteLine("Licence server: " + server.Url + "  Data server: " + server.Url + "  Feature service: " + server.Url + FeatureService.Path);

            // Ctrl+C or SIGTERM stops the app.
            server.WaitForShutdown();
            server.Stop();
            return 0;
        }
    }
}
