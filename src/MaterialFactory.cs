/*
 * Sets the main texture of each listed shared material to the entry at the given index in that
 * material's own texture list.
 */
using System;
using UnityEngine;

public class MaterialFactory : MonoBehaviour
{
	[SerializeField]
	private MaterialDefinition[] _materials;

	public void ChangeTextures(int index)
	{
		for (Int32 i = 0; i < _materials.Length; ++i)
		{
			var material = _materials[i];

			material.sharedMaterial.SetTexture("_MainTex", material.textures[index]);
		}
	}
}
