/*
 * Boots from the first scene and checks the session counter in PlayerPrefs, the splash and loading
 * percentages, and the scene order: first scene, loading, then main menu. The loop restarts the
 * world three times, and the counter then reads 2, 3 and 3, as Math.Min(run, 3) expects. So the
 * count carries across restarts and stops rising at 3.
 */
using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootCountsTheSessionAndLoadsTheMainMenuThroughTheLoadingScene()
    {
        using (var world = new GameWorld())
        {
            Scenes.RegisterAll();
            Engine.LoadScene(Scenes.First);
            TextMesh percent = GameObject.Find("Splash/TextLoading").GetComponent<TextMesh>();
            Engine.Step(2);

            Assert.Equal(1, PlayerPrefs.GetInt("sessionNumber"));
            Assert.Equal("30%", percent.text);
            Assert.True(Engine.RunUntil(() => Application.loadedLevelName == Scenes.Loading, 10));
            Assert.True(Engine.RunUntil(() => Application.loadedLevelName == Scenes.MainMenu, 10));
            Engine.Step();
            Assert.Equal("100%", GameObject.Find("TextPercent").GetComponent<TextMesh>().text);

            for (int run = 2; run <= 4; run++)
            {
                world.Restart();
                Scenes.RegisterAll();
                Engine.LoadScene(Scenes.First);
                Engine.Step();
                Assert.Equal(System.Math.Min(run, 3), PlayerPrefs.GetInt("sessionNumber"));
            }
        }
    }
}
