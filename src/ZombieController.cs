/*
 * Drives one enemy character through its life in a chase game. Awake picks a skin and builds an IK
 * solver per limb, and Init resets the enemy to a wandering state. UpdateIA is a per-frame state
 * machine: wander inside MoveBoundaries, chase the player car once it is level with or past the
 * enemy on z and within 10 units, jump at it, then ride it while attached. OnCollisionEnter
 * settles each landing as a run-over kill, an attach attempt or a death. Damage from shots, fire
 * and obstacles updates the shared Game counters, and the _state field decides which branch every
 * method takes.
 */
using UnityEngine;

public class ZombieController : MonoBehaviour {

	/// <summary>
	/// Only read in Die, where the fat type fires its own kill event.
	/// </summary>
	[SerializeField] eZombieType zombieType;
	[SerializeField] float _baseHealth = 100f;
	/// <summary>
	/// Init copies this into _currentHealth and the health bar, so a new MaxHealth takes effect at
	/// the next Init.
	/// </summary>
	[SerializeField] float _maxHealth = 100f;
	[SerializeField] float _basePushForce = 5000f;
	/// <summary>
	/// Reset to 1 by Init. It rises by _pushMultiplierIncrement for every 7 seconds spent attached
	/// and falls by the same step on each obstacle hit while attached, never below 1. Example: 1
	/// becomes 1.04 after 14 seconds attached, then 1.02 after one obstacle hit.
	/// </summary>
	[SerializeField] float _pushMultiplier = 1f;
	[SerializeField] float _pushMultiplierIncrement = 0.02f;
	
	public float baseHealth {
		get { return _baseHealth; }
	}

	public float MaxHealth {
		get { return _maxHealth; }
		set { _maxHealth = value; }
	}
		
	public float basePushForce {
		get { return _basePushForce; }
		set { _basePushForce = value; }
	}
	
	public float pushMultiplier {
		get { return _pushMultiplier; }
		set { _pushMultiplier = value; }
	}
	
	public float pushMultiplierIncrement {
		get { return _pushMultiplierIncrement; }
		set { _pushMultiplierIncrement = value; }
	}
	
	/// <summary>
	/// Indexes 0 to 3 are used directly. 0 and 1 are hand grips, and 2 and 3 are foot grips paired
	/// with hands 0 and 1. The array needs at least four entries.
	/// </summary>
	[SerializeField] IKLimb[] _limbs;
	/// <summary>
	/// Moved onto the midpoint of the four grips when the enemy attaches to the car.
	/// </summary>
	[SerializeField] Transform _hip;
	[SerializeField] public float _killPoints;
	[SerializeField] AnimationCurve _difficultyScale;
	/// <summary>
	/// Units per second. WanderAround uses it as a MoveTowards step and ChaseCar as a velocity
	/// magnitude; zero means idle.
	/// </summary>
	float _currentSpeed;
	
	/// <summary>
	/// Update calls UpdateIA only while this is true.
	/// </summary>
	public bool IAactive = false;
	[SerializeField] CapsuleCollider _weaponCollider;
	
	/// <summary>
	/// Only the x and z ranges are used, by Pick2DPointOnBounds.
	/// </summary>
	public Bounds MoveBoundaries;
	/// <summary>
	/// Holds the wander destination, then the chase target, then the jump landing point. The
	/// Chasing state measures its distance from here to decide when to jump.
	/// </summary>
	public Vector3 _currentMovePoint;
	float _idleTimer;
	HealthBar _healthBar;
	public eEnemy _state;

	[SerializeField] float _currentHealth;
	
	CarController _playerCar;
	Game _game;
	
	public bool OnFire = false;
	/// <summary>
	/// Counts down in Update. At zero it clears OnFire and cancels the repeating DoFireDamage call;
	/// each SetOnFire call restarts it.
	/// </summary>
	float onFireTimer;
	float fireOriginalEmissionRatio;
	/// <summary>
	/// Created on the first SetOnFire and moved onto the ragdoll when the enemy is run over, so the
	/// flames outlive the hidden body.
	/// </summary>
	FlameController onFireEffect;
	float _fireDamage;

	/// <summary>
	/// Filled once in Awake, so only renderers present at that moment are toggled by
	/// SetMainComponentsEnabled.
	/// </summary>
	Renderer[] allRenderers;

	float _pushTimer;
	/// <summary>
	/// The current pose relative to the car while attached. UpdateIA eases it toward
	/// targetTransform's local pose every frame.
	/// </summary>
	Vector3 _carAttachPosition;
	Quaternion _carAttachRotation;
	Vector3 targetPosition;
	GameObject mockGO;
	fakeTransform targetTransform;
	Quaternion targetRotation;
	float _attachedTimer;

	[SerializeField] SkinnedMeshRenderer _renderer;
	[SerializeField] GameObject _ragdoll;
	/// <summary>
	/// Chosen once in Awake and reused so that every ragdoll spawned for this enemy wears the same
	/// material.
	/// </summary>
	int _skinNumber;
	[SerializeField] Material[] _skins;
	[SerializeField] Animation _animation;
	/// <summary>
	/// The looping clip to return to. Damage reactions cross-fade away and then queue this clip
	/// back.
	/// </summary>
	string _currentAnimation;

	[SerializeField] AchievementType killAchievementType;
	[SerializeField] AchievementType runOverAchievementType;
	[SerializeField] AchievementType pickUpAchievementType;

	[SerializeField] AudioClip[] _attackClips;
	[SerializeField] AudioClip[] _deathClips;
	AudioSource _audioSource;
	
	Rigidbody m_rigidbody;
	Collider m_collider;

	/// <summary>
	/// Lets CheckDisable run once per 3 seconds of accumulated frame time instead of every frame.
	/// </summary>
	float _elapsedTime;
	float _disableTimer = 3f;
	
	public LayerMask layerCar;
	
	public float WalkSpeed = 3f;
	/// <summary>
	/// Overwritten with the car's forward (z) velocity when the enemy aggroes and again in the
	/// Aggroed state.
	/// </summary>
	public float RunSpeed = 25f;
	public float Acceleration = 5f;
	/// <summary>
	/// Overwritten every Update as car speed plus 15. It caps chase acceleration and jump velocity.
	/// </summary>
	public float maxSpeed = 100f;
	public float IdleTime = 1f;
	public float MaxJumpHeight = 1.5f;
	public float acceleration = 50f;
	public bool _killCounted = false;

	public eEnemy state {
		get { return _state; }
		set { _state = value; }
	}

	public eZombieType Type { get; set; }

	/// <summary>
	/// Fetched from Game lazily and re-fetched on each access while still missing. Update returns
	/// early until a car exists, so the enemy stays frozen before that.
	/// </summary>
	public CarController playerCar {
		get {
			if(!_playerCar) {
				_playerCar = game.playerCar;
			}
			return _playerCar;
		}
	}
	
	public Game game {
		get {
			if(!_game) {
				_game = Game.instance;
			}
			return _game;
		}
	}

	public GameObject ragdollPrefab {
		get { return _ragdoll; }
		set { _ragdoll = value; }
	}
	
	/// <summary>
	/// Cached on first use. Unity's overloaded null check makes a destroyed component count as
	/// missing, so it is fetched again.
	/// </summary>
	public Rigidbody rigidbody {
		get {
			if(m_rigidbody == null) {
				m_rigidbody = GetComponent<Rigidbody>();
			}
			return m_rigidbody;
		}
	}
	
	public Collider collider {
		get {
			if(m_collider == null) {
				m_collider = GetComponent<Collider>();
			}
			return m_collider;
		}
	}
	
