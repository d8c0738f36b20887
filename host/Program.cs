// The start: does what Unity does for the game and no more. It sets the data folder, registers the
// scene builders, loads the first scene and runs frames until the main menu is up, printing the log
// and, once each scene has settled, its active objects with the text of their TextMeshes.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    const int SettleFrames = 3;
    const int MaxFrames = 600;

    public static int Main(string[] args)
    {
        string dataPath = args.Length > 0 ? args[0]
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "zombie-road");
        Engine.Reset(dataPath);
        Scenes.RegisterAll();
        Engine.LoadScene(Scenes.First);

        string scene = Application.loadedLevelName;
        int settled = 0;
        for (int frame = 0; frame < MaxFrames; frame++)
        {
            Engine.Step();
            if (Application.loadedLevelName != scene)
            {
                scene = Application.loadedLevelName;
                settled = 0;
            }
            if (++settled != SettleFrames) continue;
            Console.WriteLine("---- " + scene + " ----");
            Console.Write(Scenes.Describe());
            if (scene == Scenes.MainMenu) return 0;
        }
        Console.WriteLine("The main menu did not come up within " + MaxFrames + " frames.");
        return 1;
    }
}
