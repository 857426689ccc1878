// Stand-in for the game's server: starts it from the command line.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        /// <summary>
        /// Arguments: [port] (default 5080) [--version X] (default "1.0.0").
        /// </summary>
        public static void Main(string[] args)
        {
            int port = 5080;
            string version = "1.0.0";
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--version" && i + 1 < args.Length)
                {
                    version = args[++i];
                }
                else if (int.TryParse(args[i], out int number))
                {
                    port = number;
                }
            }
            using (Server server = new Server(port) { Version = version })
            {
                server.Start();
                Console.WriteLine("Game server stand-in on " + server.Url + ", version " + version);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