	/// <summary>
	/// Requires at least one entry in _skins and four in _limbs. Each LimbIK is added disabled
	/// because LateUpdate drives the solvers by hand after animation has posed the bones.
	/// </summary>
	void Awake() {
		_skinNumber = Random.Range(0, _skins.Length);
		_renderer.material = _skins[_skinNumber];
		
		_healthBar = GetComponentInChildren<HealthBar>();

		allRenderers = GetComponentsInChildren<Renderer>();

		_audioSource = GetComponent<AudioSource>();
		
		for(int i=0; i<4; i++) {
			_limbs[i].LimbIK = gameObject.AddComponent<RootMotion.FinalIK.LimbIK>();
			_limbs[i].LimbIK.enabled = false;
			_limbs[i].LimbIK.solver.SetChain(_limbs[i].bone1, _limbs[i].bone2, _limbs[i].bone3, transform);
			// Animation-based bending with full weight keeps each elbow or knee bending the way
			// the animated pose already does.
			_limbs[i].LimbIK.solver.bendModifier = RootMotion.FinalIK.IKSolverLimb.BendModifier.Animation;
			_limbs[i].LimbIK.solver.bendModifierWeight = 1f;
		}
		
		// Clip speeds are set once here; every clip named anywhere in this class must exist on
		// _animation.
		_animation["run"].speed = 3f;
		_animation["jumping"].speed = 3f;
		_animation["walk"].speed = 1.5f;
		_animation["fallDead"].speed = 0.6f;
	}
	
	/// <summary>
	/// Init is public as well, so the same reset can be run again later to bring a disabled enemy
	/// back.
	/// </summary>
	void Start () {
		Init();
	}
					
	/// <summary>
	/// Order per frame: periodic distance check, the maxSpeed refresh, the state machine, then the
	/// fire countdown.
	/// </summary>
	void Update () {
		if(!playerCar) return;
		
		_elapsedTime += Time.deltaTime;
		if(_elapsedTime >= _disableTimer) {
			CheckDisable();
			_elapsedTime = 0f;
		}
		
		// Example: a car moving at 20 units per second gives a maxSpeed of 35.
		maxSpeed = playerCar.rigidbody.velocity.magnitude + 15f;
		if(IAactive) {
			UpdateIA();	
		}
		
		if(OnFire) {
			onFireTimer -= Time.deltaTime;
			if(onFireTimer <= 0f) {
				OnFire = false;
				CancelInvoke("DoFireDamage");
			}
		}
	}
	
	/// <summary>
	/// Disables the enemy once it falls more than 25 units behind the car on z. Example: with the
	/// car at z 100, an enemy at z 74 is below 75 and is disabled.
	/// </summary>
	void CheckDisable() {
		if(playerCar) {
			if(transform.position.z < (playerCar.transform.position.z - 25f)) {
				Disable();
			}

		}
	}

	public void ForceDisable() {
		Disable();
	}
	
	/// <summary>
	/// Turning this script off stops its Update and LateUpdate. The colliders include child ones
	/// such as the weapon collider.
	/// </summary>
	public void SetMainComponentsEnabled(bool value) {
		foreach(Renderer rr in allRenderers) {
			rr.enabled = value;	
		}
		
		Collider[] cols = GetComponentsInChildren<Collider>();
		foreach(Collider col in cols) {
			col.enabled = value;	
		}
		
		_animation.enabled = value;
		enabled = value;
	}
	
	/// <summary>
	/// Leaves the enemy in the same end state as Disable. It also stops coroutines, resets limb
	/// grips and stops animation, but sends no SetInactive message.
	/// </summary>
	public void Reset() {
		StopAllCoroutines();
		CancelInvoke();
		SetMainComponentsEnabled(false);
		playerCar.AttachedEnemies.Remove(this);
		_state = eEnemy.Dead;
		OnFire = false;
		FlameController flames = GetComponentInChildren<FlameController>();
		if(flames) {
			flames.Disable();
		}
		
		if(rigidbody) {
			if(!rigidbody.isKinematic) {
				rigidbody.velocity = Vector3.zero;
				rigidbody.angularVelocity = Vector3.zero;
				rigidbody.isKinematic = true;
			}
		}
		
		// Clearing both flags keeps LateUpdate from feeding these limbs into their solvers.
		for(int i=0; i<_limbs.Length; i++) {
			_limbs[i].isAttached = false;
			_limbs[i].tryReach = false;
			_limbs[i].gripPositionWeight = 0f;
			_limbs[i].gripRotationWeight = 0f;
		}
		
		_animation.Stop();
	}
	
	bool _stopMovement;
	bool _isFalling;
	
	/// <summary>
	/// Steps run in order: coroutines and invokes stop, flames go out, components come back on,
	/// physics turns dynamic with no motion, health refills and idle plays.
	/// </summary>
	public void Init() {
		StopAllCoroutines();
		
		_weaponCollider.enabled = true;
		// Restores the layers that other paths change: 24 on a hand grip in SetHandPosition and 27
		// on aggro.
		gameObject.layer = 12;
		_weaponCollider.gameObject.layer = 23;
		
		_stopMovement = false;
		
		// Starting above IdleTime makes the first WanderAround pick a destination at once. The
		// move point equals the position, so the idle branch runs, and the timer already exceeds
		// IdleTime.
		_idleTimer = IdleTime + 1f;
		
		_currentSpeed = 0f;
		_currentMovePoint = transform.position;
		_state = eEnemy.Passive;
		OnFire = false;
		CancelInvoke();

		FlameController flames = GetComponentInChildren<FlameController>();
		if(flames) {
			flames.Disable();
		}

		SetMainComponentsEnabled(true);		
		
		rigidbody.isKinematic = false;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		
		_pushMultiplier = 1f;
		// Full health is restored from _maxHealth, not from _baseHealth.
		_currentHealth = _maxHealth;
		_healthBar.Init(_maxHealth);
		
		// A zero-length cross-fade snaps straight to idle with no blend from any earlier death
		// pose.
		_animation.Stop();
		_animation.Play();
		_currentAnimation = "idle";
		_animation.CrossFade(_currentAnimation, 0f);
	}
	
	/// <summary>
	/// Picks a random x and z inside MoveBoundaries and line-casts toward it at height 0.2 from the
	/// current position. If the line hits something on the layer 15 mask, the point becomes the hit
	/// point shifted by the capsule radius along the travel direction. A CapsuleCollider must be on
	/// this object.
	/// </summary>
	public Vector3 Pick2DPointOnBounds() {		
		Vector3 point = Vector3.zero;
		point.x = Random.Range(MoveBoundaries.min.x, MoveBoundaries.max.x);
		point.z = Random.Range(MoveBoundaries.min.z, MoveBoundaries.max.z);
		point.y = 0.2f;
		
		float radius = GetComponent<CapsuleCollider>().radius;
		
		LayerMask linecastLayer = (1<<15);
		Vector3 from = transform.position;
		from.y = 0.2f;

		RaycastHit hit;
		if(Physics.Linecast(from, point, out hit, linecastLayer)) {
			point = hit.point + ((point - from).normalized * radius);
		}
		
		// The result is flattened to ground height, which is also what Jump treats as the landing
		// level.
		point.y = 0f;
		
		return point;
	}
	
	public void MoveToRandom2DPointOnBounds() {
		transform.position = Pick2DPointOnBounds();
		_currentMovePoint = transform.position;
	}
	
	/// <summary>
	/// Offsets the body position by a random x and z inside the given ranges and returns the unit
	/// vector from that point back to the body. Example: an offset of (2, 0) gives (-1, 0, 0). A
	/// zero offset yields a zero vector.
	/// </summary>
	public Vector3 PickDirection(Vector2 rangeBottomLeft, Vector2 rangeTopRight) {
		Vector3 p = rigidbody.position;
		p.x += Random.Range(rangeBottomLeft.x, rangeTopRight.x);
		p.z += Random.Range(rangeBottomLeft.y, rangeTopRight.y);
		return (rigidbody.position - p).normalized;
	}
	
	/// <summary>
	/// Spawns a flaming ragdoll in this enemy's skin, with the flames sized from the capsule. This
	/// enemy's own state is left untouched.
	/// </summary>
	public void ExplodeForceFire(Vector3 explosionPoint, float force, float radius) {
		GameObject ragdoll = VFXController.instance.EnemyRagdollExplosion(transform, explosionPoint, force, radius, _ragdoll, 2); 
		ragdoll.GetComponent<RagdollController>().SetSkin(_skins[_skinNumber]);
		CapsuleCollider col = collider as CapsuleCollider;
		Vector3 flameSize = new Vector3(col.radius, col.height, col.radius);
		Vector3 flamePoint = col.center;
		
		GameObject flames = VFXController.instance.SetOnFire(ragdoll.transform, flamePoint, flameSize, 10f, 25f);
		flames.GetComponent<FlameController>().StartSize = 0.5f;
	}
		
