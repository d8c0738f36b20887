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
            Run.Mission(1);
            Run.Drive(600f);
            Run.Game.kills += 2;   // as two zombies dying raise it
            Run.Hit(Run.Ahead(2f));
            Engine.Step(10);

            Achievement[] counts = Run.Game.achievements;
            Assert.Equal(600, counts[(int)AchievementType.TotalMetersDriven].quantity);
            Assert.Equal(600, counts[(int)AchievementType.DeepestRunWithoutDying].quantity);
            Assert.Equal(600, counts[(int)AchievementType.BestMultiplierWithoutDying].quantity);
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
}
