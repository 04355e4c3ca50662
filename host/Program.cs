// The host: the part that Unity plays in the real game. It registers the scenes, runs the frame
// loop and reads typed commands from standard input, one a line.
using System;
using UnityEngine;

namespace GameHost
{
    public static class Program
    {
        public static int Main()
        {
            bool quit = false;
            Engine.QuitRequested = _ => quit = true;
            Scenes.Register();
            Scenes.Start();
            string line;
            while (!quit && (line = Console.ReadLine()) != null)
                Commands.Execute(line, () => quit);
            return 0;
        }
    }
}