	/// <summary>
	/// The same ragdoll spawn without flames, with the blood particle count chosen by the caller.
	/// </summary>
	public void ExplodeForce(Vector3 explosionPoint, float force, float radius, int bloodParticles) {
		GameObject ragdoll = VFXController.instance.EnemyRagdollExplosion(transform, explosionPoint, force, radius, _ragdoll, bloodParticles); 
		ragdoll.GetComponent<RagdollController>().SetSkin(_skins[_skinNumber]);
	}
	
	/// <summary>
	/// Two sphere casts find a grip. The first starts 5 units behind the given local offset and
	/// casts forward against the car to find its side. The second starts 10 units above that hit
	/// along the car's up and casts down to find the top surface. The grip is stored in car-local
	/// space so it follows the car.
	/// </summary>
	void SetHandPosition(int limbIndex, Vector3 startCheckPosition, float horizontalCheckRadius, float verticalCheckRadius) {
		Vector3 checkPosition = transform.TransformPoint(startCheckPosition);
		checkPosition -= transform.forward * 5f;
		
		RaycastHit horizontalResult;
		if(Physics.SphereCast(checkPosition, horizontalCheckRadius, transform.forward, out horizontalResult, Mathf.Infinity, layerCar) ) {
			checkPosition = horizontalResult.point + playerCar.transform.up * 10f;
			RaycastHit verticalResult;
			if(Physics.SphereCast(checkPosition, verticalCheckRadius, -playerCar.transform.up, out verticalResult,Mathf.Infinity, layerCar) ) {
				_limbs[limbIndex].gripPosition = playerCar.transform.InverseTransformPoint(verticalResult.point);
				_limbs[limbIndex].gripPositionWeight = 1f;
				_limbs[limbIndex].isAttached = true;
				// This layer change is the only mark of a hand grip; if either cast misses, the
				// limb stays detached and the attach attempt later fails.
				gameObject.layer = 24;
			}
		}
	}
	
	/// <summary>
	/// Uses the same two casts as SetHandPosition. The top surface is taken only if the paired hand
	/// grips at least minHandDistance above it; otherwise the side hit is used. Example: hand y 1.4
	/// and top hit y 0.9 differ by 0.5, below 0.6, so the side point wins.
	/// </summary>
	void SetFootPosition(int limbIndex, Vector3 startCheckPosition, float horizontalCheckRadius, float verticalCheckRadius, int handIndex, float minHandDistance, float initialWeight) {
		RaycastHit verticalResult,horizontalResult;
		Vector3 checkPosition = transform.TransformPoint(startCheckPosition);
		checkPosition -= transform.forward * 5f;
		
		
		if(Physics.SphereCast(checkPosition, horizontalCheckRadius, transform.forward, out horizontalResult, Mathf.Infinity, layerCar) ) {
			checkPosition = horizontalResult.point + playerCar.transform.up * 10f;
			if(Physics.SphereCast(checkPosition, verticalCheckRadius, -playerCar.transform.up, out verticalResult,Mathf.Infinity, layerCar) ) {
				if(_limbs[handIndex].worldGripPosition(playerCar.transform).y - verticalResult.point.y >= minHandDistance) {
					_limbs[limbIndex].gripPosition = playerCar.transform.InverseTransformPoint(verticalResult.point);
				}else{
					_limbs[limbIndex].gripPosition = playerCar.transform.InverseTransformPoint(horizontalResult.point);
				}
				_limbs[limbIndex].isAttached = true;
				_limbs[limbIndex].gripPositionWeight = initialWeight;
			}
		}
	}
	
