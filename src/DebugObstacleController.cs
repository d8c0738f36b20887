/*
 * Holds only an obstacleSize value set in the Inspector and has no behavior of its own.
 */
using UnityEngine;

public class DebugObstacleController : MonoBehaviour {

	public Vector2 obstacleSize;

}
