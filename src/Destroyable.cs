/*
 * When an object tagged PlayerCar whose CarController is not crashed touches this object, it takes
 * a splash particle object from GlobalPool at the first contact point. It emits splashAmmount
 * particles and has the object returned after one second. If splashAmmount is zero or less,
 * nothing is spawned.
 */
using UnityEngine;

public class Destroyable : MonoBehaviour
{
	[SerializeField]
	private GameObject splashPrefab;

	[SerializeField]
	private int splashAmmount = 5;


	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void OnCollisionEnter (Collision col)
	{
		if (col.gameObject.tag == "PlayerCar" && col.gameObject.GetComponent<CarController>().isCrashed != true && splashAmmount > 0) {
			GameObject newSplat = GlobalPool.instance.GetElement (splashPrefab, col.contacts [0].point, Quaternion.identity, false);
			newSplat.GetComponent<ParticleSystem> ().Emit (splashAmmount);
			newSplat.GetComponent<PoolObject>().SetInactiveInTime(1f);
		}
	}
}
