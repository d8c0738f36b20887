// The prefabs PrefabsList holds, as their prefab files would: a car of each type with its weapons,
// the level spawners with the road, zombies and obstacles they lay. Models, sounds and effects are
// blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
    public static void BuildPrefabsList(GameObject go)
    {
        GameObject road = Road();
        GameObject[] weapons = Enum.GetValues(typeof(eWeaponType)).Cast<eWeaponType>().Select(Weapon).ToArray();
        Add<PrefabsList>(go,
            "PlayerCars", Enum.GetValues(typeof(ePlayerCarType)).Cast<ePlayerCarType>().Select(t => Car(t, weapons)).ToArray(),
            "Effects", Enum.GetValues(typeof(eEffectType)).Cast<eEffectType>().Select(Effect).ToArray(),
            "Spawners", Levels(road));
    }

    /// <summary>
    /// The spawner list by level: the menu's level, the endless run's level (which the endless
    /// controller lays again and again), eight missions with their objectives, zombies, obstacles
    /// and goal across the road, and the tutorial.
    /// </summary>
    public static GameObject[] Levels(GameObject road)
    {
        GameObject goal = Engine.Prefab("Goal", g =>
        {
            BoxCollider box = g.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(18f, 10f, 1f);
            g.AddComponent<GoalController>();
        });
        GameObject zombie = Zombie();
        GameObject[] obstacle = { Obstacle("Barrier"), Obstacle("Barrel", explodable: true) };
        var levels = new List<GameObject> { Level("Menu", road), Level("Endless", road, l => Lay(l, 24, 6, zombie, obstacle)) };
        for (int mission = 1; mission <= 8; mission++)
        {
            int n = mission;
            GameObject level = Level("Mission" + mission, road, l => Lay(l, 12 * n, 3 * n, zombie, obstacle));
            Set(level.GetComponent<LevelModuleController>(), "_achievements", new[]
            {
                new Achievement { type = AchievementType.ZombieKills, quantity = 10 * mission },
                new Achievement { type = AchievementType.TotalMetersDriven, quantity = 500 * mission },
                new Achievement { type = AchievementType.CarCrashes, quantity = mission },
            });
            level.GetComponent<LevelModuleController>().checkPoint = goal;
            levels.Add(level);
        }
        levels.Add(Level("Tutorial", road, l =>
        {
            Tutorial(l);
            Lay(l, 6, 3, zombie, obstacle);
        }));
        return levels.ToArray();
    }

    /// <summary>
    /// What a level lays along its road: the zombies in three lanes (the middle, 4 m left, 4 m
    /// right), evenly from 100 m to 100 m short of its end, each wandering within a block, every
    /// fourth hunting the car; the obstacles likewise, 30 m past, each place holding each of the
    /// obstacles given, of which the level picks one.
    /// </summary>
    static void Lay(GameObject level, int zombies, int obstacles, GameObject zombie, GameObject[] obstacle)
    {
        var module = level.GetComponent<LevelModuleController>();
        float[] lanes = { 0f, -4f, 4f };
        Func<int, int, Vector3> at = (i, count) => new Vector3(lanes[i % 3], 0f, 100f + (module.goalDistance - 200f) * i / count);
        module.zombieList = Enumerable.Range(0, zombies).Select(i => new ZombiePositionDef
        {
            position = at(i, zombies), zombies = new List<GameObject> { zombie }, moveBoundsSize = Vector2.one, ia_active = i % 4 == 3
        }).ToList();
        module.obstacleList = Enumerable.Range(0, obstacles).Select(i => new ObstaclePositionDef
        {
            position = at(i, obstacles) + Vector3.forward * 30f, obstacles = obstacle.ToList()
        }).ToList();
    }

    /// <summary>
    /// A pooled road segment, 400 long from its origin: the asphalt and, halfway, the trigger that
    /// asks Game for the next segment.
    /// </summary>
    public static GameObject Road()
    {
        return Engine.Prefab("Road", go =>
        {
            go.AddComponent<PoolObject>();
            GameObject asphalt = Object("Asphalt", go);
            asphalt.AddComponent<MeshRenderer>();
            BoxCollider ground = asphalt.AddComponent<BoxCollider>();
            ground.center = new Vector3(0f, -0.5f, 200f);
            ground.size = new Vector3(18f, 1f, 400f);
            GameObject spawner = Object("RoadSpawner", go);
            spawner.transform.localPosition = new Vector3(0f, 0f, 200f);
            BoxCollider trigger = spawner.AddComponent<BoxCollider>();
            trigger.isTrigger = true;
            trigger.size = new Vector3(18f, 10f, 1f);
            Add<RoadController>(go, "spawner", spawner.AddComponent<RoadSpawner>());
        });
    }

    /// <summary>
    /// A pooled effect: a particle system, or for the combo text a fading label. The flame burns
    /// out by itself, the gore dies down and the blood decal removes itself.
    /// </summary>
    public static GameObject Effect(eEffectType type)
    {
        return Engine.Prefab(type.ToString(), go =>
        {
            go.AddComponent<PoolObject>();
            if (type != eEffectType.ComboTextFade)
            {
                go.AddComponent<ParticleSystem>();
                if (type == eEffectType.Flame)
                {
                    go.AddComponent<MeshRenderer>();
                    go.AddComponent<FlameController>();
                }
                if (type == eEffectType.Gore) go.AddComponent<GoreController>();
                if (type == eEffectType.BloodDecal)
                {
                    Object("Splat", go).AddComponent<SpriteRenderer>();
                    go.AddComponent<DecalDestroy>();
                }
                return;
            }
            go.AddComponent<Animation>().AddClip(new AnimationClip { name = "CoinUpAnim", length = 1f }, "CoinUpAnim");
            GameObject text = Label("Text", go, "").gameObject;
            // The coin icon the text's quad tag shows is the renderer's second material.
            text.GetComponent<MeshRenderer>().materials = new[] { new Material(), new Material { name = "CoinIcon" } };
            Add<TextFadeOut>(text, "hasIcon", true);
        });
    }

    /// <summary>
    /// A level spawner: the road it lays, the level's limits, its weather (clear unless a test
    /// sets snow, rain or sand) and what else it holds.
    /// </summary>
    public static GameObject Level(string name, GameObject road, Action<GameObject> content = null)
    {
        return Engine.Prefab(name, go =>
        {
            Add<LevelModuleController>(go, "enviromentList", new[] { road });
            GameObject weather = Object("Weather", go);
            GameObject[] kinds = new[] { "Snow", "Rain", "Sand" }.Select(kind => Object(kind, weather)).ToArray();
            foreach (GameObject kind in kinds) kind.AddComponent<ParticleSystem>();
            Add<WeatherController>(weather, "_Snow", kinds[0], "_Rain", kinds[1], "_Sand", kinds[2]);
            if (content != null) content(go);
        });
    }

    /// <summary>
    /// The tutorial's level: what marks the tutorial shown and makes the car unbreakable, and
    /// along the road the triggers that show how to steer (with the touch buttons while the level
    /// lasts) and how to shoot.
    /// </summary>
    static void Tutorial(GameObject level)
    {
        Add<TutorialSpawner>(Object("TutorialSpawner", level));
        TutorialStep(level, "SteerStep", 100f, "TutorialSteer", true);
        TutorialStep(level, "ShootStep", 300f, "TutorialShoot", false);
    }

    static void TutorialStep(GameObject level, string name, float z, string image, bool touchButtons)
    {
        GameObject trigger = Object(name, level);
        trigger.transform.localPosition = new Vector3(0f, 0f, z);
        BoxCollider box = trigger.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(18f, 10f, 1f);
        Add<TutorialImageSpawner>(trigger, "theImage", Engine.Prefab(image, i => i.AddComponent<SpriteRenderer>()), "setTurnMode", touchButtons);
    }

    /// <summary>
    /// A car: body and its collider (2 wide, 1.8 high, 4.5 long), rigidbody of 1.5 t, four wheels
    /// on its floor, the weapon holder 1.2 m up, the pulse's tesla coil, the side trigger that
    /// pulls it off obstacles, an armor level per upgrade level and the car's weapon list.
    /// </summary>
    public static GameObject Car(ePlayerCarType type, GameObject[] weapons)
    {
        return Engine.Prefab(type.ToString(), go =>
        {
            go.tag = "PlayerCar";
            go.layer = CarLayer;
            go.AddComponent<Rigidbody>().mass = 1500f;
            BoxCollider body = go.AddComponent<BoxCollider>();
            body.center = new Vector3(0f, 0.9f, 0f);
            body.size = new Vector3(2f, 1.8f, 4.5f);
            go.AddComponent<AudioSource>();
            Object("WeaponHolder", go).transform.localPosition = Vector3.up * 1.2f;
            // Front right, front left, rear right, rear left: zombies pull up the left wheels or the right ones.
            Vector3[] corners = { new Vector3(0.8f, 0.5f, 1.5f), new Vector3(-0.8f, 0.5f, 1.5f), new Vector3(0.8f, 0.5f, -1.5f), new Vector3(-0.8f, 0.5f, -1.5f) };
            WheelCollider[] wheels = corners.Select(c =>
            {
                GameObject wheel = Object("WheelCollider", go);
                wheel.transform.localPosition = c;
                return wheel.AddComponent<WheelCollider>();
            }).ToArray();
            object weaponList = Activator.CreateInstance(typeof(CarController).GetNestedType("WeaponList", System.Reflection.BindingFlags.NonPublic));
            Set(weaponList, "carType", type);
            Set(weaponList, "weapons", weapons);
            GameObject pullAside = Object("PullAside", go);
            pullAside.AddComponent<CapsuleCollider>().isTrigger = true;
            CarController car = Add<CarController>(go,
                "_carType", type,
                "_wheels", corners.Select(c => Object("Wheel", go)).ToArray(),
                "_wheelColliders", wheels,
                "TeslaPrefab", Engine.Prefab("Tesla", t =>
                {
                    t.AddComponent<ParticleEmitter>();
                    t.AddComponent<ParticleRenderer>();
                    Fill(t.AddComponent<TeslaLighting>());
                }),
                "TeslaPosition", Object("TeslaPosition", go).transform,
                "armorLevels", Enumerable.Range(0, 6).Select(level => new CarController.ArmorLevel { Health = 3 + level, objectsToEnable = new GameObject[0], detachables = new GameObject[0] }).ToArray(),
                "_weaponList", weaponList);
            Add<PullAside>(pullAside, "_carController", car);
        });
    }

    /// <summary>
    /// A weapon: muzzle, its flash and pivots, its audio clips and what its class fires or turns:
    /// the minigun's barrels, the plasma cannon's barrels and laser, the flamethrower's flames and
    /// the launchers' projectile, whose blast radius is the launcher's miss ratio. Clip 30, damage
    /// 10, 5 shots a second, reload 1.5 s, range 60; each level adds 5 rounds, 2 damage, a shot a
    /// second and takes 0.25 s off the reload. Shots hit the ground, obstacles and zombies.
    /// </summary>
    public static GameObject Weapon(eWeaponType type)
    {
        return Engine.Prefab(type.ToString(), go =>
        {
            GameObject pivotY = Object("PivotY", go), pivotX = Object("PivotX", pivotY), muzzle = Object("Muzzle", pivotX);
            GameObject flash = Object("MuzzleFlash", muzzle);
            ParticleSystem particles = flash.AddComponent<ParticleSystem>();
            var properties = new WeaponProperties
            {
                MaxAmmo = 30, Damage = 10f, Range = 60f, FireRadius = 0.5f, RateOfFire = 5f, ReloadTime = 1.5f,
                Muzzle = muzzle.transform, PivotX = pivotX.transform, PivotY = pivotY.transform, ParticleTransform = flash.transform, ParticleSystem = particles,
                HitLayers = WeaponHits, audioClips = Blanks<AudioClip>(3), extraGameObjects = new GameObject[0], killAchievement = KillAchievement(type)
            };
            switch (type)
            {
                case eWeaponType.Minigun:
                    properties.extraGameObjects = new[] { Object("Barrels", pivotX) };
                    break;
                case eWeaponType.PlasmaCannon:
                    GameObject laser = Object("Laser", muzzle);
                    laser.AddComponent<LineRenderer>();
                    Add<LazahControllah>(laser, "StartColor", Color.cyan, "EndColor", Color.white);
                    properties.extraGameObjects = new[] { Object("Barrels", pivotX), laser };
                    break;
                case eWeaponType.FlameThrower:
                    GameObject flames = Object("Flames", muzzle);
                    properties.ParticleTransform = flames.transform;
                    properties.ParticleSystem = flames.AddComponent<ParticleSystem>();
                    Add<FlamethrowerController>(flames, "flameLight", Object("FlameLight", flames).AddComponent<Light>());
                    break;
                case eWeaponType.RocketLauncher:
                case eWeaponType.SnowCannon:
                case eWeaponType.PumpkinLauncher:
                    properties.MissRatio = 5f;
                    properties.extraGameObjects = new[] { Projectile(type) };
                    break;
            }
            Add<WeaponController>(go, "weaponType", type, "weaponProperties", properties,
                "Upgrades", new WeaponUpgradeDefinition { rateOfFirePerLevel = 1f, maxAmmoPerLevel = 5, damagePerLevel = 2f, reloadTimePerLevel = 0.25f });
        });
    }

    /// <summary>What the weapon's kills count towards.</summary>
    static AchievementType KillAchievement(eWeaponType type)
    {
        switch (type)
        {
            case eWeaponType.Machinegun: return AchievementType.MachinegunKills;
            case eWeaponType.Cal50: return AchievementType.Cal50Kills;
            case eWeaponType.Minigun: return AchievementType.MinigunKills;
            case eWeaponType.Shotgun: return AchievementType.ShotgunKills;
            case eWeaponType.PlasmaCannon: return AchievementType.PlasmaCannonKills;
            case eWeaponType.FlameThrower: return AchievementType.FireKills;
            case eWeaponType.SnowCannon: return AchievementType.IceKills;
            default: return AchievementType.RocketKills;
        }
    }

    /// <summary>
    /// A launcher's projectile: body (which falls as its controller makes it, not by gravity),
    /// collider, blast sound, mesh, fire and smoke, on the layer that passes through the car. The
    /// snow cannon's blast is ice, its damage scaled by a random point of its curve.
    /// </summary>
    static GameObject Projectile(eWeaponType type)
    {
        string name = type == eWeaponType.SnowCannon ? "Snowball" : type == eWeaponType.PumpkinLauncher ? "Pumpkin" : "Rocket";
        return Engine.Prefab(name, go =>
        {
            go.layer = ProjectileLayer;
            go.AddComponent<Rigidbody>().useGravity = false;
            go.AddComponent<SphereCollider>().radius = 0.2f;
            go.AddComponent<AudioSource>();
            Add<RocketController>(go, "_iceExplosion", type == eWeaponType.SnowCannon,
                "rocketMesh", Object("Mesh", go).AddComponent<MeshRenderer>(),
                "fireParticles", Object("Fire", go).AddComponent<ParticleSystem>(),
                "smokeParticles", Object("Smoke", go).AddComponent<ParticleSystem>(),
                "damageCurve", new AnimationCurve(new Keyframe(0f, 0.5f), new Keyframe(1f, 1f)));
        });
    }

    // Layers as the project's settings number them. A zombie walks on 12, chases on 27 and clings
    // on 24; the bigger collider that auto-aim looks for is on 23. An obstacle is on 15 until the
    // car hits it, then on 16. A launcher's projectile flies on 9: it meets a zombie's bigger
    // collider, not its body, and passes through the car, as a zombie clinging to it does.
    public const int CarLayer = 22, ZombieLayer = 12, ChaseLayer = 27, AimTargetLayer = 23, ClingLayer = 24, ObstacleLayer = 15, ProjectileLayer = 9;

    /// <summary>What shots hit: the ground, obstacles and zombies in every state; not the aim targets.</summary>
    public static readonly LayerMask WeaponHits = (1 << 0) | (1 << ZombieLayer) | (1 << ObstacleLayer) | (1 << 16) | (1 << ClingLayer) | (1 << ChaseLayer);

    static readonly string[] ZombieClips = { "idle", "walk", "run", "jumping", "fallDead", "fallCar", "damaged1", "damaged2",
        "attached1", "attached2", "attachedDamageLeft", "attachedDamageRight" };

    /// <summary>
    /// A pooled zombie of a type: its body collider and rigidbody (moved by its controller alone,
    /// which gives its jump its own gravity), the bigger collider auto-aim looks for, a skinned
    /// body with two skins, a hip and four limbs of three bones for the grip (hands 0 and 1, feet
    /// 2 and 3), a health bar, its clips and sounds (blank), the counters of its type and the
    /// ragdoll it turns into. It is worth 100 points and does not hunt unless its level says so.
    /// </summary>
    public static GameObject Zombie(eZombieType type = eZombieType.ZombieNormal)
    {
        GameObject ragdoll = Ragdoll();
        return Engine.Prefab(type.ToString(), go =>
        {
            go.tag = "Enemy";
            go.layer = ZombieLayer;
            go.AddComponent<CapsuleCollider>().center = Vector3.up;
            go.AddComponent<Rigidbody>().useGravity = false;
            go.AddComponent<AudioSource>();
            go.AddComponent<PoolObject>();
            Animation animation = go.AddComponent<Animation>();
            foreach (string clip in ZombieClips) animation.AddClip(new AnimationClip { name = clip }, clip);
            GameObject aimTarget = Object("AimTarget", go);
            aimTarget.tag = "Enemy";
            aimTarget.layer = AimTargetLayer;
            CapsuleCollider weaponCollider = aimTarget.AddComponent<CapsuleCollider>();
            weaponCollider.center = Vector3.up;
            weaponCollider.radius = 1f;
            GameObject hip = Object("Hip", go);
            hip.transform.localPosition = Vector3.up;
            Type limbType = typeof(ZombieController).GetNestedType("IKLimb", BindingFlags.NonPublic);
            Array limbs = Array.CreateInstance(limbType, 4);
            string[] names = { "LeftHand", "RightHand", "LeftFoot", "RightFoot" };
            AvatarIKGoal[] goals = { AvatarIKGoal.LeftHand, AvatarIKGoal.RightHand, AvatarIKGoal.LeftFoot, AvatarIKGoal.RightFoot };
            for (int i = 0; i < 4; i++)
            {
                GameObject bone1 = Object(names[i] + "1", hip), bone2 = Object(names[i] + "2", bone1), bone3 = Object(names[i] + "3", bone2);
                object limb = Activator.CreateInstance(limbType);
                Set(limb, "_ikGoal", goals[i]);
                Set(limb, "_bone1", bone1.transform);
                Set(limb, "_bone2", bone2.transform);
                Set(limb, "_bone3", bone3.transform);
                Set(limb, "_gripRotation", Quaternion.identity);
                limbs.SetValue(limb, i);
            }
            GameObject healthBar = Object("HealthBar", go);
            healthBar.transform.localPosition = Vector3.up * 2.5f;
            GameObject bar = Object("Bar", healthBar);
            bar.AddComponent<SpriteRenderer>();
            Add<HealthBar>(healthBar, "_healthBar", bar);
            Add<ZombieController>(go, "zombieType", type, "_limbs", limbs, "_hip", hip.transform, "_killPoints", 100f,
                "_weaponCollider", weaponCollider, "_renderer", Object("Body", go).AddComponent<SkinnedMeshRenderer>(),
                "_ragdoll", ragdoll, "_skins", Blanks<Material>(2), "_animation", animation,
                "killAchievementType", (AchievementType)(int)type, "runOverAchievementType", AchievementType.ZombieNormalRunOver + (int)type,
                "pickUpAchievementType", AchievementType.ZombieNormalAttached + (int)type,
                "_attackClips", Blanks<AudioClip>(2), "_deathClips", Blanks<AudioClip>(2), "layerCar", (LayerMask)(1 << CarLayer));
        });
    }

    /// <summary>
    /// The pooled ragdoll a zombie turns into: a body of 70 kg, which the road soon stops, with the
    /// zombie's hip, dressed in its skin, which drips blood decals on the road while it is flung
    /// along.
    /// </summary>
    static GameObject Ragdoll()
    {
        GameObject decal = Effect(eEffectType.BloodDecal);
        return Engine.Prefab("ZombieRagdoll", go =>
        {
            go.AddComponent<PoolObject>();
            Rigidbody body = go.AddComponent<Rigidbody>();
            body.mass = 70f;
            body.drag = 2f;
            Object("Hip", go).transform.localPosition = Vector3.up;
            Object("Body", go).AddComponent<SkinnedMeshRenderer>();
            Add<RagdollController>(go);
            Add<BloodDripDecal>(go, "splatterDecals", new[] { decal }, "decalLayers", (LayerMask)1);
        });
    }

    /// <summary>
    /// A pooled obstacle as a level places it: the group and one damaging wreck of a tonne, 2 wide,
    /// 1.5 high and 4 long. An explodable one blows up and burns when the car hits it.
    /// </summary>
    public static GameObject Obstacle(string name, bool explodable = false)
    {
        return Engine.Prefab(name, group =>
        {
            group.AddComponent<PoolObject>();
            group.AddComponent<ObstaclePoolManager>();
            GameObject wreck = Object("Wreck", group);
            wreck.tag = "Obstacle";
            wreck.layer = ObstacleLayer;
            BoxCollider box = wreck.AddComponent<BoxCollider>();
            box.center = new Vector3(0f, 0.75f, 0f);
            box.size = new Vector3(2f, 1.5f, 4f);
            wreck.AddComponent<Rigidbody>().mass = 1000f;
            wreck.AddComponent<MeshRenderer>();
            wreck.AddComponent<ObstacleController>();
            if (explodable) wreck.AddComponent<Explodable>();
        });
    }
}