	/// <summary>
	/// Only the first contact is handled because of the break at the end. A contact that does not
	/// involve this object's main collider returns at once. The tag of the other collider and the
	/// current _state pick the outcome.
	/// </summary>
	void OnCollisionEnter(Collision collision) {
		foreach(ContactPoint cp in collision.contacts) {
			Collider otherObject = cp.otherCollider;
				if(cp.thisCollider == collider) {
					otherObject = cp.otherCollider;
				}else if(cp.otherCollider == collider){
					otherObject = cp.thisCollider;
				}else{
					return;
				}
				
				if(otherObject.gameObject.CompareTag("PlayerCar")) {
				if(_state == eEnemy.Passive) {
					CarController carController = otherObject.gameObject.GetComponent<CarController>();
					CapsuleCollider enemyCollider = collider as CapsuleCollider;

					Collider col = otherObject;
					// The front face of the car's bounds along z serves as the impact point for
					// the ragdoll.
					Vector3 killPoint = col.bounds.center;
					killPoint.z = killPoint.z + col.bounds.extents.z;
					
					// trigger onkill
					game.kills++;
					game.OnZombieKill();
					game.achievements[(int)runOverAchievementType].quantity++;
					game.achievements[(int)AchievementType.RunOverKills].quantity++;
					game.killScore += _killPoints;

					//Update GooglePlayGames Achievement
					if(game.gameState == eGameState.Play) {
						
						ZombieGooglePlayGames.Instance.IncrementEvent("GPGS_EVENT_ID_RUN_OVER_KILLS", 1);
					}
					
					if(game.gameState == eGameState.Play) {
						_audioSource.PlayOneShot(_deathClips[Random.Range(0, _deathClips.Length)]);
						// Text scale falls from 1 at equal z to 0.25 at 50 or more units apart;
						// Lerp clamps t. Example: 25 units apart gives 0.625, times 0.7 is about
						// 0.44.
						float anim = Mathf.Lerp(1f, 0.25f, Mathf.Abs(transform.position.z - _playerCar.transform.position.z)/50f);
						VFXController.instance.ComboTextFadeEffect("<quad material=1 size=00  x=.65 y=1.4 width=.7 height=.45 />" + Mathf.Floor((_killPoints * Game.instance.moneyPerPoint)).ToString(Configuration.Instance.currentCulture),
																	anim * 0.7f,
																	transform.position + Vector3.up * 3f,
																	Common.greenColor);
						if(game.comboValue > 1) {
							// Combo text grows from 0.8 at combo 0 to 1.2 at combo 10 and beyond.
							// Example: combo 5 gives 1.0.
							VFXController.instance.ComboTextFadeEffect("<quad material=1 size=00  x=1.09 y=.7 width=.55 height=.55 />x" + game.comboValue.ToString(Configuration.Instance.currentCulture),
																	anim * Mathf.Lerp(0.8f, 1.2f, game.comboValue / 10f),
																	transform.position + Vector3.up * 3.65f,
																	Common.redColor);
						}
					}
					
					// The nearest point on this capsule to the car's front is used as the crash
					// origin of the ragdoll.
					Vector3 closestPoint = enemyCollider.ClosestPointOnBounds(killPoint);
					
					GameObject ragdoll = VFXController.instance.CrashEnemyRagdoll(transform, closestPoint, _ragdoll);
					ragdoll.GetComponent<RagdollController>().SetSkin(_skins[_skinNumber]);
					
					if(onFireEffect) {
						onFireEffect.gameObject.transform.parent = ragdoll.transform;	
					}
					
					Disable();
					
				}else if(_state == eEnemy.OnAir) {
					
					// Attach attempt. The enemy is parented to the car so that localPosition is in
					// car space. It is placed 1.8 units to its side, 0.2 below the car origin, and
					// faces inward.
					bool enemyOnTheLeft = transform.position.x < playerCar.transform.position.x;
					Vector3 originalPosition = transform.position;
					Quaternion originalRotation = transform.rotation;
					Transform originalParent = transform.parent;
					Vector3 originalHipLocalPosition = _hip.localPosition;
					Vector3 originalHipChildLocalPosition = _hip.InverseTransformPoint(transform.position);

					transform.parent = playerCar.transform;
					
					Vector3 attachPosition = Vector3.zero;
					
					attachPosition.x = enemyOnTheLeft ? -1.5f : 1.5f;
					if(enemyOnTheLeft) {
						transform.LookAt(transform.position + Vector3.right);
					}else{
						transform.LookAt(transform.position + Vector3.left);
					}
					attachPosition.x = enemyOnTheLeft ? -1.8f : 1.8f;
					attachPosition.y = -0.2f;
					RaycastHit hit;
					// The z is rounded to a whole unit in car space. Example: a contact at local z
					// 1.6 gives 2.
					attachPosition.z = Mathf.RoundToInt(playerCar.transform.InverseTransformPoint(cp.point).z);
					transform.localPosition = attachPosition;
					transform.localRotation = enemyOnTheLeft ? Quaternion.Euler(0f, 90f, 0f) : Quaternion.Euler(0f, -90f, 0f);
					
					// Grips are cleared before the new probes so that stale attachments cannot
					// satisfy the four-limb check.
					for(int i=0; i<4; i++) {
						_limbs[i].isAttached = false;
						_limbs[i].tryReach = false;
						_limbs[i].gripPosition = Vector3.zero;
						_limbs[i].gripPositionWeight = 0f;
					}
					
					int layer = (1<<22 | 1<<24);
					Vector3 checkPositionFromCollider = collider.bounds.center;
					collider.enabled = false;
					int currentFrontOffset = 0;

					// Searches z offsets in this order: 0, 0, 1, -2, 2, -4, 3, -6. The first
					// forward sphere cast whose hit is tagged PlayerCar shifts attachPosition.z by
					// that offset.
					for(int i=0; i < 4; i++) {
						Vector3 checkPosition = checkPositionFromCollider;
						currentFrontOffset = i;
						checkPosition.z += currentFrontOffset;

						if(Physics.SphereCast(checkPosition - transform.forward * 5f, 0.3f , transform.forward, out hit, Mathf.Infinity, layer)
						&& hit.collider.tag == "PlayerCar") {
							attachPosition.z += currentFrontOffset;
							break;
						}

						checkPosition = checkPositionFromCollider;
						currentFrontOffset = -i * 2;
						checkPosition.z += currentFrontOffset;

						if(Physics.SphereCast(checkPosition - transform.forward * 5f, 0.3f , transform.forward, out hit, Mathf.Infinity, layer)
						&& hit.collider.tag == "PlayerCar") {
							attachPosition.z += currentFrontOffset;
							break;
						}
					}

					transform.localPosition = attachPosition;
					collider.enabled = true;
					// After placement the probe is cast once more. If the first thing it hits is
					// not the car, the enemy returns to its old parent and dies. A complete miss
					// does not abort.
					checkPositionFromCollider = collider.bounds.center;
					
					if(Physics.SphereCast(checkPositionFromCollider - transform.forward * 5f, 0.3f , transform.forward, out hit, Mathf.Infinity, layer) 
						&& hit.collider.tag != "PlayerCar") {
						transform.parent = originalParent;
						Die();
						return;
					}
					
					//Upper check
					SetHandPosition(0, new Vector3(-0.4f, 1.5f, 0f), 0.5f, 0.15f);
					//Low check
					SetFootPosition(2, new Vector3(-0.5f, 0.5f, 0f), 1f, 0.15f, 0, 0.6f, 0.5f);
					//Upper check
					SetHandPosition(1, new Vector3(0.4f, 1.5f, 0f), 0.5f, 0.15f);
					//Low check
					SetFootPosition(3, new Vector3(0.5f, 0.5f, 0f), 1f, 0.15f, 1, 0.6f, 0.5f);
					
					// All four limbs must grip. The hip is then moved to the midpoint between the
					// average hand grip and the average foot grip.
					if(_limbs[0].isAttached && _limbs[1].isAttached && _limbs[2].isAttached && _limbs[3].isAttached) {
						Vector3 upperPos = (_limbs[0].worldGripPosition(playerCar.transform) + _limbs[1].worldGripPosition(playerCar.transform)) / 2f;
						Vector3 lowerPos = (_limbs[2].worldGripPosition(playerCar.transform) + _limbs[3].worldGripPosition(playerCar.transform)) / 2f;
						Vector3 ExpectedHipPosition = (upperPos + lowerPos) / 2f;
						Vector3 swipeDirection = (upperPos - lowerPos).normalized;
						Vector3 allignedSwipeDirection = swipeDirection;
						allignedSwipeDirection.z = 0f;
						transform.position += ExpectedHipPosition - _hip.position;
						
						// Casts forward from 10 units behind the hip against the car. The hit is
						// accepted only if it lies on the same side of the car centre as the
						// enemy.
						Vector3 forward = _hip.position - transform.forward * (10);
						if(Physics.SphereCast(forward, 0.15f, transform.forward, out hit, Mathf.Infinity, layerCar) ) {
							if((hit.point.x < playerCar.transform.position.x && enemyOnTheLeft) || (hit.point.x > playerCar.transform.position.x && !enemyOnTheLeft)) {
								transform.position += hit.point - _hip.position;
								playerCar.AttachedEnemies.Add(this);
								game.achievements[(int)pickUpAchievementType].quantity++;
								game.achievements[(int)AchievementType.ZombiesAttached].quantity++;
								// This achievement keeps the longest distance driven without a
								// pick-up, so the car's counter is compared and then restarted at
								// zero.
								if(game.achievements[(int)AchievementType.BestMultiplierWithoutDying].quantity < playerCar.distanceWithoutPickUp) {
									game.achievements[(int)AchievementType.BestMultiplierWithoutDying].quantity = (int)playerCar.distanceWithoutPickUp;
								}
								playerCar.distanceWithoutPickUp = 0f;
								
								_state = eEnemy.Attached;
								_currentAnimation = "attached" + Random.Range(1, 3);
								_animation.CrossFade(_currentAnimation, 0.3f);
								// The final pose is recorded as a car-local target, and the
								// original world pose is then restored. UpdateIA therefore slides
								// the enemy from where it hit onto its target instead of snapping
								// it there.
								transform.position -= transform.forward * 0.5f;
								targetTransform.localPosition = transform.localPosition;
								targetTransform.localRotation = transform.localRotation;
								transform.position = originalPosition;
								transform.rotation = originalRotation;
								transform.parent = originalParent;
								_carAttachPosition = playerCar.transform.InverseTransformPoint(transform.position);
								// FromToRotation between the two forward vectors captures only the
								// difference in facing.
								_carAttachRotation = Quaternion.FromToRotation(playerCar.transform.forward, transform.forward);
								_attachedTimer = 0f;
								
								// The body stays dynamic but motionless; the Attached state writes
								// the transform directly every frame.
								rigidbody.isKinematic = false;
								rigidbody.velocity = Vector3.zero;
								rigidbody.angularVelocity = Vector3.zero;
								
								return;
							}
						}
					}
					
					// ENEMY FAILED TO ATTACH
					transform.parent = originalParent;
					Die();
				}else{
					Die();	
				}
			}else if(otherObject.gameObject.CompareTag("Obstacle")) {
				// Obstacle hits while attached: shake the camera, ease off the push multiplier,
				// apply the obstacle's damage, and lower that obstacle's damage by 25 for later
				// hits.
				if(_state == eEnemy.Attached) {
					//Only damages the zombie if it collides in attached mode
					ObstacleController obstacle = otherObject.gameObject.GetComponent<ObstacleController>();
					if(obstacle) {
						Camera.main.GetComponent<CameraController>().ShakeCamera(0.3f, 0.6f, 10f);
						_pushMultiplier -= _pushMultiplierIncrement;
						if(_pushMultiplier < 1f)
							_pushMultiplier = 1f;
						
						_currentHealth -= obstacle.damage;
						_healthBar.Health = _currentHealth;

						obstacle.DecreaseDamage(25f);

						string animationName;
						if(transform.position.x < playerCar.transform.position.x) {
							animationName = "attachedDamageLeft";
						}else{
							animationName = "attachedDamageRight";
						}
						_animation.CrossFade(animationName, 0.2f);
						// The side-specific reaction plays once and then the stored attached loop
						// is queued back.
						_animation.CrossFadeQueued(_currentAnimation, 0.3f);
						
						if(_currentHealth <= 0f) {
							// trigger onkill
							game.kills++;
							game.OnZombieKill();
							game.killScore += _killPoints;
							
							if(game.gameState == eGameState.Play) {
								_audioSource.PlayOneShot(_deathClips[Random.Range(0, _deathClips.Length)]);
								float anim = Mathf.Lerp(1f, 0.25f, Mathf.Abs(transform.position.z - _playerCar.transform.position.z)/50f);
								VFXController.instance.ComboTextFadeEffect("<quad material=1 size=00  x=.65 y=1.4 width=.7 height=.45 />" + Mathf.Floor((_killPoints * Game.instance.moneyPerPoint)).ToString(Configuration.Instance.currentCulture),
																		anim * 0.7f,
																		transform.position + Vector3.up * 3f,
																		Common.greenColor);
								if(game.comboValue > 1) {
									VFXController.instance.ComboTextFadeEffect("<quad material=1 size=00  x=1.09 y=.7 width=.55 height=.55 />x" + game.comboValue.ToString(Configuration.Instance.currentCulture),
																				anim * Mathf.Lerp(0.8f, 1.2f, game.comboValue / 10f), 
																				transform.position + Vector3.up * 3.65f,
																				Common.redColor);
								}

								if(state == eEnemy.Attached) {
									ZombieGooglePlayGames.Instance.IncrementEvent("GPGS_EVENT_ID_ATTACHED_KILLS", 1);
								}
							}
							// Counters and text are handled first, then Die starts the fall
							// animation.
							Die();
						}
					}
				}else if(_state == eEnemy.Passive) {
					// A wandering enemy that bumps an obstacle stops moving until Init clears
					// _stopMovement. It is also put back flat and upright on the ground.
					_stopMovement = true;
					transform.position = new Vector3(transform.position.x, 0f, transform.position.z);
					transform.rotation = Quaternion.Euler(0f, transform.rotation.eulerAngles.y, 0f);
					rigidbody.velocity = Vector3.zero;
					rigidbody.angularVelocity = Vector3.zero;
				}else{
					Die();
				}
				
			}else{
				Die();	
			}
			// Stops after the first contact, so at most one outcome runs per collision.
			break;
		}
	}
	
