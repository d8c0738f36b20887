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
            Run.Endless();
            GameObject prefab = Scenes.Zombie();
            prefab.GetComponent<ZombieController>().MaxHealth = 10f;
            ZombieController zombie = Run.Zombie(prefab, -5f, 4f, hunts: true);
            Assert.Equal(eEnemy.Passive, zombie.state);

            // The car comes level with it within 10 m: it turns on the car and runs after it.
            Run.Drive(6f);
            Engine.Step();
            Assert.Equal(eEnemy.Chasing, zombie.state);
            Run.Land(zombie);
            Assert.Equal(eEnemy.Attached, zombie.state);
            Assert.Equal(new[] { zombie }, Run.Car.AttachedEnemies);
            Assert.Equal(1, Count(AchievementType.ZombieNormalAttached));
            Assert.Equal(1, Count(AchievementType.ZombiesAttached));
            Run.Drive(20f);
            Assert.InRange(zombie.transform.position.z - Run.Car.transform.position.z, -1f, 1f);
            Assert.InRange(Run.Car.transform.position.x - zombie.transform.position.x, 1f, 2f);

            // The car hits an obstacle, which shakes 10 to 100 off the zombie's 10; the obstacle
            // then meets the dead zombie too.
            GameObject obstacle = Run.Ahead(2f);
            Run.Hit(obstacle);
            Run.Touch(zombie, obstacle);

            Assert.Equal(eEnemy.Dead, zombie.state);
            Assert.Empty(Run.Car.AttachedEnemies);
            Assert.Equal(1, Run.Game.kills);
            Assert.Equal(100f, Run.Game.killScore);
            Assert.Equal(1, Run.Game.comboValue);
            Assert.Equal(1, Count(AchievementType.ZombieNormalKills));
            Assert.Equal(1, Count(AchievementType.ZombieKills));
            Assert.Contains(ComboTexts(), t => t.EndsWith(" />10"));

            // The fall plays for 2 s, then it goes back to the pool, and the next zombie the level
            // asks for is this one, whole again.
            Engine.Step(61);
            Assert.False(zombie.GetComponent<PoolObject>().IsActive);
            Assert.Same(zombie, Run.Zombie(prefab, 0f, 30f));
            Assert.Equal(eEnemy.Passive, zombie.state);
            Assert.Equal(10f, Run.Health(zombie));
        }
    }

    [Fact]
    public void RunOverKillsCountAsSuchAndAQuickChainOfFiveEarnsItsBonus()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            Run.Endless();
            GameObject prefab = Scenes.Zombie(eZombieType.ZombieFat);
            for (int i = 0; i < 5; i++) Run.Hit(Run.Zombie(prefab, 0f, 3f).gameObject);

            Assert.Equal(5, Run.Game.kills);
            Assert.Equal(500f, Run.Game.killScore);
            Assert.Equal(5, Count(AchievementType.ZombieFatRunOver));
            Assert.Equal(5, Count(AchievementType.RunOverKills));
            Assert.Equal(5, Run.Game.comboValue);
            Assert.Contains(ComboTexts(), t => t.EndsWith(" />x5"));
            Assert.Equal(5, Object.FindObjectsOfType<RagdollController>().Length);
            Assert.All(Object.FindObjectsOfType<ZombieController>(), z => Assert.False(z.GetComponent<PoolObject>().IsActive));

            // The chain's window closes 2.75 s after its last kill: 50 points a kill.
            float score = Run.Game.score;
            Engine.Step(83);
            Assert.Equal(0, Run.Game.comboValue);
            Assert.Equal(score + 250f, Run.Game.score);
        }
    }

    [Fact]
    public void AZombieThatMissesTheCarOrIsLeftBehindCountsNoKill()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            Run.Endless();
            GameObject prefab = Scenes.Zombie();
            ZombieController jumper = Run.Zombie(prefab, -3f, 4f, hunts: true);
            ZombieController idler = Run.Zombie(prefab, 6f, 0f);
            Run.Drive(6f);
            Engine.RunUntil(() => jumper.state == eEnemy.OnAir, 60);
            jumper.transform.position = new Vector3(jumper.transform.position.x, 0f, jumper.transform.position.z);   // it comes down on the road
            Engine.Step(70);
            Run.Drive(30f);
            Engine.Step(90);

            Assert.Equal(eEnemy.Dead, jumper.state);
            Assert.Equal(eEnemy.Dead, idler.state);
            Assert.False(jumper.GetComponent<PoolObject>().IsActive);
            Assert.False(idler.GetComponent<PoolObject>().IsActive);
            Assert.Equal(0, Run.Game.kills);
            Assert.Equal(0f, Run.Game.killScore);
        }
    }
}
