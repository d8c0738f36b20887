using UnityEngine;

/// <summary>Objects that several test files need in the scene, built as the scene file holds them.</summary>
public static class TestScene
{
    /// <summary>PrefabsList with blank spawners: Configuration reads the mission count from it.</summary>
    public static void Prefabs()
    {
        Engine.Build(() => Scenes.Add<PrefabsList>(Scenes.Object("PrefabsList"),
            "Spawners", Scenes.Placeholders("Tutorial", "Mission1", "Mission2", "Endless", "FreeDrive")));
    }
}
