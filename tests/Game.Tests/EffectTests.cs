using System.Linq;
using UnityEngine;
using Xunit;

public class EffectTests
{
    static Transform Effects(string path)
    {
        return VFXController.instance.transform.Find(path);
    }

    /// <summary>A run on a level where the car stands at its start (speed 0), 20 m short of a zombie of 10 health, x m aside.</summary>
    static ZombieController Target(float x = 0f)
    {
        MainMenu.Start();
        LevelModuleController level = Run.Lay(1, new[] { Run.Zombie(x, 10f) }, new ObstaclePositionDef[0]);
        level.maxSpeed = 0f;
        level.zombieLifeMultiplier = 0.1f;
        Run.Endless();
        return Run.Zombies().Single();
    }

    /// <summary>A finger on the fire button till the zombie falls, then lifted.</summary>
    static void Shoot(ZombieController zombie)
    {
        Vector2 fire = MainMenu.Point(MainMenu.Screen(GUIType.HUD).transform.Find("btn_fire").gameObject);
        MainMenu.Finger(fire, TouchPhase.Began);
        while (!zombie.isDead()) MainMenu.Finger(fire, TouchPhase.Stationary);
    }

    [Fact]
    public void AKillingShotPlacesBloodTheRagdollAndTheComboTextWhereTheZombieWas()
    {
        using (new GameWorld())
        {
            ZombieController zombie = Target();
            Shoot(zombie);
            Assert.Equal(1, Run.Game.kills);

            // Blood squirts from the front of the zombie where the shot hit.
            ParticleSystem blood = Effects("Active Particles/BloodSquirt(Clone)").GetComponent<ParticleSystem>();
            Assert.Equal(zombie.collider.bounds.min.z, blood.transform.position.z);
            Assert.True(zombie.collider.bounds.Contains(blood.transform.position));
            Assert.Equal(2, blood.particleCount);

            // A ragdoll from the pool takes its place, in its skin, flung along the shot.
            RagdollController ragdoll = Effects("Active Ragdolls").GetComponentInChildren<RagdollController>();
            Assert.Equal(zombie.transform.position, ragdoll.transform.position);
            Assert.Same(zombie.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterial, ragdoll.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterial);
            Assert.True(ragdoll.GetComponent<Rigidbody>().velocity.z > 0f);

            // The money it is worth rises over it from the pool, its coin icon in its own colour, and goes
            // back 2 s later.
            TextFadeOut text = Object.FindObjectsOfType<TextFadeOut>().Single(t => t.gameObject.activeInHierarchy);
            Assert.EndsWith(" />10", text.textMesh.text);
            Assert.Equal(Common.greenColor, text.textMesh.color);
            Color icon = text.GetComponent<MeshRenderer>().materials[1].color;
            Assert.Equal(Color.white, new Color(icon.r, icon.g, icon.b));
            PoolObject label = text.GetComponentInParent<PoolObject>();
            Engine.Step(59);
            Assert.True(label.IsActive);
            Engine.Step();
            Assert.False(label.IsActive);
        }
    }

    [Fact]
    public void BloodSquirtsBackAlongTheShot()
    {
        using (new GameWorld())
        {
            // The player aims 4.6 degrees right (a finger 3 pixels right of the aim's centre, which
            // fires too) at a zombie 1.6 m aside.
            PlayerPrefs.SetInt("AutoAimMode", 2);
            ZombieController zombie = Target(1.6f);
            Vector2 aim = MainMenu.Point(MainMenu.Screen(GUIType.HUD).transform.Find("aim_hud").gameObject) + new Vector2(3f, 0f);
            MainMenu.Finger(aim, TouchPhase.Began);
            for (int i = 0; i < 30 && !zombie.isDead(); i++) MainMenu.Finger(aim, TouchPhase.Stationary);
            Assert.True(zombie.isDead());

            Vector3 shot = Run.Car.weapon.weaponProperties.Muzzle.forward, blood = Effects("Active Particles/BloodSquirt(Clone)").forward;
            Assert.Equal(-shot.x, blood.x, 3);
            Assert.Equal(-shot.z, blood.z, 3);
        }
    }

