/*
 * Scrolls both tread textures and spins the wheels in step with the car rigidbody's world Z
 * velocity.
 */
using UnityEngine;

public class TrackController : MonoBehaviour {

	public MeshRenderer leftTrackRenderer;
	public MeshRenderer rightTrackRenderer;

	public Transform leftTrack;
	public Transform rightTrack;
	public GameObject[] wheels;

	private Vector3 initialPosition;

	public CarController carController;
	
	private Rigidbody m_playerCarRigidbody;    public Rigidbody playerCarRigidbody
	{
		get
		{
			if (m_playerCarRigidbody == null) m_playerCarRigidbody = carController.GetComponent<Rigidbody>();
			return m_playerCarRigidbody;
		}
	}

	// Use this for initialization
	void Start () {
		initialPosition = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () 	{
		float value = playerCarRigidbody.velocity.z;
		Vector2 textureOffset = leftTrackRenderer.material.mainTextureOffset;
		// Subtracting the negated speed adds it. For example, at 20 units/s the offset rises by 2
		// each second.
		textureOffset.x -= (-value) * .1f*Time.deltaTime;
		leftTrackRenderer.material.mainTextureOffset = textureOffset;
		// The left material's offset is copied to the right material, so both treads scroll
		// together.
		rightTrackRenderer.material.mainTextureOffset = textureOffset;
		foreach(GameObject wheel in wheels){
			// Rotates by value × 0.1 degrees each frame with no deltaTime factor, so the spin rate
			// follows the frame rate.
			wheel.transform.Rotate(value * .1f, 0, 0);
		}

	}

}
