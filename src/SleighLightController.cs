using UnityEngine;

/// <summary>
/// Empty component; it adds nothing beyond being attached to an object.
/// </summary>
public class SleighLightController : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
