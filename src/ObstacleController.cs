/*
 * A reusable obstacle. Awake records its local pose. Init is private and is reached by a
 * SendMessage("Init"), such as the one ObstaclePoolManager.Init sends to its children; it restores
 * the pose, resets physics, turns colliders and renderer back on, resets damage and can move the
 * object to the PassThrough layer. Every 3 seconds CheckDisable disables the obstacle once it is
 * more than 7 units behind the player on z. Disable makes it kinematic and hidden, has Explodable
 * detach any flame, and sends OnChildDisable to the parent so the group can count disabled
 * children.
 */
using UnityEngine;

public class ObstacleController : MonoBehaviour {

	private Vector3 _initialPosition;

	private Quaternion _initialRotation;

	private Transform _playerTransform;

	private Transform playerTransform{
		get {
			if(_playerTransform == null){
				// While no player car exists, this stays null and the lookup is tried again on the
				// next access.
				var car = Game.instance.playerCar;
				if(car){
					_playerTransform = car.transform;
				}
			}

			return _playerTransform;
		}
	}

	[SerializeField]
	private float _minDamage = 0.5f;

	[SerializeField]
	private float _maxDamage = 1.0f;

	[SerializeField]
	private float _collisionDamage = 100f;

	[SerializeField]
	private bool _isBus = false;

	[SerializeField]
	private bool _makePassThrough = true;

	[SerializeField]
	private bool _doesDamage = true;

	/// <summary>
	/// This is the damage value reduced by DecreaseDamage. GetDamage returns a separate random
	/// value instead.
	/// </summary>
	private float _actualDamage = 0;

	public bool doesDamage{
		get{
			return _doesDamage;
		}
		set{
			_doesDamage = value;
		}
	}

	private bool _isActive;

	public bool isActive{
		get {return _isActive;}
		set {_isActive = value;}
	}

	public float damage {
		get {
			return _actualDamage;
		}
	}

	private bool _initialized = false;

	private Collider[] _colliders; 

	private Collider[] colliders{
		get{
			if(_colliders == null){
				_colliders = this.GetComponents<Collider>();
			}
			return _colliders;
		}
	}

	void Awake()
	{
		_isActive = true;
		_initialPosition = transform.localPosition;
		_initialRotation = transform.localRotation;
		_initialized = true;
	}

	private void Init(){
		_isActive = true;

		_actualDamage = _collisionDamage;
		
		if(_initialized){
			transform.localPosition = _initialPosition;
			transform.localRotation = _initialRotation;
		}
		var rb = this.GetComponent<Rigidbody>();
		rb.isKinematic = false;
		rb.velocity = Vector3.zero;
		rb.angularVelocity = Vector3.zero;

		foreach(Collider c in colliders){
			c.enabled = true;
		}

		this.GetComponent<Renderer>().enabled = true;

		if(_makePassThrough){
			this.gameObject.layer = 15;//PassThrough
		}
	}

	public void Disable(){
		_isActive = false;

		var rb = this.GetComponent<Rigidbody>();
		rb.isKinematic = true;

		foreach(Collider c in colliders){
			c.enabled = false;
		}

		this.GetComponent<Renderer>().enabled = false;

		var explodable = this.GetComponent<Explodable> ();
		if (explodable) {
			explodable.Disable ();
		}

		// A parent is required here. The message lets ObstaclePoolManager count how many children
		// are disabled.
		this.transform.parent.gameObject.SendMessage("OnChildDisable");
	}

	private void CheckDisable(){
		if(!playerTransform){
			return;
		}
		// Checked every 3 seconds; obstacles more than 7 units behind the player on z are
		// recycled, once: a disabled one is kinematic until Init.
		if(!GetComponent<Rigidbody>().isKinematic && transform.position.z < playerTransform.position.z - 7){
			Disable();
		}
	}

	public void DecreaseDamage(float value){
		_actualDamage -= value;
		// Damage never goes below 5. Example: 100 reduced by 98 leaves 5.
		if(_actualDamage < 5){
			_actualDamage = 5;
		}
	}

	// Use this for initialization
	void Start ()
	{
		// The first check runs after 3 seconds, then every 3 seconds.
		InvokeRepeating("CheckDisable", 3, 3);

		_isActive = true;
		_actualDamage = _collisionDamage;
	}

	public void OnCollisionEnter (Collision col){
		if(col.gameObject.tag == "PlayerCar" && col.gameObject.GetComponent<CarController>().isCrashed == false && _makePassThrough){
			this.gameObject.layer = 16;//Ghost!
		}
	}

	public float GetDamage(){
		// The float overload includes both limits, so the result is between _minDamage and
		// _maxDamage.
		return Random.Range (_minDamage, _maxDamage);
	}

	public bool IsBus(){
		return _isBus;
	}
}
