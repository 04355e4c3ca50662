// Scenes 1 to 10: one level layout, built in code as the scene files would hold it.
using UnityEngine;
using static GameHost.Build;

namespace GameHost
{
    public static class LevelScene
    {
        public static void Build()
        {
            Obj("Level" + Application.loadedLevel);
        }
    }
}
