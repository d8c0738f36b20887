using UnityEngine;
using Xunit;

public class HudTests
{
    static string Label(string name)
    {
        return MainMenu.Screen(GUIType.HUD).transform.Find("Labels/" + name).GetComponent<TextMesh>().text;
    }

    [Fact]
    public void TheLabelsFollowTheRunAndTheAimFires()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            Run.Endless();
            Run.Drive(300f);
            Run.Game.kills += 2;   // as two zombies dying raise it
            // A finger a quarter of the aim's width right of its centre (72 pixels a GUI unit).
            Vector2 aim = MainMenu.Point(MainMenu.Screen(GUIType.HUD).transform.Find("aim_hud").gameObject);
            MainMenu.Finger(aim + new Vector2(18f, 0f), TouchPhase.Began);
            Engine.Step(10);

            Assert.Equal("300", Label("LabelScore"));
            Assert.Equal("000300", Label("LabelDistance"));
            Assert.Equal("2", Label("LabelKills"));
            Assert.Equal(Run.Car.weapon.CurrentAmmo + "/30", Label("LabelAmmo"));
            Assert.True(Run.Car.weapon.CurrentAmmo < 30);
            Assert.Equal(360f - 27.5f, MainMenu.Screen(GUIType.HUD).transform.Find("_aimTransform").localEulerAngles.z, 2);
        }
    }

    [Fact]
    public void PauseGoesToTheOptionsAndResumeBackToTheRun()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            Run.Mission(1);
            MainMenu.Tap(GUIType.HUD, "btn_pause");
            Assert.Equal(eGameState.Pause, Run.Game.gameState);
            Assert.True(MainMenu.Shown(GUIType.Options));
            Assert.Equal(0f, Time.timeScale);

            MainMenu.Tap(GUIType.Options, "Resume");
            Assert.Equal(eGameState.Play, Run.Game.gameState);
            Assert.True(MainMenu.Shown(GUIType.HUD));
            Assert.Equal(1f, Time.timeScale);
        }
    }

    [Fact]
    public void TheMedkitAndPulseButtonsUseTheStoresStock()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            ZombieStore.instance.Give("repairKit", 1);
            ZombieStore.instance.Give("pulse", 1);
            Run.Endless();
            Assert.Equal("x 1", Label("LabelMedKits"));
            Assert.Equal("x 1", Label("LabelPulses"));

            Run.Hit(Run.Ahead(2f));
            for (int press = 0; press < 2; press++)
            {
                MainMenu.Screen(GUIType.HUD).SendMessage("btn_repairOnPointerDown");
                MainMenu.Screen(GUIType.HUD).SendMessage("btn_pulseOnPointerDown");
            }
            Engine.Step();

            Assert.Equal(0f, ZombieStore.instance.FindProduct("repairKit").Quantity);
            Assert.Equal(0f, ZombieStore.instance.FindProduct("pulse").Quantity);
            Assert.Equal(Run.Car.maxHealth, Run.Car.health);
            Assert.Equal(1, Run.Game.medkitsUsed);
            Assert.Equal(1, Run.Game.pulsesUsed);
            Assert.Equal("x 0", Label("LabelMedKits"));
            Assert.Equal("x 0", Label("LabelPulses"));
        }
    }
}
