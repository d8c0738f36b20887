using UnityEngine;

/// <summary>
/// Sent by GuiController with the OnPointerHold messages. GuiController fills it field by field,
/// so it holds only these fields.
/// </summary>
public struct DragEventArgs
{
    /// <summary>
    /// World position of the hit on the object.
    /// </summary>
    public Vector3 position;
    public Vector2 deltaPosition;
    public float deltaTime;
    public GameObject gameObject;
}
