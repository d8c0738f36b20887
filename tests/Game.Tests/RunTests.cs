using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests
{
    [Fact]
    public void AMissionBuildsItsLevelAndEndsInWinAtTheGoal()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            var mission = PrefabsList.instance.GetSpawners()[2].GetComponent<LevelModuleController>();
            mission.obstacleList = new List<ObstaclePositionDef> { new ObstaclePositionDef { position = new Vector3(3f, 0f, 100f), obstacles = new List<GameObject> { Run.Obstacle() } } };
            mission.zombieList = new List<ZombiePositionDef> { new ZombiePositionDef { position = new Vector3(-2f, 0f, 150f), zombies = new List<GameObject> { Engine.Prefab("Zombie", z => z.AddComponent<PoolObject>()) } } };

            Run.Mission(1, play: false);
            Assert.Equal(eGameState.Begin, Run.Game.gameState);
            Assert.True(MainMenu.Shown(GUIType.MissionBrief));
            MainMenu.Tap(GUIType.MissionBrief, "Play");
            Assert.Equal(eGameState.Play, Run.Game.gameState);
            Assert.True(MainMenu.Shown(GUIType.HUD));

            // The level is laid 10 ahead of the car, at z 60; its goal 55 past its goal distance.
            GameObject obstacle = GameObject.FindWithTag("Obstacle");
            Assert.Equal(new Vector3(3f, 0f, 160f), obstacle.transform.parent.position);
            Assert.Equal(new Vector3(-2f, 0f, 210f), GameObject.Find("Zombie(Clone)").transform.position);
            GoalController goal = Object.FindObjectOfType<GoalController>();
            Assert.Equal(1055f, goal.transform.position.z);
            Assert.Equal(10000f, goal.goalScore);

            // Objectives of mission 1: 10 kills, 500 m driven, 1 crash; two are met.
            Run.Hit(obstacle);
            Run.Drive(1010f);
            Engine.Step(60);

            Assert.Equal(eGameState.Win, Run.Game.gameState);
            Assert.Equal(2, PlayerPrefs.GetInt("Mission1"));
            Assert.Equal(0, PlayerPrefs.GetInt("Mission2"));
            Assert.True(Run.Game.TotalScore > 11000f);
            Assert.Equal(Run.Game.TotalScore * 0.1f, Run.Cash, 1);
            Assert.True(MainMenu.Shown(GUIType.MissionDebrief));
            Assert.True(MainMenu.Screen(GUIType.MissionDebrief).transform.Find("Next").gameObject.activeSelf);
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
            Run.Drive(1010f);

            Assert.Equal(eGameState.Win, Run.Game.gameState);
            Assert.Equal(3, PlayerPrefs.GetInt("Mission3"));
            Assert.Equal(2, PlayerPrefs.GetInt("Mission4"));
        }
    }

    [Fact]
    public void TheEndlessRoadKeepsComingAndTheEndStoresTheRun()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            Run.Endless();
            Assert.Equal(0, Run.Game.currentLevel);
            Run.Drive(1500f);

            // Four spawner triggers laid roads up to z 1600 with the two pooled segments reused.
            RoadController[] roads = Object.FindObjectsOfType<RoadController>();
            Assert.Equal(2, roads.Length);
            Assert.Equal(1600f, roads.Max(r => r.transform.position.z));
            Assert.Equal(1500f, Run.Game.distance, 0);
            Assert.Equal(Run.Game.distance, Run.Game.score, 1);

            Run.Game.kills += 3;   // as three zombies dying raise it
            Run.Car.transform.rotation = Quaternion.Euler(0f, 0f, 90f);   // the car rolls over
            Engine.Step(60);

            Assert.Equal(eGameState.End, Run.Game.gameState);
            Assert.True(MainMenu.Shown(GUIType.EndGame));
            Assert.Equal(Run.Game.TotalScore, PlayerPrefs.GetFloat("HighScore"), 1);
            Assert.Equal(1500, PlayerPrefs.GetInt("TotalMeters"));
            Assert.Equal(1500, PlayerPrefs.GetInt("MaxMeters"));
            Assert.Equal(3, PlayerPrefs.GetInt("TotalKills"));
            Assert.Equal(3, PlayerPrefs.GetInt("MaxKills"));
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
