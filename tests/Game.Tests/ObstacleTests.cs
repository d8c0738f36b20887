using System.Linq;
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
            // A hunting zombie by the road on the right, an exploding barrel (the one each place of
            // the levels holds beside the barrier) further on just right of the middle, and far on
            // another of the same kind.
            GameObject prefab = Run.Level(1).obstacleList[0].obstacles.Single(o => o.GetComponentInChildren<Explodable>() != null);
            Run.Lay(1, new[] { Run.Zombie(4f, 100f, hunts: true) }, new[] { Run.Obstacle(1.5f, 300f, prefab), Run.Obstacle(-4f, 800f, prefab) });
            Run.Endless();
            ZombieController rider = Run.Zombies().Single();
            Assert.True(Engine.RunUntil(() => rider.state == eEnemy.Attached, 300));
            GameObject barrel = Object.FindObjectsOfType<Explodable>().OrderBy(e => e.transform.position.z).First().gameObject;
            GameObject group = barrel.transform.parent.gameObject;

            // The car and, behind its front, the zombie clinging to its right side meet it.
            Assert.True(Engine.RunUntil(() => Run.Car.health < 3f, 300));
            Assert.InRange(3f - Run.Car.health, 0.5f, 1f);
            Assert.Equal(1, Run.Game.achievements[(int)AchievementType.CarCrashes].quantity);
            Assert.True(Engine.RunUntil(() => rider.isDead(), 10));
            Assert.Equal(1, Run.Game.kills);
            Assert.Equal(75f, barrel.GetComponent<ObstacleController>().damage);
            Assert.Equal(16, barrel.layer);
            Assert.True(barrel.GetComponent<Rigidbody>().velocity.x > 0f);   // thrown off away from the car
            Assert.Equal(1, VFXController.instance.transform.Find("Active Particles/CarExplosion(Clone)").GetComponent<ParticleSystem>().particleCount);
            FlameController fire = barrel.GetComponentInChildren<FlameController>();
            Assert.Equal(10f, fire.LifeTime);

            // Left 7 m behind it is put away, its fire put out, and the level's next barrel is
            // this one, whole again.
            Assert.True(Engine.RunUntil(() => !group.GetComponent<PoolObject>().IsActive, 120));
            Assert.False(barrel.GetComponent<Renderer>().enabled);
            Assert.Null(fire.transform.parent);
            Assert.False(fire.GetComponent<PoolObject>().IsActive);

            Assert.True(Engine.RunUntil(() => group.GetComponent<PoolObject>().IsActive, 600));
            Assert.Equal(new Vector3(-4f, 0f, 860f), barrel.transform.position);
            Assert.Equal(15, barrel.layer);
            Assert.True(barrel.GetComponent<Renderer>().enabled);
            Assert.True(barrel.GetComponent<ObstacleController>().isActive);
            Assert.Equal(100f, barrel.GetComponent<ObstacleController>().damage);
        }
    }

    [Fact]
    public void AnObstacleOfAGroupStaysOnTheRoadTillTheCarIsPastIt()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            // A group of two barriers by the road: one on the left, one on the right 250 m further
            // on, more than two of the 3 s checks of a car at 35 m/s.
            GameObject pair = Engine.Prefab("Pair", group =>
            {
                group.AddComponent<PoolObject>();
                group.AddComponent<ObstaclePoolManager>();
                foreach (Vector3 at in new[] { new Vector3(-6f, 0f, 0f), new Vector3(6f, 0f, 250f) })
                {
                    Transform wreck = Scenes.Obstacle("Barrier").transform.Find("Wreck");
                    wreck.parent = group.transform;
                    wreck.localPosition = at;
                }
            });
            Run.Lay(1, new ZombiePositionDef[0], new[] { Run.Obstacle(0f, 100f, pair) });
            Run.Endless();
            Renderer far = Object.FindObjectsOfType<ObstacleController>().Single(o => o.transform.position.x > 0f).GetComponent<Renderer>();

            // The near one is put away once the car is past it; the far one only once the car is
            // past it too, and then the group with it.
            Assert.True(Engine.RunUntil(() => !far.enabled, 900));
            Assert.True(Run.Car.transform.position.z > far.transform.position.z + 7f);
            Assert.False(Object.FindObjectsOfType<PoolObject>().Single(p => p.GetComponent<ObstaclePoolManager>()).IsActive);
        }
    }
}
