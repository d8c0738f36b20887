using UnityEngine;

/// <summary>
/// Sent by GuiController with the pointer messages. GuiController fills it field by field, so it
/// holds only these two fields.
/// </summary>
public struct PointerEventArgs
{
    /// <summary>
    /// Screen position in pixels; zero on a release sent because the pointer left the object.
    /// </summary>
    public Vector2 position;
    public GameObject gameObject;
}
