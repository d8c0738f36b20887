/// <summary>
/// Player spending categories, stored as an int in PlayerPrefs "PlayerStatType" (0 when unknown).
/// </summary>
public enum ePlayerStatType
{
    uncategorized = 0,
    noSpender,
    lowNPSpenders,
    highNPSpenders,
    churner
}
