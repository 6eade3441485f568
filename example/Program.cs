using System;
using UnityEngine;

namespace Weltavex
{
    // The start: does Unity's part (builds the scene, runs the loop) and reads a player's commands.
    public static class Program
    {
        public static void Main(string[] args)
        {
            string prefs = "weltavex.prefs";
            bool phone = false;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--prefs" && i + 1 < args.Length)
                    prefs = args[++i];
                else if (args[i] == "--phone")
                    phone = true;
            }

            SceneBuilder.Build(prefs, phone);
            var player = new Player(Console.Out);
            Console.WriteLine("Weltavex is running. Type 'help' for the commands.");
            string line;
            while ((line = Console.ReadLine()) != null && player.Do(line))
            {
            }
            Engine.ApplicationPause(true);
        }
    }
}
