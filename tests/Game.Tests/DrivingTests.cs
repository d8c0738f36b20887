/*
 * Plays endless runs on a laid-out track and checks how steering input, obstacle crashes and track
 * triggers act on the car. Button finds a control anywhere under the HUD screen. Trigger builds an
 * 18 by 10 by 1 trigger box at a given depth along the road, for the centering and checkpoint
 * components. Each test starts the menu, lays the level, starts an endless run, then steps frames
 * and reads the car's position, velocity and health.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DrivingTests
{
    static GameObject Button(string name)
    {
        return Scenes.Descendant(MainMenu.Screen(GUIType.HUD).gameObject, name);
    }

    [Theory]
    [InlineData(eInputMode.turnTouchButton)]
    [InlineData(eInputMode.turnAccelerometer)]
    public void TheHudSteersTheCarByTheStoredModeAndLettingGoStopsTheSlide(eInputMode mode)
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            // The turn mode is stored before the run starts, and the HUD then shows that mode's
            // controls: the two buttons for touch, MoveInput2 for tilt.
            Configuration.Instance.setTurnMode(mode);
            Run.Lay(1, new ZombiePositionDef[0], new ObstaclePositionDef[0]);
            Run.Endless();
            GuiBehaviour hud = MainMenu.Screen(GUIType.HUD);
            Assert.Equal(mode == eInputMode.turnTouchButton, Button("btn_left").activeInHierarchy && Button("btn_right").activeInHierarchy);
            Assert.Equal(mode == eInputMode.turnAccelerometer, hud.transform.Find("MoveInput2").gameObject.activeSelf);

            // A finger held on the right button steers only in the touch mode, a tilt to the left
            // only in the tilt mode; each time the car stops sliding when let go.
            MainMenu.Hold(Button("btn_right"), 10);
            float x = Run.Car.transform.position.x;
            Assert.Equal(mode == eInputMode.turnTouchButton, x > 1f);
            Engine.Step(2);
            // Two frames after the finger lifts, the sideways speed is exactly 0 and the car has
            // not drifted from x.
            Assert.Equal(0f, Run.Car.rigidbody.velocity.x);
            Assert.Equal(x, Run.Car.transform.position.x);
            MainMenu.Hold(Button("btn_left"), 5);
            Assert.Equal(mode == eInputMode.turnTouchButton, Run.Car.transform.position.x < x - 0.5f);
            Engine.Step(2);
            x = Run.Car.transform.position.x;

            // A tilt of -0.5 held for 10 frames steers left only in the tilt mode. Afterwards the
            // forward speed is still above 30.
            Input.acceleration = new Vector3(-0.5f, 0f, 0f);
            Engine.Step(10);
            Input.acceleration = Vector3.zero;
            Engine.Step(2);
            Assert.Equal(mode == eInputMode.turnAccelerometer, Run.Car.transform.position.x < x - 1f);
            Assert.Equal(0f, Run.Car.rigidbody.velocity.x);
            Assert.True(Run.Car.rigidbody.velocity.z > 30f);
        }
    }

    [Fact]
    public void ObstaclesDamageTheCarByItsArmorUntilItIsWrecked()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            ZombieStore.instance.Give("CarF150Armor", 2);
            Run.Lay(1, new ZombiePositionDef[0], Run.Roadblocks(400f).Prepend(Run.Obstacle(0f, 100f)));
            Run.Endless();
            // Two armor upgrades make the maximum health 5.
            Assert.Equal(5f, Run.Car.maxHealth);

            Engine.RunUntil(() => Run.Car.health < 5f, 300);
            float health = Run.Car.health;
            // One crash with this armor takes between 0.5 and 1 of the 5.
            Assert.InRange(5f - health, 0.5f, 1f);
            Assert.Equal(1, Run.Game.achievements[(int)AchievementType.CarCrashes].quantity);
            Engine.Step(40);
            // Forty frames later the health bar's width is health over maximum, to two places. For
            // example, 4.25 left gives a scale of 0.85.
            Assert.Equal(health / 5f, MainMenu.Screen(GUIType.HUD).transform.Find("Labels/healthBar").localScale.x, 2);

            Run.Wreck();
            Assert.Equal(0f, Run.Car.health);
            Assert.Equal(eGameState.End, Run.Game.gameState);
            Assert.True(MainMenu.Shown(GUIType.EndGame));
        }
    }

    [Fact]
    public void PullingAsideCenteringAndCheckpointsActOnTheCar()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            Run.Lay(1, new ZombiePositionDef[0], new[] { Run.Obstacle(-1f, 100f) });
            Run.Endless();

            // An obstacle just left of the car: the crash takes health and the car is pulled aside
            // off it to the right.
            Run.To(170f);
            Assert.True(Run.Car.health < 3f);
            Assert.True(Run.Car.transform.position.x > 0f);

            float z = Run.Car.transform.position.z;
            GameObject center = null, checkpoint = null;
            Engine.Build(() =>
            {
                // The triggers are placed 60 m and 120 m ahead of where the car is now, so the car
                // reaches the centering first.
                center = Trigger("Center", z + 60f);
                center.AddComponent<CenterCar>();
                checkpoint = Trigger("Checkpoint", z + 120f);
                checkpoint.AddComponent<CheckpointController>();
            });

            // Steered off the middle, the car meets the centering, which pulls it back at twice
            // its offset a second.
            MainMenu.Hold(Button("btn_right"), 6);
            Assert.True(Run.Car.transform.position.x > 1f);
            Engine.RunUntil(() => !center.GetComponent<Collider>().enabled, 60);
            Engine.Step();
            // One frame after the centering's collider switches off, the sideways speed is minus
            // twice x: at x = 1.5 it is -3.
            Assert.Equal(-2f * Run.Car.transform.position.x, Run.Car.rigidbody.velocity.x, 3);

            // The checkpoint counts once, and moves on 1000 m once the car is 20 m past it.
            Engine.RunUntil(() => Run.Game.checkpointCount > 0, 90);
            Engine.Step(40);
            Assert.Equal(1, Run.Game.checkpointCount);
            Assert.Equal(z + 1120f, checkpoint.transform.position.z);
        }
    }

    static GameObject Trigger(string name, float z)
    {
        GameObject go = Scenes.Object(name);
        go.transform.position = new Vector3(0f, 0f, z);
        BoxCollider box = go.AddComponent<BoxCollider>();
        // As a trigger, the box reports the car passing through without blocking it.
        box.isTrigger = true;
        box.size = new Vector3(18f, 10f, 1f);
        return go;
    }
}
