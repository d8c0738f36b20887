/*
 * Holds the firing, ammunition, reload and aim state of one weapon, stepped each frame by Update
 * from its owner. Update first turns the aim pivots, then runs the idle timer while the weapon is
 * not ready, and on a held trigger fires once ready; otherwise it handles a queued reload. Firing
 * spends one round and sets the idle time to the shot interval, or to the reload time when the
 * clip empties. When the timer runs out the weapon is ready again, and a pending reload refills
 * the clip and stops the HUD reload indicator. Subclasses override Shoot and the On hooks.
 */
using UnityEngine;

public class Weapon {
    protected Transform _transform;
    /// <summary>
    /// Starts false with a zero idle time, so the weapon becomes ready on its first Update.
    /// </summary>
    protected bool _isReady;
    protected bool _reloading;
    protected bool _reloadPressed;
    protected bool _firePressed;
    protected float _elapsedTime;
    protected float _timeToReady;
    protected int _currentAmmo;
    protected int _maxAmmo;
    protected float _damage;
    protected float _range;
    protected float _fireRadius;
    protected float _missRatio;
    protected Transform _muzzle;
    protected Transform _pivotX;
    protected Transform _pivotY;
    protected Transform _particleTransform;
    protected ParticleSystem[] _particleSystems;
    protected ParticleSystem _particleSystem;
    protected LayerMask _hitLayers;
    protected float _rateOfFire;
    /// <summary>
    /// Seconds to wait before the weapon is ready again; set by AfterFireActions and Reload and
    /// counted against _elapsedIdleTime.
    /// </summary>
    protected float _idleTime;
    protected float _elapsedIdleTime;
    protected float _reloadTime;
    protected int _autoAimLevel;
    protected float _autoAimRadius;
    protected float _autoAimSpeed;
    protected Transform _currentTarget;
    protected GameObject[] _extraGameObjects;
    protected AudioClip[] _audioClips;
    /// <summary>
    /// True from the moment the trigger is pressed until, at aim level 2, the Y pivot reaches
    /// _aimAngle; firing and auto-aim both wait for it to clear.
    /// </summary>
    private bool _adjustingAim = false;
    protected AchievementType _killAchievement;

    public Weapon(WeaponProperties properties, Transform transform) {
        _transform = transform;
        _maxAmmo = properties.MaxAmmo;
        _damage = properties.Damage;
        _range = properties.Range;
        _fireRadius = properties.FireRadius;
        _missRatio = properties.MissRatio;
        _muzzle = properties.Muzzle;
        _pivotX = properties.PivotX;
        _pivotY = properties.PivotY;
        _particleTransform = properties.ParticleTransform;
        _particleSystem = properties.ParticleSystem;
        // Child systems are only collected when a particle transform is given; otherwise the array
        // stays null.
        if(properties.ParticleTransform != null) _particleSystems = properties.ParticleTransform.GetComponentsInChildren<ParticleSystem>();
        _hitLayers = properties.HitLayers;
        _rateOfFire = properties.RateOfFire;
        _reloadTime = properties.ReloadTime;
        _extraGameObjects = properties.extraGameObjects;
        _autoAimLevel = 0;
        _currentTarget = null;
        _audioClips = properties.audioClips;
        _currentAmmo = _maxAmmo;
        _killAchievement = properties.killAchievement;
    }

    /// <summary>
    /// Same setup as the properties constructor, but it is given no audio clips: the three a
    /// weapon plays from (the last is the reload's) are left blank, and the kill achievement stays
    /// unset.
    /// </summary>
    public Weapon(Transform Transform, int MaxAmmo, float Damage, float Range, float FireRadius, float MissRatio, Transform Muzzle, Transform PivotX, Transform PivotY, Transform ParticleTransform, ParticleSystem ParticleSystem, LayerMask HitLayers, float RateOfFire, float ReloadTime, GameObject[] ExtraGameObjects) {
        _transform = Transform;
        _maxAmmo = MaxAmmo;
        _damage = Damage;
        _range = Range;
        _fireRadius = FireRadius;
        _missRatio = MissRatio;
        _muzzle = Muzzle;
        _pivotX = PivotX;
        _pivotY = PivotY;
        _particleTransform = ParticleTransform;
        _particleSystem = ParticleSystem;
        if (ParticleTransform != null) _particleSystems = ParticleTransform.GetComponentsInChildren<ParticleSystem>();
        _hitLayers = HitLayers;
        _rateOfFire = RateOfFire;
        _reloadTime = ReloadTime;
        _extraGameObjects = ExtraGameObjects;
        _autoAimLevel = 0;
        _currentTarget = null;
        _audioClips = new AudioClip[3];
        _currentAmmo = _maxAmmo;
    }

