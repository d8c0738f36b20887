/*
 * Plays the game's visual effects through one controller reached by instance, which looks it up
 * with FindObjectOfType and caches it. Start loads the effects prefab list, makes four container
 * objects under this one, and instantiates five long-lived particle systems. The effect methods
 * later move one of those systems to a point and Emit a burst from it, so one system serves every
 * call. Start must therefore run before Clear, Explosion or the CarExplosion overloads that use
 * them; text fades, flames and ragdolls come from GlobalPool instead.
 */
using UnityEngine;

public class VFXController : MonoBehaviour
{	
	private static VFXController _instance;
	private GameObject[]	_particleList;
	private GameObject _activeParticles;
	private GameObject _activeGore;
	private GameObject _activeDecals;
	private GameObject _activeRagdolls;
	private ParticleSystem _bloodSplashSystem;
	private ParticleSystem _carExplosionSystem;
	private ParticleSystem _littleExplosionSystem;
	private ParticleSystem _iceExplosionSystem;
	private ParticleSystem _bloodSquirtSystem;
	private ParticleSystem _sparksSystem;
	private float _updateTimer;
	private float _cleanupTimer;

	public static VFXController instance
	{
		get
		{
			// A destroyed instance compares equal to null under Unity's overloaded ==, so the
			// lookup is repeated. With none in the scene, null is returned.
			if(_instance == null)
			{
				_instance = FindObjectOfType<VFXController>();
			}
			return _instance;
		}			
	}

	void Start()
	{
		// The list is indexed by eEffectType, so its order must match that enum.
		_particleList = PrefabsList.instance.GetEffectsList();

		_activeParticles = new GameObject("Active Particles");
		_activeParticles.transform.parent = transform;

		_activeGore = new GameObject("Active Gore");
		_activeGore.transform.parent = transform;

		_activeDecals = new GameObject("Active Decals");
		_activeDecals.transform.parent = transform;

		_activeRagdolls = new GameObject("Active Ragdolls");
		_activeRagdolls.transform.parent = transform;

		GameObject bloodParticle = Instantiate(_particleList [(int)eEffectType.BloodSplash]);
		// Destroy takes effect at the end of the frame. Removing PoolObject leaves a plain emitter
		// owned by this controller rather than a pooled element.
		Destroy (bloodParticle.GetComponent<PoolObject> ());
		bloodParticle.transform.parent = _activeParticles.transform;
		_bloodSplashSystem = bloodParticle.GetComponent<ParticleSystem>();
	
		
		GameObject littleExplosion = Instantiate(_particleList [(int)eEffectType.LittleExplosion]);
		Destroy (littleExplosion.GetComponent<PoolObject> ());
		littleExplosion.transform.parent = _activeParticles.transform;
		_littleExplosionSystem = littleExplosion.GetComponent<ParticleSystem>();

		GameObject blood = Instantiate(_particleList[(int)eEffectType.BloodSquirt]);
		Destroy (blood.GetComponent<PoolObject> ());
		blood.transform.parent = _activeParticles.transform;
		_bloodSquirtSystem = blood.GetComponent<ParticleSystem>();

		GameObject explosion = Instantiate(_particleList[(int)eEffectType.CarExplosion]);
		explosion.transform.parent = _activeParticles.transform;
		Destroy (explosion.GetComponent<PoolObject> ());
		_carExplosionSystem = explosion.GetComponent<ParticleSystem>();

		GameObject sparks = Instantiate(_particleList[(int)eEffectType.Sparks]);
		sparks.transform.parent = _activeParticles.transform;	
		Destroy (sparks.GetComponent<PoolObject> ());
		_sparksSystem = sparks.GetComponent<ParticleSystem>();
	}
	
	/// <summary>
	/// Drops particles already alive in the five shared systems only; the ice system, pooled
	/// flames, text and ragdolls are left alone.
	/// </summary>
	public void Clear()
	{
		_sparksSystem.Clear();
		_carExplosionSystem.Clear();
		_bloodSquirtSystem.Clear();
		_littleExplosionSystem.Clear();
		_bloodSplashSystem.Clear();
		
	}
	
	public void ComboTextFadeEffect(string text, float charSize, Vector3 position, Color color)
	{
		ComboTextFadeEffect(text, charSize, position, color, 1.0f);
	}

