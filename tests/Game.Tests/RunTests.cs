using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests
{
    [Fact]
    public void AMissionIsDrivenToItsGoalAndItsDebriefShowsTheStars()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            // Mission 1's objectives: 10 kills, 500 m driven, 1 crash. Its level lays ten weak
            // zombies on the middle of the road and, after them, an obstacle.
            Run.Lay(2, Enumerable.Range(0, 10).Select(i => Run.Zombie(0f, 100f + 30f * i)), new[] { Run.Obstacle(0f, 500f) }).zombieLifeMultiplier = 0.1f;

            Run.Mission(1, play: false);
            Assert.Equal(eGameState.Begin, Run.Game.gameState);
            Assert.True(MainMenu.Shown(GUIType.MissionBrief));
            MainMenu.Tap(GUIType.MissionBrief, "Play");
            Assert.Equal(eGameState.Play, Run.Game.gameState);
            Assert.True(MainMenu.Shown(GUIType.HUD));

            // The car speeds up to the level's speed; the goal lies 55 m past the level's 1000.
            Assert.Equal(35f, Run.Car.rigidbody.velocity.z, 1);
            GoalController goal = Object.FindObjectOfType<GoalController>();
            Assert.Equal(1055f, goal.transform.position.z);
            // Fire held all the way: the gun shoots them down as they come in range.
            MainMenu.Hold(MainMenu.Screen(GUIType.HUD).transform.Find("btn_fire").gameObject, 1000);
            Assert.Equal(eGameState.Win, Run.Game.gameState);
            Assert.Equal(10, Run.Game.achievements[(int)AchievementType.ZombieKills].quantity);
            Assert.Equal(1, Run.Game.achievements[(int)AchievementType.CarCrashes].quantity);
            Engine.Step(60);

            Assert.Equal(3, PlayerPrefs.GetInt("Mission1"));
            Assert.Equal(0, PlayerPrefs.GetInt("Mission2"));
            Assert.True(Run.Game.TotalScore > 10000f + 1000f + 10 * 100f);
            Assert.Equal(Run.Game.TotalScore * 0.1f, Run.Cash, 1);
            GuiBehaviour debrief = MainMenu.Screen(GUIType.MissionDebrief);
            Assert.True(MainMenu.Shown(GUIType.MissionDebrief));
            Assert.Equal(3, debrief.GetComponentsInChildren<ObjectiveLineDisplay>().Count(l => l.transform.Find("starOn").gameObject.activeSelf));
            Assert.True(debrief.transform.Find("Next").gameObject.activeSelf);
        }
    }

    [Fact]
    public void AWinWithFewerStarsKeepsTheBestAndTheNextMissionsStars()
    {
        using (new GameWorld())
        {
            PlayerPrefs.SetInt("Mission3", 3);
            PlayerPrefs.SetInt("Mission4", 2);
            MainMenu.Start();
            Run.Mission(3);
            Assert.True(Engine.RunUntil(() => Run.Game.gameState == eGameState.Win, 1200));

            Assert.Equal(3, PlayerPrefs.GetInt("Mission3"));
            Assert.Equal(2, PlayerPrefs.GetInt("Mission4"));
        }
    }

    [Fact]
    public void TheEndlessRoadKeepsComingAndTheWreckStoresTheRun()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            // Three zombies on the way, then rows of obstacles across the road from 700 m on.
            Run.Lay(1, new[] { 100f, 200f, 300f }.Select(z => Run.Zombie(0f, z)), Run.Roadblocks(700f));
            Run.Endless();
            Assert.Equal(0, Run.Game.currentLevel);
            Assert.Equal(35f, Run.Car.rigidbody.velocity.z, 1);
            Run.To(690f);

            // The road's two pieces are laid ahead as the car passes their halfway marks and
            // taken up again behind it.
            RoadController[] roads = Object.FindObjectsOfType<RoadController>();
            Assert.Equal(2, roads.Length);
            Assert.Equal(800f, roads.Max(r => r.transform.position.z));
            Assert.Equal(3, Run.Game.kills);
            Assert.Equal(Run.Car.transform.position.z - 50f, Run.Game.distance, 0);
            Assert.Equal(Run.Game.distance, Run.Game.score, 1);

            Run.Wreck();
            float distance = Run.Game.distance;
            Assert.InRange(distance, 700f, 1200f);
            Assert.Equal(eGameState.End, Run.Game.gameState);
            Assert.True(MainMenu.Shown(GUIType.EndGame));
            Assert.Equal(Run.Game.TotalScore, PlayerPrefs.GetFloat("HighScore"), 1);
            Assert.Equal((int)distance, PlayerPrefs.GetInt("TotalMeters"));
            Assert.Equal((int)distance, PlayerPrefs.GetInt("MaxMeters"));
            Assert.Equal(3, PlayerPrefs.GetInt("TotalKills"));
            Assert.Equal(3, PlayerPrefs.GetInt("MaxKills"));
        }
    }

    [Fact]
    public void TheEndlessLevelIsLaidAgainRightAtItsEnd()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            // The endless level (1000 m from z 60) holds one obstacle by the road 100 m in; its
            // next copy starts where it ends, so the obstacle comes again 1000 m on.
            Run.Lay(1, new ZombiePositionDef[0], new[] { Run.Obstacle(6f, 100f) });
            Run.Endless();
            Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<ObstacleController>().Any(o => o.transform.position.z > 1000f), 1500));
            Assert.Equal(1160f, Object.FindObjectsOfType<ObstacleController>().Max(o => o.transform.position.z));
        }
    }

    [Fact]
    public void BoostersDoubleArmorAndAmmoForTheirRunOnly()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            ZombieStore.instance.Give("healthBooster", 1);
            ZombieStore.instance.Give("ammoBooster", 1);
            Run.Lay(1, new ZombiePositionDef[0], Run.Roadblocks(100f));
            Run.Endless("DoubleHealt", "DoubleAmmo");
            Assert.Equal(4.5f, Run.Car.maxHealth);
            Assert.Equal(60, Run.Car.weapon.MaxAmmo);

            Run.Wreck();
            MainMenu.AcceptPopups();
            MainMenu.Tap(GUIType.EndGame, "btn_mainmenu");
            Run.Mission(1);
            Assert.Equal(3f, Run.Car.maxHealth);
            Assert.Equal(30, Run.Car.weapon.MaxAmmo);
        }
    }
}
