using UnityEngine;

/// <summary>Objects that several test files need in the scene, built as the scene file holds them.</summary>
public static class TestScene
{
    /// <summary>PrefabsList as the first scene holds it: Configuration reads the mission count from it.</summary>
    public static void Prefabs()
    {
        Engine.Build(() => Scenes.BuildPrefabsList(Scenes.Object("PrefabsList")));
    }
}