	/// <summary>
	/// Steps from the attached hand's grip along the car's forward axis by rate until maxDistance.
	/// At each step it casts down from 1000 units above and keeps the last hit. Defaults of 1 and
	/// 0.1 give about ten probes. The result is returned in car-local space.
	/// </summary>
	Vector3 SwipeForSecondHandPosition(IKLimb attachedHand, float maxDistance = 1f, float rate = 0.1f, bool swipeForward = true) {
		bool isLeft = attachedHand.gripPosition.x < 0f;
		Vector3 startPosition = attachedHand.worldGripPosition(playerCar.transform);
		Vector3 swipeDirection;
		
		if( (attachedHand.ikGoal == AvatarIKGoal.RightHand && isLeft) 
		|| (attachedHand.ikGoal == AvatarIKGoal.LeftHand && !isLeft)) {
			swipeDirection = playerCar.transform.forward;
		}else{
			swipeDirection = playerCar.transform.forward;
		}
		
		Vector3 currentPosition = startPosition;
		float distanceFromStart = Mathf.Infinity;
		Vector3 result = Vector3.zero;
		while(Vector3.Distance(currentPosition, startPosition) < maxDistance) {
			RaycastHit hit;
			if(Physics.SphereCast(currentPosition + playerCar.transform.up * (1000f), 0.01f, -playerCar.transform.up, out hit, Mathf.Infinity, layerCar)) {
				result = hit.point;
				distanceFromStart = Vector3.Distance(startPosition, hit.point);
			}
			
			currentPosition += rate * swipeDirection;
		}
		
		return playerCar.transform.InverseTransformPoint(result);
	}
	
	public void SetState(eEnemy value) {
		_state = value;
	}
	
	/// <summary>
	/// The switch is driven by _state. Aggroed lasts one frame, and Dead does nothing.
	/// </summary>
	public void UpdateIA() {
		
		switch(_state) {
		case eEnemy.Passive:
			WanderAround();
			if(!playerCar.isCrashed) {
				// Aggro needs a car that is not crashed, level with or past the enemy on z, and
				// within 10 units.
				if(playerCar.transform.position.z >= transform.position.z && Vector3.Distance(playerCar.transform.position, transform.position) < 10f) {
					_audioSource.PlayOneShot(_attackClips[Random.Range(0, _attackClips.Length)]);	
					RunSpeed = playerCar.rigidbody.velocity.z;
					_state = eEnemy.Aggroed;
					gameObject.layer = 27;
					_currentSpeed = RunSpeed;
				}
			}
			break;
		case eEnemy.Aggroed:
			RunSpeed = playerCar.rigidbody.velocity.z;
			_currentSpeed = RunSpeed;
			_currentAnimation = "run";
			_animation.CrossFade(_currentAnimation, 0.3f);
			_state = eEnemy.Chasing;
			break;
		case eEnemy.Chasing:
			ChaseCar();
			// The jump starts within 3 units of the target when the z gap is under 2.5. Beyond 15
			// units the enemy gives up and wanders again.
			float distanceToJump = Vector3.Distance(_currentMovePoint, transform.position);
			if(distanceToJump < 3f) {
				if(Mathf.Abs(transform.position.z - _currentMovePoint.z) < 2.5f) {
					_state = eEnemy.Jumping;
				}
			}else if(distanceToJump > 15f) {
				_state = eEnemy.Passive;
			}
			break;
		case eEnemy.Jumping:
			StartJump();
			break;
		case eEnemy.OnAir:
			Jump();
			break;
		case eEnemy.Attached:
			// Every 7 seconds attached adds one increment to the push multiplier.
			_attachedTimer += Time.deltaTime;
			if(_attachedTimer >= 7f) {
				_attachedTimer = 0f;
				_pushMultiplier += _pushMultiplierIncrement;
			}
			// Easing factors of 5 and 10 per second are about 0.08 and 0.17 per frame at 60 fps.
			// The result is reapplied through the car's transform, so the enemy rides with the
			// car.
			_carAttachRotation = Quaternion.Lerp(_carAttachRotation, targetTransform.localRotation, 5f * Time.deltaTime);
			_carAttachPosition = Vector3.Lerp(_carAttachPosition, targetTransform.localPosition, 10f * Time.deltaTime);
			transform.position = playerCar.transform.TransformPoint(_carAttachPosition);
			transform.rotation = playerCar.transform.rotation * _carAttachRotation;
			break;
		case eEnemy.Dead:
			break;
		}
	}
	
	/// <summary>
	/// Works on feet only. It casts sideways from 1000 units out on the foot's side toward the car
	/// and stores the hit in car-local space with a final weight of 0.1. IKLimb is a struct, so the
	/// caller has to store the returned copy.
	/// </summary>
	IKLimb UpdateGripPositionFoot(IKLimb foot, float radius, LayerMask checkLayer) {
		if(foot.ikGoal != AvatarIKGoal.LeftFoot && foot.ikGoal != AvatarIKGoal.RightFoot) {
			return foot;
		}
		
		RaycastHit hit;
		bool hittedSomething = false;
		
		if(foot.extremityTransform.position.x < playerCar.transform.position.x) {
			hittedSomething = Physics.SphereCast(foot.extremityTransform.position + Vector3.left * 1000f, radius, Vector3.right, out hit, Mathf.Infinity, checkLayer);
		}else{
			hittedSomething = Physics.SphereCast(foot.extremityTransform.position + Vector3.right * 1000f, radius, Vector3.left, out hit, Mathf.Infinity, checkLayer);
		}
		
		if(hittedSomething) {
			foot.gripPosition = playerCar.transform.InverseTransformPoint(hit.point);
			float distance = Vector3.Distance(foot.extremityTransform.position, hit.point);
			distance = 1f - (distance/ radius);
			if(distance < 0f) distance = 0f;
			distance = 0.1f;
			foot.gripPositionWeight = distance;
		}
		return foot;
	}
	
