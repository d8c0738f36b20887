using UnityEngine;
using Xunit;

public class ObstacleTests
{
    [Fact]
    public void AnExplodingBarrelDamagesTheCarAndItsRiderBlowsUpAndIsReusedWhole()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            Run.Endless();
            ZombieController rider = Run.Jumper(Scenes.Zombie(), 1f);
            GameObject prefab = Scenes.Obstacle("Barrel", explodable: true);
            GameObject group = GlobalPool.instance.GetElement(prefab, Run.Car.transform.position + new Vector3(1.5f, -0.3f, 4f), Quaternion.identity, false);
            GameObject barrel = group.transform.GetChild(0).gameObject;
            Engine.Step();

            // The car and the zombie clinging to its right side both meet it.
            float health = Run.Car.health;
            Run.Hit(barrel);
            Run.Touch(rider, barrel);

            Assert.InRange(health - Run.Car.health, 0.5f, 1f);
            Assert.Equal(1, Run.Game.achievements[(int)AchievementType.CarCrashes].quantity);
            Assert.True(rider.isDead());
            Assert.Equal(1, Run.Game.kills);
            Assert.Equal(75f, barrel.GetComponent<ObstacleController>().damage);
            Assert.Equal(16, barrel.layer);
            Assert.True(barrel.GetComponent<Rigidbody>().velocity.x > 0f);   // thrown off away from the car
            Assert.Equal(1, VFXController.instance.transform.Find("Active Particles/CarExplosion(Clone)").GetComponent<ParticleSystem>().particleCount);
            FlameController fire = barrel.GetComponentInChildren<FlameController>();
            Assert.Equal(10f, fire.LifeTime);

            // Left 7 m behind it is put away, its fire put out, and the level's next barrel is
            // this one, whole again.
            Run.Drive(15f);
            Engine.Step(90);
            Assert.False(group.GetComponent<PoolObject>().IsActive);
            Assert.False(barrel.GetComponent<Renderer>().enabled);
            Assert.Null(fire.transform.parent);
            Assert.False(fire.GetComponent<PoolObject>().IsActive);

            Vector3 ahead = Run.Car.transform.position + Vector3.forward * 40f;
            Assert.Same(group, GlobalPool.instance.GetElement(prefab, ahead, Quaternion.identity, false));
            Assert.Equal(ahead, barrel.transform.position);
            Assert.Equal(15, barrel.layer);
            Assert.True(barrel.GetComponent<Renderer>().enabled);
            Assert.True(barrel.GetComponent<ObstacleController>().isActive);
            Assert.Equal(100f, barrel.GetComponent<ObstacleController>().damage);
        }
    }
}
