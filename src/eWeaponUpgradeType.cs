/// <summary>
/// Weapon upgrades. The name is the suffix of the upgrade product id, e.g. "MachinegunDamage".
/// </summary>
public enum eWeaponUpgradeType
{
    RateOfFire,
    ClipSize,
    Damage,
    ReloadTime
}
