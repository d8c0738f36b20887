/*
 * Asks the game to spawn the next road the first time the player car enters this trigger, until
 * collided is cleared.
 */
using UnityEngine;

public class RoadSpawner : MonoBehaviour
{
    private bool _collided;

    public bool collided
    {
        get { return _collided; }
        set { _collided = value; }
    }

    void OnTriggerEnter(Collider other)
    {
        if (!_collided && other.gameObject.tag == "PlayerCar")
        {
            _collided = true;
            Game.instance.SpawnRoad();
        }
    }

}
