/*
 * Advances its particle system by hand at the physics rate, and sets on fire any Enemy-tagged
 * object its particles hit.
 */
using UnityEngine;


public class FlamethrowerController : MonoBehaviour
{
    public float damage; 
    public float fireDamageRate; 
    public float timeOnFire;

    [SerializeField]
    public Light flameLight;

    private ParticleSystem m_particleSystem;
    public ParticleSystem particleSystem
    {
        get
        {
            if (m_particleSystem == null)
            {
                // Fetched on first use and cached after that.
                m_particleSystem = GetComponent<ParticleSystem>();
            }
            return m_particleSystem;
        }
    }

    void EnableLight(bool value)
    {
        flameLight.enabled = value;
    }

    void FixedUpdate()
    {
        // With restart false, each call continues the system one fixed timestep from where it left
        // off.
        particleSystem.Simulate(Time.fixedDeltaTime, true, false);
    }

    void OnParticleCollision(GameObject other)
    {
        if (other.tag == "Enemy")
        {
            // GetComponentInParent also checks the hit object itself, so the controller may sit on
            // that object or on an ancestor.
            ZombieController zombieController = other.GetComponentInParent<ZombieController>();
            if (zombieController)
            {
                zombieController.SetOnFire(damage, fireDamageRate, timeOnFire);
            }
        }
    }
}
