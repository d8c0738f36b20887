/*
 * Awake creates two empty scene objects with separate names and sets a timer to CleanUpTime, which
 * Update counts down each frame.
 */
using UnityEngine;

public class ObstaclePool : MonoBehaviour {

	public float EnemyTimeToLive;
	public float ObstacleTimeToLive;

	private float cleanUpTimer;
	public float CleanUpTime = 5f;

	void Awake()
	{
		GameObject placeholder = new GameObject("Obstacle Pool");
		GameObject enemyholder = new GameObject("Enemy Pool");

		cleanUpTimer = CleanUpTime;
	}


	void Update()
	{
		//clean up on pool after some time
		cleanUpTimer -= Time.deltaTime;
		if(cleanUpTimer <= 0f){

		}
	}
}
