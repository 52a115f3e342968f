// The start: the shortest host that plays the engine's part for the program's first scenes.
// Usage: Start <licence server address> [<e-mail> <password>] [--data <folder>]
// It resets the engine stand-in with the data folder (default ./StartData), points the InitConfig asset's licence
// address at the given server, sends the requests for outside hosts to the same servers, registers the first and
// Login scenes, then starts at scene index 0 and delivers the e-mail, password and login clicks. It prints every
// dialog text the program shows and every URL it opens.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;

namespace Start
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var positional = new List<string>();
            string dataFolder = Path.Combine(Directory.GetCurrentDirectory(), "StartData");
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) dataFolder = Path.GetFullPath(args[++i]);
                else positional.Add(args[i]);
            }
            if (positional.Count < 1)
            {
                Console.Error.WriteLine("Usage: Start <licence server address> [<e-mail> <password>] [--data <folder>]");
                return 2;
            }

            Run(positional[0], positional.Count > 1 ? positional[1] : null, positional.Count > 2 ? positional[2] : null, dataFolder, Console.WriteLine);
            return 0;
        }

        // The whole start; returns the printed dialog and URL lines.
        public static List<string> Run(string licenceServer, string email, string password, string dataFolder, Action<string> print)
        {
            Directory.CreateDirectory(dataFolder);
            Player.Reset(dataFolder);
            Resources.Load<InitConfig>("InitConfig").LicenseWAN = licenceServer.TrimEnd('/');
            Player.OutsideHostsAddress = licenceServer;
            StartScenes.RegisterScenes();

            var session = new StartSession(print);
            session.Run(email, password);
            return session.Transcript;
        }
    }
}
