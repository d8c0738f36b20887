using UnityEngine;
using Xunit;

public class CameraTests
{
    [Fact]
    public void TheCameraFollowsTheCarInTheStoredViewAndDoesNotShake()
    {
        using (new GameWorld())
        {
            PlayerPrefs.SetInt("IngameCamera", 2);
            MainMenu.Start();
            Camera camera = Camera.main;
            Assert.Equal(Run.Car.transform.position.z - 10f, camera.transform.position.z, 3);
            Assert.Equal(6f, camera.transform.position.y);

            Run.Endless();
            Run.Drive(100f);
            Assert.Equal(new Vector3(0f, 9f, Run.Car.transform.position.z - 6f), camera.transform.position);
            Assert.Equal(60f, camera.fieldOfView);

            // ShakeCamera has an empty body, so a crash leaves the view where it was.
            Run.Hit(Run.Ahead(2f));
            Engine.Step(5);
            Assert.Equal(new Vector3(0f, 9f, Run.Car.transform.position.z - 6f), camera.transform.position);
        }
    }
}