	public void ComboTextFadeEffectScreenSpace(string text, float charSize, Vector2 position, Color color, float fadeTime)
	{
		// Screen coordinates become a point in the GUI camera's world, then z is set to 1.
		Vector3 vec = GuiManager.instance.guiCamera.ScreenToWorldPoint(position);
		vec.z = 1f;
		GameObject textFadeObj = GlobalPool.instance.GetElement(PrefabsList.instance.GetEffect(eEffectType.ComboTextFade), vec, Quaternion.identity);
		MultilanguageTextMesh textMesh = textFadeObj.GetComponentInChildren<MultilanguageTextMesh>();
		textMesh.SetFont();
		TextFadeOut comboText = textFadeObj.GetComponentInChildren<TextFadeOut>();
		comboText.Initialize(color, text, charSize, fadeTime);
		// The pooled object returns after 2 seconds no matter what fadeTime is.
		textFadeObj.GetComponent<PoolObject>().SetInactiveInTime(2.0f);
	}

	/// <summary>
	/// The tutorial's form: white text at a point of the GUI camera's world, shown for the given
	/// seconds before it returns to the pool.
	/// </summary>
	public void GUITextFadeOut(string text, Vector2 position, int seconds)
	{
		GameObject textFadeObj = GlobalPool.instance.GetElement(PrefabsList.instance.GetEffect(eEffectType.ComboTextFade), new Vector3(position.x, position.y, 1f), Quaternion.identity);
		textFadeObj.GetComponentInChildren<MultilanguageTextMesh>().SetFont();
		textFadeObj.GetComponentInChildren<TextFadeOut>().Initialize(Color.white, text, 1f, seconds);
		// The same whole-second value sets both the fade length and the time until the object goes
		// inactive.
		textFadeObj.GetComponent<PoolObject>().SetInactiveInTime(seconds);
	}

	public void ComboTextFadeEffect(string text, float charSize, Vector3 position, Color color, float fadeTime)
	{
		// The world point goes through the main camera to screen space and back out through the
		// GUI camera, so the text sits on the GUI layer over that point.
		Vector3 vec = Camera.main.WorldToScreenPoint (position);
		vec = GuiManager.instance.guiCamera.ScreenToWorldPoint(vec);
		vec.z = 1f;
		GameObject textFadeObj = GlobalPool.instance.GetElement(PrefabsList.instance.GetEffect(eEffectType.ComboTextFade), vec, Quaternion.identity);
		MultilanguageTextMesh textMesh = textFadeObj.GetComponentInChildren<MultilanguageTextMesh>();
		textMesh.SetFont();
		TextFadeOut comboText = textFadeObj.GetComponentInChildren<TextFadeOut>();
		comboText.Initialize(color, text, charSize, fadeTime);
		textFadeObj.GetComponent<PoolObject>().SetInactiveInTime(2.0f);
	}

	public GameObject CreateRagdoll(Transform originalTransform, GameObject ragdollPrefab)
	{
		// The clone comes from the pool at the source's pose. Its velocities are zeroed so a
		// reused ragdoll does not keep motion from its last use.
		GameObject clone = GlobalPool.instance.GetElement(ragdollPrefab, originalTransform.position, originalTransform.rotation);
		
		Rigidbody[] rigidbodies = clone.GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody rigidbody in rigidbodies)
		{
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
		}

		// Each bone then takes the matching bone's pose from originalTransform, so the ragdoll
		// starts in the pose the character had.
		CopyTransformsRecurse(originalTransform, clone.transform);

		clone.transform.parent = _activeRagdolls.transform;

