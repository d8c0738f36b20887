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
        return Scenes.Obstacle("Barrier");
    }

    /// <summary>An obstacle from the pool, its wreck this far ahead of the car.</summary>
    public static GameObject Ahead(float meters)
    {
        GameObject group = GlobalPool.instance.GetElement(Obstacle(), Car.transform.position + Vector3.forward * meters, Quaternion.identity, false);
        return group.transform.GetChild(0).gameObject;
    }

    /// <summary>What the physics tells the car and what it meets (an obstacle, a zombie) when they touch.</summary>
    public static void Hit(GameObject other)
    {
        Collider them = other.GetComponent<Collider>();
        Vector3 point = them.bounds.ClosestPoint(Car.collider.bounds.center);
        Car.SendMessage("OnCollisionEnter", new Collision { collider = them, contacts = new[] { new ContactPoint { point = point, thisCollider = Car.collider, otherCollider = them } } });
        other.SendMessage("OnCollisionEnter", new Collision { collider = Car.collider, contacts = new[] { new ContactPoint { point = point, thisCollider = them, otherCollider = Car.collider } } });
    }

    /// <summary>
    /// A zombie from the pool as a level lays one, offset from the car on the road, with its
    /// hunting on or off; a frame later it stands there at full health.
    /// </summary>
    public static ZombieController Zombie(GameObject prefab, float x, float z, bool hunts = false)
    {
        Vector3 at = new Vector3(Car.transform.position.x + x, 0f, Car.transform.position.z + z);
        ZombieController zombie = GlobalPool.instance.GetElement(prefab, at, Quaternion.identity, false).GetComponent<ZombieController>();
        zombie.MoveBoundaries = new Bounds(at, new Vector3(6f, 0f, 6f));
        zombie.IAactive = hunts;
        Engine.Step();
        return zombie;
    }

    /// <summary>A hunting zombie by the road just ahead on one side (-1 left, 1 right), driven past and landed on the car.</summary>
    public static ZombieController Jumper(GameObject prefab, float side)
    {
        ZombieController zombie = Zombie(prefab, 3f * side, 4f, hunts: true);
        Drive(6f);
        Land(zombie);
        return zombie;
    }

    /// <summary>
    /// A zombie that has turned on the car chases it, moved as the physics would move it, jumps,
    /// and lands against the car's side, which both are told of.
    /// </summary>
    public static void Land(ZombieController zombie)
    {
        Engine.RunUntil(() => zombie.state == eEnemy.Chasing, 5);
        for (int frame = 0; frame < 30 && zombie.state == eEnemy.Chasing; frame++)
        {
            Vector3 target = zombie._currentMovePoint;
            zombie.transform.position = Vector3.MoveTowards(zombie.transform.position, new Vector3(target.x, 0f, target.z), 1f);
            Engine.Step();
        }
        Engine.RunUntil(() => zombie.state == eEnemy.OnAir, 5);
        float side = zombie.transform.position.x < Car.transform.position.x ? -1f : 1f;
        zombie.transform.position = Car.transform.position + new Vector3(1.5f * side, 0.2f, 0f);
        Hit(zombie.gameObject);
    }

    /// <summary>What the physics tells a zombie that touches something else than the car.</summary>
    public static void Touch(ZombieController zombie, GameObject other)
    {
        Collider them = other.GetComponent<Collider>();
        zombie.SendMessage("OnCollisionEnter", new Collision { collider = them, contacts = new[] { new ContactPoint { point = them.bounds.ClosestPoint(zombie.transform.position), thisCollider = zombie.collider, otherCollider = them } } });
    }

    /// <summary>The health the zombie's bar shows.</summary>
    public static float Health(ZombieController zombie)
    {
        return zombie.GetComponentInChildren<HealthBar>().Health;
    }

    /// <summary>Obstacles hit until the car is wrecked; the run ends a second later.</summary>
    public static void Wreck()
    {
        while (!Car.isCrashed) Hit(Ahead(2f));
        Engine.Step(60);
    }
}
