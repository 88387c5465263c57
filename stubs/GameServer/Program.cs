// Stand-in for the game's servers (master, login and game server over TCP, update and asset server over HTTP),
// all on 127.0.0.1. Start: dotnet run --project stubs/GameServer [-- --port BASE]; typed 'notice TEXT' lines send notices.
using System;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int basePort = GameServerHost.DefaultBasePort;
            for (int i = 0; i + 1 < args.Length; i++)
                if (args[i] == "--port") basePort = int.Parse(args[i + 1]);
            using (var host = new GameServerHost(basePort))
            {
                host.Start();
                Console.WriteLine("GameServer: master {0}, login {1}, game {2}, http {3}, log {4} on 127.0.0.1",
                    host.MasterPort, host.LoginPort, host.GamePort, host.HttpPort, host.LogPort);
                Console.WriteLine("A line 'notice TEXT' sends an operator's notice to every player online; an empty line stops it"
                    + " (with its input redirected it runs until it is ended).");
                string line;
                while ((line = Console.ReadLine()) != null && (line.Length > 0 || Console.IsInputRedirected))
                {
                    if (line.StartsWith("notice ") && line.Substring(7).Trim().Length > 0)
                    {
                        host.Rewards.Notice("GM", line.Substring(7).Trim());
                        Console.WriteLine("GameServer: notice sent: {0}", line.Substring(7).Trim());
                    }
                    else if (line.Length > 0)
                        Console.WriteLine("GameServer: unknown command (notice TEXT)");
                }
                if (Console.IsInputRedirected) System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
        }
    }
}
