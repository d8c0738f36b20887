using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A zombie slot of a level module: one of the zombies is placed at a random point of spawnArea
/// around position and wanders within moveBoundsSize (both in module blocks).
/// </summary>
[System.Serializable]
public class ZombiePositionDef
{
    public Vector3 position;
    public List<GameObject> zombies;
    public Vector2 spawnArea;
    public Vector2 moveBoundsSize;
    public bool ia_active;

    /// <summary>
    /// Health multiplier; 0 or 1 uses the module's.
    /// </summary>
    public float lifeMultiplier = 1f;
}
