// The start: what the Unity player does for the game, and no more (see GamePlayer).
// dotnet run --project player [-- --port BASE --data FOLDER]
using System;
using System.IO;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int basePort = GamePlayer.DefaultBasePort;
            string data = Path.Combine(Directory.GetCurrentDirectory(), "player-data");
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") basePort = int.Parse(args[i + 1]);
                else if (args[i] == "--data") data = args[i + 1];
            }
            var player = new GamePlayer(Console.Out);
            player.Boot(basePort, data);
            string line;
            while ((line = Console.ReadLine()) != null)
                if (!player.Execute(line)) return 0;
            while (!player.QuitRequested) player.RunFrame();
            return 0;
        }
    }
}
