/*
 * Unity-facing wrapper that builds the Weapon subclass matching weaponType in Awake. In Start it
 * applies store upgrade levels to that weapon. Update steps the weapon every frame while
 * updateEnabled is true. Input and aim calls are forwarded to the weapon, and the read-only
 * properties return zero or false until the weapon exists. Some types share one class, such as
 * Cal50 with Machinegun and SnowCannon with Rocketlauncher.
 */
using UnityEngine;

public class WeaponController : MonoBehaviour {
    [SerializeField]
    public eWeaponType weaponType;
    [SerializeField]
    public WeaponProperties weaponProperties;
    [SerializeField]
    private WeaponUpgradeDefinition Upgrades;
    // Referencias a arma real
    private Weapon _actualWeapon;

    private bool _doubleAmmo = false;

    [SerializeField]
    private float maxAimAngle = 55F;

    void Awake () {
        // An AudioSource is added before the weapon is built, since the weapon fetches one from
        // this transform for its reload sound.
        if (GetComponent<AudioSource>() == null) gameObject.AddComponent<AudioSource>();
        switch(weaponType) {
            case eWeaponType.Machinegun: _actualWeapon = new Machinegun(weaponProperties, transform); break;
            case eWeaponType.Cal50: _actualWeapon = new Machinegun(weaponProperties, transform); break;
            case eWeaponType.FlameThrower: _actualWeapon = new Flamethrower(weaponProperties, transform); break;
            case eWeaponType.Minigun: _actualWeapon = new Minigun(weaponProperties, transform); break;
            case eWeaponType.RocketLauncher: _actualWeapon = new Rocketlauncher(weaponProperties, transform); break;
            case eWeaponType.Shotgun: _actualWeapon = new Shotgun(weaponProperties, transform); break;
            case eWeaponType.PlasmaCannon: _actualWeapon = new PlasmaCannon(weaponProperties, transform); break;
            case eWeaponType.SnowCannon: _actualWeapon = new Rocketlauncher(weaponProperties, transform); break;
            case eWeaponType.PumpkinLauncher: _actualWeapon = new Pumpkinlauncher(weaponProperties, transform); break;
        }

        // Auto-aim from the properties is only set up when _debug is on; otherwise the level stays
        // at 0 until SetAutoAim is called.
        if( _debug) _actualWeapon.SetAutoAim(weaponProperties.autoAimLevel, weaponProperties.autoAimRadius, weaponProperties.autoAimSpeed);
    }

    void Start() {
        // Each upgrade level is the rounded quantity of a store product whose name is the weapon
        // type followed by a stat suffix.
        int RateOfFireLevel = Mathf.RoundToInt(Market.Store.Current.FindProduct(weaponType.ToString(Configuration.Instance.currentCulture)+"RateOfFire").Quantity);
        int ClipSizeLevel = Mathf.RoundToInt(Market.Store.Current.FindProduct(weaponType.ToString(Configuration.Instance.currentCulture) + "ClipSize").Quantity);
        // DoubleAmmo must be called before Start to take effect. It doubles the clip level here,
        // and ApplyUpgrades then doubles the resulting max: base 10, level 2 and 5 per level give
        // (10 + 4 × 5) × 2 = 60.
        if (_doubleAmmo) ClipSizeLevel *= 2;
        int DamageLevel = Mathf.RoundToInt(Market.Store.Current.FindProduct(weaponType.ToString(Configuration.Instance.currentCulture) + "Damage").Quantity);
        int ReloadTimeLevel = Mathf.RoundToInt(Market.Store.Current.FindProduct(weaponType.ToString(Configuration.Instance.currentCulture) + "ReloadTime").Quantity);
        ApplyUpgrades(RateOfFireLevel, ClipSizeLevel, DamageLevel, ReloadTimeLevel);
    }

    public void OnReloadPressed() {
        _actualWeapon.ReloadPressed = true;
    }

    public void SetFirePressed(bool value) {
        _actualWeapon.FirePressed = value;
    }

    public void SetAutoAim(int autoAimLevel, float radius, float speed) {
        _actualWeapon.SetAutoAim(autoAimLevel, radius, speed);
    }

    public void SetAim(float aimAxis) {
        // The axis is scaled by maxAimAngle, so 0.5 gives 27.5 degrees at the default 55.
        _actualWeapon.SetAim(aimAxis * maxAimAngle);
    }

    void Update () {
        // In debug mode, the inspector's shootPressed drives the trigger every frame, overriding
        // SetFirePressed.
        if(_debug) _actualWeapon.FirePressed = shootPressed;
        if (_updateEnabled) _actualWeapon.Update(Time.deltaTime);
    }

    public void DoubleAmmo() {
        _doubleAmmo = true;
    }

    public void ApplyUpgrades( int rateOfFireLevel, int maxAmmoLevel, int damageLevel, int reloadTimeLevel) {
        // Upgrades add their per-level amounts, except reload time, which is reduced; the clip is
        // then refilled to the new maximum.
        _actualWeapon.rateOfFire += rateOfFireLevel * Upgrades.rateOfFirePerLevel;
        _actualWeapon.maxAmmo += maxAmmoLevel * Upgrades.maxAmmoPerLevel;
        if (_doubleAmmo) _actualWeapon.maxAmmo *= 2;
        _actualWeapon.damage += damageLevel * Upgrades.damagePerLevel;
        _actualWeapon.reloadTime -= reloadTimeLevel * Upgrades.reloadTimePerLevel;
        _actualWeapon.CurrentAmmo = _actualWeapon.maxAmmo;
    }
    public bool updateEnabled {
        get {
            return _updateEnabled;
        } 
        set {
            _updateEnabled = value;
            // Pausing also mutes every AudioSource on this object, and resuming sets them to full
            // volume rather than any earlier level.
            foreach (AudioSource source in GetComponents<AudioSource>()) {
                source.volume = value ? 1 : 0;
            }
                
        }
    }
    public int CurrentAmmo {
        get {
            if (_actualWeapon != null)
                return _actualWeapon.CurrentAmmo;
            return 0;
        }
    }
    public bool IsReloading {
        get {
            if (_actualWeapon != null)
                return _actualWeapon.IsReloading;
            return false;
        }
    }
    public float ReloadTime {
        get {
            if (_actualWeapon != null)
                return _actualWeapon.reloadTime;
            return 0;
        }
    }
    public int MaxAmmo {
        get {
            if (_actualWeapon != null)
                return _actualWeapon.maxAmmo;
            return 0;
        }
    }
    private bool _updateEnabled = true;
    public bool shootPressed;
    public bool _debug;
    void OnDrawGizmos() {
        if(_actualWeapon != null)
            _actualWeapon.OnDrawGizmos();
    }
}
