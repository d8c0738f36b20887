using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WeaponTests
{
    /// <summary>
    /// A run with the weapon bought and mounted and level 1 of the named upgrades bought, on a
    /// level where the car stands at its start (speed 0), 10 m short of what it lays: zombies of
    /// the share of their full health given, and obstacles.
    /// </summary>
    static WeaponController Arm(eWeaponType type, float health, IEnumerable<ZombiePositionDef> zombies, IEnumerable<ObstaclePositionDef> obstacles, params string[] upgrades)
    {
        MainMenu.Start();
        ZombieStore.instance.Give(type.ToString(), 1);
        foreach (string upgrade in upgrades) ZombieStore.instance.Give(type + upgrade, 1);
        Configuration.Instance.SetWeaponIndex((int)type);
        LevelModuleController level = Run.Lay(1, zombies, obstacles);
        level.maxSpeed = 0f;
        level.zombieLifeMultiplier = health;
        Run.Endless();
        return Run.Car.weapon;
    }

    static Vector2 Button(string name)
    {
        return MainMenu.Point(MainMenu.Screen(GUIType.HUD).transform.Find(name).gameObject);
    }

    /// <summary>A finger on the fire button for a frame, kept there for frames more or till done holds.</summary>
    static void Fire(int frames, Func<bool> done = null)
    {
        MainMenu.Finger(Button("btn_fire"), TouchPhase.Began);
        Keep(frames, done);
    }

    static void Keep(int frames, Func<bool> done = null)
    {
        for (int i = 0; i < frames && (done == null || !done()); i++) MainMenu.Finger(Button("btn_fire"), TouchPhase.Stationary);
    }

    /// <summary>The finger lifted off the fire button.</summary>
    static void Release()
    {
        MainMenu.Finger(Button("btn_fire"), TouchPhase.Ended);
    }

    static int Count(AchievementType type)
    {
        return Run.Game.achievements[(int)type].quantity;
    }

    [Theory]
    [InlineData(eWeaponType.Machinegun, AchievementType.MachinegunKills)]
    [InlineData(eWeaponType.Minigun, AchievementType.MinigunKills)]
    public void ABulletGunFiresAtItsRateWhileItsClipLastsThenReloads(eWeaponType type, AchievementType kills)
    {
        using (new GameWorld())
        {
            // Level 1 of each upgrade: damage 12, clip 35, 6 shots a second, reload 1.25 s. A
            // zombie 20 m ahead, and one 70 m ahead, beyond the range of 60.
            WeaponController gun = Arm(type, 1f, new[] { Run.Zombie(0f, 10f), Run.Zombie(0f, 60f) }, new ObstaclePositionDef[0], "Damage", "ClipSize", "RateOfFire", "ReloadTime");
            ZombieController near = Run.Zombies()[0], far = Run.Zombies()[1];
            Fire(30, () => gun.CurrentAmmo < 35);   // the minigun's barrels spin up first
            Keep(30);
            Assert.Equal(35 - 1 - 6, gun.CurrentAmmo);
            Assert.Equal(100f - 12f * (35 - gun.CurrentAmmo), Run.Health(near));
            Keep(60, () => near.isDead());
            Keep(12);   // firing on past it
            Assert.Equal(100f, Run.Health(far));
            Assert.Equal(1, Count(kills));
            Assert.Equal(1, Run.Game.kills);

            // The clip runs dry and reloads for 1.25 s (37.5 frames).
            Keep(200, () => gun.IsReloading);
            Assert.Equal(0, gun.CurrentAmmo);
            Release();
            Engine.Step(36);
            Assert.True(gun.IsReloading);
            Engine.Step();
            Assert.False(gun.IsReloading);
            Assert.Equal(35, gun.CurrentAmmo);
        }
    }

    [Fact]
    public void AShotgunBlastFansOutSoANearZombieTakesMorePellets()
    {
        using (new GameWorld())
        {
            PlayerPrefs.SetInt("AutoAimMode", 2);   // the player aims: straight ahead
            WeaponController gun = Arm(eWeaponType.Shotgun, 1f, new[] { Run.Zombie(0f, 3f), Run.Zombie(2.2f, 10f) }, new ObstaclePositionDef[0]);
            ZombieController near = Run.Zombies()[0], far = Run.Zombies()[1];
            GameObject pad = MainMenu.Screen(GUIType.HUD).transform.Find("aim_hud").gameObject;
            MainMenu.Hold(pad, 0);

            // Twelve pellets in a 15 degree fan: nine reach the zombie 13 m ahead, one passes
            // it and reaches the one 20 m ahead and 2.2 m aside.
            Assert.Equal(29, gun.CurrentAmmo);
            Assert.Equal(10f, Run.Health(near));
            Assert.Equal(90f, Run.Health(far));
            Engine.Step(6);
            MainMenu.Finger(MainMenu.Point(pad), TouchPhase.Began);
            Assert.True(near.isDead());
            Assert.Equal(1, Count(AchievementType.ShotgunKills));
            Assert.True(Run.Health(far) < 90f);   // the pellets the fallen one no longer stops
        }
    }

    [Fact]
    public void TheFlamethrowerSetsZombiesOnFireAndTheFireBurnsThemByItsUpgradedDamage()
    {
        using (new GameWorld())
        {
            WeaponController gun = Arm(eWeaponType.FlameThrower, 1f, new[] { Run.Zombie(0f, 0f) }, new ObstaclePositionDef[0], "Damage");
            ZombieController zombie = Run.Zombies().Single();
            FlamethrowerController flames = gun.GetComponentInChildren<FlamethrowerController>();
            Fire(29);
            Assert.Equal(5, flames.particleSystem.particleCount);   // a flame a shot, 5 a second
            Assert.True(flames.flameLight.enabled);

            // The flames have reached it: it burns 3 s, losing 12 every 0.2 s, and dies of it.
            Release();
            Engine.Step(6);
            Assert.False(flames.flameLight.enabled);
            Assert.True(zombie.OnFire);
            float health = Run.Health(zombie);
            Assert.True(health < 100f && (100f - health) % 12f == 0f);
            Assert.NotNull(zombie.GetComponentInChildren<FlameController>());
            Engine.RunUntil(() => zombie.isDead(), 60);
            Assert.Equal(1, Count(AchievementType.FireKills));
            Assert.Equal(1, Run.Game.kills);
        }
    }

    [Fact]
    public void TheFlamesOfTheRespawnedCarCarryItsSpeedAndSetAZombieAheadOnFire()
    {
        using (new GameWorld())
        {
            // The run's car replaces the menu's; the flames fly 22.5 m/s faster than it and live
            // 2.25 to 3.25 s, so they reach farther than a flame of 1 s could (23 m).
            MainMenu.Start();
            ZombieStore.instance.Give("FlameThrower", 1);
            Configuration.Instance.SetWeaponIndex((int)eWeaponType.FlameThrower);
            Run.Lay(1, new[] { Run.Zombie(0f, 150f) }, new ObstaclePositionDef[0]);
            Run.Endless();
            ZombieController zombie = Run.Zombies().Single();
            Fire(300, () => zombie.OnFire || zombie.isDead());
            Assert.True(zombie.OnFire);
            Assert.True(zombie.transform.position.z > Run.Car.transform.position.z + 30f);
        }
    }

    [Fact]
    public void ThePlasmaCannonFiresOneBeamOnReleaseAsStrongAsItsCharge()
    {
        using (new GameWorld())
        {
            // A zombie of a quarter of the health 20 m ahead, an obstacle behind it.
            WeaponController gun = Arm(eWeaponType.PlasmaCannon, 0.24f, new[] { Run.Zombie(0f, 10f) }, new[] { Run.Obstacle(0f, 20f) }, "Damage");
            ZombieController zombie = Run.Zombies().Single();
            LineRenderer beam = gun.GetComponentInChildren<LineRenderer>();

            // Let go before a tenth of its 1.5 s charge: nothing. Charged fully: 12 damage.
            Fire(3);
            Release();
            Assert.Equal(24f, Run.Health(zombie));
            Assert.False(beam.enabled);
            Fire(59);   // held past its full charge
            Release();
            Assert.Equal(12f, Run.Health(zombie));
            Assert.True(beam.enabled);
            Assert.Equal(zombie.collider.bounds.min.z, beam.GetPosition(1).z, 1);
            Assert.Equal(0.5f, beam.startWidth);

            // A third of the charge: a third of the damage and width; the beam fades in 0.3 s.
            Fire(14);
            Release();
            Assert.Equal(8f, Run.Health(zombie), 3);
            Assert.Equal(0.5f / 3f, beam.startWidth, 3);
            Engine.Step(10);
            Assert.False(beam.enabled);

            // With the zombie shot dead the obstacle behind it takes the beam; the cannon uses no
            // rounds.
            Fire(59);
            Release();
            Assert.True(zombie.isDead());
            Fire(59);
            Release();
            Assert.Equal(UnityEngine.Object.FindObjectOfType<ObstacleController>().GetComponent<Collider>().bounds.min.z, beam.GetPosition(1).z, 1);
            Assert.Equal(30, gun.CurrentAmmo);
        }
    }

    [Fact]
    public void LettingGoOfThePlasmaCannonBeforeItCanFireStopsItsChargeSound()
    {
        using (new GameWorld())
        {
            WeaponController gun = Arm(eWeaponType.PlasmaCannon, 1f, new ZombiePositionDef[0], new ObstaclePositionDef[0]);
            AudioSource sound = gun.GetComponent<AudioSource>();
            Fire(3);
            Assert.True(sound.isPlaying);
            Release();
            Assert.False(sound.isPlaying);
            Fire(3);
            Assert.True(sound.isPlaying);
        }
    }

    [Theory]
    [InlineData(eWeaponType.RocketLauncher, AchievementType.RocketKills, "LittleExplosion(Clone)", 1.5f)]
    [InlineData(eWeaponType.SnowCannon, AchievementType.IceKills, "IceExplosion(Clone)", 0f)]
    public void ALaunchersProjectileBlastsTheZombiesAroundWhereItHits(eWeaponType type, AchievementType kills, string blast, float rise)
    {
        using (new GameWorld())
        {
            // Zombies of 5 health 20 m ahead: one in the middle, one 4.5 m right, one 6 m left;
            // the player aims straight ahead.
            PlayerPrefs.SetInt("AutoAimMode", 2);
            WeaponController gun = Arm(type, 0.05f, new[] { Run.Zombie(0f, 10f), Run.Zombie(4.5f, 10f), Run.Zombie(-6f, 10f) }, new ObstaclePositionDef[0]);
            ZombieController[] zombies = Run.Zombies();
            ZombieController hit = zombies.Single(z => z.transform.position.x == 0f), near = zombies.Single(z => z.transform.position.x > 0f), away = zombies.Single(z => z.transform.position.x < 0f);
            Fire(0);
            Release();
            RocketController rocket = UnityEngine.Object.FindObjectOfType<RocketController>();

            // It covers its range of 60 in a second (2 m a frame) till it meets the zombie, and
            // blasts 5 m around: 10 at the centre, falling off to nothing at the edge; the ice
            // blast by 0.5 to 1 of that.
            int frames = 0;
            for (; frames < 30 && rocket.GetComponent<Collider>().enabled; frames++) Engine.Step();
            Assert.Equal(9, frames);

            Assert.True(hit.isDead());
            Assert.InRange(Run.Health(near), 2f, 4.5f);
            Assert.Equal(5f, Run.Health(away));
            Assert.Equal(1, Count(kills));
            Assert.Equal(1, Run.Game.kills);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<RagdollController>());
            Assert.Equal(rocket.transform.position + Vector3.up * rise, VFXController.instance.transform.Find("Active Particles/" + blast).position);
            Engine.Step(61);   // its blast sound plays out
            Assert.True(rocket == null);
        }
    }

    [Fact]
    public void ThePulseLetsTheTeslaCoilZapTheZombiesClingingToTheCarTillTheyDie()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            ZombieStore.instance.Give("pulse", 1);
            Run.Lay(1, new[] { Run.Zombie(-4f, 100f, hunts: true), Run.Zombie(4f, 200f, hunts: true) }, new ObstaclePositionDef[0]);
            Run.Endless();
            Assert.True(Engine.RunUntil(() => Run.Car.AttachedEnemies.Count == 2, 300));

            MainMenu.Hold(MainMenu.Screen(GUIType.HUD).transform.Find("btn_pulse").gameObject, 0);
            TeslaLighting tesla = Run.Car.GetComponentInChildren<TeslaLighting>();
            Assert.True(tesla.GetComponent<ParticleRenderer>().enabled);
            Assert.Equal(100, tesla.GetComponent<ParticleEmitter>().particleCount);

            // A bolt every 0.2 s takes 10 to 100 from one of them.
            Assert.True(Engine.RunUntil(() => Run.Car.AttachedEnemies.Count == 0, 300));
            Assert.Equal(2, Run.Game.kills);
            Engine.Step(300);   // the coil goes quiet 10 s after the pulse
            Assert.False(tesla.GetComponent<ParticleRenderer>().enabled);
        }
    }

    [Fact]
    public void TheTeslaCoilZapsEachOfTheZombiesClingingToTheCar()
    {
        using (new GameWorld())
        {
            // Two zombies of ten times the health cling to the car; two seconds of bolts leave both alive.
            MainMenu.Start();
            ZombieStore.instance.Give("pulse", 1);
            Run.Lay(1, new[] { Run.Zombie(-4f, 100f, hunts: true), Run.Zombie(4f, 200f, hunts: true) }, new ObstaclePositionDef[0]).zombieLifeMultiplier = 10f;
            Run.Endless();
            Assert.True(Engine.RunUntil(() => Run.Car.AttachedEnemies.Count == 2, 300));
            ZombieController[] clinging = Run.Car.AttachedEnemies.ToArray();
            float full = Run.Health(clinging[0]);

            MainMenu.Hold(MainMenu.Screen(GUIType.HUD).transform.Find("btn_pulse").gameObject, 0);
            Engine.Step(60);
            Assert.Equal(2, Run.Car.AttachedEnemies.Count);
            Assert.All(clinging, z => Assert.True(Run.Health(z) < full));
        }
    }
}
