using UnityEngine;
using Xunit;

public class CameraTests
{
    /// <summary>Where the camera follows the car from, a step behind the car's last move.</summary>
    static Vector3 Behind(float height, float back)
    {
        Vector3 car = Run.Car.transform.position - Run.Car.rigidbody.velocity * Time.fixedDeltaTime;
        return new Vector3(0f, height, car.z - back);
    }

    [Fact]
    public void TheCameraFollowsTheCarInTheStoredViewAndDoesNotShake()
    {
        using (new GameWorld())
        {
            PlayerPrefs.SetInt("IngameCamera", 2);
            MainMenu.Start();
            Camera camera = Camera.main;
            Assert.Equal(Behind(6f, 10f).z, camera.transform.position.z, 3);
            Assert.Equal(6f, camera.transform.position.y);

            Run.Lay(1, new ZombiePositionDef[0], new[] { Run.Obstacle(0f, 150f) });
            Run.Endless();
            Run.To(150f);
            Assert.Equal(Behind(9f, 6f), camera.transform.position);
            Assert.Equal(60f, camera.fieldOfView);

            // ShakeCamera has an empty body, so a crash leaves the view where it was.
            Engine.RunUntil(() => Run.Car.health < 3f, 300);
            Engine.Step(5);
            Assert.Equal(Behind(9f, 6f).y, camera.transform.position.y);
            Assert.Equal(Behind(9f, 6f).z, camera.transform.position.z, 3);
        }
    }
}