	/// <summary>
	/// True when a sphere at the point overlaps anything on layerCar.
	/// </summary>
	bool CheckCarCollision(Vector3 point, float radius) {
		LayerMask layerCollision = (1<<23);
		return Physics.CheckSphere(point, radius, layerCar);
	}
	
	/// <summary>
	/// Editor drawing. The detection radius is drawn while wandering. For each limb that is
	/// reaching or attached, it draws the end bone, a ray scaled by grip weight, and a line to the
	/// grip.
	/// </summary>
	void OnDrawGizmos() {
		if(state == eEnemy.Jumping) {
			Gizmos.color = Color.red;	
		}
		
		if(state == eEnemy.Passive) {
			Gizmos.DrawWireSphere(transform.position, 10f); 
		}
			
		if(state == eEnemy.Dead) return;
		
		if(_limbs[0].tryReach || _limbs[0].isAttached) {
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(_limbs[0].bone3.position, 0.1f);
			Gizmos.DrawRay(_limbs[0].worldGripPosition(playerCar.transform), Vector3.up * _limbs[0].gripPositionWeight);
			Gizmos.DrawLine(_limbs[0].bone3.position, _limbs[0].worldGripPosition(playerCar.transform));
		}
		if(_limbs[1].tryReach || _limbs[1].isAttached) {
			Gizmos.color = Color.green;
			Gizmos.DrawWireSphere(_limbs[1].bone3.position, 0.1f);
			Gizmos.DrawRay(_limbs[1].worldGripPosition(playerCar.transform), Vector3.up * _limbs[1].gripPositionWeight);
			Gizmos.DrawLine(_limbs[1].bone3.position, _limbs[1].worldGripPosition(playerCar.transform));
		}
		if(_limbs[2].tryReach || _limbs[2].isAttached) {
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(_limbs[2].bone3.position, 0.1f);
			Gizmos.DrawRay(_limbs[2].worldGripPosition(playerCar.transform), Vector3.up * _limbs[2].gripPositionWeight);
			Gizmos.DrawLine(_limbs[2].bone3.position, _limbs[2].worldGripPosition(playerCar.transform));
		}
		if(_limbs[3].tryReach || _limbs[3].isAttached) {
			Gizmos.color = Color.green;
			Gizmos.DrawWireSphere(_limbs[3].bone3.position, 0.1f);
			Gizmos.DrawRay(_limbs[3].worldGripPosition(playerCar.transform), Vector3.up * _limbs[3].gripPositionWeight);
			Gizmos.DrawLine(_limbs[3].bone3.position, _limbs[3].worldGripPosition(playerCar.transform));
		}
	}
	
	/// <summary>
	/// Takes the limb by ref so the array element itself is changed. It casts down from 1000 units
	/// above the hand and stores the hit in car-local space with weight 1.
	/// </summary>
	void UpdateGripPositionHand(ref IKLimb hand, float radius, LayerMask checkLayer) {
		if(hand.ikGoal != AvatarIKGoal.LeftHand && hand.ikGoal != AvatarIKGoal.RightHand) {
			return;
		}
		RaycastHit hit;
		if(Physics.SphereCast(hand.extremityTransform.position + Vector3.up * (1000f), radius, Vector3.down, out hit, Mathf.Infinity, checkLayer)) {
			hand.gripPosition = playerCar.transform.InverseTransformPoint(hit.point);
			float distance = Vector3.Distance(hand.extremityTransform.position, hit.point);
			distance = 1f - (distance/ radius);
			if(distance < 0f) distance = 0f;
			distance = 1f;
			hand.gripPositionWeight = distance;
		}
	}
	
	/// <summary>
	/// Moves toward the move point until within 0.02 units, then switches to idle once and waits
	/// IdleTime before picking a new point. With _stopMovement set, it keeps picking points but
	/// never moves toward them.
	/// </summary>
	public void WanderAround() {
		if(!_stopMovement && Vector3.Distance(transform.position, _currentMovePoint) > 0.02f) {
			rigidbody.MovePosition(Vector3.MoveTowards(rigidbody.position, _currentMovePoint, _currentSpeed * Time.deltaTime));
		}else{
			if(_currentSpeed != 0f) {
				_currentSpeed = 0f;
				_idleTimer = 0f;
				_currentAnimation = "idle";
				_animation.CrossFade(_currentAnimation, 0.3f);
			}
			
			_idleTimer += Time.deltaTime;
			if(_idleTimer > IdleTime) {
				_currentSpeed = WalkSpeed;
				_currentMovePoint = Pick2DPointOnBounds();
				transform.LookAt (_currentMovePoint);
				_currentAnimation = "walk";
				_animation.CrossFade(_currentAnimation, 0.3f);
			}
		}
	}
	
	/// <summary>
	/// Speeds up until reaching maxSpeed; it can overshoot by one step. It aims 2 units outside the
	/// car on the enemy's side. Example: car at x 0 and enemy at x -5 give a target x of -2.
	/// </summary>
	void ChaseCar() {
		if(_currentSpeed < maxSpeed) {
			_currentSpeed += acceleration * Time.deltaTime;
		}
		_currentMovePoint = playerCar.transform.position;
		if(transform.position.x < playerCar.transform.position.x) {
			_currentMovePoint.x -= 2f;
		}else{
			_currentMovePoint.x += 2f;
		}
		
		transform.LookAt(_currentMovePoint);
		rigidbody.velocity = transform.forward * _currentSpeed;
	}
	
	/// <summary>
	/// Lets an external trigger start the jump early, but only from the Chasing state.
	/// </summary>
	public void OnJumpCollider() {
		if(_state == eEnemy.Chasing) {
			_state = eEnemy.Jumping;
		}
	}
	
	/// <summary>
	/// Accelerates straight toward the car's current z.
	/// </summary>
	void TryJump() {
		_currentSpeed += acceleration * Time.deltaTime;
		_currentMovePoint.z = playerCar.transform.position.z;
		transform.LookAt(_currentMovePoint);
		rigidbody.velocity = transform.forward * _currentSpeed;
		float jumpHeight = _currentSpeed * 0.8f;
		Vector3 carPosition = playerCar.transform.position + playerCar.rigidbody.velocity * 0.5f;
	}
	
	/// <summary>
	/// Starts 3 units outside the car centre on the enemy's side and sphere-casts toward the car.
	/// It then steps forward 0.2 at a time while the cast hits and less than 0.4 has been covered,
	/// which gives probes at 0 and 0.2. The same is then done backward. The first car hit gives a
	/// ground point 1.5 units off the car's x on the enemy's side. Otherwise the enemy's own
	/// position is returned.
	/// </summary>
	Vector3 SwipeForJumpPoint() {
		Vector3 carCenter = playerCar.collider.bounds.center;
		Vector3 swipeDirection = playerCar.transform.right;
		if(transform.position.x > playerCar.transform.position.x) {
			swipeDirection *= -1f;
			carCenter += playerCar.transform.right * 3f;
		}else{
			carCenter -= playerCar.transform.right * 3f;
		}
		float sphereCastRadius = 1.5f;
		Vector3 swipeForward = playerCar.transform.forward;
		Vector3 checkPosition = carCenter;
		RaycastHit hit;
		float accumulatedDistance = 0f;
		float maxSwipeDistance = 0.4f;
		float swipeRate = 0.2f;
		Vector3 jumpPosition;
		LayerMask enemyMask = (1<<22 | 1<<23);
		while( Physics.SphereCast(checkPosition, sphereCastRadius, swipeDirection, out hit, Mathf.Infinity, enemyMask)
			&& accumulatedDistance < maxSwipeDistance) {
			if(hit.collider.gameObject.tag == "PlayerCar") {
				jumpPosition = hit.point;
				jumpPosition.x = playerCar.transform.position.x - swipeDirection.x * 1.5f;
				jumpPosition.y = 0;
				return jumpPosition;
			}
			checkPosition += swipeRate * swipeForward;
			accumulatedDistance += swipeRate;
		}
		
		checkPosition = carCenter;
		swipeForward *= -1f;
		accumulatedDistance = 0f;
		while( Physics.SphereCast(checkPosition, sphereCastRadius, swipeDirection, out hit, Mathf.Infinity, enemyMask)
			&& accumulatedDistance < maxSwipeDistance) {
			if(hit.collider.gameObject.tag == "PlayerCar") {
				jumpPosition = hit.point;
				jumpPosition.x = playerCar.transform.position.x - swipeDirection.x * 1.5f;
				jumpPosition.y = 0;
				return jumpPosition;
			}
			checkPosition += swipeRate * swipeForward;
			accumulatedDistance += swipeRate;
		}
		return transform.position;
	}
	
