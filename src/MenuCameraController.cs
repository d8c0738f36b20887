/*
 * Moves a menu camera around a pivot and keeps a second, orthographic background camera in step
 * with it. Initialize computes a goal above and behind the pivot and starts the AdjustPosition
 * coroutine. That coroutine eases position, rotation, background size and the background child's
 * height toward their targets, while isAdjusting blocks Zoom, Rotate and further Initialize calls.
 * ChangeCamera swaps the pivot, distance and height and derives new background targets before
 * re-initializing. Setting initialize to true causes the next Update to call Initialize again.
 */
using UnityEngine;
using System.Collections;

public class MenuCameraController : MonoBehaviour {

	public Camera BGCamera;
	public float height;
	public float angle;
	public Vector3 initialPosition;
	public Vector3 initialRotation;
	public float pivotDistance;
	public float maxZoom;
	public float minZoom;
	public bool autoRotate;
	public float autoRotateSpeed;
	public Transform pivot;

	//DEBUG
	public bool _debug;
	/// <summary>
	/// A sphere showing the target pose, created in Start only when _debug is set.
	/// </summary>
	GameObject debugGO;

	public bool isAdjusting;
	public bool initialize;
	private Vector3 targetPosition;
	private Vector3 targetRotation;
	private float targetBGSize;
	private float targetBGHeight;
	public float adjustSpeed;
	public float adjustAngularSpeed;
	public float rotateSpeed = 1f;
	public float zoomSpeed = 1f;
	/// <summary>
	/// The angular fields adjustAngularSpeed and _currentAdjustAngularSpeed are read nowhere in
	/// this class.
	/// </summary>
	private Vector3 _currentAdjustAngularSpeed;

	/// <summary>
	/// The distance at the start of an adjustment, used to turn the remaining distance into
	/// progress from 0 to 1.
	/// </summary>
	public float targetDistance;


	// Use this for initialization
	void Start () 
	{
		initialRotation = transform.rotation.eulerAngles;

		if( _debug )
		{
			debugGO = GameObject.CreatePrimitive(PrimitiveType.Sphere);
			debugGO.transform.localScale = new Vector3(0.4f,0.4f,0.4f);
		}

		// The background targets start at the current values, so until ChangeCamera sets new ones,
		// adjustments only pull size and height into their clamp ranges.
		targetBGHeight = BGCamera.transform.GetChild(0).transform.localPosition.y;
		targetBGSize = BGCamera.orthographicSize;

		targetPosition = transform.position;
		targetRotation = transform.rotation.eulerAngles;
		Initialize();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// While the coroutine runs, Update does nothing, which also defers a pending initialize
		// request.
		if( isAdjusting )
			return;
		
		if( initialize )
		{
			Initialize();
			initialize = false;
		}
	
		if( _debug )
		{
			debugGO.transform.position = targetPosition;
			debugGO.transform.rotation = Quaternion.Euler(targetRotation);
		}

	}
	
	void FixedUpdate()
	{
	
	}

	IEnumerator AdjustPosition()
	{
		isAdjusting = true;
		// The loop ends only when the camera sits exactly on the target. MoveTowards lands exactly
		// on it once within one step, and the target is recomputed every frame, so a moving pivot
		// keeps the loop alive.
		while(Vector3.Distance(transform.position, targetPosition) > 0){

			//constantly recalculate position for pivot movement
			targetPosition = pivot.position + Vector3.up * height + pivotDistance * -transform.forward;

			transform.position = Vector3.MoveTowards(transform.position, targetPosition, adjustSpeed * Time.deltaTime);

			float elapsedDist = Vector3.Distance(transform.position, targetPosition);
			// The blend factor is progress times deltaTime: halfway there with deltaTime 0.02, it
			// closes 1% of the size gap, and the result is kept within 12..14.
			float cameraSize = Mathf.Lerp(BGCamera.orthographicSize, targetBGSize, (1f - elapsedDist/targetDistance) * Time.deltaTime);
			BGCamera.orthographicSize = Mathf.Clamp(cameraSize, 12f, 14);

			Vector3 bgPos = BGCamera.transform.GetChild(0).transform.localPosition;
			bgPos.y = Mathf.Lerp(bgPos.y, targetBGHeight, (1f - elapsedDist/targetDistance) * Time.deltaTime);
			bgPos.y = Mathf.Clamp(bgPos.y, 0f, 0.75f);
			BGCamera.transform.GetChild(0).transform.localPosition = bgPos;

			Quaternion lastRotation = transform.rotation;
			transform.LookAt(pivot);
			// The rotation is slerped toward facing the pivot, and then pitch is forced to angle,
			// so only yaw follows the pivot.
			transform.rotation = Quaternion.Slerp(lastRotation, transform.rotation, adjustSpeed * Time.deltaTime);
			Vector3 newRotation = transform.rotation.eulerAngles;
			newRotation.x = angle;
			transform.rotation = Quaternion.Euler(newRotation);

			yield return null;
		}

		isAdjusting = false;
	}
	
	void LateUpdate()
	{
	
	}



	public void Zoom(float value)
	{

		if( isAdjusting )
			return;
		
		// A positive value steps toward the pivot, and a negative one steps away.
		Vector3 newPosition = Vector3.MoveTowards(transform.position, pivot.position, value * zoomSpeed);
		
		float magnitude = Vector3.Distance(newPosition, pivot.position);

		// A step landing outside the open range between minZoom and maxZoom is discarded entirely
		// rather than shortened.
		if( magnitude > minZoom && magnitude < maxZoom) 
		{
			transform.position = newPosition;
			transform.LookAt(pivot);
			Vector3 rot = transform.rotation.eulerAngles;
			rot.x = angle;
			transform.rotation = Quaternion.Euler(rot);
		}
	}

	public void Rotate(float value)
	{

		if( isAdjusting )
			return;

		//Ensure it is centered properly
		Quaternion lastRotation = transform.rotation;
		// The camera re-faces the pivot with fixed pitch before orbiting, so repeated rotation
		// doesn't drift off-centre.
		transform.LookAt(pivot);
		transform.rotation = Quaternion.Slerp(lastRotation, transform.rotation, adjustSpeed * Time.deltaTime);
		Vector3 rot = transform.rotation.eulerAngles;
		rot.x = angle;
		transform.rotation = Quaternion.Euler(rot);
		// The camera orbits about world up through the pivot by value × rotateSpeed degrees.
		transform.RotateAround(pivot.position, Vector3.up, value * rotateSpeed);
	}

	public void Initialize()
	{
		if( isAdjusting )
			return;
	
		// The goal is height above the pivot and pivotDistance back along the camera's current
		// forward direction.
		targetPosition = pivot.position + Vector3.up * height + pivotDistance * -transform.forward;
		targetDistance = Vector3.Distance(targetPosition, transform.position);
		StartCoroutine(AdjustPosition());
	}

	public void ChangeCamera(Transform thePivot, float theDistance, float theHeight)
	{
		pivot = thePivot;

		// Half the change in distance is added to both background targets: going from 10 to 14
		// adds 2 to the target size and height, and these are later clamped during the adjustment.
		float objDistance = (theDistance - pivotDistance) / 2f;

		pivotDistance = theDistance;
		height = theHeight;

		targetBGHeight = BGCamera.transform.GetChild(0).transform.localPosition.y + objDistance;
		targetBGSize = BGCamera.orthographicSize + objDistance;


		Initialize();
	}

}
