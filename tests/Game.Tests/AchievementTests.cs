using System.Linq;
using UnityEngine;
using Xunit;

public class AchievementTests
{
    [Fact]
    public void TheRunsCountersRiseAndTotalsPastAMilestoneAreReportedAtOnce()
    {
        using (new GameWorld())
        {
            PlayerPrefs.SetInt("TotalMeters", 49950);
            PlayerPrefs.SetInt("TotalKills", 499);
            MainMenu.Start();
            // Mission 1's level lays two zombies on the way and, 560 m from the car's start, an
            // obstacle.
            Run.Lay(2, new[] { 100f, 200f }.Select(z => Run.Zombie(0f, z)), new[] { Run.Obstacle(0f, 550f) });
            Run.Mission(1);
            Run.To(660f);
            Engine.Step(10);

            // Every meter driven counts, at 30 frames a second as at any other.
            Achievement[] counts = Run.Game.achievements;
            int meters = (int)Run.Game.distance;
            Assert.InRange(meters, 610, 660);
            Assert.Equal(meters, counts[(int)AchievementType.TotalMetersDriven].quantity);
            Assert.InRange(counts[(int)AchievementType.DeepestRunWithoutDying].quantity, 550, 560);
            Assert.Equal(meters, counts[(int)AchievementType.BestMultiplierWithoutDying].quantity);
            Assert.Equal(1, counts[(int)AchievementType.CarCrashes].quantity);
            // Mission 1's objectives of 500 m and one crash popped up on the HUD, the later last.
            Assert.Equal("Crash into 1\nobstacles", MainMenu.Screen(GUIType.HUD).transform.Find("Labels/LabelAchievement").GetComponent<TextMesh>().text);

            // Crossing 50,000 m and 500 kills flushed the pending totals before the run's end.
            Assert.Equal(eGameState.Play, Run.Game.gameState);
            Assert.InRange(PlayerPrefs.GetInt("TotalMeters"), 50000, 50010);
            Assert.Equal(1, Configuration.Instance.AchievementTotalMetersCurrent);
            Assert.Equal(501, PlayerPrefs.GetInt("TotalKills"));
        }
    }

    [Fact]
    public void KillsPastAMilestoneReachItsLevelAndTheNextKillsWaitForTheNextMilestone()
    {
        using (new GameWorld())
        {
            PlayerPrefs.SetInt("TotalKills", 2600);
            MainMenu.Start();
            Run.Lay(2, new[] { 100f, 200f }.Select(z => Run.Zombie(0f, z)), new ObstaclePositionDef[0]);
            Run.Mission(1);
            Run.To(300f);

            // 2,600 kills stand at level 3, so the run's kills wait for 5,000 or the run's end.
            Assert.Equal(2, Run.Game.kills);
            Assert.Equal(3, Configuration.Instance.AchievementTotalKillsCurrent);
            Assert.Equal(2600, PlayerPrefs.GetInt("TotalKills"));
        }
    }
}
