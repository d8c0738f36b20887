/*
 * Drives the player's car: every physics step pushes it forward toward a target speed, steers it
 * sideways from an Inputer, and holds its position and rotation inside the road. While
 * ZombieControllers are attached, it also shoves the car around. Start reads the store upgrades
 * through LoadUpgrades and LoadArmor, then builds the chosen weapon from a serialized list under
 * an active WeaponHolder child. Obstacle hits subtract health. When health reaches zero, or
 * LimitMovements sees a roll past its limit, Crash makes the body free-moving, kills the clinging
 * enemies, records achievement quantities and schedules the end of the game. Setting Stopped makes
 * the body kinematic and makes both update loops return early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
///
/// Player Car Controller
///
public class CarController : MonoBehaviour
{

    /// <summary>
    /// One entry per armor tier. LoadArmor hides the objectsToEnable of every tier, shows those of
    /// the chosen tier, and uses its Health as the base maxHealth.
    /// </summary>
    [System.Serializable]
    public struct ArmorLevel
    {
        public GameObject[] objectsToEnable;
        public GameObject[] detachables;
        public int Health;
    }

    /// <summary>
    /// Holds the weapon prefabs this car can carry. currentWeaponIndex indexes weapons, and
    /// ChangeWeapon(eWeaponType) matches against the WeaponController on each prefab.
    /// </summary>
    [System.Serializable]
    struct WeaponList
    {
        public ePlayerCarType carType;
        public GameObject[] weapons;
    }

    /// <summary>
    /// The setter only writes the flag. It does none of the physics, enemy or achievement work that
    /// Crash performs.
    /// </summary>
    public bool isCrashed
    {
        get
        {
            return _isCrashed;
        }
        set
        {
            _isCrashed = value;
        }
    }

    [Header("Components Config")]
    [SerializeField]
    private ePlayerCarType _carType;
    [SerializeField]
    private GameObject[] _wheels;
    [SerializeField]
    private WheelCollider[] _wheelColliders;
    [SerializeField]
    private GameObject _weaponHolder;

    [SerializeField]
    private GameObject TeslaPrefab;
    [SerializeField]
    private Transform TeslaPosition;

    /// <summary>
    /// Fetched and cached on the first read of collider.
    /// </summary>
    private Collider m_collider;
    public Collider collider
    {
        get
        {
            if (m_collider == null)
            {
                m_collider = GetComponent<Collider>();
            }
            return m_collider;
        }
    }

    public MeshRenderer[] ignoreMaterials;

    public int currentSkin;
    public ArmorLevel[] armorLevels;
    /// <summary>
    /// LoadArmor clamps this to the bounds of armorLevels, so a store quantity above the last tier
    /// uses the last tier.
    /// </summary>
    public int currentArmorLevel;
    public float maxHealth;
    /// <summary>
    /// LoadArmor sets this back to maxHealth. Both ChangeWeapon overloads call LoadArmor, so
    /// changing weapons also refills health.
    /// </summary>
    public float health;

    /// <summary>
    /// Read only inside LoadArmor, so DoubleArmor takes effect at the next LoadArmor call.
    /// </summary>
    bool _doubleHealth;
    bool _doubleAmmo;

    [SerializeField]
    private GameObject frontLight;

    [Header("Stats Config")]
    [SerializeField]
    private float _zombieCrashMinDamage = 10;
    [SerializeField]
    private float _zombieCrashMaxDamage = 100;
    [SerializeField]
    private float _repairKitValue = 4;

    /// <summary>
    /// Target forward (z) velocity. It is also the divisor of the speed ratio that scales steering
    /// force and yaw, so steering gets stronger as the car speeds up.
    /// </summary>
    public float maxSpeed = 120;
    public float acceleration = 5;
    public float baseHandlingAcceleration = 25;
    /// <summary>
    /// The lateral velocity cap and steering strength are baseHandlingAcceleration + this *
    /// handlingLevel. With the defaults and handlingLevel 2, that is 25 + 20 = 45.
    /// </summary>
    public float handlingAccelerationPerLevel = 10;
    public float maxAngle = 25;
    /// <summary>
    /// LoadUpgrades multiplies mass and suspension spring by 1 + this * the weight level. With
    /// weight level 3, that is ×1.3.
    /// </summary>
    public float weightPerLevel = 0.1f;

    [SerializeField]
    private Vector3 _centerOfMass = new Vector3(0, -0.5f, 0);
    public float _basePushForce = 5000.0f;

    Vector3 explosionForce = new Vector3(100000, 100000, 0);

    public Speedometer speedometer;
    private Inputer inputer;
    private bool _inGame;
    private Game _game;
    private CameraController _camara;
    private bool _playSkidSound;
    private float _skidSoundTime;
    private GameObject _sparkPrefab;
    private GameObject _FlamesPrefab;
    private bool _IACarRaceLeft;
    private GameObject[] _particles;
    [SerializeField]
    private WeaponList _weaponList;
    public int currentWeaponIndex;
    private WeaponController _weapon;
    public WeaponController weapon
    {
        get
        {
            return _weapon;
        }
    }
    /// <summary>
    /// Enemies clinging to the car. Any entry makes FixedUpdate call ApplyPush, and ten or more
    /// trigger a one-time event in Update. This class damages, kills and clears them.
    /// </summary>
    public List<ZombieController> AttachedEnemies;
    private Animator _animator;
    private bool _isCrashed;
    private Rigidbody m_rigidBody;
    public Rigidbody rigidbody
    {
        get
        {
            if (m_rigidBody == null)
            {
                m_rigidBody = GetComponent<Rigidbody>();
            }
            return m_rigidBody;
        }
    }
    [SerializeField]
    private bool _stopped = false;
    /// <summary>
    /// When true, MoveCar eases forward velocity toward 100 instead of maxSpeed.
    /// </summary>
    public bool _turbo = false;
    public int handlingLevel;
    public float handlingCurrentSpeed;
    public float currentSpeed;
    [SerializeField]
    private PhysicMaterial crashMaterial;
    /// <summary>
    /// Timers and flags for the ApplyPush cycle: a 2 s wait then a 1.5 s lift, and a 0.5 s wait
    /// then a 0.25 s side shove.
    /// </summary>
    private float _nextPushUpTimer;
    private float _nextPushSideTimer;
    private float _pushingUpTimer;
    private float _pushingSideTimer;
    private bool _pullRight;
    public float _pushForceMultiplier = 1;
    private bool _isBeingPulledUp;
    private bool _isBeingPulledSide;
    /// <summary>
    /// A stopped car has a kinematic body, and FixedUpdate and Update return at once. Clearing the
    /// flag makes the body simulated again.
    /// </summary>
    public bool Stopped
    {
        get
        {
            return _stopped;
        }
        set
        {
            _stopped = value;
            if (value)
            {
                rigidbody.isKinematic = true;
            }
            else
            {
                rigidbody.isKinematic = false;
            }
        }
    }
    /// <summary>
    /// On obstacle hits, flips and crashes this value is written into DeepestRunWithoutDying if it
    /// is at least the stored quantity, then it is zeroed.
    /// </summary>
    public float distanceWithoutCrash = 0;
    /// <summary>
    /// Crash writes this into BestMultiplierWithoutDying when it is larger, then zeroes it. This
    /// class never resets it anywhere else.
    /// </summary>
    public float distanceWithoutPickUp = 0;
    private GameObject TeslaCoil;
    private TeslaLighting tesla;

    public float distance;

    AudioSource _audioSource;

    /// <summary>
    /// Makes Start build a throwaway Game with road width 9, so the car can drive when no scene
    /// Game exists.
    /// </summary>
    public bool _testMode;
    private float elapsedRotation;
    private sbyte lastRotState;
    private Coroutine turboCoroutine;
    private GameObject flameEffect;

    public AudioSource audioSource
    {
        get
        {
            if (_audioSource == null)
            {
                _audioSource = GetComponent<AudioSource>();
            }
            return _audioSource;
        }
    }

    /// <summary>
    /// The getter fetches the AudioSource if needed. The setter writes only if some earlier read
    /// already fetched it; otherwise the value is dropped.
    /// </summary>
    public float audioVolume
    {
        get
        {
            if (_audioSource == null)
            {
                _audioSource = GetComponent<AudioSource>();
            }
            return _audioSource.volume;
        }
        set
        {
            if (_audioSource != null)
            {
                _audioSource.volume = value;
            }
        }
    }

    /// <summary>
    /// Loading armor here gives health and the visible armor pieces a value before Start runs.
    /// </summary>
    void Awake()
    {
        _animator = GetComponent<Animator>();
        AttachedEnemies = new List<ZombieController>();
        distance = 0;
        _isCrashed = false;
        // DoubleArmor comes after the car is made, so the 1.5x health bonus is applied only when
        // Start reloads armour through LoadUpgrades.
        LoadArmor();
    }

    /// <summary>
    /// Uses GetComponentsInChildren without includeInactive, so AudioSources on inactive children
    /// keep their state.
    /// </summary>
    public void SetSoundEnabled(bool value)
    {
        foreach (AudioSource source in GetComponentsInChildren<AudioSource>())
        {
            source.enabled = value;
        }
    }

    /// <summary>
    /// Reads three store products keyed by the car type name plus a suffix. Mass and suspension
    /// spring are multiplied, not assigned, so each extra call compounds the weight bonus on top of
    /// the last.
    /// </summary>
    public void LoadUpgrades()
    {
        LoadArmor();

        handlingLevel = Mathf.RoundToInt(Market.Store.Current.FindProduct(_carType.ToString() + "Handling").Quantity);

        int weight = Mathf.RoundToInt(Market.Store.Current.FindProduct(_carType.ToString() + "Weight").Quantity);

        rigidbody.mass *= (1.0f + weightPerLevel * weight);

        foreach (WheelCollider wheel in _wheelColliders)
        {
            JointSpring suspension = wheel.suspensionSpring;
            suspension.spring *= (1.0f + weightPerLevel * weight);
            wheel.suspensionSpring = suspension;
        }
    }

    /// <summary>
    /// Picks the armor tier from the store product for this car type, shows only that tier's
    /// objects, and resets maxHealth and health.
    /// </summary>
    public void LoadArmor()
    {
        Market.Product currentArmor = Market.Store.Current.FindProduct(_carType.ToString() + "Armor");
        currentArmorLevel = Mathf.RoundToInt(currentArmor.Quantity);

        if (currentArmorLevel >= armorLevels.Length)
        {
            currentArmorLevel = armorLevels.Length - 1;
        }
        else if (currentArmorLevel < 0)
        {
            currentArmorLevel = 0;
        }
        // Every tier is hidden first, so only the chosen tier's objects end up active. An object
        // listed in several tiers is still shown if the chosen tier lists it.
        for (int i = 0; i < armorLevels.Length; i++)
        {
            foreach (GameObject item in armorLevels[i].objectsToEnable)
            {
                item.SetActive(false);
            }
        }

        foreach (GameObject item in armorLevels[currentArmorLevel].objectsToEnable)
        {
            item.SetActive(true);
        }

        maxHealth = armorLevels[currentArmorLevel].Health;
        // Example: a tier with Health 100 gives maxHealth 150 once DoubleArmor has been called.
        if (_doubleHealth)
        {
            maxHealth *= 1.5f;
        }

        health = maxHealth;
    }

    public void DoubleArmor()
    {
        _doubleHealth = true;
    }

    /// <summary>
    /// Sets the flag so LoadWeapon doubles every weapon instance it creates later, and doubles the
    /// current weapon at once.
    /// </summary>
    public void DoubleAmmo()
    {
        _doubleAmmo = true;
        // The weapon is already loaded when the booster comes; it doubles its clip in Start.
        if (_weapon != null)
            _weapon.DoubleAmmo();
    }

    public bool GetDoubleAmmo()
    {
        return _doubleAmmo;
    }

    public bool GetDoubleHealth()
    {
        return _doubleHealth;
    }

    /// <summary>
    /// Example: maxHealth 10, health 8 and kit value 4 give 12, which is capped at 10 and hides the
    /// medkit button. If the sum lands exactly on maxHealth, the cap test fails and the button
    /// stays.
    /// </summary>
    public void ApplyRepairKit()
    {
        health += _repairKitValue;
        if (health > maxHealth)
        {
            health = maxHealth;
            GuiManager.instance.DisableMedkit();
        }
    }

    /// <summary>
    /// Returns the first active transform named "WeaponHolder" among this object and its
    /// descendants, or null. The search runs again on each LoadWeapon, so an armor tier change can
    /// move the weapon to a different holder.
    /// </summary>
    GameObject FindWeaponHolder()
    {
        Transform[] children = GetComponentsInChildren<Transform>();
        foreach (var child in children)
        {
            if (child.gameObject.name == "WeaponHolder" && child.gameObject.activeInHierarchy)
            {
                return child.gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// Levels other than 1 and 2 leave the weapon's auto-aim settings unchanged.
    /// </summary>
    public void SetAutoAimLevel(int level)
    {
        if (!weapon)
        {
            return;
        }
        if (level == 1)
        {
            weapon.SetAutoAim(1, 20, 10);
        }
        else if (level == 2)
        {
            weapon.SetAutoAim(2, 4, 15);
        }
    }

    /// <summary>
    /// Returns without changes when no active holder exists or currentWeaponIndex is outside the
    /// list. On the first load there is no weapon yet, so the index comes from Configuration and
    /// replaces the caller's value. Later loads destroy the old instance and keep
    /// currentWeaponIndex.
    /// </summary>
    public void LoadWeapon()
    {
        _weaponHolder = FindWeaponHolder();

        if (_weaponHolder == null)
        {
            return;
        }

        if (currentWeaponIndex >= _weaponList.weapons.Length || currentWeaponIndex < 0)
        {
            return;
        }

        if (_weapon != null)
        {
            Destroy(_weapon.gameObject);
        }
        else
        {
            currentWeaponIndex = Configuration.Instance.GetWeaponIndex();
        }

        GameObject new_weapon = _weaponList.weapons[currentWeaponIndex];

        // The instance is parented under the holder with zeroed local position and rotation, so it
        // sits exactly at the holder.
        GameObject weapon = Instantiate(new_weapon);
        weapon.transform.parent = _weaponHolder.transform;
        weapon.transform.localRotation = Quaternion.identity;
        weapon.transform.localPosition = Vector3.zero;

        _weapon = weapon.GetComponent<WeaponController>();

        int autoAim = Configuration.Instance.GetAutoAim();

        // The auto-aim level comes from Configuration; the other two arguments are fixed here.
        _weapon.SetAutoAim(autoAim, 4, 25);

        _weapon.updateEnabled = true;

        // Applies the double-ammo booster again to each fresh instance.
        if (_doubleAmmo)
        {
            _weapon.DoubleAmmo();
        }
    }

    /// <summary>
    /// Steps the index with wraparound. With three weapons, next from 2 goes to 0 and previous from
    /// 0 goes to 2. Armor is reloaded first so the holder search sees the current tier's objects.
    /// This overload does not save the index to Configuration.
    /// </summary>
    public void ChangeWeapon(bool next)
    {
        if (next)
        {
            currentWeaponIndex = currentWeaponIndex == _weaponList.weapons.Length - 1 ? 0 : currentWeaponIndex + 1;
        }
        else
        {
            currentWeaponIndex = currentWeaponIndex == 0 ? _weaponList.weapons.Length - 1 : currentWeaponIndex - 1;
        }
        LoadArmor();
        LoadWeapon();
    }

    /// <summary>
    /// Scans every prefab and saves any matching index to Configuration. If several prefabs share
    /// the type, each match reloads the weapon and the last one wins. Returns false, with the
    /// weapon untouched, when nothing matches.
    /// </summary>
    public bool ChangeWeapon(eWeaponType weaponType)
    {
        bool hasWeaponChanged = false;
        for (int i = 0; i < _weaponList.weapons.Length; i++)
        {
            if (_weaponList.weapons[i].GetComponent<WeaponController>().weaponType == weaponType)
            {
                currentWeaponIndex = i;
                Configuration.Instance.SetWeaponIndex(i);
                LoadArmor();
                LoadWeapon();
                hasWeaponChanged = true;
            }
        }
        return hasWeaponChanged;
    }

    /// <summary>
    /// Order matters: upgrades and armor load before the weapon, because LoadWeapon searches for an
    /// active WeaponHolder among the armor objects.
    /// </summary>
    void Start()
    {
        _game = Game.instance;
        if (_game != null)
        {
            _inGame = true;
        }
        else
        {
            _inGame = false;
        }
        if (frontLight != null)
        {
            frontLight.SetActive(false);

            // At night the headlight is on only in game, and a flicker coroutine starts with 5 as
            // maxTime and 10 as minTime.
            if (_game != null && _game._nightTime)
            {
                frontLight.SetActive(_inGame);

                StartCoroutine(FailLights(5, 10));
            }
        }
        GuiManager.instance.LimitHUD(true, true, true, true);
        speedometer = new Speedometer();
        speedometer.lastPos = transform.position;
        inputer = new Inputer();
        _IACarRaceLeft = false;
        _playSkidSound = false;
        _skidSoundTime = 0;

        LoadUpgrades();

        // The weapon is null here unless a ChangeWeapon call ran before Start.
        if (weapon == null)
        {
            currentWeaponIndex = Configuration.Instance.GetWeaponIndex();
            LoadArmor();
            LoadWeapon();
        }

        // The coil is created once and parented to the car. It is shown only while the store's
        // "pulse" quantity is positive, the same test checkTesla repeats later.
        if (TeslaCoil == null)
        {
            TeslaCoil = Instantiate(TeslaPrefab);
            TeslaCoil.transform.localScale = new Vector3(1f, 1f, 1f);
            TeslaCoil.transform.position = TeslaPosition.position;
            TeslaCoil.transform.parent = this.gameObject.transform;
            tesla = TeslaCoil.GetComponent<TeslaLighting>();
        }

        if (TeslaCoil != null)
            if ((int)Market.Store.Current.FindProduct("pulse").Quantity > 0)
                TeslaCoil.SetActive(true);
            else
                TeslaCoil.SetActive(false);

        _camara = GameObject.Find("Main Camera").GetComponent<CameraController>();

        // Velocity is reset only on a simulated body; on a kinematic one the write is skipped.
        if (!rigidbody.isKinematic)
        {
            rigidbody.velocity = Vector3.zero;
        }
        rigidbody.centerOfMass = _centerOfMass;

        if (_testMode)
        {
            _inGame = true;
            _game = new GameObject().AddComponent<Game>();
            _game.roadWidth = 9f;
            _game._debugMode = true;
        }
    }

    public void checkTesla()
    {
        if (TeslaCoil != null)
            if ((int)Market.Store.Current.FindProduct("pulse").Quantity > 0)
                TeslaCoil.SetActive(true);
            else
                TeslaCoil.SetActive(false);
    }

    /// <summary>
    /// Loops until the car crashes, stops or leaves the game, but the condition is checked only
    /// after each random wait. times is drawn from 6 to 14, so the inner loop toggles 15 − times
    /// times: 1 to 9 flickers. Example: times 12 gives 3 toggles, and then the light is forced back
    /// on.
    /// </summary>
    private IEnumerator FailLights(float maxTime, float minTime)
    {
        while (!_isCrashed && _inGame && !_stopped)
        {
            yield return new WaitForSeconds(Random.Range(minTime, maxTime));

            int times = Random.Range(6, 15);

            for (int i = times; i < 15 && !_isCrashed && _inGame && !_stopped; i++)
            {
                frontLight.SetActive(!frontLight.activeSelf);

                yield return new WaitForSeconds(Random.Range(0.05f, 0.15f));
            }
            frontLight.SetActive(true);
        }
    }

    /// <summary>
    /// Holds the control state that callers set and that MoveCar reads. LimitMovements clears
    /// leftEnabled or rightEnabled while the car is pinned at a road edge.
    /// </summary>
    public class Inputer
    {
        public float horizontal = 0;
        public bool reload = false;
        public bool fire = false;
        public float aimHorizontal = 0;

        public bool leftEnabled = true;
        public bool rightEnabled = true;

        /// <summary>
        /// Steering toward a side that is turned off becomes zero. Example: 0.7 while rightEnabled
        /// is false stores 0.
        /// </summary>
        public void SetAxis(float pHorizontal)
        {
            horizontal = pHorizontal;

            if ((pHorizontal > 0 && !rightEnabled) || (pHorizontal < 0 && !leftEnabled))
            {
                horizontal = 0;
            }
        }

        public void SetReload(bool isPressed)
        {
            reload = isPressed;
        }

        public void SetFire(bool isPressed)
        {
            fire = isPressed;
        }

        public void SetAimAxis(float pHorizontal)
        {
            aimHorizontal = pHorizontal;
        }
    }

    public Inputer getInputer()
    {
        return inputer;
    }

    public ePlayerCarType getCarType()
    {
        return _carType;
    }

    /// <summary>
    /// Measures travel along z only, because CalcSpeed zeroes x and y of each new position before
    /// taking the distance.
    /// </summary>
    public class Speedometer
    {
        public Vector3 lastPos;
        public float KPH;
        public float MPH;
        public float Distance;
        public float TotalDistance;
        public Speedometer()
        {
            Distance = 0f;
            TotalDistance = 0f;
        }
        public void CalcSpeed(Vector3 currentPosition, float pVelocity)
        {
            currentPosition.x = 0f;
            currentPosition.y = 0f;
            Distance = Vector3.Distance(lastPos, currentPosition);
            lastPos = currentPosition;
            TotalDistance += Distance;
            // KPH is twice the z velocity passed in, and MPH divides by 1.609344 km per mile.
            // Example: 60 gives KPH 120 and MPH about 74.6.
            KPH = pVelocity * 2f;
            MPH = KPH / 1.609344f;
        }
    }

    void MoveCar()
    {
        // Checks the side locks again, because horizontal is a public field that can be set
        // without SetAxis.
        if ((inputer.horizontal > 0 && !inputer.rightEnabled) || (inputer.horizontal < 0 && !inputer.leftEnabled))
        {
            inputer.horizontal = 0;
        }

        // Both values are world-axis velocities, not speeds relative to the car's heading.
        handlingCurrentSpeed = rigidbody.velocity.x;

        currentSpeed = rigidbody.velocity.z;

        if (!_turbo)
        {
            // Below maxSpeed, the acceleration is added as an instant velocity change every step.
            // Above it, z is eased down by at most 5 per step.
            if (rigidbody.velocity.z < maxSpeed)
            {
                rigidbody.AddForce(transform.forward * acceleration, ForceMode.VelocityChange);
            }
            else if (rigidbody.velocity.z > maxSpeed)
            {
                rigidbody.velocity = Vector3.MoveTowards(rigidbody.velocity, new Vector3(rigidbody.velocity.x, rigidbody.velocity.y, maxSpeed), 5);
            }
        }
        else
        {
            rigidbody.velocity = Vector3.MoveTowards(rigidbody.velocity, new Vector3(rigidbody.velocity.x, rigidbody.velocity.y, 100), 5);
        }

        // Steering is applied only while lateral speed is under the handling cap. Example:
        // horizontal 1, cap 45, currentSpeed 60 and maxSpeed 120 give a ratio of 0.5 and a change
        // of 22.5. Against the current drift the ratio is tripled, giving 67.5. With no input, or
        // at the cap, the else branch cancels all lateral velocity in one step.
        if (inputer.horizontal != 0 && Mathf.Abs(rigidbody.velocity.x) < baseHandlingAcceleration + handlingAccelerationPerLevel * handlingLevel)
        {
            float multiplier = currentSpeed / maxSpeed;
            if ((inputer.horizontal > 0 && rigidbody.velocity.x < 0) || (inputer.horizontal < 0 && rigidbody.velocity.x > 0))
            {
                multiplier *= 3f;
            }

            rigidbody.AddForce(Vector3.right * inputer.horizontal * (baseHandlingAcceleration + handlingAccelerationPerLevel * handlingLevel) * multiplier, ForceMode.VelocityChange);
        }
        else
        {
            float rightAcceleration = -rigidbody.velocity.x;

            rigidbody.AddForce(Vector3.right * rightAcceleration, ForceMode.VelocityChange);
        }

        Vector3 rot = rigidbody.rotation.eulerAngles;

        Vector3 normalizedVelocity = rigidbody.velocity.normalized;

        // Yaw follows the heading: 2·maxAngle·clamp(speedRatio·vx/vz, −1, 1). Example: maxAngle
        // 25, ratio 0.5 and vx/vz 0.2 give 0.1, so 5°. If the car is not moving forward, the
        // current yaw is kept.
        if (normalizedVelocity.z > 0)
        {
            rot.y = maxAngle * 2 * Mathf.Clamp((currentSpeed / maxSpeed) * (normalizedVelocity.x / normalizedVelocity.z), -1, 1);
        }

        rigidbody.MoveRotation(Quaternion.Euler(rot));
    }

    /// <summary>
    /// LimitMovements runs even after a crash, but then it applies only the looser height cap.
    /// </summary>
    void FixedUpdate()
    {
        if (_stopped)
            return;

        UpdateWheelRotation();

        if (_inGame)
        {
            if (!_isCrashed)
            {
                MoveCar();

                if (AttachedEnemies.Count > 0)
                {
                    ApplyPush();
                }
            }

            LimitMovements();
        }
    }

    /// <summary>
    /// Distance accrues only in game and before a crash. Engine pitch is updated whenever the car
    /// is not crashed.
    /// </summary>
    void Update()
    {
        if (_stopped)
            return;

        if (_inGame && !_isCrashed)
        {
            speedometer.CalcSpeed(transform.position, rigidbody.velocity.z);

            distance += speedometer.Distance;

            distanceWithoutCrash += speedometer.Distance;
            distanceWithoutPickUp += speedometer.Distance;

            // _attachedSent is never cleared in this class, so the event fires at most once per
            // car instance.
            if (AttachedEnemies.Count >= 10 && !_attachedSent)
            {
                _attachedSent = true;
                ZombieGooglePlayGames.Instance.IncrementEvent("GPGS_ACHIEVEMENT_ID_PLACEHOLDER_1", 1);
            }
        }
        if (!_isCrashed)
        {
            // Example: currentSpeed 40 gives 1.142…, rounded to 1.14, then clamped to the range 0
            // to 1.2.
            float enginePitch = currentSpeed / 35.0f;

            enginePitch = Mathf.Round(enginePitch * 100) / 100;
            enginePitch = Mathf.Clamp(enginePitch, 0, 1.2f);

            audioSource.pitch = enginePitch;
        }
    }

    /// <summary>
    /// Caps height at 10, or 20 after a crash, with a downward impulse. Before a crash it also
    /// clamps x to the road, locks steering at the edges, limits pitch and yaw, and detects flips.
    /// </summary>
    void LimitMovements()
    {
        Vector3 pos = rigidbody.position;

        float limitY = 10;

        if (_isCrashed)
        {
            limitY *= 2;
        }

        if (pos.y > limitY)
        {
            pos.y = limitY;
            rigidbody.AddForce(Vector3.down * 2, ForceMode.Impulse);
        }

        if (!_isCrashed)
        {
            // Example: roadWidth 9 gives a limit of ±8.55. A side's steering lock is lifted only
            // once x is back inside ±8.1225, which keeps the lock from flickering at the edge.
            float _limitHorizontal = _game.roadWidth * 0.95f;
            if (pos.x < -_limitHorizontal)
            {
                pos.x = -_limitHorizontal;
                if (inputer.leftEnabled)
                {
                    inputer.horizontal = 0;
                    inputer.leftEnabled = false;
                }
            }
            else if (pos.x > _limitHorizontal)
            {
                pos.x = _limitHorizontal;
                if (inputer.rightEnabled)
                {
                    inputer.horizontal = 0;
                    inputer.rightEnabled = false;
                }
            }

            if (pos.x > -(_limitHorizontal * 0.95f) && !inputer.leftEnabled)
            {
                inputer.leftEnabled = true;
            }

            if (pos.x < (_limitHorizontal * 0.95f) && !inputer.rightEnabled)
            {
                inputer.rightEnabled = true;
            }

            // Euler angles come back in the range 0–360. Pitch is held between 345 (−15) and 5,
            // and yaw within ±maxAngle.
            Vector3 rot = rigidbody.rotation.eulerAngles;

            if (rot.x > 5 && rot.x <= 180)
            {
                rot.x = 5;
            }
            else if (rot.x > 180 && rot.x < 360 - 15)
            {
                rot.x = 360 - 15;
            }

            if (rot.y > maxAngle && rot.y <= 180)
            {
                rot.y = maxAngle;
            }
            else if (rot.y > 180 && rot.y < 360 - maxAngle)
            {
                rot.y = 360 - maxAngle;
            }

            // A roll strictly between 80 and 280 counts as a flip: it updates the achievements and
            // calls Crash. The clamped rotation is still applied below in this same step.
            if (rot.z > 80 && rot.z <= 180)
            {
                _game.achievements[(int)AchievementType.CarFlips].quantity++;

                Achievement ach = _game.achievements[(int)AchievementType.DeepestRunWithoutDying];

                if (ach.quantity <= distanceWithoutCrash)
                {
                    ach.quantity = (int)distanceWithoutCrash;
                }

                distanceWithoutCrash = 0;

                Crash();
            }
            else if (rot.z > 180 && rot.z < 280)
            {
                _game.achievements[(int)AchievementType.CarFlips].quantity++;

                Achievement ach = _game.achievements[(int)AchievementType.DeepestRunWithoutDying];

                if (ach.quantity <= distanceWithoutCrash)
                {
                    ach.quantity = (int)distanceWithoutCrash;
                }

                distanceWithoutCrash = 0;

                Crash();
            }

            rigidbody.MoveRotation(Quaternion.Euler(rot));
        }
        // The clamped position is applied every step, including after a crash.
        rigidbody.MovePosition(pos);
    }

    /// <summary>
    /// Skipped once Crash has disabled the wheel colliders. Each visual wheel is indexed by its
    /// collider, so there must be at least as many colliders as wheels.
    /// </summary>
    void UpdateWheelRotation()
    {
        if (!_wheelColliders[0].enabled)
            return;

        for (int i = 0; i < _wheels.Length; i++)
        {
            RaycastHit hit;

            float distance = _wheelColliders[i].suspensionDistance;
            if (distance > 0)
            {
                if (Physics.Raycast(_wheelColliders[i].transform.position, Vector3.down, out hit, _wheelColliders[i].radius + _wheelColliders[i].suspensionDistance))
                {
                    // Example: radius 0.4, suspension 0.3 and a hit 0.55 below the collider give
                    // center 0.15, so the wheel drops 0.3·0.15/0.3 = 0.15. With no hit, it drops
                    // the full suspension distance.
                    float center = Vector3.Distance(_wheelColliders[i].transform.position + Vector3.down * (_wheelColliders[i].radius), hit.point);
                    distance = distance * (center / _wheelColliders[i].suspensionDistance);
                }
            }

            Vector3 position = _wheelColliders[i].transform.position + distance * Vector3.down;
            
            _wheels[i].transform.position = position;
        }

        // Spin in degrees per step is z velocity × 25 × fixedDeltaTime.
        float rotH = rigidbody.velocity.z * 25 * Time.fixedDeltaTime;

        for (int i = 0; i < _wheelColliders.Length; i++)
        {
            if (_wheels.Length > i)
            {
                _wheels[i].transform.Rotate(rotH, 0, 0);
            }
        }
    }

    public void Crash()
    {
        Crash(false);
    }

    /// <summary>
    /// A fake crash keeps the center of mass at the origin and neither shakes the camera nor
    /// schedules the game end. Both kinds free the physics, kill attached enemies, silence the
    /// engine and record achievements. This needs a loaded weapon and a Game.
    /// </summary>
    public void Crash(bool fakeCrash)
    {
        GuiManager.instance.LimitHUD(false, false, false, false);
        currentSpeed = 0;
        // Update stops measuring once crashed; Game would otherwise keep adding the last frame's
        // distance every frame until the run ends.
        speedometer.Distance = 0;
        
        // The body stays kinematic while its mass, drag, center of mass and colliders are changed,
        // and becomes simulated again further down.
        rigidbody.isKinematic = true;
        rigidbody.mass = 150;
        rigidbody.drag = 0.3f;
        rigidbody.angularDrag = 0.5f;

        if (fakeCrash)
        {
            rigidbody.centerOfMass = Vector3.zero;
        }
        else
        {
            rigidbody.centerOfMass = Vector3.up * 1.5f;
        }

        foreach (MeshCollider coll in GetComponentsInChildren<MeshCollider>())
        {
            coll.material = crashMaterial;
            coll.gameObject.layer = 8;
        }

        foreach (WheelCollider col in _wheelColliders)
        {
            col.enabled = false;
        }

        rigidbody.isKinematic = false;

        KillAttachedEnemies();

        _weapon.SetFirePressed(false);

        _weapon.updateEnabled = false;

        audioVolume = 0;

        // Only the first crash sets the flag and schedules SetGameEnd after one second. Later
        // calls still repeat the physics and achievement work.
        if (!_isCrashed)
        {
            if (!fakeCrash)
            {
                Invoke("SetGameEnd", 1f);
                Camera.main.GetComponent<CameraController>().ShakeCamera(2.0f, 0.8f, 24);
            }

            _isCrashed = true;
        }

        if (_game.achievements[(int)AchievementType.DeepestRunWithoutDying].quantity <= distanceWithoutCrash)
        {
            _game.achievements[(int)AchievementType.DeepestRunWithoutDying].quantity = (int)distanceWithoutCrash;
        }

        distanceWithoutCrash = 0;

        // This record uses a strict comparison, unlike DeepestRunWithoutDying, so a tie leaves the
        // stored quantity unchanged.
        if (_game.achievements[(int)AchievementType.BestMultiplierWithoutDying].quantity < distanceWithoutPickUp)
        {
            _game.achievements[(int)AchievementType.BestMultiplierWithoutDying].quantity = (int)distanceWithoutPickUp;
        }

        distanceWithoutPickUp = 0;

        AudioController.instance.PlayBigCrash(Vector3.zero);

        _game.ResetComboValue();
    }

    void SetGameEnd()
    {
        _game.SetGameState(eGameState.End);
    }



    /// <summary>
    /// Two cycles share _pullRight. The lift waits 2 s, then pushes for 1.5 s. Only while no lift
    /// is running, the side shove waits 0.5 s, then pushes for 0.25 s. Both flip _pullRight each
    /// time they start.
    /// </summary>
    void ApplyPush()
    {
        if (_isBeingPulledUp)
        {
            _pushingUpTimer += Time.fixedDeltaTime;
            if (_pushingUpTimer <= 1.5f)
            {
                // Lift points are the bottom of wheel colliders 3 and 2 at the car's z, so at
                // least four colliders are required.
                Vector3 cWheelPosition = new Vector3(_wheelColliders[3].transform.position.x, _wheelColliders[3].transform.position.y - _wheelColliders[3].radius, transform.position.z);
                Vector3 rWheelPosition = new Vector3(_wheelColliders[2].transform.position.x, _wheelColliders[2].transform.position.y - _wheelColliders[2].radius, transform.position.z);
                int liftingEnemyCount = 0;
                // When _pullRight is set, only enemies left of the car's center count, and the
                // lift is applied at wheel 3's point. Otherwise the right-side enemies lift at
                // wheel 2's point.
                if (_pullRight)
                {
                    float force = 0;
                    for (int i = AttachedEnemies.Count; i > 0; i--)
                    {
                        ZombieController enemy = AttachedEnemies[i - 1];
                        if (enemy.transform.position.x < transform.position.x)
                        {
                            liftingEnemyCount++;
                            force += enemy.basePushForce * enemy.pushMultiplier;
                        }
                    }
                    if (liftingEnemyCount > 0)
                    {
                        // Average per-enemy force ×100, plus 25% for each extra enemy, then ×0.02.
                        // Example: two enemies of 10 each give 1000, then 1250, then a lift of 25;
                        // one enemy of 10 gives 20; no enemies on that side give 0.
                        force = (force * 100) / liftingEnemyCount;
                        force = force + force * ((liftingEnemyCount - 1f) / 4f);
                    }
                    
                    force *= 0.02f;
                    rigidbody.AddForceAtPosition(transform.up * force, cWheelPosition);
                }
                else
                {
                    float force = 0;
                    for (int i = AttachedEnemies.Count; i > 0; i--)
                    {
                        ZombieController enemy = AttachedEnemies[i - 1];
                        if (enemy.transform.position.x > transform.position.x)
                        {
                            liftingEnemyCount++;
                            force += enemy.basePushForce * enemy.pushMultiplier;
                        }
                    }
                    if (liftingEnemyCount > 0)
                    {
                        force = force * 100 / liftingEnemyCount;
                        force = force + force * ((liftingEnemyCount - 1f) / 4f);
                    }
                    
                    force *= 0.02f;
                    rigidbody.AddForceAtPosition(transform.up * force, rWheelPosition);
                }
            }
            else
            {
                _nextPushUpTimer = 0f;
                _isBeingPulledUp = false;
            }
        }
        else
        {
            _nextPushUpTimer += Time.fixedDeltaTime;
            if (_nextPushUpTimer >= 2f)
            {
                _pushingUpTimer = 0;
                _isBeingPulledUp = true;
                _pullRight = !_pullRight;
            }
            else if (_isBeingPulledSide)
            {
                _pushingSideTimer += Time.fixedDeltaTime;
                if (_pushingSideTimer <= 0.25f)
                {
                    // Each enemy pulls the car toward its own side with four times its push force,
                    // so enemies on opposite sides partly cancel.
                    for (int i = AttachedEnemies.Count; i > 0; i--)
                    {
                        ZombieController enemy = AttachedEnemies[i - 1];
                        Vector3 dir;
                        float force = enemy.basePushForce * enemy.pushMultiplier;
                        if (enemy.transform.position.x < transform.position.x)
                        {
                            dir = Vector3.left;
                        }
                        else
                        {
                            dir = Vector3.right;
                        }
                        force *= 4f;
                        rigidbody.AddForce(dir * force);
                    }
                }
                else
                {
                    _nextPushSideTimer = 0;
                    _isBeingPulledSide = false;
                }
            }
            else
            {
                _nextPushSideTimer += Time.fixedDeltaTime;
                if (_nextPushSideTimer >= 0.5f)
                {
                    _pushingSideTimer = 0;
                    _isBeingPulledSide = true;
                    _pullRight = !_pullRight;
                }
            }
        }
    }

    /// <summary>
    /// True only when every wheel collider touches ground. An empty array returns true.
    /// </summary>
    public bool IsGrounded()
    {
        foreach (WheelCollider wheel in _wheelColliders)
        {
            if (wheel.isGrounded == false)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Walks from the end so removing entries does not skip any, and the final Clear guarantees the
    /// list ends empty.
    /// </summary>
    public void KillAttachedEnemies()
    {
        int count = AttachedEnemies.Count - 1;
        for (int i = count; i >= 0; i--)
        {
            ZombieController enemy = AttachedEnemies[i];
            enemy.Kill();
            AttachedEnemies.Remove(enemy);
        }
        AttachedEnemies.Clear();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Collectable"))
        {
            // Disabling the collectable's collider stops it from triggering this again.
            other.enabled = false;
            Debug.Log("Collectable Get!");
        }
    }

    /// <summary>
    /// Waits the given time, then runs the callback if it is not null.
    /// </summary>
    IEnumerator WaitAndCall(float time, System.Action callback)
    {
        yield return new WaitForSeconds(time);
        callback?.Invoke();
    }

    bool _attachedSent;

    //player collisions

    void OnCollisionEnter(Collision col)
    {
        // Obstacle damage applies only while maxHealth is positive and the obstacle is active,
        // does damage, and the car has not crashed. The obstacle must have a parent to receive
        // OnChildCollision.
        if (col.gameObject.tag == "Obstacle" && maxHealth > 0)
        {
            ObstacleController obstacle = col.gameObject.GetComponent<ObstacleController>();
            if (obstacle && obstacle.doesDamage && obstacle.isActive && !_isCrashed)
            {
                obstacle.transform.parent.gameObject.SendMessage("OnChildCollision");

                _game.achievements[(int)AchievementType.CarCrashes].quantity++;

                if (_game.achievements[(int)AchievementType.DeepestRunWithoutDying].quantity <= distanceWithoutCrash)
                {
                    _game.achievements[(int)AchievementType.DeepestRunWithoutDying].quantity = (int)distanceWithoutCrash;
                }

                distanceWithoutCrash = 0;

                Camera.main.GetComponent<CameraController>().ShakeCamera(0.6f, 0.8f, 6);
                
                AudioController.instance.PlaySmallCrash(col.contacts[0].point);

                float damage = obstacle.GetDamage();

                health -= damage;

                // After a hit, the medkit button is shown whenever any repair kits are owned.
                if ((int)Market.Store.Current.FindProduct("repairKit").Quantity > 0)
                {
                    GuiManager.instance.EnableMedkit();
                }

                if (health <= 0)
                {
                    health = 0;
                    Crash();
                }
                else
                {
                    // Surviving a hit cuts forward speed to a third, for example 90 to 30. Each
                    // attached enemy then takes random damage between the configured bounds.
                    Vector3 velocity = rigidbody.velocity;
                    velocity.z /= 3f;
                    rigidbody.velocity = velocity;

                    int count = AttachedEnemies.Count - 1;
                    for (int i = count; i >= 0; i--)
                    {
                        ZombieController enemy = AttachedEnemies[i];
                        float hit = Random.Range(_zombieCrashMinDamage, _zombieCrashMaxDamage);
                        enemy.DoDamage(hit, false);
                    }

                    if (obstacle.IsBus())
                    {
                        ZombieGooglePlayGames.Instance.IncrementEvent("GPGS_ACHIEVEMENT_ID_PLACEHOLDER_2", 1);
                    }
                }
            }
        }

        if (col.gameObject.tag == "Enemy")
        {
            ZombieController enemy = col.gameObject.GetComponent<ZombieController>();
            // Hitting an enemy that is neither airborne nor attached only shakes the camera and
            // plays a sound; the car takes no damage here.
            if (enemy.state != eEnemy.OnAir && enemy.state != eEnemy.Attached)
            {
                Camera.main.GetComponent<CameraController>().ShakeCamera(0.3f, 0.6f, 10);
                
                AudioController.instance.PlaySmallCrash(col.contacts[0].point);
            }
        }
    }

    /// <summary>
    /// The damage arguments are not passed on. The tesla created in Start receives the attached
    /// list and is activated.
    /// </summary>
    public void pulsePowerUp(float _pulseMinDamage, float _pulseMaxDamage)
    {
        tesla.EnemiesList(AttachedEnemies);
        tesla.Activate();
    }
}
