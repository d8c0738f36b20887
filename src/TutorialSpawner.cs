/*
 * On start, marks the tutorial shown, switches to camera 1 and sets every car's health and max
 * health to -1.
 */
using UnityEngine;

public class TutorialSpawner : MonoBehaviour
{


	// Use this for initialization
	void Start ()
	{
		Configuration.Instance.SetTutorialShown(true);
		CameraController cam = GameObject.FindObjectOfType<CameraController>();
		cam.ChangeCamera(1);
		CarController[] carsControlers = GameObject.FindObjectsOfType<CarController>();
		foreach(CarController controller in carsControlers){
			controller.maxHealth = -1;
			controller.health = -1;
		}
	}

}
