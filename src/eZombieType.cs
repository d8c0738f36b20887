/// <summary>
/// Zombie kinds, set on each zombie prefab.
/// </summary>
public enum eZombieType
{
    ZombieNormal,
    ZombieFat,
    ZombieRunner,
    ZombieArmored,
    ZombieCrawler
}
