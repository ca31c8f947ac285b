// The host's part: what Unity's editor and player would do before the first frame (prefabs as assets,
// the scenes in the build list, the first scene loaded).
using System.IO;
using UnityEngine;

namespace Example
{
    public static class Setup
    {
        public static void Run(string savePath)
        {
            Engine.Reset();
            Engine.PersistentDataPath = savePath;
            Directory.CreateDirectory(savePath + "/Level_Info");
            Engine.Build(Prefabs.Register);
            Engine.RegisterScene("MainScreenScene", Menu.Build);
            for (int n = 0; n <= Levels.Last; n++)
            {
                int level = n;
                Engine.RegisterScene("Level" + level, () => Levels.Build(level));
            }
            Engine.LoadScene("MainScreenScene");
        }
    }
}
