/// <summary>
/// Car upgrades. The name is the suffix of the upgrade product id, e.g. "CarF150Armor".
/// </summary>
public enum eCarUpgradeType
{
    Weight,
    Handling,
    Armor
}
