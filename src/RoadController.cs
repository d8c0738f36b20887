/*
 * Switches a road piece's child renderers, colliders and particle objects off in Reset and on in
 * Init, and Init also re-arms the spawner's trigger. The child component arrays are gathered on
 * first access and then cached, so children added later are not included.
 */
using UnityEngine;

public class RoadController : MonoBehaviour
{
    [SerializeField]
    private RoadSpawner spawner;

    private MeshRenderer[] _meshRenderers;

    public MeshRenderer[] meshRenderers
    {
        get
        {
            if (_meshRenderers == null)
            {
                _meshRenderers = GetComponentsInChildren<MeshRenderer>();
            }
            return _meshRenderers;
        }
    }

    private Collider[] _colliders;

    public Collider[] colliders
    {
        get
        {
            if (_colliders == null)
            {
                _colliders = GetComponentsInChildren<Collider>();
            }
            return _colliders;
        }
    }

    private ParticleSystem[] _particleSystems;

    public ParticleSystem[] particleSystems
    {
        get
        {
            if (_particleSystems == null)
            {
                _particleSystems = GetComponentsInChildren<ParticleSystem>();
            }
            return _particleSystems;
        }
    }

    /// <summary>
    /// Unity also calls Reset in the editor when the component is added or reset from the
    /// inspector, which would hide the children there too.
    /// </summary>
    private void Reset()
    {
        foreach (MeshRenderer meshRenderer in meshRenderers)
        {
            meshRenderer.enabled = false;
        }

        foreach (Collider collider in colliders)
        {
            collider.enabled = false;
        }

        foreach (ParticleSystem particleSystem in particleSystems)
        {
            // Deactivates each particle system's whole GameObject, along with any other components
            // and children on it.
            particleSystem.gameObject.SetActive(false);
        }
    }

    private void Init()
    {
        // Clearing collided lets the spawner call SpawnRoad again the next time the player car
        // enters it.
        spawner.collided = false;
        foreach (MeshRenderer meshRenderer in meshRenderers)
        {
            meshRenderer.enabled = true;
        }

        foreach (Collider collider in colliders)
        {
            collider.enabled = true;
        }

        foreach (ParticleSystem particleSystem in particleSystems)
        {
            particleSystem.gameObject.SetActive(true);
        }
    }
}
