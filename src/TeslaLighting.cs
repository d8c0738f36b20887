/*
 * Renders a lightning bolt by laying legacy particles along a noisy line, and while active it
 * periodically damages a random enemy from a supplied list. Activate starts a burst that lasts
 * _timeToDeactivate seconds, and EnemiesList replaces the list of targets. Every timeToNextTarget
 * seconds, Update picks a new target, or a point near targetDefault when the list is empty. Every
 * frame it repositions the particles and the two end lights.
 */
using System.Collections.Generic;
using UnityEngine;


public class TeslaLighting : MonoBehaviour
{
    [Header("Visual Config")]
    [SerializeField]
    private float SizeSeed = 0.01f;
    [SerializeField]
    private float SizeMin = 3;
        [SerializeField]
    private int zigs = 100;
    [SerializeField]
    private float speed = 1f;
    [SerializeField]
    private float scale = 1f;

    [Header("Damage Config")]

    [SerializeField]
    private float MinDamage = 10f;

    [SerializeField]
    private float MaxDamage = 100f;

    [SerializeField]
    private float _timeToDeactivate = 10f;

    [SerializeField]
    private float timeToNextTarget = .2f;
    [SerializeField]
    private Light startLight;
    [SerializeField]
    private Light endLight;
    [SerializeField]
    private GameObject targetDefault;
    [SerializeField]
    private AudioSource audioSource;
    Perlin noise;
    float oneOverZigs;
    Transform target;
    ParticleRenderer renderer;
    Particle[] particles;
    private int nextTarget;
    private float timer;
    private bool _active;
    private float _activeTimer;
    List<ZombieController> AttachedEnemies;

    private ParticleEmitter m_particleEmitter;
    private ParticleEmitter particleEmitter
    {
        get
        {
            if (m_particleEmitter == null)
                m_particleEmitter = GetComponent<ParticleEmitter>();
            return m_particleEmitter;
        }
    }
    void Start()
    {

        AttachedEnemies = new List<ZombieController>();
        // This is the spacing along the bolt. With zigs = 100, each particle sits 0.01 of the way
        // further along.
        oneOverZigs = 1f / zigs;
        particleEmitter.emit = false;
        // Emits zigs particles once only to get an array of that size, which is then cleared.
        // Update rewrites this same array every frame.
        particleEmitter.Emit(zigs);
        particles = particleEmitter.particles;

        // Targeting itself marks the idle state, in which Update collapses every point onto this
        // object.
        target = transform;
        _active = false;

        particleEmitter.ClearParticles();
        renderer = gameObject.GetComponent<ParticleRenderer>();
        renderer.enabled = false;

        startLight.enabled = false;
        endLight.enabled = false;
    }


    void Update()
    {
        if (_active)
        {
            timer += Time.deltaTime;
            _activeTimer += Time.deltaTime;

            if (noise == null)
                noise = new Perlin();

            // The separate multipliers give each axis its own noise phase, so the three offsets do
            // not move together.
            float timex = Time.time * speed * 0.1365143f;
            float timey = Time.time * speed * 1.21688f;
            float timez = Time.time * speed * 2.5564f;

            if (timer >= timeToNextTarget)
            {
                timer = 0;


                int roll = Random.Range(0, 100);
                // Rolls of 71 to 99 pass, which gives about a 29% chance of an extra zap sound on
                // each retarget.
                if (roll > 70)
                {
                    audioSource.PlayOneShot(audioSource.clip);
                }

                // Count is read before the null test, so EnemiesList must be given a list,
                // possibly empty, and never null.
                if (AttachedEnemies.Count > 0 && AttachedEnemies != null && _active == true)
                {
                    nextTarget = Random.Range(0, AttachedEnemies.Count);
                    target = AttachedEnemies[nextTarget].transform;
                    ZombieController zc = AttachedEnemies[nextTarget];
                    var damage = Random.Range(MinDamage, MaxDamage);
                    zc.DoDamage(damage, false);
                    if (zc.isDead())
                    {
                        ZombieGooglePlayGames.Instance.IncrementEvent("YOUR_TESLA_KILLS_EVENT_ID", 1);
                    }
                }
                else
                {
                    targetDefault.transform.localPosition = new Vector3(0f, 0f, 0f);
                    float rand = Random.Range(-1, 0);
                    float rand2 = Random.Range(0, 1);
                    targetDefault.transform.localPosition += new Vector3(Random.Range(rand - 1, rand2 + 1), Random.Range(rand, rand2), Random.Range(rand, rand2));
                    target = targetDefault.transform;
                }
            }

            float distance = Vector3.Distance(transform.position, target.position);

            // Distance to the default target uses local positions, which matches how its offset is
            // set.
            if (target == targetDefault.transform)
                distance = Vector3.Distance(transform.localPosition, target.localPosition);

            // Particle size scales with the bolt's length. For example, a SizeSeed of 0.01 and a
            // 5-unit bolt give 0.05.
            renderer.maxParticleSize = SizeSeed * distance;

            for (int i = 0; i < particles.Length; i++)
            {
                Vector3 position = new Vector3();
                if (target != transform)
                {
                    position = Vector3.Lerp(transform.position, new Vector3(target.position.x, target.position.y + 2, target.position.z), oneOverZigs * i);
                }
                else
                {
                    position = Vector3.Lerp(transform.position, transform.position, oneOverZigs * i);
                }
                Vector3 offset = new Vector3(noise.Noise(timex + position.x, timex + position.y, timex + position.z), noise.Noise(timey + position.x, timey + position.y, timey + position.z), noise.Noise(timez + position.x, timez + position.y, timez + position.z));
                // Noise is scaled by i/zigs, so the start point stays pinned and the deviation
                // grows toward the far end.
                position += (offset * scale * ((float)i * oneOverZigs));

                particles[i].position = position;
                particles[i].color = Color.white;
                // Energy is the remaining lifetime. Setting it to 1 every frame keeps the bolt's
                // particles from expiring.
                particles[i].energy = 1f;

            }
            particleEmitter.particles = particles;
            // The lights follow the first and last particles only when at least two particles
            // exist.
            if (particleEmitter.particleCount >= 2)
            {
                startLight.enabled = true;
                endLight.enabled = true;

                if (startLight)
                    startLight.transform.position = particles[0].position;
                if (endLight)
                    endLight.transform.position = particles[particles.Length - 1].position;
            }
            else
            {
                startLight.enabled = false;
                endLight.enabled = false;
            }
            // After _timeToDeactivate seconds, the bolt, renderer and lights shut off until
            // Activate is called again.
            if (_activeTimer >= _timeToDeactivate)
            {
                _activeTimer = 0;
                _active = false;
                particleEmitter.ClearParticles();
                renderer.enabled = false;

                startLight.enabled = false;
                endLight.enabled = false;
            }
        }
    }

    public void Activate()
    {
        _active = true;
        // timer is not reset here, so the first retarget comes after whatever remains of the
        // previous interval.
        renderer.enabled = true;
        _activeTimer = 0;
        audioSource.PlayOneShot(audioSource.clip);
    }

    public void EnemiesList(List<ZombieController> _AttachedEnemies)
    {
        // Stores the caller's list itself, so any later changes the caller makes to it are seen
        // here.
        AttachedEnemies = _AttachedEnemies;
    }
}
