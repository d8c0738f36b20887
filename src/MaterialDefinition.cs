using System;
using UnityEngine;

/// <summary>
/// A shared material and the textures MaterialFactory can swap into it, by index.
/// </summary>
[Serializable]
public class MaterialDefinition
{
    public Material sharedMaterial;

    public Texture[] textures;
}
