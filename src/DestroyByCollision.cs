/*
 * Deactivates its GameObject either timeToDestroy seconds after each enable, or as soon as a
 * collider tagged "barrera" enters its trigger while deactiveByTriggerEnter is set.
 */
using UnityEngine;
using System.Collections;

public class DestroyByCollision : MonoBehaviour
{

	public float timeToDestroy = 0f;
	public float timeToReactive = 0f;
	public bool deactiveByTriggerEnter = true;


	void OnEnable ()
	{
		if (timeToDestroy > 0)
		{
			StartCoroutine(disableGameObject(timeToDestroy));
		}
	}

    void OnTriggerEnter (Collider other)
    {
        if (deactiveByTriggerEnter)
	    {
            if (other.gameObject.tag == "barrera")
            {
                gameObject.SetActive(false);
            }
        }
    }

	private IEnumerator disableGameObject(float pTime)
	{
		yield return new WaitForSeconds(pTime);
		// Reactivating fires OnEnable again and restarts the timer. With timeToDestroy 3 and
		// timeToReactive 2, the object loops: 3 s on, 2 s off.
		if (timeToReactive > 0) 
		{
			// An Invoke, unlike a coroutine, still runs once the object is inactive.
			Invoke ("reactiveGameObject", timeToReactive);
		}
		transform.rotation = Quaternion.identity;
		gameObject.SetActive(false);
	}
	private void reactiveGameObject()
	{
		gameObject.SetActive(true);

	}
}
