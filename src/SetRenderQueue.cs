using UnityEngine;

/// <summary>
/// Puts the materials of the renderers on this object and its children in a fixed render queue,
/// so text redrawn on them keeps drawing in the right order.
/// </summary>
public class SetRenderQueue : MonoBehaviour
{
    [SerializeField]
    private int renderQueue = 3000;

    public void SetProperties()
    {
        foreach (Renderer renderer in GetComponentsInChildren<Renderer>())
        {
            Material[] materials = renderer.materials;
            foreach (Material material in materials)
            {
                material.renderQueue = renderQueue;
            }
            renderer.materials = materials;
        }
    }
}
