/*
 * Each frame points this object's forward from target1 towards target2. It then turns it 90
 * degrees, using the car's right vector as the axis, and logs the world and local directions
 * between the targets.
 */
using UnityEngine;

public class RotationTest : MonoBehaviour {

	public Transform target1, target2;
	public Transform car;
	Quaternion initialRotation;
	public bool setUp;

	// Use this for initialization
	void Start () {
		initialRotation = transform.rotation;
		Debug.Log(target2.position - target1.position);

		Debug.Log((target2.position - target1.position).normalized);
	}
	
	// Update is called once per frame
	void Update () {
		
		Vector3 fix = transform.rotation.eulerAngles;
		Vector3 target = (target2.position - target1.position).normalized;
		Vector3 newForward = target;
	
		transform.forward = newForward;
		// Rotate with an axis and an angle defaults to self space, so the car's world right vector
		// is read as a local axis here.
		transform.Rotate(car.right,90f);
		
		Debug.Log((target2.position - target1.position).normalized);
		Debug.Log((target2.localPosition - target1.localPosition).normalized);

		Vector3 current = transform.rotation.eulerAngles;
	}
}