		return clone;
	}
	
	public GameObject SetOnFire(Transform targetTransform, Vector3 point, Vector3 size, float timeOnFire, float fireIntensity)
	{
		// The flame is parented to the target, so point and size are in the target's local space
		// and the flame moves with it.
		GameObject flame = GlobalPool.instance.GetElement(_particleList[(int)eEffectType.Flame],false);
		
		flame.transform.parent = targetTransform;
		flame.transform.localRotation = Quaternion.identity;
		flame.transform.localPosition = point;
		flame.transform.localScale = size;
		
		FlameController playerFlame = flame.GetComponent<FlameController>();
		playerFlame.LifeTime = timeOnFire;
		playerFlame.EmissionRate = fireIntensity;
		
		return flame;
	}
	
	public void BloodSplash(Vector3 position, Vector3 rotation, int quantity, float timeToLive)
	{
		// Skipped quietly until Start has created the system. Emit releases quantity particles at
		// once from the moved transform.
		if (_bloodSplashSystem)
		{
			_bloodSplashSystem.transform.position = position;
			_bloodSplashSystem.transform.rotation = Quaternion.Euler (rotation);
			_bloodSplashSystem.Emit (quantity);	
		}
	}

	public void GoreExplosion (Vector3 point)
	{
		Object gorePerfab = PrefabsList.instance.GetEffectsList ()[(int)eEffectType.Gore];

		
		// Gore is instantiated outside the pool, turned 270 degrees about x, and destroyed 3
		// seconds later.
		GameObject oc = (GameObject) Instantiate(gorePerfab, point, Quaternion.Euler(270,0,0));
		Destroy (oc, 3f);
	}

	public GameObject CrashEnemyRagdoll (Transform targetTransform, Vector3 contactPoint, GameObject ragdollGO)
	{
		GameObject ragdoll = CreateRagdoll(targetTransform, ragdollGO);
		BloodSplash(contactPoint, new Vector3(270,0,0), 2, 3f);
		return ragdoll;
	}
	
	public GameObject EnemyRagdollExplosion(Transform targetTransform, Vector3 contactPoint, float force, float radius, GameObject ragdollGO, int bloodParticles)
	{
		BloodSplash(contactPoint, new Vector3(270,0,0), bloodParticles, 3f);
		GameObject ragdoll = CreateRagdoll(targetTransform, ragdollGO);

		if(ragdoll)
			ragdoll.GetComponent<Rigidbody>().AddExplosionForce(force, contactPoint, radius * 2);

		return ragdoll;
	}
	
	public void CarExplosion(GameObject car, Vector3 position, float force, out GameObject flameEffect)
	{
		// The car's collider must be a BoxCollider, because its center and size place and scale
		// both the explosion and the flame in the car's local space.
		BoxCollider box = car.GetComponent<Collider>() as BoxCollider; 
		car.GetComponent<Rigidbody>().AddExplosionForce(force, position, 5f);

		Transform origParent = _carExplosionSystem.transform.parent;
		// The shared system is parented to the car only to set its pose from the box. Unity keeps
		// its world position when it goes back to origParent, so it stays at that spot.
		_carExplosionSystem.transform.parent = car.transform;
		_carExplosionSystem.transform.localPosition = box.center;
		_carExplosionSystem.transform.localRotation = Quaternion.identity;
		_carExplosionSystem.transform.localScale = new Vector3 (box.size.x, box.size.y, box.size.z);
		_carExplosionSystem.GetComponent<ParticleSystem> ().startLifetime = 1;
		_carExplosionSystem.GetComponent<ParticleSystem> ().startSize = 5;
		// A single particle with lifetime 1 and size 5 forms the burst.
		_carExplosionSystem.GetComponent<ParticleSystem> ().Emit (1);
		_carExplosionSystem.transform.parent = origParent;

		GameObject flame = GlobalPool.instance.GetElement(_particleList[(int)eEffectType.Flame], false);
		flame.transform.parent = car.transform;
		flame.transform.localPosition = box.center;
		flame.transform.localRotation = Quaternion.identity;
		flame.transform.localScale = new Vector3 (box.size.x, box.size.y, box.size.z);
		FlameController playerFlame = flame.GetComponent<FlameController>();
		// The flame burns at emission 15 for 10 seconds at start size 1.5, and is handed back
		// through flameEffect for the caller to keep.
		playerFlame.EmissionRate = 15.0f;
		playerFlame.LifeTime = 10.0f;
		playerFlame.StartSize = 1.5f;

		flameEffect = flame;

		AudioSource.PlayClipAtPoint(AudioController.instance._SFX[0], car.transform.position);
	}
		
	public void CarExplosion(GameObject car, Vector3 position, Vector3 force)
	{
		// This overload only pushes the car with a plain force and plays the big crash sound; it
		// makes no particles or flame.
		BoxCollider box = car.GetComponent<Collider>() as BoxCollider; 
		car.GetComponent<Rigidbody>().AddForce( force );

		AudioController.instance.PlayBigCrash (car.transform.position);
	}

	public void CarExplosion(GameObject car, Vector3 position, Vector3 force, out GameObject flameEffect)
	{
		BoxCollider box = car.GetComponent<Collider>() as BoxCollider; 
		// Same steps as the explosion-force overload, but the push is a direct force vector.
		car.GetComponent<Rigidbody>().AddForce( force );
		
		Transform origParent = _carExplosionSystem.transform.parent;
		_carExplosionSystem.transform.parent = car.transform;
		_carExplosionSystem.transform.localPosition = box.center;
		_carExplosionSystem.transform.localRotation = Quaternion.identity;
		_carExplosionSystem.transform.localScale = new Vector3 (box.size.x, box.size.y, box.size.z);
		_carExplosionSystem.GetComponent<ParticleSystem> ().startLifetime = 1;
		_carExplosionSystem.GetComponent<ParticleSystem> ().startSize = 5;
		_carExplosionSystem.GetComponent<ParticleSystem> ().Emit (1);
		_carExplosionSystem.transform.parent = origParent;
		
		GameObject flame = GlobalPool.instance.GetElement(_particleList[(int)eEffectType.Flame], false);
		flame.transform.parent = car.transform;
		flame.transform.localPosition = box.center;
		flame.transform.localRotation = Quaternion.identity;
		flame.transform.localScale = new Vector3 (box.size.x, box.size.y, box.size.z);
		FlameController playerFlame = flame.GetComponent<FlameController>();
		playerFlame.EmissionRate = 15.0f;
		playerFlame.LifeTime = 10.0f;
		playerFlame.StartSize = 1.5f;

		flameEffect = flame;

		AudioSource.PlayClipAtPoint(AudioController.instance._SFX[0], car.transform.position);
	}

	public void IceExplosion(Vector3 position)
	{
		// The ice system is created on the first call and reused after that. It relies on the list
		// and container that Start builds.
		if (_iceExplosionSystem == null)
		{
			GameObject iceExplosion = Instantiate(_particleList[(int)eEffectType.IceExplosion]);
			Destroy (iceExplosion.GetComponent<PoolObject> ());
			iceExplosion.transform.parent = _activeParticles.transform;
			_iceExplosionSystem = iceExplosion.GetComponent<ParticleSystem>();
		}

		_iceExplosionSystem.transform.position = position;
		_iceExplosionSystem.Emit(4);
	}

	public void Explosion(Vector3 position)
	{
		Vector3 newPosition = new Vector3 (0, 1, 0);
		// The test always lifts the offset to 1.5, so the burst sits 1.5 units above position; for
		// example, (2, 0, 5) becomes (2, 1.5, 5).
		if (newPosition.y < 1.5f) newPosition.y = 1.5f;
		newPosition+= position;
		_littleExplosionSystem.transform.position = newPosition;
		
		_littleExplosionSystem.Emit(2);
	}
	
	public Transform SearchHierarchyForBone(Transform current, string name)
	{	
		// Depth-first search that checks current before its children and returns the first name
		// match in child order, or null when there is none.
		if (current.name == name)
		{
			return current;
		}
		
		for (int i = 0; i < current.childCount; i++)
		{
			Transform found = SearchHierarchyForBone(current.GetChild(i), name);
			if (found != null)
			{
				return found;	
			}
		}

		return null;
	}

	private static void CopyTransformsRecurse(Transform src, Transform dst)
	{
		dst.position = src.position;
		dst.rotation = src.rotation;

		CharacterJoint cj = dst.GetComponent<CharacterJoint>();
		// connectedAnchor is recomputed in the connected body's local space from the bone's new
		// position, so the joint matches the copied pose. connectedBody must be set.
		if(cj)
			cj.connectedAnchor = cj.connectedBody.transform.InverseTransformPoint(dst.position);

		foreach(Transform child in dst)
		{
			// Children are paired by name through src.Find. A dst child with no same-named src
			// child keeps its own pose, and its subtree is not visited.
			Transform curSrc = src.Find(child.name);
			if(curSrc)
				CopyTransformsRecurse(curSrc, child);
		}
	}
	
	public void Sparks(Vector3 point, int particleCount)
	{
		if (_sparksSystem)
		{
			_sparksSystem.transform.position = point;
			_sparksSystem.GetComponent<ParticleSystem> ().Emit (particleCount);
		}
	}

	public void BloodSquirt(Vector3 point, Vector3 direction)
	{
		if (_bloodSquirtSystem)
		{
			_bloodSquirtSystem.transform.position = point;
			// LookAt takes a world point, so it is given the point one step along direction.
			_bloodSquirtSystem.transform.LookAt(point + direction);
			_bloodSquirtSystem.GetComponent<ParticleSystem> ().Emit (2);	
		}
	}	

	public void CreateDecal(GameObject decal, Vector3 position, Vector3 direction, Vector3 scale)
	{
	}
}
