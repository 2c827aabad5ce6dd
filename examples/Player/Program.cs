// The start: the stand-in player. It loads the app's first scene (Login_Screen) or the scene named on the
// command line, runs frames, reads typed commands on standard input and prints what a player would see change.
using System;
using UnityEngine.StandIn;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string scene = "Login_Screen";
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) Engine.DataPath = args[++i];
                else if (args[i] == "--resources" && i + 1 < args.Length) Engine.ResourcesRoot = args[++i];
                else if (args[i] == "--help") { Console.WriteLine(Commands.Help); return 0; }
                else scene = args[i];
            }
            var driver = new Driver();
            driver.Start(scene);
            var commands = new Commands(driver, Console.Out);
            commands.PrintChanges();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                if (!commands.Run(line)) break;
            }
            return 0;
        }
    }
}
