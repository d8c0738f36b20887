using UnityEngine;

public class ParticleDestroyer : MonoBehaviour {

	private float timeOut = 1.5f;

	// Use this for initialization
	void Start ()
	{
		// The object removes itself 1.5 seconds after Start.
		Invoke ("DestroyNow", timeOut);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void DestroyNow ()
	{
		Destroy (gameObject);
	}
}
