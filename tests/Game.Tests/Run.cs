using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A run started from the menus as the player starts one (after MainMenu.Start), and what its level
/// lays along the road, set in the level data the host builds before the run starts.
/// </summary>
public static class Run
{
    public static Game Game { get { return Game.instance; } }

    public static CarController Car { get { return Game.instance.playerCar; } }

    public static float Cash { get { return ZombieStore.instance.FindCurrency("Cash").Stock; } }

    /// <summary>Missions, the level's tile, then (unless play is false) Play on the mission brief.</summary>
    public static void Mission(int level, bool play = true)
    {
        GuiManager.instance.ChangeGUI(GUIType.ModeSelection);
        Engine.Step(30);
        MainMenu.Tap(GUIType.ModeSelection, "Missions");
        MainMenu.Tap(Object.FindObjectsOfType<LevelButtonController>().First(b => b.level == level).gameObject);
        if (play) MainMenu.Tap(GUIType.MissionBrief, "Play");
    }

    /// <summary>Endless; the boosters' countdown runs out (buy, if given, is tapped during it) and the run starts.</summary>
    public static void Endless(params string[] buy)
    {
        GuiManager.instance.ChangeGUI(GUIType.ModeSelection);
        Engine.Step(30);
        MainMenu.Tap(GUIType.ModeSelection, "Endless");
        foreach (string booster in buy) MainMenu.Tap(GUIType.PowerUpSelection, booster);
        Engine.RunUntil(() => Game.gameState == eGameState.Play, 600);
        Engine.Step(30);
    }

    /// <summary>The level data of a spawner: 1 the endless run's, 1 + n mission n's, 10 the tutorial's.</summary>
    public static LevelModuleController Level(int spawner = 1)
    {
        return PrefabsList.instance.GetSpawners()[spawner].GetComponent<LevelModuleController>();
    }

    /// <summary>
    /// The level lays only these along its road. A level starts 10 m ahead of the car, so a run's
    /// first level starts at z 60.
    /// </summary>
    public static LevelModuleController Lay(int spawner, IEnumerable<ZombiePositionDef> zombies, IEnumerable<ObstaclePositionDef> obstacles)
    {
        LevelModuleController level = Level(spawner);
        level.zombieList = zombies.ToList();
        level.obstacleList = obstacles.ToList();
        return level;
    }

    /// <summary>A zombie standing at (x, z) from the level's start, hunting the car if told to.</summary>
    public static ZombiePositionDef Zombie(float x, float z, bool hunts = false, GameObject prefab = null)
    {
        return new ZombiePositionDef { position = new Vector3(x, 0f, z), zombies = new List<GameObject> { prefab ?? Scenes.Zombie() }, ia_active = hunts };
    }

    /// <summary>An obstacle at (x, z) from the level's start.</summary>
    public static ObstaclePositionDef Obstacle(float x, float z, GameObject prefab = null)
    {
        return new ObstaclePositionDef { position = new Vector3(x, 0f, z), obstacles = new List<GameObject> { prefab ?? Scenes.Obstacle("Barrier") } };
    }

    /// <summary>Rows of obstacles across the whole road, 100 m apart, from z on.</summary>
    public static IEnumerable<ObstaclePositionDef> Roadblocks(float z, int rows = 8)
    {
        GameObject barrier = Scenes.Obstacle("Barrier");
        return Enumerable.Range(0, rows).SelectMany(row => new[] { -6f, -3f, 0f, 3f, 6f }.Select(x => Obstacle(x, z + 100f * row, barrier)));
    }

    /// <summary>Frames until the car is past z (world), at most maxFrames.</summary>
    public static void To(float z, int maxFrames = 3000)
    {
        Engine.RunUntil(() => Car.transform.position.z >= z, maxFrames);
    }

    /// <summary>Frames until the car is wrecked on what the level lays; the run ends a second later.</summary>
    public static void Wreck()
    {
        Engine.RunUntil(() => Car.isCrashed, 3000);
        Engine.Step(60);
    }

    /// <summary>The health the zombie's bar shows.</summary>
    public static float Health(ZombieController zombie)
    {
        return zombie.GetComponentInChildren<HealthBar>().Health;
    }

    /// <summary>The zombies the level has laid so far that are still on the road, nearest first.</summary>
    public static ZombieController[] Zombies()
    {
        return Object.FindObjectsOfType<ZombieController>().Where(z => z.gameObject.activeInHierarchy && z.enabled).OrderBy(z => z.transform.position.z).ToArray();
    }
}
