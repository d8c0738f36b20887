/// <summary>
/// Zombie states.
/// </summary>
public enum eEnemy
{
    Passive,
    Aggroed,
    Chasing,
    Jumping,
    OnAir,
    Attached,
    Dead
}
