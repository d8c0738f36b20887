/*
 * Lets an inspector toggle replace the main texture of the renderer's shared material, in edit
 * mode as well, and offers a method to swap the renderer's material.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RoadMaterialChanger : MonoBehaviour
{
    [SerializeField]
    private Material[] roadMaterials;

    [SerializeField]
    private MeshRenderer meshRenderer;
    
    [SerializeField]
    private Texture[] materialTextures;

    public int index;
    public bool change;

    // Update is called once per frame
    void Update()
    {
        if (change)
        {
            change = false;
            // Changing sharedMaterial affects every renderer that uses that material asset.
            ChangeTexture(meshRenderer.sharedMaterial, materialTextures[index]);
        }
    }

    public void ChangeTexture(Material material, Texture texture)
    {
        material.SetTexture("_MainTex", texture);
    }

    public void ChangeMaterials(int materialIndex)
    {
        meshRenderer.material = roadMaterials[materialIndex];
    }
}
