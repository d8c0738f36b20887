/*
 * Registers an object already placed in the scene with GlobalPool under the given prefab, but only
 * when both the prefab and a PoolObject are present.
 */
using UnityEngine;

public class PoolObjectAddFromScene : MonoBehaviour
{
	[SerializeField]
	GameObject prefab;

	void Start()
	{
		PoolObject po = GetComponent<PoolObject>();
		if (prefab != null && po != null)
		{
			GlobalPool.instance.AddElementToPoolList(prefab,po);
		}
	}
}
