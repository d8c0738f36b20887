/*
 * Pre-creates a fixed number of disabled enemy instances under a new "EnemyPool" object and hands
 * them out by active state. getEnemy returns the first inactive instance, or null when all are
 * active. init moves every pooled enemy back to the origin with no rotation.
 */
using UnityEngine;

public class EnemyPool {

	GameObject[] pool;

	public EnemyPool (int pCant)
	{	
		GameObject folder = new GameObject();
		folder.name = "EnemyPool";

		pool = new GameObject[pCant];
		int p = 0;
		while (p < pCant)
		{
			// Prefabs are taken round-robin: with pCant 5 and prefabs A and B, the pool holds A,
			// B, A, B, A.
			foreach (GameObject enemy in PrefabsList.instance.getEnemyList())
			{
				if (p < pCant)
				{
					pool[p] = (GameObject)GameObject.Instantiate(enemy, new Vector3(0,0,0), Quaternion.identity);
					pool[p].transform.parent = folder.transform;
					pool[p].SetActive(false);
				}
				p ++;
			}
		}
	}
	
	public GameObject getEnemy()
	{
		foreach (GameObject enemy in pool)
		{
			if (!enemy.activeSelf) return enemy;
		}
		return null;
	}
	
	public void init()
	{
		foreach (GameObject enemy in pool)
		{
			enemy.transform.position = new Vector3(0,0,0);
			enemy.transform.rotation = Quaternion.identity;
		}
	}
	
	public int countEnemiesActive()
	{
		int c = 0;
		foreach (GameObject enemy in pool)
		{
			if (enemy.activeSelf) c += 1;
		}
		return c;
	}
}
