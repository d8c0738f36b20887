using UnityEngine;

/// <summary>
/// Removes its object 5 seconds after Start.
/// </summary>
public class DecalDestroy : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
		Destroy (gameObject, 5.0f);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
