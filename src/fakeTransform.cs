using UnityEngine;

/// <summary>
/// A local pose kept without a Transform. A struct, so the field exists without being created.
/// </summary>
public struct fakeTransform
{
    public Vector3 localPosition;
    public Quaternion localRotation;
}
