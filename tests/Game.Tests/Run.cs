using System.Linq;
using UnityEngine;

/// <summary>
/// A run started from the menus as the player starts one (after MainMenu.Start), the car moved
/// along the road as the physics would move it (the stand-in does not simulate), and the contacts
/// the physics would report.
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
        PointerEventArgs args;
        args.position = Vector2.zero;
        args.gameObject = Object.FindObjectsOfType<LevelButtonController>().First(b => b.level == level).gameObject;
        MainMenu.Screen(GUIType.LevelSelection).SendMessage("LevelButtonOnClick", args);
        Engine.Step(30);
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

    /// <summary>
    /// Moves the car forward a few meters a frame and, as the physics would, tells each trigger
    /// the car enters on the way (a road's spawner, a checkpoint, the goal).
    /// </summary>
    public static void Drive(float meters)
    {
        for (float done = 0f; done < meters; done += 5f)
        {
            Bounds from = Car.collider.bounds, swept = from;
            Car.transform.position += Vector3.forward * Mathf.Min(5f, meters - done);
            swept.Encapsulate(Car.collider.bounds);
            foreach (Collider trigger in Object.FindObjectsOfType<Collider>())
            {
                if (trigger.isTrigger && trigger.enabled && trigger.GetComponentInParent<CarController>() == null
                    && Overlap(swept, trigger.bounds) && !Overlap(from, trigger.bounds))
                    trigger.SendMessage("OnTriggerEnter", Car.collider, SendMessageOptions.DontRequireReceiver);
            }
            Engine.Step();
        }
    }

    static bool Overlap(Bounds a, Bounds b)
    {
        return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;
    }

    /// <summary>An obstacle as a level holds one: a pooled group with one damaging wreck.</summary>
    public static GameObject Obstacle()
    {
        return Engine.Prefab("Barrier", group =>
        {
            group.AddComponent<PoolObject>();
            group.AddComponent<ObstaclePoolManager>();
            GameObject wreck = Scenes.Object("Wreck", group);
            wreck.tag = "Obstacle";
            wreck.AddComponent<BoxCollider>();
            wreck.AddComponent<Rigidbody>();
            wreck.AddComponent<MeshRenderer>();
            wreck.AddComponent<ObstacleController>();
        });
    }

    /// <summary>An obstacle from the pool, its wreck this far ahead of the car.</summary>
    public static GameObject Ahead(float meters)
    {
        GameObject group = GlobalPool.instance.GetElement(Obstacle(), Car.transform.position + Vector3.forward * meters, Quaternion.identity, false);
        return group.transform.GetChild(0).gameObject;
    }

    /// <summary>What the physics tells the car and the obstacle when they meet.</summary>
    public static void Hit(GameObject obstacle)
    {
        var contact = new[] { new ContactPoint { point = obstacle.transform.position } };
        Car.SendMessage("OnCollisionEnter", new Collision { collider = obstacle.GetComponent<Collider>(), contacts = contact });
        obstacle.SendMessage("OnCollisionEnter", new Collision { collider = Car.collider, contacts = contact });
    }

    /// <summary>Obstacles hit until the car is wrecked; the run ends a second later.</summary>
    public static void Wreck()
    {
        while (!Car.isCrashed) Hit(Ahead(2f));
        Engine.Step(60);
    }
}
