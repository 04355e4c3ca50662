// Registers scene 0 (the menu) and scenes 1 to 10 (the levels) and starts the game.
using UnityEngine;

namespace GameHost
{
    public static class Scenes
    {
        public static void Register()
        {
            LayerMask.DefineLayer("IgnoreWallClipping", 8);
            LayerMask.DefineLayer("Manhoos", 9);
            Engine.RegisterScene(0, MenuScene.Build);
            for (int i = 1; i <= 10; i++) Engine.RegisterScene(i, LevelScene.Build);
        }

        /// <summary>Loads scene 0 and runs its first frame, as the player sees it start.</summary>
        public static void Start()
        {
            Engine.LoadSceneNow(0);
            Engine.Step();
        }
    }
}
