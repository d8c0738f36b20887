/*
 * Plays short runs through the HUD's own buttons and fingers, and checks its labels, aim, pause
 * and item buttons against the run's state. Each test lays out a level with Run.Lay and starts an
 * endless run or a mission. It then reads the labels' TextMesh text by name under Labels and
 * compares it with Run.Game, Run.Car and ZombieStore.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HudTests
{
    static string Label(string name)
    {
        return MainMenu.Screen(GUIType.HUD).transform.Find("Labels/" + name).GetComponent<TextMesh>().text;
    }

    static GameObject Button(string name)
    {
        return MainMenu.Screen(GUIType.HUD).transform.Find(name).gameObject;
    }

    [Fact]
    public void TheLabelsFollowTheRunAndTheAimFires()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            // Zombies stand at 100 m and 200 m and roadblocks at 400 m; the car kills both
            // zombies, then wrecks on the roadblocks.
            Run.Lay(1, new[] { 100f, 200f }.Select(z => Run.Zombie(0f, z)), Run.Roadblocks(400f));
            Run.Endless();
            Run.To(300f);
            // A finger a quarter of the aim's width right of its centre (72 pixels a GUI unit).
            Vector2 aim = MainMenu.Point(Button("aim_hud"));
            // At 72 pixels a GUI unit, 18 pixels being a quarter of the aim's width makes the aim
            // one unit wide. Held, the aim fires, so ammo is below 30 within ten frames, and the
            // aim turns to -27.5 degrees, read back as 332.5.
            MainMenu.Finger(aim + new Vector2(18f, 0f), TouchPhase.Began);
            Engine.Step(10);
            Assert.Equal(Run.Car.weapon.CurrentAmmo + "/30", Label("LabelAmmo"));
            Assert.True(Run.Car.weapon.CurrentAmmo < 30);
            Assert.Equal(360f - 27.5f, MainMenu.Screen(GUIType.HUD).transform.Find("_aimTransform").localEulerAngles.z, 2);

            // Wrecked on the obstacles, the run's count stands still and the labels show it.
            Engine.RunUntil(() => Run.Car.isCrashed, 600);
            // Twenty frames after the crash the state is still Play. The labels show the run's
            // final score, a six-digit zero-padded distance between 400 m and 1000 m, and two
            // kills.
            Engine.Step(20);
            Assert.Equal(eGameState.Play, Run.Game.gameState);
            Assert.Equal(Run.Game.TotalScore.ToString("n0", Configuration.Instance.currentCulture), Label("LabelScore"));
            Assert.Equal(((int)Run.Game.distance).ToString("D6"), Label("LabelDistance"));
            Assert.InRange(Run.Game.distance, 400f, 1000f);
            Assert.Equal("2", Label("LabelKills"));
        }
    }

    [Fact]
    public void KillAllKillsTheZombieOnTheCarAndReloadRefillsTheClip()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            // A hunting zombie 4 m aside reaches the car and attaches within 300 frames; killAll
            // kills it and clears the car's attached list.
            Run.Lay(1, new[] { Run.Zombie(-4f, 100f, hunts: true) }, new ObstaclePositionDef[0]);
            Run.Endless();
            ZombieController zombie = Run.Zombies().Single();
            Assert.True(Engine.RunUntil(() => zombie.state == eEnemy.Attached, 300));
            MainMenu.Tap(GUIType.HUD, "btn_killAll");
            Assert.True(zombie.isDead());
            Assert.Empty(Run.Car.AttachedEnemies);

            // Ten frames of fire spend ammo. A tap on reload starts reloading, which ends within
            // 120 frames with the clip at 30.
            MainMenu.Hold(Button("btn_fire"), 10);
            Assert.True(Run.Car.weapon.CurrentAmmo < 30);
            MainMenu.Hold(Button("btn_reload"), 0);
            Assert.True(Run.Car.weapon.IsReloading);
            Assert.True(Engine.RunUntil(() => !Run.Car.weapon.IsReloading, 120));
            Assert.Equal(30, Run.Car.weapon.CurrentAmmo);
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
            // Pausing sets timeScale to 0, and Resume sets it back to 1.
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
            // An obstacle at 100 m brings the car below 3 health. With one of each item in stock,
            // two presses of each button use only one, so health returns to its maximum and each
            // used count is 1.
            Run.Lay(1, new ZombiePositionDef[0], new[] { Run.Obstacle(0f, 100f) });
            Run.Endless();
            Assert.Equal("x 1", Label("LabelMedKits"));
            Assert.Equal("x 1", Label("LabelPulses"));

            Engine.RunUntil(() => Run.Car.health < 3f, 300);
            for (int press = 0; press < 2; press++)
            {
                MainMenu.Hold(Button("btn_repair"), 0);
                MainMenu.Hold(Button("btn_pulse"), 0);
            }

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
