using UnityEngine;

/// <summary>
/// Runs no logic; its Start and Update bodies are empty.
/// </summary>
public class GUIDraggable : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