    public Transform transform {
        get { return _transform; }
        set { _transform = value; }
    }
    public bool IsReloading {
        get { return _reloading; }
        set { _reloading = value; }
    }
    public bool ReloadPressed {
        get { return _reloadPressed; }
        set { _reloadPressed = value; }
    }
    public bool FirePressed {
        get { return _firePressed; }
        set {
            // Only a change from released to pressed starts an aim adjustment; setting true again
            // while held does nothing.
            if (_firePressed != value) {
                _firePressed = value;
                if (value) _adjustingAim = true;
            }
        }
    }
    public bool IsReady {
        get { return _isReady; }
        set { _isReady = value; }
    }
    public int CurrentAmmo {
        get { return _currentAmmo; }
        set { _currentAmmo = value; }
    }
    public int maxAmmo {
        get { return _maxAmmo; }
        set { _maxAmmo = value; }
    }
    public float damage {
        get { return _damage; }
        set { _damage = value; }
    }
    public float rateOfFire {
        get { return _rateOfFire; }
        set { _rateOfFire = value; }
    }
    public float reloadTime {
        get { return _reloadTime; }
        set { _reloadTime = value; }
    }
    public int autoAimLevel {
        get { return _autoAimLevel; }
        set { _autoAimLevel = value; }
    }

    private AudioSource m_audioSource;
    /// <summary>
    /// Looked up on the weapon's transform on first use and cached.
    /// </summary>
    public AudioSource audioSource {
        get {
            if (m_audioSource == null) {
                m_audioSource = transform.GetComponent<AudioSource>();
            }

            return m_audioSource;
        }
    }

    public virtual void Update( float deltaTime ) {
        UpdateAxis(deltaTime);
        // At aim level 2 with an aim adjustment under way, auto-aim and firing are both held back
        // until UpdateAxis finishes turning.
        if (!(_autoAimLevel == 2 && _adjustingAim))
            AutoAim(deltaTime);
        // The ready timer runs before the fire check, so a weapon that becomes ready this frame
        // can fire in the same frame.
        if(!IsReady) OnNotReady(deltaTime);
        if(FirePressed && !(_autoAimLevel == 2 && _adjustingAim)) {
            OnFirePressed(deltaTime);
            if (IsReady) {
                OnFire(deltaTime);
            }
        }
        else {
            OnNotFiring(deltaTime);
            // A reload request is only acted on when not firing, including when firing is held
            // back for aiming, and it is cleared after one try even if Reload declines it.
            if (ReloadPressed) {
                Reload();
                _reloadPressed = false;
            }
        }
    }

    protected virtual void OnNotReady(float deltaTime) {
        UpdateReadyTimer( deltaTime );
    }
    protected virtual void OnFirePressed(float deltaTime) { }
    protected virtual void OnFire(float deltaTime) {
        Shoot();
        AfterFireActions();
    }
    protected virtual void OnFiringNotReady(float deltaTime) { }
    protected virtual void OnNotFiring(float deltaTime) { }

    /// <summary>
    /// With a rate of fire of 4, _idleTime is 0.25 s, so at 60 fps the weapon is ready again after
    /// about fifteen frames.
    /// </summary>
    protected virtual void UpdateReadyTimer( float deltaTime ) {
        _elapsedIdleTime += deltaTime;
        if(_elapsedIdleTime >= _idleTime) {
            _elapsedIdleTime = 0;
            IsReady = true;
            // The clip is refilled here, when the reload wait ends, not when the reload starts.
            if(IsReloading) {
                CurrentAmmo = maxAmmo;
                var labelsHud = GameObject.FindObjectOfType<LabelsHud>();
                if(labelsHud) {
                    labelsHud.reloadingIndicator.GetComponent<Animation>().Stop();
                    labelsHud.reloadingIndicator.transform.GetChild(0).gameObject.SetActive(false);
                }
                IsReloading = false;
            }
        }
    }

    protected virtual void Shoot() {
    }

