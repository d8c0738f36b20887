// The prefabs PrefabsList holds, as their prefab files would: a car of each type with its weapons,
// the level spawners and the road they lay. Models, sounds and effects are blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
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
    /// The spawner list by level: the menu's level, the endless run's slot (the endless controller
    /// lays its levels itself), eight missions with their objectives and goal, and the tutorial.
    /// </summary>
    public static GameObject[] Levels(GameObject road)
    {
        GameObject goal = Engine.Prefab("Goal", g =>
        {
            g.AddComponent<BoxCollider>().isTrigger = true;
            g.AddComponent<GoalController>();
        });
        var levels = new List<GameObject> { Level("Menu", road), Level("Endless", road) };
        for (int mission = 1; mission <= 8; mission++)
        {
            GameObject level = Level("Mission" + mission, road);
            Set(level.GetComponent<LevelModuleController>(), "_achievements", new[]
            {
                new Achievement { type = AchievementType.ZombieKills, quantity = 10 * mission },
                new Achievement { type = AchievementType.TotalMetersDriven, quantity = 500 * mission },
                new Achievement { type = AchievementType.CarCrashes, quantity = mission },
            });
            level.GetComponent<LevelModuleController>().checkPoint = goal;
            levels.Add(level);
        }
        levels.Add(Level("Tutorial", road));
        return levels.ToArray();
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

    /// <summary>A pooled effect: a particle system, or for the combo text a fading label.</summary>
    public static GameObject Effect(eEffectType type)
    {
        return Engine.Prefab(type.ToString(), go =>
        {
            go.AddComponent<PoolObject>();
            if (type != eEffectType.ComboTextFade)
            {
                go.AddComponent<ParticleSystem>();
                return;
            }
            go.AddComponent<Animation>().AddClip(new AnimationClip { name = "CoinUpAnim", length = 1f }, "CoinUpAnim");
            GameObject text = Label("Text", go, "").gameObject;
            text.AddComponent<TextFadeOut>();
        });
    }

    /// <summary>A level spawner: the road it lays and the level's limits; no obstacles or zombies unless a test adds them.</summary>
    public static GameObject Level(string name, GameObject road)
    {
        return Engine.Prefab(name, go => Add<LevelModuleController>(go, "enviromentList", new[] { road }));
    }

    /// <summary>
    /// A car: body, collider and rigidbody, one wheel, the weapon holder, the pulse's tesla coil,
    /// the side trigger that pulls it off obstacles, an armor level per upgrade level and the
    /// car's weapon list.
    /// </summary>
    public static GameObject Car(ePlayerCarType type, GameObject[] weapons)
    {
        return Engine.Prefab(type.ToString(), go =>
        {
            go.tag = "PlayerCar";
            go.AddComponent<Rigidbody>();
            go.AddComponent<BoxCollider>();
            go.AddComponent<AudioSource>();
            Object("WeaponHolder", go);
            WheelCollider wheel = Object("WheelCollider", go).AddComponent<WheelCollider>();
            object weaponList = Activator.CreateInstance(typeof(CarController).GetNestedType("WeaponList", System.Reflection.BindingFlags.NonPublic));
            Set(weaponList, "carType", type);
            Set(weaponList, "weapons", weapons);
            GameObject pullAside = Object("PullAside", go);
            pullAside.AddComponent<CapsuleCollider>().isTrigger = true;
            CarController car = Add<CarController>(go,
                "_carType", type,
                "_wheels", new[] { Object("Wheel", go) },
                "_wheelColliders", new[] { wheel },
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
    /// A weapon: muzzle, its flash and pivots, its audio clips and the extra objects some weapons
    /// fire. Clip 30, 5 shots a second, reload 1.5 s; each level adds 5 rounds and takes 0.25 s off
    /// the reload.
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
                HitLayers = ~0, audioClips = Blanks<AudioClip>(3), extraGameObjects = new[] { Engine.Prefab("Projectile"), Engine.Prefab("Extra") }
            };
            Add<WeaponController>(go, "weaponType", type, "weaponProperties", properties,
                "Upgrades", new WeaponUpgradeDefinition { rateOfFirePerLevel = 1f, maxAmmoPerLevel = 5, damagePerLevel = 2f, reloadTimePerLevel = 0.25f });
        });
    }
}
