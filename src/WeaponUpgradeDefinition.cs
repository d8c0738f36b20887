/// <summary>
/// What each upgrade level adds to a weapon (WeaponController.ApplyUpgrades).
/// </summary>
[System.Serializable]
public class WeaponUpgradeDefinition
{
    public float rateOfFirePerLevel;
    public int maxAmmoPerLevel;
    public float damagePerLevel;
    public float reloadTimePerLevel;
}
