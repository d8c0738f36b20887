/// <summary>
/// Difficulty bands for random obstacles and enemies.
/// </summary>
public enum eDifficulty
{
    Easy,
    Medium,
    Hard
}
