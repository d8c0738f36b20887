using UnityEngine;

/// <summary>
/// On the level's goal checkpoint; holds the score the level sets as the goal's bounty.
/// </summary>
public class GoalController : MonoBehaviour
{
    public float goalScore;
}
