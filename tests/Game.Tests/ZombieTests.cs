using System.Linq;
using UnityEngine;
using Xunit;

public class ZombieTests
{
    static int Count(AchievementType type)
    {
        return Run.Game.achievements[(int)type].quantity;
    }

    /// <summary>The texts of the combo labels on screen.</summary>
    static string[] ComboTexts()
    {
        return Object.FindObjectsOfType<TextFadeOut>().Where(t => t.gameObject.activeInHierarchy).Select(t => t.textMesh.text).ToArray();
    }

    [Fact]
    public void AHuntingZombieClingsToTheCarAndItsDeathIsCountedOnce()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            // A hunting zombie of a tenth of the health by the road, an obstacle further on, and
            // far on another zombie of the same kind.
            GameObject prefab = Scenes.Zombie();
            Run.Lay(1, new[] { Run.Zombie(-4f, 100f, hunts: true, prefab: prefab), Run.Zombie(4f, 700f, prefab: prefab) }, new[] { Run.Obstacle(0f, 300f) })
                .zombieLifeMultiplier = 0.1f;
            Run.Endless();
            ZombieController zombie = Run.Zombies().Single();
            Assert.Equal(eEnemy.Passive, zombie.state);

            // The car comes level with it within 10 m: it turns on the car, runs after it, jumps
            // on and clings to its left side, riding along.
            Assert.True(Engine.RunUntil(() => zombie.state == eEnemy.Chasing, 120));
            Assert.True(Engine.RunUntil(() => zombie.state == eEnemy.Attached, 60));
            Assert.Equal(new[] { zombie }, Run.Car.AttachedEnemies);
            Assert.Equal(1, Count(AchievementType.ZombieNormalAttached));
            Assert.Equal(1, Count(AchievementType.ZombiesAttached));
            Engine.Step(30);
            Assert.InRange(zombie.transform.position.z - Run.Car.transform.position.z, -2.25f, 2.25f);
            Assert.InRange(Run.Car.transform.position.x - zombie.transform.position.x, 1f, 2f);

            // The car hits the obstacle, which shakes 10 to 100 off the zombie's 10; the dead
            // zombie no longer meets the obstacle.
            Assert.True(Engine.RunUntil(() => zombie.state == eEnemy.Dead, 300));
            Assert.Equal(1, Count(AchievementType.CarCrashes));
            Assert.Empty(Run.Car.AttachedEnemies);
            Assert.Equal(1, Run.Game.kills);
            Assert.Equal(100f, Run.Game.killScore);
            Assert.Equal(1, Run.Game.comboValue);
            Assert.Equal(1, Count(AchievementType.ZombieNormalKills));
            Assert.Equal(1, Count(AchievementType.ZombieKills));
            Assert.Contains(ComboTexts(), t => t.EndsWith(" />10"));

            // The fall plays for 2 s, then it goes back to the pool, and the next zombie the level
            // lays is this one, whole again.
            Assert.True(Engine.RunUntil(() => !zombie.GetComponent<PoolObject>().IsActive, 61));
            Assert.True(Engine.RunUntil(() => zombie.GetComponent<PoolObject>().IsActive, 600));
            Assert.Equal(new Vector3(4f, 0f, 760f), zombie.transform.position);
            Assert.Equal(eEnemy.Passive, zombie.state);
            Assert.Equal(10f, Run.Health(zombie));
            Assert.Equal(1, Run.Game.kills);
        }
    }

    [Fact]
    public void RunOverKillsCountAsSuchAndAQuickChainOfFiveEarnsItsBonus()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            GameObject prefab = Scenes.Zombie(eZombieType.ZombieFat);
            Run.Lay(1, Enumerable.Range(0, 5).Select(i => Run.Zombie(0f, 100f + 10f * i, prefab: prefab)), new ObstaclePositionDef[0]);
            Run.Endless();
            Assert.True(Engine.RunUntil(() => Run.Game.kills == 5, 120));

            Assert.Equal(500f, Run.Game.killScore);
            Assert.Equal(5, Count(AchievementType.ZombieFatRunOver));
            Assert.Equal(5, Count(AchievementType.RunOverKills));
            Assert.Equal(0, Count(AchievementType.ZombieKills));
            Assert.Equal(5, Run.Game.comboValue);
            Assert.Contains(ComboTexts(), t => t.EndsWith(" />x5"));
            Assert.Equal(5, Object.FindObjectsOfType<RagdollController>().Length);
            Assert.All(Object.FindObjectsOfType<ZombieController>(), z => Assert.False(z.GetComponent<PoolObject>().IsActive));

            // The chain's window closes 2.75 s after its last kill: 50 points a kill on top of
            // the points of the distance.
            Assert.Equal(Run.Game.distance, Run.Game.score, 0);
            Engine.Step(82);
            Assert.Equal(5, Run.Game.comboValue);
            Engine.Step();
            Assert.Equal(0, Run.Game.comboValue);
            Assert.Equal(Run.Game.distance + 250f, Run.Game.score, 0);
        }
    }

    [Fact]
    public void AZombieThatMissesTheCarOrIsLeftBehindCountsNoKill()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            Run.Lay(1, new[] { Run.Zombie(-4f, 100f, hunts: true), Run.Zombie(-7f, 120f) }, new ObstaclePositionDef[0]);
            Run.Endless();
            ZombieController jumper = Run.Zombies()[0], idler = Run.Zombies()[1];

            // The car swerves right as the jumper runs after it and leaps: it comes down on the
            // road; the other one stands by the road and is left behind.
            Assert.True(Engine.RunUntil(() => jumper.state == eEnemy.Chasing, 120));
            MainMenu.Hold(MainMenu.Button(MainMenu.Screen(GUIType.HUD).gameObject, "btn_right"), 20);
            Assert.True(Engine.RunUntil(() => jumper.state == eEnemy.Dead, 60));
            Assert.Equal(0, Count(AchievementType.ZombiesAttached));
            Assert.True(Engine.RunUntil(() => !idler.GetComponent<PoolObject>().IsActive && !jumper.GetComponent<PoolObject>().IsActive, 200));

            Assert.Equal(eEnemy.Dead, idler.state);
            Assert.Equal(0, Run.Game.kills);
            Assert.Equal(0f, Run.Game.killScore);
        }
    }
}