    protected virtual void AfterFireActions() {
        _currentAmmo--;
        IsReady = false;
        if(_currentAmmo > 0) {
            // Rate of fire is shots per second, so the wait between shots is its reciprocal.
            _idleTime = 1 / _rateOfFire;
        } else {
            // An empty clip starts a reload the same way Reload does, without ReloadPressed; the
            // reload sound, the last audio clip, plays only when a LabelsHud is found.
            _reloading = true;
            _idleTime = _reloadTime;
            var labelsHud = GameObject.FindObjectOfType<LabelsHud>();
            if(labelsHud) {
                labelsHud.reloadingIndicator.GetComponent<Animation>().Play();
                //player audio
                audioSource.PlayOneShot(_audioClips[_audioClips.Length-1]);
            }
        }
    }

    protected virtual void Reload() {
        // Nothing happens on a full clip or while a reload is already under way.
        if(CurrentAmmo == maxAmmo) {
            return;
        }
        if(IsReloading) {
            return;
        }
        _reloading = true;
        IsReady = false;
        _idleTime = _reloadTime;
        var labelsHud = GameObject.FindObjectOfType<LabelsHud>();
        if (labelsHud) {
            labelsHud.reloadingIndicator.GetComponent<Animation>().Play();
            //player audio
            audioSource.PlayOneShot(_audioClips[_audioClips.Length-1]);
        }
    }

    /// <summary>
    /// Draws, in the editor, the firing line from the muzzle out to _range and two rings around its
    /// ends: cyan for _fireRadius and white for the auto-aim radius. It also marks the current
    /// target with a magenta sphere.
    /// </summary>
    public virtual void OnDrawGizmos() {
        Vector3 p1 = _muzzle.position;
        Vector3 p2 = _muzzle.position + _muzzle.transform.forward * _range;

        Vector3 last_p1 = p1;
        Vector3 last_p2 = p2;

        float ang = 0;
        float ang_step = (2 * Mathf.PI) / 16;

        Gizmos.DrawLine(p1, p2);

        // Seventeen steps of a sixteenth turn close each ring; only x and y vary, so each ring
        // lies in a plane parallel to world X-Y.
        for(int i = 0; i < 16 + 1; i++) {
            Vector3 temp_p1 = last_p1;
            Vector3 temp_p2 = last_p2;

            last_p1.x = p1.x + _fireRadius * Mathf.Sin(ang);
            last_p1.y = p1.y + _fireRadius * Mathf.Cos(ang);
            last_p2.x = p2.x + _fireRadius * Mathf.Sin(ang);
            last_p2.y = p2.y + _fireRadius * Mathf.Cos(ang);

            Color col0 = Color.cyan;
            col0.a = 0.15f;
            Gizmos.color = col0;
            Gizmos.DrawLine(temp_p1, last_p1);
            Gizmos.DrawLine(temp_p2, last_p2);
            Gizmos.DrawLine(last_p1, last_p2);

            ang += ang_step;
        }

        ang = 0;
        ang_step = (2 * Mathf.PI) / 16;

        for(int i = 0; i < 16 + 1; i++) {
            Vector3 temp_p1 = last_p1;
            Vector3 temp_p2 = last_p2;

            last_p1.x = p1.x + _autoAimRadius * Mathf.Sin(ang);
            last_p1.y = p1.y + _autoAimRadius * Mathf.Cos(ang);
            last_p2.x = p2.x + _autoAimRadius * Mathf.Sin(ang);
            last_p2.y = p2.y + _autoAimRadius * Mathf.Cos(ang);

            Color col0 = Color.white;
            col0.a = 0.15f;
            Gizmos.color = col0;
            Gizmos.DrawLine(temp_p1, last_p1);
            Gizmos.DrawLine(temp_p2, last_p2);
            Gizmos.DrawLine(last_p1, last_p2);

            ang += ang_step;
        }

        Gizmos.color = Color.magenta;
        if(_currentTarget) Gizmos.DrawWireSphere(_currentTarget.GetComponent<Collider>().bounds.center, 1);
    }

    protected virtual void UpdateAxis( float deltaTime ) {
        if (_autoAimLevel == 2) {
            // The Y pivot turns at five times the auto-aim speed in degrees per second, so at
            // speed 10 a 55-degree turn takes 1.1 s; within 0.2 degrees the aim adjustment ends.
            float aim = Mathf.MoveTowardsAngle(_pivotY.localRotation.eulerAngles.y, _aimAngle, _autoAimSpeed * 5 * deltaTime);
            if (Mathf.Abs(Mathf.DeltaAngle(aim, _aimAngle)) <= 0.2f) _adjustingAim = false;
            _pivotY.localRotation = Quaternion.Euler(_pivotY.localRotation.eulerAngles.x, aim, _pivotY.localRotation.eulerAngles.z);
        }
    }

