using UnityEngine;

/// <summary>
/// On a zombie ragdoll; dresses it in the skin of the zombie it replaces.
/// </summary>
public class RagdollController : MonoBehaviour
{
    public void SetSkin(Material skin)
    {
        foreach (SkinnedMeshRenderer skinRenderer in GetComponentsInChildren<SkinnedMeshRenderer>(true))
        {
            skinRenderer.material = skin;
        }
    }
}
