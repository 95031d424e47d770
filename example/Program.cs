// The Unity player's stand-in: starts the game's server stand-in beside it (unless GAME_SERVER_URL names one),
// registers the scenes and prefabs, loads the first scene, then runs typed commands (click, drag, wait, load, show)
// until the input ends.
using System;
using Ralleno.Managers;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            GameServer.Server server = null;
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(UrlManager.ServerSetting)))
            {
                // The server beside the example keeps its players with the player's data, so a second start finds them.
                if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(GameServer.Server.StateSetting)))
                    Environment.SetEnvironmentVariable(GameServer.Server.StateSetting, System.IO.Path.Combine(Application.persistentDataPath, "server-players.json"));
                server = GameServer.Server.Start(GameServer.Server.ConfiguredPort);
                Environment.SetEnvironmentVariable(UrlManager.ServerSetting, server.Url);
            }
            Scenes.Register();
            UnityEngine.SceneManagement.SceneManager.LoadScene(Scenes.First);
            Player.Settle();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!Host.Run(line)) Console.WriteLine("unknown command: " + line + " (click <object>, drag <object> <x> <y>, wait <seconds>, load <scene>, show)");
            }
            server?.Stop();
            return 0;
        }
    }
}
