using System.Linq;
using UnityEngine;
using Xunit;

public class WeaponTests
{
    /// <summary>A run with the weapon bought and mounted, and level 1 of the named upgrades bought.</summary>
    static WeaponController Arm(eWeaponType type, params string[] upgrades)
    {
        MainMenu.Start();
        ZombieStore.instance.Give(type.ToString(), 1);
        foreach (string upgrade in upgrades) ZombieStore.instance.Give(type + upgrade, 1);
        Configuration.Instance.SetWeaponIndex((int)type);
        Run.Endless();
        return Run.Car.weapon;
    }

    /// <summary>The HUD's fire button pressed or let go.</summary>
    static void Fire(bool down)
    {
        MainMenu.Screen(GUIType.HUD).SendMessage(down ? "btn_fireOnPointerDown" : "btn_fireOnPointerUp");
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
            // Level 1 of each upgrade: damage 12, clip 35, 6 shots a second, reload 1.25 s.
            WeaponController gun = Arm(type, "Damage", "ClipSize", "RateOfFire", "ReloadTime");
            GameObject prefab = Scenes.Zombie();
            ZombieController far = Run.Zombie(prefab, 0f, 65f);
            Fire(true);
            Engine.RunUntil(() => gun.CurrentAmmo < 35, 30);   // the minigun's barrels spin up first
            Engine.Step(30);
            Assert.Equal(35 - 1 - 6, gun.CurrentAmmo);
            Assert.Equal(100f, Run.Health(far));   // beyond the range of 60

            ZombieController near = Run.Zombie(prefab, 0f, 20f);
            int ammo = gun.CurrentAmmo;
            Engine.Step(15);
            Assert.Equal(100f - 12f * (ammo - gun.CurrentAmmo), Run.Health(near));
            Engine.RunUntil(() => near.isDead(), 60);
            Engine.Step(12);   // firing on past it
            Assert.Equal(1, Count(kills));
            Assert.Equal(1, Run.Game.kills);

            // The clip runs dry and reloads for 1.25 s (37.5 frames).
            Engine.RunUntil(() => gun.IsReloading, 200);
            Assert.Equal(0, gun.CurrentAmmo);
            Fire(false);
            Engine.Step(37);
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
            WeaponController gun = Arm(eWeaponType.Shotgun);
            GameObject prefab = Scenes.Zombie();
            ZombieController near = Run.Zombie(prefab, 0f, 12f), far = Run.Zombie(prefab, 2.2f, 20f);
            GameObject pad = MainMenu.Screen(GUIType.HUD).transform.Find("aim_hud").gameObject;
            MainMenu.Hold(pad, 0);

            // Twelve pellets in a 15 degree fan: nine reach the zombie 12 m ahead, one passes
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
            WeaponController gun = Arm(eWeaponType.FlameThrower, "Damage");
            ZombieController zombie = Run.Zombie(Scenes.Zombie(), 0f, 10f);
            FlamethrowerController flames = gun.GetComponentInChildren<FlamethrowerController>();
            Fire(true);
            Engine.Step(30);
            Assert.Equal(5, flames.particleSystem.particleCount);   // a flame a shot, 5 a second
            Assert.True(flames.flameLight.enabled);

            // The flames reach it: it burns 3 s, losing 12 every 0.2 s, and dies of it.
            flames.SendMessage("OnParticleCollision", zombie.gameObject);
            Fire(false);
            Engine.Step(13);
            Assert.False(flames.flameLight.enabled);
            Assert.True(zombie.OnFire);
            Assert.Equal(76f, Run.Health(zombie));
            Assert.NotNull(zombie.GetComponentInChildren<FlameController>());
            Engine.RunUntil(() => zombie.isDead(), 60);
            Assert.Equal(1, Count(AchievementType.FireKills));
            Assert.Equal(1, Run.Game.kills);
        }
    }

    [Fact]
    public void ThePlasmaCannonFiresOneBeamOnReleaseAsStrongAsItsCharge()
    {
        using (new GameWorld())
        {
            WeaponController gun = Arm(eWeaponType.PlasmaCannon, "Damage");
            ZombieController zombie = Run.Zombie(Scenes.Zombie(), 0f, 20f);
            LineRenderer beam = gun.GetComponentInChildren<LineRenderer>();

            // Let go before a tenth of its 1.5 s charge: nothing. Charged fully: 12 damage.
            Fire(true);
            Engine.Step(4);
            Fire(false);
            Engine.Step();
            Assert.Equal(100f, Run.Health(zombie));
            Assert.False(beam.enabled);
            Fire(true);
            Engine.Step(60);   // held past its full charge
            Fire(false);
            Engine.Step();
            Assert.Equal(88f, Run.Health(zombie));
            Assert.True(beam.enabled);
            Assert.Equal(zombie.collider.bounds.min.z, beam.GetPosition(1).z, 1);
            Assert.Equal(0.5f, beam.startWidth);

            // A third of the charge: a third of the damage and width; the beam fades in 0.3 s.
            Fire(true);
            Engine.Step(15);
            Fire(false);
            Engine.Step();
            Assert.Equal(84f, Run.Health(zombie), 3);
            Assert.Equal(0.5f / 3f, beam.startWidth, 3);
            Engine.Step(10);
            Assert.False(beam.enabled);

            // An obstacle in the way takes the beam; the cannon uses no rounds.
            GameObject barrier = Run.Ahead(10f);
            Fire(true);
            Engine.Step(60);
            Fire(false);
            Engine.Step();
            Assert.Equal(84f, Run.Health(zombie), 3);
            Assert.Equal(barrier.GetComponent<Collider>().bounds.min.z, beam.GetPosition(1).z, 1);
            Assert.Equal(30, gun.CurrentAmmo);
        }
    }

    [Theory]
    [InlineData(eWeaponType.RocketLauncher, AchievementType.RocketKills, "LittleExplosion(Clone)", 1.5f)]
    [InlineData(eWeaponType.SnowCannon, AchievementType.IceKills, "IceExplosion(Clone)", 0f)]
    public void ALaunchersProjectileBlastsTheZombiesAroundWhereItHits(eWeaponType type, AchievementType kills, string blast, float rise)
    {
        using (new GameWorld())
        {
            WeaponController gun = Arm(type);
            GameObject prefab = Scenes.Zombie();
            prefab.GetComponent<ZombieController>().MaxHealth = 5f;
            ZombieController hit = Run.Zombie(prefab, 0f, 20f), near = Run.Zombie(prefab, 4.5f, 20f), away = Run.Zombie(prefab, -6f, 20f);
            Fire(true);
            Engine.Step();
            Fire(false);
            RocketController rocket = Object.FindObjectOfType<RocketController>();

            // It covers its range of 60 in a second (2 m a frame), and blasts 5 m around: 10 at
            // the centre, falling off to nothing at the edge; the ice blast by 0.5 to 1 of that.
            int frames = 0;
            for (; frames < 30 && rocket.transform.position.z < hit.collider.bounds.min.z; frames++) Engine.Step();
            Assert.Equal(10, frames);
            Vector3 point = hit.collider.ClosestPointOnBounds(rocket.transform.position);
            rocket.SendMessage("OnCollisionEnter", new Collision { collider = hit.collider, contacts = new[] { new ContactPoint { point = point } } });

            Assert.True(hit.isDead());
            Assert.InRange(Run.Health(near), 3f, 4f);
            Assert.Equal(5f, Run.Health(away));
            Assert.Equal(1, Count(kills));
            Assert.Equal(1, Run.Game.kills);
            Assert.Single(Object.FindObjectsOfType<RagdollController>());
            Assert.Equal(rocket.transform.position + Vector3.up * rise, VFXController.instance.transform.Find("Active Particles/" + blast).position);
            Assert.False(rocket.GetComponent<Collider>().enabled);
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
            Run.Endless();
            GameObject prefab = Scenes.Zombie();
            Run.Jumper(prefab, -1f);
            Run.Jumper(prefab, 1f);
            Assert.Equal(2, Run.Car.AttachedEnemies.Count);

            MainMenu.Screen(GUIType.HUD).SendMessage("btn_pulseOnPointerDown");
            TeslaLighting tesla = Run.Car.GetComponentInChildren<TeslaLighting>();
            Engine.Step(2);
            Assert.True(tesla.GetComponent<ParticleRenderer>().enabled);
            Assert.Equal(100, tesla.GetComponent<ParticleEmitter>().particleCount);

            // A bolt every 0.2 s takes 10 to 100 from one of them.
            Assert.True(Engine.RunUntil(() => Run.Car.AttachedEnemies.Count == 0, 300));
            Assert.Equal(2, Run.Game.kills);
            Engine.Step(300);   // the coil goes quiet 10 s after the pulse
            Assert.False(tesla.GetComponent<ParticleRenderer>().enabled);
        }
    }
}
