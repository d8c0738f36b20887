/// <summary>
/// Weapon kinds. The name is the store product id of the weapon and the prefix of its upgrade ids.
/// </summary>
public enum eWeaponType
{
    Machinegun = 0,
    Cal50 = 1,
    FlameThrower = 2,
    Minigun = 3,
    RocketLauncher = 4,
    Shotgun = 5,
    PlasmaCannon = 6,
    SnowCannon = 7,
    PumpkinLauncher = 8
}