	/// <summary>
	/// Aims at a whole number of units from -3 to 5 (Random.Range with integer bounds excludes the
	/// upper one) along the car's forward axis, plus the car's travel over 0.3 seconds. Velocity
	/// covers that gap in 0.3 seconds. Example: a 6-unit gap gives 20 units per second. If the gap
	/// speed exceeds maxSpeed, it is cut to 0.7 times maxSpeed.
	/// </summary>
	void StartJump() {		
		float jumpTime = 0.3f;
		_currentMovePoint = playerCar.transform.position + (playerCar.transform.forward 
																* (float)Random.Range(-3, 6)) + 
															playerCar.transform.forward * (playerCar.rigidbody.velocity.z * jumpTime);
		transform.LookAt(_currentMovePoint);	
		
		// The 0.1 lift keeps Jump from treating the ground-level start as a landing on the first
		// airborne frame.
		rigidbody.position = rigidbody.position + Vector3.up * (0.1f);
		Vector3 force = (_currentMovePoint - transform.position) * (1f / jumpTime); 
		float randomX = Random.Range(0.8f, 1f);
		if(force.magnitude > maxSpeed) {	
			force = force.normalized  * (maxSpeed * 0.7f);
		}
		
		rigidbody.velocity = force;
		
		float desiredHeight = 0.2f;
		//Formula: y = -5x^2 + vx
		float middleTime = jumpTime / 2f;
		float gravitySpeedY = -5f;
		// With a mid-time of 0.15 this gives (0.2 + 5 × 0.0225) / 0.15, about 2.08 units per
		// second upward.
		float componentY = (desiredHeight - gravitySpeedY * (middleTime * middleTime)) / middleTime;
		rigidbody.velocity += Vector3.up * componentY;
		
		float angularSpeed = Mathf.PI * 0.75f;
		// Pitches forward at 0.75π / 0.3, about 7.85 radians per second.
		rigidbody.angularVelocity = transform.right * angularSpeed * (1f / jumpTime);
		
		_currentAnimation = "jumping";
		_animation.CrossFade(_currentAnimation, 0.3f);
		_state = eEnemy.OnAir;
		
		// The weapon collider stays off through the flight; Init turns it back on.
		_weaponCollider.enabled = false;
	}
	
	/// <summary>
	/// Adds 10 units per second squared of extra fall on top of physics gravity. Spin stops once
	/// pitch is between 45 and 180 degrees. Reaching y 0 without having attached means death.
	/// </summary>
	void Jump() {
		_currentSpeed += acceleration * 2.5f * Time.deltaTime;
		
		rigidbody.velocity += Vector3.down * (10f) * Time.deltaTime;
		if(transform.eulerAngles.x > 45f && transform.eulerAngles.x < 360f) {
			if(transform.eulerAngles.x < 180f) {
				rigidbody.angularVelocity = Vector3.zero;
			}
		}
		
		if(rigidbody.position.y <= 0f) {
			Die();
		}
	}
	
	/// <summary>
	/// When health reaches zero, it is clamped and the enemy either vanishes at once (Disable) or
	/// plays a death fall (Die). Counters, sound and score text follow, but only while the game is
	/// in Play.
	/// </summary>
	public void DoDamage(float damage, bool disableOnKill) {
		_currentHealth -= damage;
		if(_currentHealth <= 0f) {
			if(state == eEnemy.Attached) {
				ZombieGooglePlayGames.Instance.IncrementEvent("GPGS_EVENT_ID_ATTACHED_KILLS", 1);
			}
			_currentHealth = 0f;

			if(disableOnKill) {
				Disable();
			}else{
				Die();
			}
			
			if(game && game.gameState == eGameState.Play) {
				_audioSource.PlayOneShot(_deathClips[Random.Range(0, _deathClips.Length)]);
				game.kills++;
				game.OnZombieKill();
				game.achievements[(int)killAchievementType].quantity++;
				game.achievements[(int)AchievementType.ZombieKills].quantity++;
				game.killScore += _killPoints;
				float anim = Mathf.Lerp(1f, 0.25f, Mathf.Abs(transform.position.z - _playerCar.transform.position.z)/50f);
				VFXController.instance.ComboTextFadeEffect("<quad material=1 size=00  x=.65 y=1.4 width=.7 height=.45 />" + Mathf.Floor((_killPoints * Game.instance.moneyPerPoint)).ToString(Configuration.Instance.currentCulture),
																anim * 0.7f,
																transform.position + Vector3.up * 3f,
																Common.greenColor);
				if(game.comboValue > 1) {
					VFXController.instance.ComboTextFadeEffect("<quad material=1 size=00  x=1.09 y=.7 width=.55 height=.55 />x" + game.comboValue.ToString(Configuration.Instance.currentCulture),
																	anim * Mathf.Lerp(0.8f, 1.2f, game.comboValue / 10f), 
																	transform.position + Vector3.up * 3.65f,
																	Common.redColor);
				}
			}
		}
		
		// The bar is updated on every call, including non-lethal hits.
		_healthBar.Health = _currentHealth;
	}
	
	public bool isDead() {
		return _state == eEnemy.Dead;
	}
	
	public void Kill() {
		Die();	
	}
	/// <summary>
	/// Hides the enemy at once through Disable; nothing is spawned here.
	/// </summary>
	public void Ragdoll() {

		Disable();	
	}
	
	/// <summary>
	/// Immediate removal: physics stops, components go off, the enemy leaves the car's attached
	/// list and is marked dead. SendMessage with DontRequireReceiver tells other components on this
	/// object without failing if none listen.
	/// </summary>
	void Disable() {
		if(rigidbody) {
			if(!rigidbody.isKinematic) {
				rigidbody.velocity = Vector3.zero;
				rigidbody.angularVelocity = Vector3.zero;
				rigidbody.isKinematic = true;
			}
		}
			
		CancelInvoke();
		SetMainComponentsEnabled(false);
		SendMessage("SetInactive", SendMessageOptions.DontRequireReceiver);
		playerCar.AttachedEnemies.Remove(this);
		_state = eEnemy.Dead;

		FlameController flames = GetComponentInChildren<FlameController>();
		if(flames) {
			flames.Disable();
		}
	}
	
	/// <summary>
	/// Keeps only the yaw, stops pending invokes including fire ticks, and picks the fall clip from
	/// the state before death. Colliders go off so no further collisions arrive. Renderers stay on
	/// for the fall until ForceDisable runs 2 seconds later.
	/// </summary>
	void Die () {
		if(rigidbody) {
			if(!rigidbody.isKinematic) {
				rigidbody.velocity = Vector3.zero;
				rigidbody.angularVelocity = Vector3.zero;
				rigidbody.isKinematic = true;
			}
		}

		//Update GooglePlayGames Achievements
		if(zombieType == eZombieType.ZombieFat) {
			ZombieGooglePlayGames.Instance.IncrementEvent("GPGS_EVENT_ID_FAT_ZOMBIE_KILLS", 1);
		}

		transform.rotation = Quaternion.Euler(0f, transform.rotation.eulerAngles.y, 0f);
		
		CancelInvoke();
		OnFire = false;
		
		if(_state == eEnemy.Aggroed || _state == eEnemy.Attached || _state == eEnemy.Chasing || _state == eEnemy.Jumping || _state == eEnemy.OnAir) {
			_currentAnimation = "fallCar";
		}else{
			_currentAnimation = "fallDead";
		}
		_state = eEnemy.Dead;
		
		_animation.CrossFade(_currentAnimation, 0.3f);
		playerCar.AttachedEnemies.Remove(this);
		
		Collider[] cols = GetComponentsInChildren<Collider>();
		foreach(Collider col in cols) {
			col.enabled = false;
		}
		
		_healthBar.SetVisible(false);
		
		Invoke("ForceDisable", 2f);
	}
	
