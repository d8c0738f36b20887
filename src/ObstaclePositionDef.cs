using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An obstacle slot of a level module: one of the obstacles is placed at position with the Euler
/// rotation, turned by up to randRotation degrees either way and, when canFlip, half the time by 180.
/// </summary>
[System.Serializable]
public class ObstaclePositionDef
{
    public Vector3 position;
    public Vector3 rotation;
    public float randRotation;
    public bool canFlip;
    public List<GameObject> obstacles;
}