    protected float _aimAngle;

    public virtual void SetAim(float aimAngle) {
        if (_autoAimLevel == 2) {
            // Only stored at aim level 2; at other levels the value is ignored.
            _aimAngle = aimAngle;
        }
    }

    public virtual void SetAutoAim( int autoAimLevel, float radius, float speed ) {
        _autoAimLevel = autoAimLevel;
        _autoAimRadius = radius;
        _autoAimSpeed = speed;
    }

    protected virtual void AutoAim( float deltaTime ) {
        LayerMask mask = new LayerMask();
        // Both auto-aim casts hit only colliders on the layers in this fixed mask, not those in
        // _hitLayers.
        mask.value = 0x800000;

        if(_autoAimLevel == 2) {
            RaycastHit hitInfo;
            Vector3 direction = _muzzle.forward;
            // Flattened so the level 2 cast sweeps horizontally along the muzzle's heading.
            direction.y = 0;
            if (Physics.SphereCast(_muzzle.position, _autoAimRadius, direction, out hitInfo, _range, mask)) {
                if(hitInfo.collider.tag == "Enemy") {
                    Vector3 a = _pivotX.localRotation.eulerAngles;
                    // The aim point is offset by the pivot's height above the muzzle, so the pitch
                    // allows for the muzzle sitting off the pivot.
                    Vector3 shootPos = hitInfo.point + Vector3.up * (_pivotX.position.y - _muzzle.position.y);
                    _pivotX.LookAt(shootPos);
                    // LookAt snaps the pivot, then only its pitch is kept, eased from the old
                    // angle by deltaTime times speed; yaw and roll are restored from before.
                    float x = Mathf.LerpAngle(a.x, _pivotX.localRotation.eulerAngles.x, deltaTime * _autoAimSpeed);
                    _pivotX.localRotation = Quaternion.Euler(x, a.y, a.z);
                }
            }
        }
        else if (_autoAimLevel == 1) {
            RaycastHit hitInfo;
            // Level 1 searches with a fixed 10-unit sphere along world forward rather than the
            // muzzle's heading, and keeps any enemy it hits as the target.
            if(Physics.SphereCast(_muzzle.position, 10, Vector3.forward, out hitInfo, _range, mask)) {
                if(hitInfo.collider.tag == "Enemy") {
                    _currentTarget = hitInfo.transform;
                }
            }

            if(_currentTarget) {
                // The target is kept only while it is at least 8 units ahead of the muzzle in z
                // and a 1-unit cast toward a point 1.5 units above it hits something; otherwise it
                // is dropped.
                if(_currentTarget.position.z >= _muzzle.position.z + 8 && Physics.SphereCast(_muzzle.position, 1, _currentTarget.position + Vector3.up * 1.5f - _muzzle.position, out hitInfo, _range, mask)) {
                    Vector3 a = _pivotY.localRotation.eulerAngles;
                    Vector3 shootPos = hitInfo.point;
                    _pivotY.LookAt(shootPos);
                    float y = Mathf.LerpAngle(a.y, _pivotY.localRotation.eulerAngles.y, deltaTime * _autoAimSpeed);
                    _pivotY.localRotation = Quaternion.Euler(a.x, y, a.z);
                    Vector3 b = _pivotX.localRotation.eulerAngles;
                    shootPos = hitInfo.point + Vector3.up * (_pivotX.position.y - _muzzle.position.y);
                    _pivotX.LookAt(shootPos);
                    float x = Mathf.LerpAngle(b.x, _pivotX.localRotation.eulerAngles.x, deltaTime * _autoAimSpeed);
                    _pivotX.localRotation = Quaternion.Euler(x, b.y, b.z);
                } else {
                    _currentTarget = null;
                }
            } else {
                // With no target, both pivots ease back to zero yaw and pitch at twice the
                // tracking rate.
                Vector3 a = _pivotY.localRotation.eulerAngles;
                a.y = Mathf.LerpAngle(a.y, 0, deltaTime * _autoAimSpeed * 2);
                _pivotY.localRotation = Quaternion.Euler(a);
                Vector3 b = _pivotX.localRotation.eulerAngles;
                b.x = Mathf.LerpAngle(b.x, 0, deltaTime * _autoAimSpeed * 2);
                _pivotX.localRotation = Quaternion.Euler(b);
            }
        }
    }
}
