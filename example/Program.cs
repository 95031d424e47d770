// The Unity player's stand-in: registers the scenes and prefabs, loads the first scene, then runs typed commands
// (click, drag, wait, load, show) until the input ends.
using System;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Scenes.Register();
            UnityEngine.SceneManagement.SceneManager.LoadScene(Scenes.First);
            Player.Settle();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!Host.Run(line)) Console.WriteLine("unknown command: " + line + " (click <object>, drag <object> <x> <y>, wait <seconds>, load <scene>, show)");
            }
            return 0;
        }
    }
}
