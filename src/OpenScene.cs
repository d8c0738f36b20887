/*
 * Component with empty Start and Update, so it does nothing while running.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class OpenScene : MonoBehaviour
{
	void Start()
	{

	}

	void Update()
	{
	}
}
