/*
 * Fades a fire particle effect over a set lifetime. Update counts the remaining time down and
 * scales the emission rate by the fraction left; at zero, Disable stops the particles, hides the
 * renderers, detaches the object and sends SetInactive. FixedUpdate keeps the effect upright and
 * sizes it to its parent's collider bounds. Revive and Kill change the remaining time.
 */
using UnityEngine;

public class FlameController : MonoBehaviour {

	private float _lifeTime = 0;

	public float LifeTime{
		get {return _lifeTime;}
		// Setting LifeTime also restarts the countdown.
		set {_lifeTime = value; _actualLifeTime = value;}
	}

	private ParticleSystem m_particleSystem;

	public ParticleSystem particleSystem{
		get {
			if(m_particleSystem == null){
				m_particleSystem = this.GetComponent<ParticleSystem>();
			}
			return m_particleSystem;
		}
	}

	private float _emissionRate;

	public float EmissionRate{
		get {return _emissionRate;}
		// The value goes to the particle system at once. While the effect is enabled, Update then
		// overwrites the live rate every frame with a scaled copy of it.
		set {_emissionRate = value; particleSystem.emissionRate = value;}
	}

	private float _startSize;

	public float StartSize{
		get {return _startSize;}
		set {_startSize = value; particleSystem.startSize = value;}
	}





	/// <summary>
	/// The fire effect will follow the parent and adjust its size to the parents
	/// </summary>
	public Transform targetTransform;

	private float _actualLifeTime;
	private bool _isEnabled;

	private Transform _originalParent;

	public void Revive(){
		_actualLifeTime = LifeTime;
	}

	/// <summary>
	/// This adds time instead of resetting it, so the remaining time can go past LifeTime. The
	/// emission ratio in Update then goes above 1.
	/// </summary>
	public void Revive(float value){
		_actualLifeTime += value;
	}

	public void Kill(){
		_actualLifeTime = 0;
	}

	void Awake()
	{
		_originalParent = null;
	}

	// Use this for initialization
	void Start ()
	{
		_actualLifeTime = LifeTime;
		_isEnabled = true;
	}

	private void Init(){
		_actualLifeTime = LifeTime;
		this.GetComponent<Renderer>().enabled = true;
		particleSystem.GetComponent<Renderer>().enabled = true;
		particleSystem.Clear();
		particleSystem.Play();
		_isEnabled = true;
	}

	public void Disable()
	{
		particleSystem.Stop();
		this.GetComponent<Renderer>().enabled = false;
		particleSystem.GetComponent<Renderer>().enabled = false;
		transform.parent = null;
		this.SendMessage("SetInactive", SendMessageOptions.DontRequireReceiver);
	}

	void FixedUpdate()
	{
		transform.up = Vector3.up;

		if(transform.parent != null
		   && transform.parent.GetComponent<Collider>() != null){
			Vector3 localScaleTransform = transform.parent.localScale;
			Vector3 t = transform.parent.GetComponent<Collider>().bounds.size;
			// Dividing by the parent's scale cancels the scale the child inherits, so the world
			// size matches the collider bounds. Example: parent scale 2 and bounds 4 give local
			// scale 2, which is world size 4.
			transform.localScale = new Vector3(t.x/localScaleTransform.x, t.y/localScaleTransform.y, t.z/localScaleTransform.z);
		}

	}
	
	// Update is called once per frame
	void Update ()
	{
		if(!_isEnabled){
			return;
		}

		_actualLifeTime -= Time.deltaTime;

		if(_actualLifeTime <= 0){
			Disable();
		} else {
			// Example: LifeTime 4, 1 second left and EmissionRate 20 give 5 particles per second.
			particleSystem.emissionRate = EmissionRate * (_actualLifeTime / LifeTime);
		}

	}
}