	/// <summary>
	/// Runs after animation, so the IK overrides the animated pose. Grips are converted from
	/// car-local to world each frame so they track the moving car.
	/// </summary>
	void LateUpdate() {
		for(int i=0; i<_limbs.Length; i++) {
			if(_limbs[i].isAttached || _limbs[i].tryReach) {
				_limbs[i].LimbIK.solver.SetIKPositionWeight(_limbs[i].gripPositionWeight);
				_limbs[i].LimbIK.solver.SetIKRotationWeight(_limbs[i].gripRotationWeight);
				_limbs[i].LimbIK.solver.SetIKPosition(_limbs[i].worldGripPosition(playerCar.transform));
				_limbs[i].LimbIK.solver.SetIKRotation(_limbs[i].gripRotation);
				_limbs[i].LimbIK.solver.Update();
			}
		}
	}
	
	/// <summary>
	/// The first call creates the flames and starts damage ticks every fireDamageRate seconds,
	/// after an initial delay of the same. Later calls while burning only revive the effect and
	/// restart the timer. Example: rate 0.5 and time 3 give about six ticks.
	/// </summary>
	public void SetOnFire(float fireDamage, float fireDamageRate, float timeOnFire) {
		if(!OnFire) {
			OnFire = true;
			CapsuleCollider col = collider as CapsuleCollider;
			Vector3 flameSize = new Vector3(col.radius, col.height, col.radius);
			Vector3 flamePoint = col.center;
			
			onFireEffect = VFXController.instance.SetOnFire(transform, flamePoint, flameSize, timeOnFire, 35f).GetComponent<FlameController>();
			onFireEffect.StartSize = 0.5f;
			_fireDamage = fireDamage;
			InvokeRepeating("DoFireDamage", fireDamageRate, fireDamageRate);
		}
		onFireEffect.Revive();
		onFireTimer = timeOnFire;
	}
	
	public void DoFireDamage() {
		// Guards against ticks landing after death.
		if(state == eEnemy.Dead) return;
		
		_currentHealth -= _fireDamage;
		if(_currentHealth <= 0f) {
			_currentHealth = 0f;
		
			if(onFireEffect) {
				// Puts the flames back under this enemy before Die runs.
				onFireEffect.gameObject.transform.parent = transform;	
			}
	
			Die();
			
			if(game.gameState == eGameState.Play) {
				_audioSource.PlayOneShot(_deathClips[Random.Range(0, _deathClips.Length)]);
				
				game.kills++;
				game.OnZombieKill();

				game.achievements[(int)killAchievementType].quantity++;
				game.achievements[(int)AchievementType.ZombieKills].quantity++;
				game.killScore += _killPoints;
				// Fire kills also count toward FireKills, unlike the other kill paths.
				game.achievements[(int)AchievementType.FireKills].quantity++;
				float anim = Mathf.Lerp(1f, 0.25f, Mathf.Abs(transform.position.z - _playerCar.transform.position.z)/50f);
				VFXController.instance.ComboTextFadeEffect("<quad material=1 size=00  x=.65 y=1.4 width=.7 height=.45 />" + Mathf.Floor((_killPoints * Game.instance.moneyPerPoint)).ToString(Configuration.Instance.currentCulture),
																anim * 0.7f,
																transform.position + Vector3.up * 3f,
																Common.greenColor);
				if(game.comboValue > 1) {
					VFXController.instance.ComboTextFadeEffect("<quad material=1 size=00  x=1.09 y=.7 width=.55 height=.55 />x" + game.comboValue.ToString(Configuration.Instance.currentCulture),
																	anim * Mathf.Lerp(0.8f, 1.2f, game.comboValue / 10f), 
																	transform.position + Vector3.up * 3.65f,
																	Common.redColor);
				}
			}
		}
		
		_healthBar.Health = _currentHealth;
	}
	
	/// <summary>
	/// Plays a hit reaction and returns to the loop, then squirts blood back along the shot. At 30
	/// or more units on z from the car, the enemy dies with a fall animation. Closer in, it is
	/// hidden and replaced by a ragdoll pushed with damage × 750, capped at 65000. Example: 40
	/// damage gives 30000.
	/// </summary>
	public void GotShot(float damage, Vector3 point, Vector3 direction) {
		string animationName = "damaged" + Random.Range(1, 3).ToString(Configuration.Instance.currentCulture);
		
		_animation.CrossFade(animationName, 0.2f);
		_animation.CrossFadeQueued(_currentAnimation, 0.3f);
		VFXController.instance.BloodSquirt(point, -direction);
		
		if(Mathf.Abs(transform.position.z - _playerCar.transform.position.z) >= 30f) {
			DoDamage(damage, false);
		}else{
			DoDamage(damage, true);
			
			if(isDead()) {
				GameObject ragdoll = VFXController.instance.CreateRagdoll(transform, _ragdoll);
				ragdoll.GetComponent<RagdollController>().SetSkin(_skins[_skinNumber]);
				ragdoll.GetComponent<Rigidbody>().AddForceAtPosition(direction * Mathf.Clamp((damage * 750f), 0f, 65000f), point);
			}
		}

		if(isDead()) {
			ZombieGooglePlayGames.Instance.IncrementEvent("GPGS_EVENT_ID_AXE_KILLS", 1);
		}
	}

	/// <summary>
	/// Per-limb IK settings and grip state. The grip position is kept in car-local space. Array
	/// elements are changed in place through their property setters, but a copy held in a local
	/// variable does not write back.
	/// </summary>
	[System.Serializable]
	struct IKLimb {
		/// <summary>
		/// Not serialized, so Awake has to create it every time.
		/// </summary>
		RootMotion.FinalIK.LimbIK limbIK;
		[SerializeField] AvatarIKGoal _ikGoal;
		[SerializeField] bool _tryReach;
		[SerializeField] Transform _bone1;
		[SerializeField] Transform _bone2;
		[SerializeField] Transform _bone3;
		[SerializeField] Vector3 _gripPosition;
		[SerializeField] Quaternion _gripRotation;
		[SerializeField] float _gripPositionWeight;
		[SerializeField] float _gripRotationWeight;
		[SerializeField] bool _isAttached;

		public Transform bone1 {
			get { return _bone1; }
			set { _bone1 = value; }
		}

		public Transform bone2 {
			get { return _bone2; }
			set { _bone2 = value; }
		}

		public Transform bone3 {
			get { return _bone3; }
			set { _bone3 = value; }
		}

		public RootMotion.FinalIK.LimbIK LimbIK {
			get { return limbIK; }
			set { limbIK = value; }
		}

		public bool isAttached {
			get { return _isAttached; }
			set { _isAttached = value; }
		}

		public float gripRotationWeight {
			get { return _gripRotationWeight; }
			set { _gripRotationWeight = value; }
		}

		public float gripPositionWeight {
			get { return _gripPositionWeight; }
			set { _gripPositionWeight = value; }
		}

		public AvatarIKGoal ikGoal {
			get { return _ikGoal; }
			set { _ikGoal = value; }
		}

		public bool tryReach {
			get { return _tryReach; }
			set { _tryReach = value; }
		}

		/// <summary>
		/// Another name for _bone3, the chain's end bone.
		/// </summary>
		public Transform extremityTransform {
			get { return _bone3; }
			set { _bone3 = value; }
		}

		public Vector3 gripPosition {
			get { return _gripPosition; }
			set { _gripPosition = value; }
		}

		public Vector3 worldGripPosition(Transform t) {
			return t.TransformPoint(_gripPosition);
		}

		public Quaternion gripRotation {
			get { return _gripRotation; }
			set { _gripRotation = value; }
		}
	}
}
