using UnityEngine;
using Xunit;

public class DrivingTests
{
    [Theory]
    [InlineData(eInputMode.turnTouchButton)]
    [InlineData(eInputMode.turnAccelerometer)]
    public void TheHudSteersTheCarByTheStoredMode(eInputMode mode)
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            Configuration.Instance.setTurnMode(mode);
            Run.Endless();
            GuiBehaviour hud = MainMenu.Screen(GUIType.HUD);
            Assert.Equal(mode == eInputMode.turnTouchButton, hud.transform.Find("MoveInput1").gameObject.activeSelf);
            Assert.Equal(mode == eInputMode.turnAccelerometer, hud.transform.Find("MoveInput2").gameObject.activeSelf);

            // Each way is ignored in the other mode. The tilt is read in Update, after the
            // frame's physics step, so the car turns on the next one.
            hud.SendMessage("btn_rightOnPointerHold");
            Input.acceleration = new Vector3(0.5f, 0f, 0f);
            Engine.Step();
            Assert.Equal(1f, Run.Car.getInputer().horizontal);
            if (mode == eInputMode.turnAccelerometer) Engine.Step();

            Assert.True(Run.Car.rigidbody.velocity.x > 0f);
            Assert.True(Run.Car.rigidbody.velocity.z > 0f);
        }
    }

    [Fact]
    public void ObstaclesDamageTheCarByItsArmorUntilItIsWrecked()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            ZombieStore.instance.Give("CarF150Armor", 2);
            Run.Endless();
            Assert.Equal(5f, Run.Car.maxHealth);

            Run.Hit(Run.Ahead(2f));
            float health = Run.Car.health;
            Assert.InRange(5f - health, 0.5f, 1f);
            Engine.Step(60);
            Assert.Equal(health / 5f, MainMenu.Screen(GUIType.HUD).transform.Find("Labels/healthBar").localScale.x, 2);

            Run.Wreck();
            Assert.Equal(0f, Run.Car.health);
            Assert.Equal(eGameState.End, Run.Game.gameState);
            Assert.True(MainMenu.Shown(GUIType.EndGame));
        }
    }

    [Fact]
    public void CenteringPullingAsideAndCheckpointsActOnTheCar()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            Run.Endless();
            float z = Run.Car.transform.position.z;
            GameObject center = null, checkpoint = null;
            Engine.Build(() =>
            {
                center = Trigger("Center", z + 20f);
                center.AddComponent<CenterCar>();
                checkpoint = Trigger("Checkpoint", z + 50f);
                checkpoint.AddComponent<CheckpointController>();
            });

            Run.Car.transform.position += Vector3.right * 2f;
            Run.Drive(30f);
            Assert.Equal(-4f, Run.Car.rigidbody.velocity.x);
            Run.Car.transform.position += Vector3.left * 2f;

            Run.Drive(40f);
            Engine.Step(40);
            Assert.Equal(1, Run.Game.checkpointCount);
            Assert.Equal(z + 1050f, checkpoint.transform.position.z);

            GameObject obstacle = Run.Ahead(0f);
            obstacle.transform.position += Vector3.left * 1.5f;
            Run.Car.GetComponentInChildren<PullAside>().SendMessage("OnTriggerEnter", obstacle.GetComponent<Collider>());
            Engine.Step(2);
            Assert.True(Run.Car.rigidbody.velocity.x > 0f);
        }
    }

    static GameObject Trigger(string name, float z)
    {
        GameObject go = Scenes.Object(name);
        go.transform.position = new Vector3(0f, 0f, z);
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(18f, 10f, 1f);
        return go;
    }
}