    [Fact]
    public void DecalsAndParticlesRemoveThemselvesAfterTheirTime()
    {
        using (new GameWorld())
        {
            ZombieController zombie = Target();
            Vector3 at = zombie.transform.position;
            GameObject decal = PrefabsList.instance.GetEffect(eEffectType.BloodDecal), holder = null, splash = null;
            Engine.Build(() =>
            {
                holder = Scenes.Object("Fiambre");
                holder.transform.position = at + Vector3.up;
                holder.AddComponent<FiambreController>();
                splash = Scenes.Object("Splash", holder);
                splash.AddComponent<ParticleSystem>();
                splash.AddComponent<ParticleDestroyer>();
                Scenes.Add<particleDecal>(splash, "splatterDecal", decal);
            });
            VFXController.instance.GoreExplosion(at);

            // The ragdoll the shot flings slides along the road and drips blood decals on it; the
            // splash drops one.
            Shoot(zombie);
            Rigidbody ragdoll = Effects("Active Ragdolls").GetComponentInChildren<Rigidbody>();
            Engine.Step(20);
            Assert.True(ragdoll.position.z > at.z + 0.5f);
            Transform[] decals = Object.FindObjectsOfType<DecalDestroy>().Select(d => d.transform).ToArray();
            Assert.Equal(2, decals.Count(d => d.parent == Effects("Active Decals")));
            Assert.Single(decals, d => d.parent == null && d.position.z == at.z);
            Assert.All(decals, d => Assert.Equal(0.02f, d.position.y, 3));

            // The splash is gone after 1.5 s and its holder with it, the gore after 3 s, each
            // decal 5 s after it fell.
            Engine.Step(34);
            Assert.True(splash == null);
            Assert.True(holder == null);
            Assert.NotNull(Object.FindObjectOfType<GoreController>());
            Engine.Step(60);
            Assert.Null(Object.FindObjectOfType<GoreController>());
            Engine.Step(130);
            Assert.Empty(Object.FindObjectsOfType<DecalDestroy>());
        }
    }

    [Fact]
    public void TheFlungRagdollDripsEachOfTheDecalsItHolds()
    {
        using (new GameWorld())
        {
            // Its ragdoll holds the blood decal and a splatter.
            ZombieController zombie = Target();
            GameObject splatter = Scenes.Effect(eEffectType.BloodDecal);
            splatter.name = "Splatter";
            Scenes.Set(zombie.ragdollPrefab.GetComponent<BloodDripDecal>(), "splatterDecals", new[] { PrefabsList.instance.GetEffect(eEffectType.BloodDecal), splatter });
            Shoot(zombie);
            Engine.Step(20);
            string[] decals = Object.FindObjectsOfType<DecalDestroy>().Where(d => d.transform.parent == Effects("Active Decals")).Select(d => d.name).ToArray();
            Assert.Contains("BloodDecal(Clone)", decals);
            Assert.Contains("Splatter(Clone)", decals);
        }
    }

    [Fact]
    public void SnowFallsAheadOfTheCarOnALevelSetToSnow()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            Scenes.Set(PrefabsList.instance.GetSpawners()[1].GetComponentInChildren<WeatherController>(), "_WithSnow", true);
            Run.Endless();
            Engine.Step(20);

            WeatherController weather = Object.FindObjectsOfType<WeatherController>().Single(w => w.transform.root.name == "Endless(Clone)");
            Transform snow = weather.transform.Find("Snow");
            Assert.True(snow.gameObject.activeSelf);
            Assert.False(weather.transform.Find("Rain").gameObject.activeSelf);
            Assert.False(weather.transform.Find("Sand").gameObject.activeSelf);
            Assert.Equal(new Vector3(0f, 5f, Run.Car.transform.position.z + 8f + Run.Car.rigidbody.velocity.z), snow.position);
            Assert.DoesNotContain(Object.FindObjectsOfType<WeatherController>(), w => w != weather && w.transform.Find("Snow").gameObject.activeSelf);
        }
    }
}
