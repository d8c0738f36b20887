using UnityEngine;

/// <summary>
/// Runs no logic; both Unity callbacks have empty bodies.
/// </summary>
public class GUIClickable : MonoBehaviour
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
