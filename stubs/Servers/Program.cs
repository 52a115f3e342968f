// Stand-in for the program's servers as one process: the data-server replacement, the licence-server
// stand-in, the feature-service stand-in and the stand-ins for the outside hosts, bound to 127.0.0.1 only.
// Usage: dotnet run --project stubs/Servers -- --urls http://127.0.0.1:5080 [--photos <folder of damage photos>]
using System;

namespace Servers
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string url = "http://127.0.0.1:5080";
            string photosFolder = null;
            for (int i = 0; i < args.Length - 1; i++)
            {
                if (args[i] == "--urls")
                {
                    url = args[i + 1];
                }
                else if (args[i] == "--photos")
                {
                    photosFolder = System.IO.Path.GetFullPath(args[i + 1]);
                }
            }

            ServerApp server = ServerApp.Start(url, photosFolder: photosFolder);
            Console.WriteLine("Servers listening on " + server.Url + " (data files in " + server.Store.FilesFolder + ")");
            Console.WriteLine("Licence server: " + server.Url + "  Data server: " + server.Url + "  Feature service: " + server.Url + FeatureService.Path);
            Console.WriteLine("Outside hosts (place search, damage photos, map tiles): " + server.Url + "/<host>/...");

            // Ctrl+C or SIGTERM stops the app.
            server.WaitForShutdown();
            server.Stop();
            return 0;
        }
    }
}
