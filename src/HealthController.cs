using UnityEngine;

/// <summary>
/// Placeholder component. EnemyController fetches it, but it holds no state yet.
/// </summary>
public class HealthController : MonoBehaviour {

    // Use this for initialization
    void Start () {
    }

	// Update is called once per frame
	void Update () {
	
	}

}
